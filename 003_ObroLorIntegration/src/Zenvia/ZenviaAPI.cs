using Newtonsoft.Json;
using ObroLor.Integration.Zenvia.Contracts;
using ObroLor.Integration.Zenvia.Exceptions;
using ObroLor.Integration.Zenvia.Models;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ObroLor.Integration.Zenvia
{
    /// <summary>
    /// SMS sender. Any reply other than status 00 with detail 000 raises an exception, including
    /// replies that only report progress.
    /// </summary>
    public class ZenviaAPI : IZenviaAPI
    {
        private string _url => ConfigurationManager.AppSettings["zenvia_restapi"].ToString();
        private string _usuario => ConfigurationManager.AppSettings["zenvia_usuario"].ToString();
        private string _senha => ConfigurationManager.AppSettings["zenvia_senha"].ToString();

        public void SendSMS(string id, string titulo, string mensagem, string numero)
        {
            RequestSms request = new RequestSms();

            // The id is passed through as given. The provider rejects an id it has already seen,
            // so each message needs a fresh one.
            request.sendSmsRequest = new SendSmsRequest()
            {
                id = id,
                from = "ObroLor",
                to = "55" + numero.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", ""),
                schedule = DateTime.Now.AddHours(-4),
                msg = mensagem,
                callbackOption = "NONE"
            };

            using (HttpClient httpClient = new HttpClient())
            {
                // This sets TLS 1.2 process-wide for every ServicePointManager connection, not
                // just for this client.
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                // ASCII encoding turns non-ASCII characters in the user or password into '?'.
                var userPass = Convert.ToBase64String(Encoding.ASCII.GetBytes(_usuario + ":" + _senha));

                httpClient.BaseAddress = new Uri(_url);
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", userPass);

                HttpResponseMessage response = httpClient.PostAsJsonAsync("send-sms", request).Result;

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsAsync<ResponseSms>().Result;
                    TratarRetornoSendSMS(result.SendSmsResponse);
                }
                else
                {
                    // On a non-200 reply the raw body is kept in the exception's Data under
                    // "retorno" so the caller can inspect it.
                    var result = response.Content.ReadAsStringAsync().Result;
                    var exception = new ZenviaException("Ocorreu um erro ao enviar o sms.");
                    exception.Data.Add("retorno", result);
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Checks statusCode first, then detailCode. Only 00 and 000 pass. Codes not listed in
        /// either switch also pass silently.
        /// </summary>
        private void TratarRetornoSendSMS(SendSmsResponse result)
        {
            switch (result.statusCode)
            {
                //"All messages sent as requested"
                case "00":
                    break;

                //"Nada mais será processado."
                case "01":
                    // Even scheduled, sent or delivered states throw, so only an immediate 00
                    // counts as success.
                    throw new Exception("Scheduled");

                //"Nada mais será processado."
                case "02":
                    throw new Exception("Sent");

                //"A mensagem foi entregue a um processador para encaminhá-la ao operador, em que aguardará a confirmação do recebimento. Frequentemente, o processador não recebe resposta do destinatário e retorna com sucesso, custando assim recursos do sistema e aumentando a quantidade de mensagens entregues antes de gerar o custo. Uma entrega confirmada é introduzida apenas em operadoras limitadas (sempre após algumas horas da entrega)."
                case "03":
                    throw new Exception("Delivered");

                //"Pode ser devido a: Mensagem inválida; Número de telefone incorreto; Ponto de rede móvel não operacional; Número não foi prestado pelo serviço móvel ao assinante; restrições específicas da operadora, tal como exclusão de mensagem por recursos ouportabilidade de número"
                case "04":
                    throw new Exception("Not Received");

                //"Direcionado para o número móvel fora da área de cobertura"
                case "05":
                    throw new Exception("Blocked - No Coverage");

                //"Destinatario em lista negra"
                case "06":
                    throw new Exception("Blocked - Black listed");

                //"Número que não pode ser direcionado para a rede móvel (por exemplo, território desconhecido na tabela e número incorreto)"
                case "07":
                    throw new Exception("Blocked - Invalid Number");

                //"Mensagem expirou no share"
                case "08":
                    throw new Exception("Blocked - Message Expired");

                //"Bloqueado"
                case "09":
                    throw new Exception("Blocked");

                //"Geralmente este status é atingido quando expira o tempo de entrega: consiste basicamente na falta do recibo do encaminhamento, por alguma falha durante o processo comunicação. A mensagem SMS é considerada como definitivamente perdida e deverá ser repetida posteriormente."
                case "10":
                    throw new Exception("Error");
            }

            switch (result.detailCode)
            {
                // 200 throws here, even though it reports the messages as sent.
                case "200":
                    throw new Exception("Messages Sent");

                //"All messages sent as requested"
                case "000":
                    break;

                //"Mensagem cancelada com sucesso"
                case "002":
                    throw new Exception("Message successfully canceled");

                //"Conteúdo da mensagem vazio."
                case "010":
                    throw new Exception("Empty message content");

                //"Corpo da mensagem sem texto."
                case "011":
                    throw new Exception("Message body invalid");

                //"O conteúdo da mensagem a enviar excede o limite das operadoras móveis"
                case "012":
                    throw new Exception("Message content overflow");

                //"Número do campo ‘to’ inválido ou inexistente."
                case "013":
                    throw new Exception("Incorrect or incomplete ‘to’ mobile number");

                //"O número do campo ‘to’ está nulo ou vazio a campo."
                case "014":
                    throw new Exception("Empty ‘to’ mobile number");

                //"Data de agendamento inválido ou no passado"
                case "015":
                    throw new Exception("Scheduling date invalid or incorrect");

                //"ID overflow"
                case "016":
                    throw new Exception("ID overflow");

                //"Parâmetro URL inválido ou vazio."
                case "017":
                    throw new Exception("Parameter ‘url’ is invalid or incorrect");

                //"Campo From inválido"
                case "018":
                    throw new Exception("Field ‘from’ invalid");

                //"Campo ID inválido ou vazio."
                case "021":
                    throw new Exception("‘id’ fieldismandatory");

                //"Um SMS com este ID já foi passado."
                case "080":
                    throw new Exception("Message with same ID already sent");

                //"A mensagem foi reconhecida com sucesso pelo sistema e será enviada em breve."
                case "100":
                    throw new Exception("Message Queued");

                //"Mensagem enviada, aguardando confirmação de recebimento enviada para o status ao TCP socket da Zenvia"
                case "110":
                    throw new Exception("Message sent to operator");

                //"Não há informação de entrega da mensagem pela operadora, o status será SENT"
                case "111":
                    throw new Exception("Message confirmation unavailable");

                //"Aplicação da conta entende que a mensagem foi enviada com sucesso. A operadora não garante que a entrega será realizada"
                case "120":
                    throw new Exception("Message received by mobile");

                //"Aplicação rejeita as mensagens por conta de filtro ou saldo insuficiente"
                case "130":
                    throw new Exception("Message blocked");

                //"Aplicação bloqueia o envio se o destino está fora da área de cobertura ou caso necessário pelo filtro de conta"
                case "131":
                    throw new Exception("Message blocked by predictive cleansing");

                //"Mensagem cancelada de acordo com solicitação da conta"
                case "132":
                    throw new Exception("Message already canceled");

                //"Aplicação de conta detecta se a mensagem contém vocabulário inadequado."
                case "133":
                    throw new Exception("Message content in analysis");

                //"Aplicação da conta retorna que a mensagem contém vocabulário inadequado."
                case "134":
                    throw new Exception("Message blocked by forbidden content");

                //"Aggregate is not configured on Platform or not Actived."
                case "135":
                    throw new Exception("Aggregate is Invalid or Inactive");

                //"Mensagens foram removidas da fila por estarem expiradas."
                case "136":
                    throw new Exception("Message expired");

                //"O numero de destino nao esta atendido pela operadora"
                case "140":
                    throw new Exception("Mobile number not covered");

                //"Destino não tem serviço internacional ativado"
                case "141":
                    throw new Exception("International sending not allowed");

                //"O serviço não foi contratado pelo aparelho ou o aparelho não pode receber mensagens"
                case "145":
                    throw new Exception("Inactive mobile number");

                //"Assim que uma mensagem recebe um determinado tempo na fila da operadora, ela é expirada pela própria operadora. As regras de expiração variam de acordo com a operadora"
                case "150":
                    throw new Exception("Message expired in operator");

                //"Operadora não está recebendo ou enviando mensagens devido à falha de rede"
                case "160":
                    throw new Exception("Operator network error");

                //"Mensagem rejeitada pela operadora. Isso pode acontecer por vários motivos, entre eles: Remetentes não autorizados; Remetentes não habilitados; Destinatário não no range de numeração da operadora; Destinatário não habilitado a receber mensagens ou planos da operadora que não tem permissão de recebimento"
                case "161":
                    throw new Exception("Message rejected by operator");

                //"Mensagem cancelada ou barrada pela operadora. Geralmente esta issue vem junto com mensagens expiradas na operadora"
                case "162":
                    throw new Exception("Message cancelled or blocked by operator");

                //"Mensagem inválida"
                case "170":
                    throw new Exception("Bad message");

                //"Destino errado"
                case "171":
                    throw new Exception("Bad number");

                //"Parâmetro faltando"
                case "172":
                    throw new Exception("Missing parameter");

                //"Id da mensagem não encontrado"
                case "180":
                    throw new Exception("Message ID notfound");

                //"Ocorreu algum problema inesperado e que não foi mapeado. A Zenvia tentará resolver o problema e ao mesmo tempo te retornará um disk-to-disk caso haja necessidade."
                case "190":
                    throw new Exception("Unknown error");

                //"Erro de limite de conta atingido"
                case "210":
                    throw new Exception("Messages scheduled but Account Limit Reached");

                //"arquivo inválido, incompleto,...."
                case "240":
                    throw new Exception("File empty or not sent");

                //"Arquivo muito grande..."
                case "241":
                    throw new Exception("File too large");

                //"Error reading file"
                case "242":
                    throw new Exception("File readerror");

                //"Encontradas mensagens no input box"
                case "300":
                    throw new Exception("Received messages found");

                //"Nenhuma mensagem encontrada no input box"
                case "301":
                    throw new Exception("No received messages found");

                //"Entidade salva"
                case "400":
                    throw new Exception("Entity saved");

                //"Erro de autenticação"
                case "900":
                    throw new Exception("Authentication error");

                //"Tipo de conta não suporta essa operação"
                case "901":
                    throw new Exception("Account type not support this operation.");

                //"Limite da conta atingido, entre em contato com o suporte"
                case "990":
                    throw new Exception("Account Limit Reached – Please contact support");

                //"Operação errada solicitada"
                case "998":
                    throw new Exception("Wrong operation requested");

                //"Erro desconhecido"
                case "999":
                    throw new Exception("Unknown Error");
            }
        }
    }
}
