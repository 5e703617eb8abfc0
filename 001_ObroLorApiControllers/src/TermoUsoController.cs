/*
 * Serves TermoUsoModel records from the repository. The full list is open to anonymous callers,
 * while reading one by id requires authentication.
 */
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class TermoUsoController : BaseController
    {
        [HttpGet]
        public IHttpActionResult Get()
        {
            Data.Models.TermoUsoModel[] lst = UnitOfWork.TermoUsoRepository.Get().ToArray();
            return Ok(lst);
        }

        [HttpGet]
        [Authorize]
        public IHttpActionResult Get(int id)
        {
            Data.Models.TermoUsoModel model = UnitOfWork.TermoUsoRepository.Find(id);
            return Ok(model);
        }
    }
}
