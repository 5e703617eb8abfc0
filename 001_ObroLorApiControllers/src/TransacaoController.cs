/*
 * Returns the latest confirmed transaction for an ATM serial number, guarded by the fixed-token
 * filter and sent without a Response wrapper.
 */
using ObroLor.Data;
using ObroLor.Data.Models;
using ObroLor.Data.Repository;
using ObroLor.Integration;
using ObroLor.Api.Filters;
using System.ComponentModel.DataAnnotations;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    public class TransacaoController : BaseController
    {

        [HttpGet, AutenticacaoApiTokenFixo]
        public IHttpActionResult GetLastConfirm(string serialNumber)
        {
            var retorno = UnitOfWork.AtmTransacaoRepository.GetLastTransactionConfirm(serialNumber);
            return Ok(retorno);
        }
    }
}
