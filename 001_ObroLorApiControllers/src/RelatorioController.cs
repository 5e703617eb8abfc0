/*
 * Offers authenticated callers three report actions. One lists open boletos for the caller's
 * AgenteId, inlining non-PDF files as base64. One emails a caixa's boleto to that caixa's agente.
 * One returns the ParcialCaixa result for an open caixa the caller owns. Every action replies with
 * HTTP 200 and a Response whose Code is 0 on success and 1 for a not-found or refused case.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    /// <summary>
    /// The class-level attribute requires authentication for every action, which the AgenteId claim
    /// reads depend on.
    /// </summary>
    [Authorize]
    public class RelatorioController : BaseController
    {
        /// <summary>
        /// These private settings read the same keys as BaseController's Smtp, SmtpPort, Email and
        /// Senha, again on every access.
        /// </summary>
        private string _Smtp { get { return ConfigurationManager.AppSettings["smtp"].ToString(); } }
        private int _SmtpPort { get { return int.Parse(ConfigurationManager.AppSettings["smtp_port"].ToString()); } }
        private string _Email { get { return ConfigurationManager.AppSettings["smtp_email"].ToString(); } }
        private string _Senha { get { return ConfigurationManager.AppSettings["smtp_senha"].ToString(); } }

        [HttpGet]
        public IHttpActionResult ObterBoletosEmAbertos()
        {
            var data = UnitOfWork.PosCaixaFchTituloCTRepository.GetBoletoEmAberto(AgenteId);

            foreach (var item in data)
            {
                if (!string.IsNullOrEmpty(item.CaminhoBoleto))
                {
                    // The extension check goes through ToUpper, so ".pdf" and ".Pdf" both count as
                    // PDF and keep Imagem unchanged. Any other file, such as a ".png", is read
                    // whole into Imagem as base64. A path that no longer exists makes ReadAllBytes
                    // throw.
                    FileInfo fileInfo = new FileInfo(item.CaminhoBoleto);

                    if (fileInfo.Extension.ToUpper() != ".PDF")
                    {
                        item.Imagem = Convert.ToBase64String(File.ReadAllBytes(item.CaminhoBoleto));
                    }
                }
            }

            // The data is returned in both branches, so only Code and Message distinguish an empty
            // result.
            if (data.Any())
                return Ok(new Response(0, "Boletos em aberto", data));
            else
                return Ok(new Response(1, "Nenhum boleto em aberto encontrado", data));
        }

        [HttpGet]
        public IHttpActionResult EnviarBoletoEmail(int caixaId)
        {
            // A not-found record is detected by a zero id on the returned model rather than by
            // null. The checks run in order: caixa, then agente, then boleto.
            var caixa = UnitOfWork.PosCaixaRepository.Find(caixaId);
            
            if (caixa.CaixaId == 0)
                return Ok(new Response(1, "Caixa não encontrado", null));

            var agente = UnitOfWork.PosAgenteRepository.Find(caixa.AgenteId);

            if (agente.AgenteId == 0)
                return Ok(new Response(1, "Agente não encontrado", null));

            var boleto = UnitOfWork.PosCaixaFchTituloCTRepository.GetBoletoPorCaixaId(caixaId);

            if (boleto.CaixaFchtTitId == 0)
                return Ok(new Response(1, $"Boleto não encontrado para o caixa {caixaId}", null));

            string assunto = "Boleto Recarga Fácil DRALERIA";

            // N2 follows the server's current culture for separators. A Valor of 1234.5 becomes
            // "1,234.50" under en-US and "1.234,50" under pt-BR.
            string msg = "<p>Prezado parceiro, segue anexo o boleto bancário para pagamento no valor de R$ "
                + boleto.Valor.ToString("N2")
                + " e vencimento para o dia " 
                + boleto.DataVencimento.ToString("dd/MM/yyyy") 
                + ", referente ao seu saldo devedor com a DRALERIA.</p>";

            // The mail goes to the agente's stored Email, with the boleto file attached by its
            // path.
            Email(agente.Email, assunto, msg, boleto.CaminhoBoleto);

            return Ok(new Response(0, "Boleto enviado ao email com sucesso.", new {
            }));
        }

        [HttpGet]
        public IHttpActionResult ParcialCaixa(decimal caixaId)
        {
            var caixa = UnitOfWork.PosCaixaRepository.Find(caixaId);
            
            // A caixa belonging to another agent gets the same "not found" reply as one that does
            // not exist.
            if (caixa.CaixaId == 0 || caixa.AgenteId != AgenteId)
                return Ok(new Response(1, "Caixa não encontrado", null));

            // A set DataFch marks the caixa as closed, and a closed caixa gets no partial.
            if (caixa.DataFch.HasValue)
                return Ok(new Response(1, "Caixa já fechado", null));

            var parcial = UnitOfWork.PosCaixaRepository.ParcialCaixa(caixa.CaixaId);

            // Copies CaixaId onto the result so the reply identifies the caixa it covers.
            parcial.CaixaId = caixa.CaixaId;

            return Ok(new Response(0, "Parcial de caixa", parcial));                                              

        }

        /// <summary>
        /// Unlike BaseController.EnviarEmail, this always uses the attachment overload and passes
        /// caminhoAnexo as given.
        /// </summary>
        private void Email(string destinatario, string assunto, string mensagem, string caminhoAnexo)
        {
            var email = new ObroLor.Utils.Utils.Email(_Email, _Senha, _Smtp, _SmtpPort);

            StringBuilder msg = new StringBuilder();

            msg.AppendFormat("<html><body>{0}", mensagem);
            msg.AppendFormat("</body></html>");

            email.Enviar(destinatario, assunto, msg.ToString(), true, caminhoAnexo);
        }        
    }

}
