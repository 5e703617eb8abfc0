using static ObroLor.Parceiro.Classes.Dominio;
using ObroLor.Integration.Prodata;
using ObroLor.Integration.Prodata.Models;
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace ObroLor.Parceiro.Classes
{
    /// <summary>
    /// Carries out a top-up that has already been validated: the ticketing API places the recharge
    /// order first, then the result is recorded in Oracle and mapped to a domain return code.
    /// </summary>
    public class Realizacao
    {
        // One Prodata client for the process, so calls do not each leave a connection open.
        private static ProdataApi _prodata;

        /// <summary>
        /// Realiza a recarga do cartão de recarga.
        /// </summary>
        /// <param name="idParceiro">ID do parceiro no Recarga Fácil.</param>
        /// <param name="idUsuario">ID do usuário no Recarga Fácil.</param>
        /// <param name="idEmpresa">ID da empresa no Recarga Fácil.</param>
        /// <param name="uuId">UUID da transação no Recarga Fácil.</param>
        /// <param name="numeroCartao">Número do cartão de recarga.</param>
        /// <param name="dataHora">Data/hora da transação SMS.</param>
        /// <param name="canal">Canal onde será realizada a transação no Recarga Fácil.</param>
        /// <param name="valRecarga">Valor da recarga a ser realizada.</param>
        /// <param name="valMaxRecarga">Valor máximo da recarga para o cartão.</param>
        /// <param name="valMinRecarga">Valor mínimo da recarga para o parceiro.</param>
        /// <param name="usrId">ID do usuário que o Recarga Fácil encaminhará a mensageria SMS.</param>
        /// <param name="dinheiro">Indica se o recarga foi feita em com dinheiro (no local).</param>
        /// <param name="passo">Passo atual da execução do método</param>
        public DomCodigoRetorno realizarRecarga(int idParceiro, int idUsuario, int idEmpresa, string uuId, string numeroCartao, DateTime dataHora, int canal, decimal valRecarga, decimal valMaxRecarga, decimal valMinRecarga, decimal usrId, int dinheiro, ref int passo)
        {
            // passo is a ref parameter, so after an exception the caller can read the last step
            // reached. Each assignment below marks the point just passed, and the numbers must
            // stay ascending.
            passo = 0;

            string baseAddress = ConfigurationManager.AppSettings["apiProdataUrl"];
            // Convert.ToInt32 throws a FormatException if the setting is not numeric, and it
            // returns 0 if the setting is absent.
            int consumer = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataConsumer"]);
            string password = ConfigurationManager.AppSettings["apiProdataPassword"];
            int target = Convert.ToInt32(ConfigurationManager.AppSettings["apiProdataTarget"]);

            // This is a process-wide setting, so it also applies to every other HTTP call made by
            // the application.
            passo = 1;

            //Força a utilização do TLS 1.2 a requisição para API Prodata
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            //Inicializa a API Prodata
            ProdataApi SDK = _prodata ?? (_prodata = new ProdataApi(new HttpClient { BaseAddress = new Uri(baseAddress) }));

            passo = 2;

            //Solicita um novo Token ao efetuar a requisição
            RequestToken reqToken = new RequestToken(consumer, password);
            // .Result blocks until the token request completes. A failure surfaces as an
            // AggregateException wrapping the original error.
            var resToken = SDK.GetToken(reqToken).Result;
            string token = resToken.ReturnObject.Token;

            passo = 3;

            //Prepara o número integrador do cartão e o tipo do cartão para a requisição
            int numIntegCartao = Convert.ToInt32(numeroCartao.Substring(0, 2));
            // The first two characters give the integrator number and characters at positions 3-4
            // give the card type, so position 2 is not read. For example, "12.06..." gives
            // integrator 12 and type 6. A card number shorter than five characters throws
            // ArgumentOutOfRangeException.
            int tipoCartao = Convert.ToInt32(numeroCartao.Substring(3, 2));
            // Types 6 and 23 map to product 901, type 12 maps to 505, and every other type maps to
            // 500.
            if (tipoCartao == 6 || tipoCartao == 23)
                tipoCartao = 901; //Caso seja recarga parcial de telefonia será enviado o produto 901 pois o Prodata não trabalha com esse tipo de cartão
            else if (tipoCartao == 12)
                tipoCartao = 505; //Caso seja cartão do tipo 12 será enviado o produto 505
            else
                tipoCartao = 500; //Demais cartões utilizam o produto 500 (default) 

            // The order is sent in cents. For example, 12.50 becomes 1250. Convert.ToInt32 rounds
            // any fraction of a cent to even and throws OverflowException above int.MaxValue.
            passo = 4;

            //Preenche os dados do header da requisição
            ProdataHeader<RequestRechargeOrder> reqHeader = new ProdataHeader<RequestRechargeOrder>(
                consumer.ToString(),
                target,
                token,
                0,
                new RequestRechargeOrder(
                    numeroCartao,
                    numIntegCartao,
                    tipoCartao,
                    Convert.ToInt32(valRecarga * 100))
            );

            passo = 5;

            //Efetua a requisição para o endpoint
            ProdataResponse<ResponseRechargeOrder> res = SDK.RequestRechargeOrder(reqHeader).Result;

            // If the order is rejected, the method returns here and nothing is written to the
            // database.
            passo = 6;

            //Caso exista erro na requisição a retorna este evento
            if (res.Errors.Any())
            {
                // Only the first error is mapped, because every branch either returns or throws.
                foreach (ProdataError err in res.Errors)
                {
                    switch (err.Code)
                    {
                        case "1":
                            return DomCodigoRetorno.Retorno_nao_catalogado;
                        case "10006":
                            return DomCodigoRetorno.Valor_recarga_maior_maximo_permitido;
                        case "10007":
                            return DomCodigoRetorno.Valor_recarga_menor_minimo_permitido;
                        case "10016":
                            return DomCodigoRetorno.Limite_recarga_cartao_excedido;
                        case "10033":
                            return DomCodigoRetorno.Limite_numero_recargas_periodo_excedido;
                        case "10034":
                            return DomCodigoRetorno.Limite_valor_recarga_periodo_excedido;
                        case "10035":
                            return DomCodigoRetorno.Erro_verificacao_limites_cartao;
                        case "10074":
                            return DomCodigoRetorno.Valor_recarga_invalido;
                        // An unmapped code aborts with an exception instead of a return code, so
                        // the caller handles it as a failure.
                        default:
                            throw new Exception("Erro Prodata: " + err.Code + " - " + err.Desc);
                    }
                }
            }

            // From this point the order exists on the ticketing side. An exception below leaves it
            // placed with no record in the database, and passo shows how far the method got.
            passo = 7;

            //Armazena o HmNsu retornado pela requsição
            int HmNsu = res.ReturnObject.HmNsu;

            // HmNsu is stored with the top-up so the database record can be linked to the order on
            // the ticketing side.
            passo = 8;

            using (OracleConnection connection = new OracleConnection(ConfigurationManager.ConnectionStrings["cnxVTMANAGER"].ConnectionString))
            {
                using (OracleCommand command = new OracleCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "SPMNTRECREALIZACAO_NEW";
                    command.Connection = connection;

                    //Abre a conexão com o banco de dados
                    connection.Open();

                    passo = 9;

                    //Cria os parâmetros
                    command.Parameters.Clear();
                    command.Parameters.Add("vIDPARCEIRO", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vIDUSUARIO", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vIDEMPRESA", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vUUID", OracleType.VarChar, 50).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vDATAHORA", OracleType.DateTime).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vVAlREC", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vVAlMIN", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vVAlMAX", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vCODCARTAO", OracleType.VarChar, 16).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vCANAL", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vUSR_ID", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vDINHEIRO", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vCONSUMER", OracleType.Number).Direction = ParameterDirection.Input;
                    command.Parameters.Add("vHMNSU", OracleType.Number).Direction = ParameterDirection.Input;

                    passo = 10;

                    // vRETORNO is read after execution and cast directly to DomCodigoRetorno, so
                    // the procedure must return values defined in that enum.
                    command.Parameters.Add("vRETORNO", OracleType.Int32).Direction = ParameterDirection.Output;
                    command.Parameters.Add("vIDRECARGA_RET", OracleType.Number).Direction = ParameterDirection.Output;

                    passo = 11;

                    //Atribui os valores de cada parâmetro
                    command.Parameters["vIDPARCEIRO"].Value = idParceiro;
                    command.Parameters["vIDUSUARIO"].Value = idUsuario;
                    command.Parameters["vIDEMPRESA"].Value = idEmpresa;
                    command.Parameters["vUUID"].Value = uuId;
                    command.Parameters["vDATAHORA"].Value = dataHora;
                    command.Parameters["vVALREC"].Value = valRecarga;
                    command.Parameters["vVAlMIN"].Value = valMinRecarga;
                    command.Parameters["vVAlMAX"].Value = valMaxRecarga;
                    command.Parameters["vCODCARTAO"].Value = numeroCartao;
                    command.Parameters["vCANAL"].Value = canal;
                    command.Parameters["vUSR_ID"].Value = usrId;
                    command.Parameters["vDINHEIRO"].Value = dinheiro;
                    command.Parameters["vCONSUMER"].Value = consumer;
                    command.Parameters["vHMNSU"].Value = HmNsu;

                    passo = 12;

                    //Executa o comando
                    command.ExecuteNonQuery();

                    passo = 13;

                    //Retorna a resposta caso tenha obtido sucesso
                    DomCodigoRetorno result = (DomCodigoRetorno)Convert.ToInt32(command.Parameters["vRETORNO"].Value);

                    passo = 14;

                    return result;
                }
            }
        }
    }
}
