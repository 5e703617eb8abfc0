/*
 * Holds the plumbing that the controllers in these files inherit. It builds a unit of work for
 * each controller instance and disposes it with the controller. It reads the caller's ids from the
 * request's claims and reads SMTP and log settings from app config on every access. It also turns
 * exceptions into a Response sent with HTTP 200. Exceptions other than RecargaParceiroException
 * are first written as JSON to a year/month log folder and answered with code 999. Partner
 * exceptions skip the log and keep their own code.
 */
using ObroLor.Data;
using ObroLor.Integration;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public abstract class BaseController : ApiController
    {
        /// <summary>
        /// Created in the constructor, so each controller instance has its own, and it is disposed
        /// together with the controller.
        /// </summary>
        protected readonly IUnitOfWork UnitOfWork;
        protected readonly IUnitOfWorkAPI UnitOfWorkAPI;        

        /// <summary>
        /// Each read looks up the first claim of that type on the current identity and parses it. A
        /// missing claim makes First throw, and a non-numeric value makes decimal.Parse throw. An
        /// identity that is not a ClaimsIdentity leaves identity null.
        /// </summary>
        protected decimal UsuarioId
        {
            get
            {
                var identity = User.Identity as System.Security.Claims.ClaimsIdentity;
                return decimal.Parse(identity.Claims.First(c => c.Type == "UsuarioId").Value);
            }
        }

        protected decimal ClienteId
        {
            get
            {
                var identity = User.Identity as System.Security.Claims.ClaimsIdentity;
                return decimal.Parse(identity.Claims.First(c => c.Type == "ClienteId").Value);
            }
        }

        /// <summary>
        /// Returned as the raw claim string with no parsing, so any value is accepted as long as
        /// the claim exists.
        /// </summary>
        protected string SessionId
        {
            get
            {
                var identity = User.Identity as System.Security.Claims.ClaimsIdentity;
                return identity.Claims.First(c => c.Type == "SessionId").Value;
            }
        }

        protected decimal AgenteId
        {
            get
            {
                var identity = User.Identity as System.Security.Claims.ClaimsIdentity;
                return decimal.Parse(identity.Claims.First(c => c.Type == "AgenteId").Value);
            }
        }

        /// <summary>
        /// Settings are read from AppSettings on each access rather than cached. A missing key
        /// makes ToString fail on null, and smtp_port must parse as an int.
        /// </summary>
        private string _caminhoLogErro { get { return ConfigurationManager.AppSettings["caminhoLogErro"].ToString(); } }
        protected string Smtp { get { return ConfigurationManager.AppSettings["smtp"].ToString(); } }
        protected int SmtpPort { get { return int.Parse(ConfigurationManager.AppSettings["smtp_port"].ToString()); } }
        protected string Email { get { return ConfigurationManager.AppSettings["smtp_email"].ToString(); } }
        protected string Senha { get { return ConfigurationManager.AppSettings["smtp_senha"].ToString(); } }

        public BaseController()
        {
            UnitOfWork = new UnitOfWork();
            UnitOfWorkAPI = new UnitOfWorkAPI();
        }

        /// <summary>
        /// Disposes the unit of work before the base disposal, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnitOfWork.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Prefers the first entry of X-Forwarded-For and falls back to REMOTE_ADDR when the header
        /// is absent or empty. A header of "first, second" yields "first", without trimming.
        /// </summary>
        public string GetIPAddress()
        {
            var context = HttpContext.Current;
            var ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                var addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return context.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Writes the exception, serialized as JSON, to a new file under caminhoLogErro, then a
        /// year folder, then a month folder. The file name joins a timestamp to the second with a
        /// random GUID, so two errors in the same second get different files.
        /// </summary>
        public void SalvarLog(Exception ex)
        {
            string caminho = _caminhoLogErro;

            // Directory.CreateDirectory does nothing for a folder that already exists, so each
            // level can be requested on every call.
            if (!File.Exists(caminho))
                Directory.CreateDirectory(caminho);

            caminho += $"/{DateTime.Now.Year}";

            if (!File.Exists(caminho))
                Directory.CreateDirectory(caminho);

            // The month folder is the bare month number with no zero padding, unlike the
            // yyyyMMddHHmmss file name.
            caminho += $"/{DateTime.Now.Month}";

            if (!File.Exists(caminho))
                Directory.CreateDirectory(caminho);

            caminho += "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N") + ".txt";

            // The using block flushes and closes the file even if serialization throws.
            using (StreamWriter sw = new StreamWriter(caminho))
            {
                sw.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        /// <summary>
        /// Both branches answer with HTTP 200, so callers must read Response.Code. The exception's
        /// Data dictionary is sent as the payload in either case.
        /// </summary>
        public IHttpActionResult TratarException(Exception ex)
        {
            if (ex is RecargaParceiroException)
            {
                int code = (ex as RecargaParceiroException).Code;
                return Ok(new Response(code, ex.Message, ex.Data));
            }
            else
            {
                SalvarLog(ex);

                return Ok(new Response(999, ex.Message, ex.Data));
            }
        }

        /// <summary>
        /// Wraps the message in a bare html/body shell. The attachment overload of Enviar is used
        /// only when caminhoAnexo is non-empty.
        /// </summary>
        public void EnviarEmail(string destinatario, string assunto, string mensagem, string caminhoAnexo = null)
        {
            var email = new ObroLor.Utils.Utils.Email(Email, Senha, Smtp, SmtpPort);

            StringBuilder msg = new StringBuilder();

            msg.AppendFormat("<html><body>{0}", mensagem);
            msg.AppendFormat("</body></html>");

            if (!string.IsNullOrEmpty(caminhoAnexo))
                email.Enviar(destinatario, assunto, msg.ToString(), true, caminhoAnexo);
            else
                email.Enviar(destinatario, assunto, msg.ToString(), true);
        }
    }
}
