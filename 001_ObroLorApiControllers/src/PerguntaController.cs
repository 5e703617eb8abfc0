/*
 * Serves authenticated callers either the full list of PerguntaModel records or one record by id.
 * Both come from the repository on BaseController's unit of work and are returned with HTTP 200.
 */
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class PerguntaController : BaseController
    {
        [HttpGet]
        [Authorize]
        public IHttpActionResult Get()
        {
            Data.Models.PerguntaModel[] lst = UnitOfWork.PerguntaRepository.Get().ToArray();
            return Ok(lst);
        }

        [HttpGet]
        [Authorize]
        public IHttpActionResult Get(int id)
        {
            Data.Models.PerguntaModel model = UnitOfWork.PerguntaRepository.Find(id);
            return Ok(model);
        }
    }
}
