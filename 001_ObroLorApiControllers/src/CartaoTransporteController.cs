/*
 * Exposes the signed-in user's transport cards over Web API: listing, registering, deleting,
 * checking a balance and validating a card number. Writes run inside a UnitOfWork transaction, and
 * each action on a single card first checks that the stored card belongs to UsuarioId.
 * Registration and validation both go through RecargaParceiroAPI.ValidaRecarga, and the balance
 * lookup sends the card and the user's CPF to the same partner API.
 */
using System.Web;
using System.Web.Http;
using ObroLor.Api.Filters;
using ObroLor.Data.Models;
using ObroLor.Integration.PayZen.Models;
using ObroLor.Utils;

namespace ObroLor.Api.Controllers
{
    [Authorize]
    public class CartaoTransporteController : BaseController
    {
        [HttpGet]
        public IHttpActionResult Get()
        {
            var Result = UnitOfWork.CartaoTransporteRepository.Get(UsuarioId);
            return Ok(Result);
        }

        [HttpPost]
        public IHttpActionResult Post(CartaoTransporteModel model)
        {
            // The owner is always taken from the authenticated user and replaces any UsuarioId
            // sent in the body, before validation and insert.
            model.UsuarioId = UsuarioId;

            UnitOfWorkAPI.RecargaParceiroAPI.ValidaRecarga(model);

            UnitOfWork.BeginTransaction();

            // The id comes from the repository sequence inside the transaction, so the returned
            // model carries it.
            model.CartaoTransporteId = UnitOfWork.CartaoTransporteRepository.GetNewSequence();

            UnitOfWork.CartaoTransporteRepository.Insert(model);
            UnitOfWork.Commit();
            return Ok(model);
        }

        [HttpDelete]
        public IHttpActionResult Delete(int id)
        {
            UnitOfWork.BeginTransaction();

            var Result = UnitOfWork.CartaoTransporteRepository.Find(id);

            // An id of 0 is treated as not found, and a card owned by another user gets the same
            // message.
            if (Result.CartaoTransporteId == 0 || Result.UsuarioId != UsuarioId)
                return BadRequest("Cartão de Transporte não encontrado.");

            UnitOfWork.CartaoTransporteRepository.Delete(Result);
            UnitOfWork.Commit();
            return Ok(Result);
        }

        [HttpGet]
        public IHttpActionResult ConsultarSaldo(int CartaoTransporteId)
        {
            var Result = UnitOfWork.CartaoTransporteRepository.Find(CartaoTransporteId);

            if (Result.CartaoTransporteId == 0 || Result.UsuarioId != UsuarioId)
                return BadRequest("Cartão de Transporte não encontrado.");

            var usuario = UnitOfWork.UsuarioRepository.Find(UsuarioId);
            return Ok(UnitOfWorkAPI.RecargaParceiroAPI.ConsultaSaldoCpf(Result, usuario.CPF));
        }

        [HttpGet]
        public IHttpActionResult ValidaCartao(string cartaoTransporte)
        {
            CartaoTransporteModel model = new CartaoTransporteModel
            {
                CartaoTransporte = cartaoTransporte
            };

            // Only validates the number; nothing is stored and no owner is set.
            return Ok(UnitOfWorkAPI.RecargaParceiroAPI.ValidaRecarga(model));
        }
    }
}
