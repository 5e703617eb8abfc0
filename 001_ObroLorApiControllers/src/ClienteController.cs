/*
 * Returns clients reduced to ClienteId, Nome and Ativo, either the whole list or one by id, and
 * both actions require authorization.
 */
using ObroLor.Data.Models;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class ClienteController : BaseController
    {
        [HttpGet]
        [Authorize]
        public IHttpActionResult Get()
        {
            // ToArray runs the query before the response is built.
            var result = UnitOfWork.ClienteRepository.Get().Select(t => new { t.ClienteId, t.Nome, t.Ativo }).ToArray();
            return Ok(result);
        }

        [HttpGet]
        [Authorize]
        public IHttpActionResult Get(int id)
        {
            var model = UnitOfWork.ClienteRepository.Find(id);

            return Ok(new { model.ClienteId, model.Nome, model.Ativo });
        }
    }
}
