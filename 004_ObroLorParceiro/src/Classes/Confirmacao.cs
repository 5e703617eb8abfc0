/*
 * Confirms or cancels a partner's recharge in two stages. First an Oracle stored procedure records
 * the action and returns a result code and an NSU value. Then, only if that code is Sucesso, the
 * same action is sent to the Prodata API using a token requested on every call.
 * liberarRecargaProdata runs a separate release procedure for the previous day and sends the NSU
 * it returns through the confirm path. The Prodata client lives in a static field shared by every
 * instance and is created on first use. Failures are rethrown as new exceptions whose message is
 * the numbered chain built by Exceptions.TratarException.
 */
using ObroLor.Integration.Prodata;
using ObroLor.Integration.Prodata.Models;
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using static ObroLor.Parceiro.Classes.Dominio;

namespace ObroLor.Parceiro.Classes
{
    public class Confirmacao
    {
        // One Prodata client for the process, so calls do not each leave a connection open.
        private static ProdataApi _prodata;

        /// <summary>
        /// Returns the procedure's vRETORNO code unchanged when it is not Sucesso, so Prodata is
        /// contacted only after the database has accepted the action. Otherwise the result is
        /// whatever confirmarRecargaNaProdata maps the Prodata reply to. acao goes to both sides:
        /// the procedure receives the raw number, and Prodata confirms only when it equals 1.
        /// </summary>
        public DomCodigoRetorno confirmarRecarga(int idParceiro, string uuId, DateTime dataHora, int acao, int motivoCancelar)
        {
            using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            using (OracleCommand cmd = new OracleCommand())
            {
                try
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "SPMNTRECCONFIRMACAO_NEW";
                    cmd.Connection = cnx;
                    cnx.Open();
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("vIDPARCEIRO", OracleType.Number).Direction = ParameterDirection.Input;
                    cmd.Parameters.Add("vUUID", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                    cmd.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                    cmd.Parameters.Add("vACAO", OracleType.Number).Direction = ParameterDirection.Input;
                    cmd.Parameters.Add("vMOTIVOCANCELAR", OracleType.Number).Direction = ParameterDirection.Input;
                    // Both outputs are declared before ExecuteNonQuery so their values can be read
                    // back afterwards; vHMNSU carries the number that identifies the order at
                    // Prodata.
                    cmd.Parameters.Add("vHMNSU", OracleType.Int32).Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;
                    cmd.Parameters["vIDPARCEIRO"].Value = idParceiro;
                    cmd.Parameters["vUUID"].Value = uuId;
                    cmd.Parameters["vDATAHORA"].Value = dataHora;
                    cmd.Parameters["vACAO"].Value = acao;
                    cmd.Parameters["vMOTIVOCANCELAR"].Value = motivoCancelar;

                    cmd.ExecuteNonQuery();

                    // Convert.ToInt32 throws if the procedure leaves vRETORNO as a database null.
                    // An integer with no matching enum member still casts without error and is
                    // returned as is.
                    DomCodigoRetorno retorno = (DomCodigoRetorno)Convert.ToInt32(cmd.Parameters["vRETORNO"].Value);

                    if (retorno != DomCodigoRetorno.Sucesso)
                        return retorno;

                    // Read only on success; a null vHMNSU here would throw before any Prodata
                    // call.
                    int hmNsu = Convert.ToInt32(cmd.Parameters["vHMNSU"].Value);

                    return confirmarRecargaNaProdata(hmNsu, acao);
                }
                catch (Exception e)
                {
                    // Catches exceptions from confirmarRecargaNaProdata too, which are already
                    // wrapped. Each level adds another "1-" prefix, and the new exception keeps no
                    // inner exception, so callers get only the text.
                    throw new Exception(Exceptions.TratarException(e));
                }
            }
        }

        /// <summary>
        /// Reads the four settings on every call. A missing consumer or target setting converts to
        /// 0, and a non-numeric one throws FormatException. The token is fetched each time before
        /// the confirm or cancel request.
        /// </summary>
        public DomCodigoRetorno confirmarRecargaNaProdata(int hmNsu, int acao)
        {
            try
            {

                string apiProdataUrl = ConfigurationManager.AppSettings["apiProdataUrl"];
                int apiProdataConsumer = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataConsumer"]);
                string apiProdataPassword = ConfigurationManager.AppSettings["apiProdataPassword"];
                int apiProdataTarget = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataTarget"]);

                // Cria uma instância de acesso a API do Prodata.
                ProdataApi obroLorApi = _prodata ?? (_prodata = new ProdataApi(new HttpClient { BaseAddress = new Uri(apiProdataUrl) }));

                // Informa uso do protocolo TLS1.2 na conexão HTTPS do Prodata.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Monta dados do token e solicita o token.
                RequestToken requestToken = new RequestToken(apiProdataConsumer, apiProdataPassword);
                // .Result blocks until the call finishes; a failure surfaces as an
                // AggregateException, whose inner chain TratarException lists line by line.
                ProdataResponse<ResponseToken> responseGetToken = obroLorApi.GetToken(requestToken).Result;
                string token = responseGetToken.ReturnObject.Token;

                // For an enum, GetHashCode returns its underlying value, so this tests acao == 1.
                // Any other value, not only 0, takes the cancel branch; for example, acao = 5
                // cancels.
                if (acao == DomAcao.CONFIRMAR.GetHashCode())
                {
                    // Efetiva a recarga no Prodata.
                    ProdataHeader<RequestConfirmRechargeOrder> requestConfirmHeader = new ProdataHeader<RequestConfirmRechargeOrder>(
                        apiProdataConsumer.ToString(), apiProdataTarget, token, 0, new RequestConfirmRechargeOrder(hmNsu));

                    // The header carries the consumer as text, the target, the token, a fixed 0
                    // and the NSU wrapped in the confirm request.
                    ProdataResponse<ResponseConfirmRechargeOrder> responseConfirm = obroLorApi.ConfirmRechargeOrder(requestConfirmHeader).Result;

                    // Only the first error decides the outcome: every case returns or throws, so
                    // the loop never reaches a second entry.
                    if (responseConfirm.Errors.Any())
                    {
                        foreach (var erros in responseConfirm.Errors)
                        {
                            // Unlisted codes throw with code and description; the catch below
                            // rewraps that message.
                            switch (erros.Code)
                            {
                                case "1":   // Metodo nao catalogado
                                    return DomCodigoRetorno.Retorno_nao_catalogado;
                                case "33":   // Nao existe solicitacao de recarga, informado numSolicRecarga inexistente //uuid nao encontrado
                                    return DomCodigoRetorno.UUid_inexistente;
                                case "34":   // Solicitacao de recarga tem status diferente de 00, informado numSolicRecarga existente com situacao diferente de Pendente //status diferente de pendente
                                    return DomCodigoRetorno.UUid_com_situação_invalida_para_esse_metodo;
                                default:
                                    throw new Exception("Erro Prodata: " + erros.Code + " - " + erros.Desc);
                            }
                        }
                    }
                }
                else
                {
                    // Efetiva o cancelamento da recarga no Prodata.
                    ProdataHeader<RequestCancelRechargeOrder> requestCancelHeader = new ProdataHeader<RequestCancelRechargeOrder>(
                        apiProdataConsumer.ToString(), apiProdataTarget, token, 0, new RequestCancelRechargeOrder(hmNsu));

                    // Same header layout as the confirm call, but with a cancel request for the
                    // NSU.
                    ProdataResponse<ResponseCancelRechargeOrder> responseCancel = obroLorApi.CancelRechargeOrder(requestCancelHeader).Result;

                    // As in the confirm branch, only the first error is examined.
                    if (responseCancel.Errors.Any())
                    {
                        foreach (var erros in responseCancel.Errors)
                        {
                            // The cancel API uses codes 48 and 63 for the cases that confirm
                            // reports as 33 and 34.
                            switch (erros.Code)
                            {
                                case "1":   // Metodo nao catalogado
                                    return DomCodigoRetorno.Retorno_nao_catalogado;
                                case "48":   // Nao existe solicitacao de recarga, informado numSolicRecarga inexistente //uuid nao encontrado
                                    return DomCodigoRetorno.UUid_inexistente;
                                case "63":   // Solicitacao de recarga tem status diferente de 00, informado numSolicRecarga existente com situacao diferente de Pendente //status diferente de pendente
                                    return DomCodigoRetorno.UUid_com_situação_invalida_para_esse_metodo;
                                default:
                                    throw new Exception("Erro Prodata: " + erros.Code + " - " + erros.Desc);
                            }
                        }
                    }
                }

                // Reached when the chosen call returned an empty error list.
                return DomCodigoRetorno.Sucesso;

            }
            catch (Exception e)
            {
                throw new Exception(Exceptions.TratarException(e));
            }
        }

        /// <summary>
        /// Asks the release procedure for an order dated the previous day and returns the NSU it
        /// gives back. Only a positive NSU is sent to Prodata as a confirmation. The value is
        /// returned either way, so 0 or a negative number tells the caller nothing was sent.
        /// </summary>
        public int liberarRecargaProdata()
        {
            try
            {
                using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
                using (OracleCommand cmd = new OracleCommand())
                {
                    try
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "SPMNTRECLIBERACAO";
                        cmd.Connection = cnx;
                        cnx.Open();
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("vDATA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        cmd.Parameters.Add("vHMNSU", OracleType.Int32).Direction = ParameterDirection.Output;

                        // DateTime.Today is the server's local date at midnight, so a run at any
                        // hour of day D passes D-1 at 00:00.
                        cmd.Parameters["vDATA"].Value = DateTime.Today.AddDays(-1);

                        cmd.ExecuteNonQuery();

                        // Convert.ToInt32 throws if vHMNSU comes back as a database null, so the
                        // procedure must always set it.
                        int hmNsu = Convert.ToInt32(cmd.Parameters["vHMNSU"].Value);

                        // A Prodata error code such as UUid_inexistente is raised as an exception, so the
                        // order is not reported as released.
                        if (hmNsu > 0)
                        {
                            DomCodigoRetorno codigo = confirmarRecargaNaProdata(hmNsu, DomAcao.CONFIRMAR.GetHashCode());
                            if (codigo != DomCodigoRetorno.Sucesso)
                                throw new Exception("Erro Prodata: " + codigo + " na liberação do HMNSU " + hmNsu);
                        }

                        return hmNsu;
                    }
                    catch (Exception e)
                    {
                        // Wraps errors from the procedure or from Prodata, after which the outer
                        // catch wraps them once more.
                        throw new Exception(Exceptions.TratarException(e));
                    }
                }
            }
            catch (Exception e)
            {
                // Trace of a Prodata error "Erro Prodata: 7 - X": confirmarRecargaNaProdata turns
                // it into "1-Erro Prodata: 7 - X". The inner catch makes that "1-1-…", and this
                // catch makes it "1-1-1-…", each level adding a line break.
                throw new Exception(Exceptions.TratarException(e));
            }
        }

    }
}
