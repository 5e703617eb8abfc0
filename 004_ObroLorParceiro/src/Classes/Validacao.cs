using static ObroLor.Parceiro.Classes.Dominio;
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using ObroLor.Integration.Prodata.Models;
using ObroLor.Integration.Prodata;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace ObroLor.Parceiro.Classes
{
    /// <summary>
    /// Runs the pre-top-up checks: the database checks partner, user and limits, then the ticketing
    /// API checks the card's state. Both overloads return Sucesso only when every check passes.
    /// </summary>
    public class Validacao
    {
        // One Prodata client for the process, so calls do not each leave a connection open.
        private static ProdataApi _prodata;

        /// <summary>
        /// Realiza as validações necessárias no Cartao de Recarga para uma recarga realizada por um parceiro.
        /// </summary>
        /// <param name="idParceiro">ID do parceiro no Recarga Fácil.</param>
        /// <param name="idUsuario">ID do usuário no Recarga Fácil.</param>
        /// <param name="uuId">UUID da transação no Recarga Fácil.</param>
        /// <param name="numCartao">Número do cartão de recarga.</param>
        /// <param name="dataHora">Data/hora da transação SMS.</param>
        /// <param name="canal">Canal onde será realizada a transação no Recarga Fácil.</param>
        /// <param name="usrId">ID do usuário que o Recarga Fácil encaminhará a mensageria SMS.</param>
        /// <param name="usrName">Nome do usuário que o Recarga Fácil encaminhará a mensageria SMS.</param>
        /// <param name="valRecMin">Valor mínimo para recarga definido pelo parceiro.</param>
        /// <param name="valRecMax">Valor máximo para recarga do cartão de recarga.</param>
        /// <param name="tipoCartao">Tipo de cartão do parceiro.</param>
        public DomCodigoRetorno validarRecarga(decimal idParceiro, decimal idUsuario, string uuId, string numCartao, DateTime dataHora, int canal, ref decimal usrId, ref string usrName, ref decimal valRecMin, ref decimal valRecMax, ref DomTipoCartao tipoCartao)
        {
            using (OracleConnection connection = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand command = new OracleCommand())
                {
                    // Every exception, including a failed Open, is rewrapped with the text from
                    // Exceptions.TratarException, so the original exception type does not reach
                    // the caller.
                    try
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = "SPMNTRECVALIDACAO";
                        command.Connection = connection;

                        //Abre a conexão com o banco de dados
                        connection.Open();

                        //Cria os parâmetros
                        command.Parameters.Clear();
                        command.Parameters.Add("vIDPARCEIRO", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vIDUSUARIO", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vUUID", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vCODCARTAO", OracleType.VarChar, 16).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vUSR_ID", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vUSR_NAME", OracleType.VarChar, 200).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vVALRECMIN", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vVALRECMAX", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vTIPOCARTAO", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;

                        //Atribui os valores de cada parâmetro
                        command.Parameters["vIDPARCEIRO"].Value = idParceiro;
                        command.Parameters["vIDUSUARIO"].Value = idUsuario;
                        command.Parameters["vUUID"].Value = uuId;
                        command.Parameters["vCODCARTAO"].Value = numCartao;
                        command.Parameters["vDATAHORA"].Value = dataHora;
                        command.Parameters["vCANAL"].Value = canal;

                        //Executa o comando
                        command.ExecuteNonQuery();

                        //Retorna a resposta caso tenha obtido sucesso
                        DomCodigoRetorno result = (DomCodigoRetorno)Convert.ToInt32(command.Parameters["vRETORNO"].Value);

                        // The ref outputs are filled only on success. On any other code the
                        // caller's values are left unchanged.
                        if (result == DomCodigoRetorno.Sucesso)
                        {
                            usrId = Convert.ToDecimal(command.Parameters["vUSR_ID"].Value);
                            usrName = Convert.ToString(command.Parameters["vUSR_NAME"].Value);
                            valRecMin = Convert.ToDecimal(command.Parameters["vVALRECMIN"].Value);
                            valRecMax = Convert.ToDecimal(command.Parameters["vVALRECMAX"].Value);
                            // The type comes from the procedure, not from the card number as in
                            // realizarRecarga, and it is cast to DomTipoCartao without a range
                            // check.
                            tipoCartao = (DomTipoCartao)Convert.ToInt32(command.Parameters["vTIPOCARTAO"].Value);
                        }
                        else
                        {
                            return result;
                        }

                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Exceptions.TratarException(ex));
                    }
                }
            }

            // Reached only when the database returned Sucesso. The ref outputs are already set
            // even if the card check fails below.
            try
            {

                string baseAddress = ConfigurationManager.AppSettings["apiProdataUrl"];
                int consumer = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataConsumer"]);
                string password = ConfigurationManager.AppSettings["apiProdataPassword"];
                int target = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataTarget"]);

                //Força a utilização do TLS 1.2 a requisição para API Prodata
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                //Inicializa a API Prodata
                ProdataApi SDK = _prodata ?? (_prodata = new ProdataApi(new HttpClient { BaseAddress = new Uri(baseAddress) }));

                //Solicita um novo Token ao efetuar a requisição
                RequestToken reqToken = new RequestToken(consumer, password);
                // .Result blocks the calling thread. Any failure, including a missing
                // ReturnObject, is caught below and rewrapped.
                var resToken = SDK.GetToken(reqToken).Result;
                string token = resToken.ReturnObject.Token;

                // Only the product query for the card is made here, and no order is placed.
                ProdataHeader<RequestProducts> reqHeader = new ProdataHeader<RequestProducts>(
                    consumer.ToString(),
                    target, 
                    token, 
                    0, 
                    new RequestProducts(numCartao)
                );

                //Efetua a requisição para o endpoint
                ProdataResponse<ResponseProducts> res = SDK.RequestProducts(reqHeader).Result;

                //Caso exista erro na requisição a retorna este evento
                if (res.Errors.Any())
                {
                    // Only the first error is mapped because each branch returns or throws. Codes
                    // 10003 and 10004 both mean the card is on the block list.
                    foreach (ProdataError err in res.Errors)
                    {
                        switch (err.Code)
                        {
                            case "1":
                                return DomCodigoRetorno.Retorno_nao_catalogado;
                            case "10003":
                                return DomCodigoRetorno.Cartao_em_lista_negra;
                            case "10004":
                                return DomCodigoRetorno.Cartao_em_lista_negra;
                            case "10038":
                                return DomCodigoRetorno.Codigo_cartao_nao_corresponde_cartao_existente;
                            case "10039":
                                return DomCodigoRetorno.Cartao_inativo;
                            // An unknown code becomes an exception, and the catch below rewraps it
                            // like every other failure.
                            default:
                                throw new Exception("Erro Prodata: " + err.Code + " - " + err.Desc);
                        }
                    }
                }

                // Reached only when the API returns no errors.
                return DomCodigoRetorno.Sucesso;

            }
            catch (Exception ex)
            {
                throw new Exception(Exceptions.TratarException(ex));
            }
        }

        /// <summary>
        /// Realiza as validações necessárias no Cartao de Recarga (utiliza o numérico interno do cartão como parâmetro) para uma recarga realizada por um parceiro.
        /// </summary>
        /// <param name="idParceiro">ID do parceiro no Recarga Fácil.</param>
        /// <param name="idUsuario">ID do usuário no Recarga Fácil.</param>
        /// <param name="uuId">UUID da transação no Recarga Fácil.</param>
        /// <param name="numIntCartao">Número interno do cartão de recarga.</param>
        /// <param name="dataHora">Data/hora da transação SMS.</param>
        /// <param name="canal">Canal onde será realizada a transação no Recarga Fácil.</param>
        /// <param name="usrId">ID do usuário que o Recarga Fácil encaminhará a mensageria SMS.</param>
        /// <param name="usrName">Nome do usuário que o Recarga Fácil encaminhará a mensageria SMS.</param>
        /// <param name="valRecMin">Valor mínimo para recarga definido pelo parceiro.</param>
        /// <param name="valRecMax">Valor máximo para recarga do cartão de recarga.</param>
        /// <param name="tipoCartao">Tipo de cartão do parceiro.</param>
        /// <param name="numExtCartao">Número externo do cartão de recarga correspondente ao número interno fornecido.</param>
        public DomCodigoRetorno validarRecarga(decimal idParceiro, decimal idUsuario, string uuId, decimal numIntCartao, DateTime dataHora, int canal, ref decimal usrId, ref string usrName, ref decimal valRecMin, ref decimal valRecMax, ref DomTipoCartao tipoCartao, ref string numExtCartao)
        {
            using (OracleConnection connection = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand command = new OracleCommand())
                {
                    try
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        // SPMNTRECVALIDACAO2 receives the internal number and also returns the
                        // external number, so the card check needs no separate lookup.
                        command.CommandText = "SPMNTRECVALIDACAO2";
                        command.Connection = connection;

                        //Abre a conexão com o banco de dados
                        connection.Open();

                        //Cria os parâmetros
                        command.Parameters.Clear();
                        command.Parameters.Add("vIDPARCEIRO", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vIDUSUARIO", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vUUID", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vCODINTCARTAO", OracleType.Number).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                        command.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                        // Output sized at 16 characters, matching vCODCARTAO in the other calls,
                        // so the external number can be passed on to realizarRecarga.
                        command.Parameters.Add("vCODEXTCARTAO", OracleType.VarChar, 16).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vUSR_ID", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vUSR_NAME", OracleType.VarChar, 200).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vVALRECMIN", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vVALRECMAX", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vTIPOCARTAO", OracleType.Number).Direction = ParameterDirection.Output;
                        command.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;

                        //Atribui os valores de cada parâmetro
                        command.Parameters["vIDPARCEIRO"].Value = idParceiro;
                        command.Parameters["vIDUSUARIO"].Value = idUsuario;
                        command.Parameters["vUUID"].Value = uuId;
                        command.Parameters["vCODINTCARTAO"].Value = numIntCartao;
                        command.Parameters["vDATAHORA"].Value = dataHora;
                        command.Parameters["vCANAL"].Value = canal;

                        //Executa o comando
                        command.ExecuteNonQuery();

                        //Retorna a resposta caso tenha obtido sucesso
                        DomCodigoRetorno result = (DomCodigoRetorno)Convert.ToInt32(command.Parameters["vRETORNO"].Value);

                        // The outputs, including numExtCartao, are filled only when the procedure
                        // returns Sucesso.
                        if (result == DomCodigoRetorno.Sucesso)
                        {
                            usrId = Convert.ToDecimal(command.Parameters["vUSR_ID"].Value);
                            usrName = Convert.ToString(command.Parameters["vUSR_NAME"].Value);
                            valRecMin = Convert.ToDecimal(command.Parameters["vVALRECMIN"].Value);
                            valRecMax = Convert.ToDecimal(command.Parameters["vVALRECMAX"].Value);
                            tipoCartao = (DomTipoCartao)Convert.ToInt32(command.Parameters["vTIPOCARTAO"].Value);
                            numExtCartao = Convert.ToString(command.Parameters["vCODEXTCARTAO"].Value);
                        }

                        // A failure code of the procedure is passed through unchanged; on success the card's
                        // state is checked at the ticketing API by its external number, as in the overload above.
                        if (result == DomCodigoRetorno.Sucesso)
                            result = validarRecarga(idParceiro, idUsuario, uuId, numExtCartao, dataHora, canal, ref usrId, ref usrName, ref valRecMin, ref valRecMax, ref tipoCartao);

                        return result;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Exceptions.TratarException(ex));
                    }
                }
            }
        }
    }
}
