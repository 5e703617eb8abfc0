/*
 * Serves authenticated callers either the full list of BandeiraModel records or one record by id.
 * Both come from the repository on BaseController's unit of work and are returned with HTTP 200.
 */
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class BandeiraController : BaseController
    {
        [HttpGet]
        [Authorize]
        public IHttpActionResult Get()
        {
            Data.Models.BandeiraModel[] lst = UnitOfWork.BandeiraRepository.Get().ToArray();
            return Ok(lst);
        }

        [HttpGet]
        [Authorize]
        public IHttpActionResult Get(int id)
        {
            Data.Models.BandeiraModel model = UnitOfWork.BandeiraRepository.Find(id);
            return Ok(model);
        }
    }
}
