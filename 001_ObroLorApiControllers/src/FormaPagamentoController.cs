/*
 * Manages the signed-in user's saved payment cards through FormaPagamentoRepository. Every
 * response passes through GetData, which loads the brand and masks the card number down to its
 * last four characters. On create and update, ValidarFormaPagamento asks PayZen for a payment
 * token when the card's brand requires validation, and that token is stored with the card;
 * otherwise Token becomes null. Actions on a single card return NotFound when it belongs to
 * another user.
 */
using ObroLor.Data.Models;
using System;
using System.Linq;
using System.Web.Http;
using ObroLor.Integration.PayZen.Models;
using ObroLor.Utils;

namespace ObroLor.Api.Controllers
{
    [Authorize]
    public class FormaPagamentoController : BaseController
    {
        /// <summary>
        /// Builds the outgoing shape: fills Bandeira from BandeiraId and masks Numero, so "4111
        /// 1111 1111 1234" becomes "*** 1234"; a Numero shorter than four characters makes
        /// Substring throw.
        /// </summary>
        private object GetData(FormaPagamentoModel model)
        {
            model.Bandeira = UnitOfWork.BandeiraRepository.Find(model.BandeiraId);

            return new
            {
                model.FormaPagamentoId,
                model.BandeiraId,
                Numero = "*** " + model.Numero.Substring(model.Numero.Length - 4, 4),
                model.Validade,
                model.TipoCartao,
                model.Bandeira
            };
        }

        private string ValidarFormaPagamento(FormaPagamentoModel model, UsuarioModel usuario)
        {
            model.Bandeira = UnitOfWork.BandeiraRepository.Find(model.BandeiraId);
            // Brands with Validar false skip the gateway, and the method returns null.
            if (model.Bandeira.Validar)
            {
                var Token = new createToken
                {
                    commonRequest = new commonRequest
                    {
                        paymentSource = "EC",
                        submissionDate = DateTime.UtcNow
                    },
                    cardRequest = new cardRequest
                    {
                        number = model.Numero.Replace(" ", ""),
                        scheme = model.Bandeira.Valor,
                        expiryMonth = model.Validade.Month,
                        expiryYear = model.Validade.Year,
                        cardSecurityCode = model.CodigoSeguranca,
                        cardHolderName = model.Nome.ToClearText()
                    },
                    customerRequest = new customerRequest
                    {
                        billingDetails = new billingDetailsRequest
                        {
                            firstName = usuario.Nome.Split(' ').FirstOrDefault().ToClearText(),
                            lastName = usuario.Nome.Split(' ').LastOrDefault().ToClearText(),
                            email = usuario.Email,
                            cellPhoneNumber = usuario.Celular
                        }
                    }
                };

                var createTokenResponse = UnitOfWorkAPI.PayZenAPI.CreateToken(Token);
                // Only the payment token from the gateway response is kept, and it becomes the
                // card's stored Token.
                return createTokenResponse.createTokenResult.commonResponse.paymentToken;
            }

            return null;
        }

        [HttpGet]
        public IHttpActionResult Get()
        {
            var result = UnitOfWork.FormaPagamentoRepository.Get(UsuarioId)
                .Select(model => GetData(model));

            return Ok(result);
        }

        [HttpGet]
        public IHttpActionResult Get(int id)
        {
            var model = UnitOfWork.FormaPagamentoRepository.Find(id);

            if (model.UsuarioId != UsuarioId)
                return NotFound();

            return Ok(GetData(model));
        }

        [HttpPost]
        public IHttpActionResult Post(FormaPagamentoModel model)
        {
            model.UsuarioId = UsuarioId;

            UnitOfWork.BeginTransaction();

            var usuario = UnitOfWork.UsuarioRepository.Find(UsuarioId);
            // The token request runs before the insert, so an exception from the gateway stops the
            // action before anything is written.
            model.Token = ValidarFormaPagamento(model, usuario);

            model.FormaPagamentoId = UnitOfWork.FormaPagamentoRepository.GetNewSequence();

            UnitOfWork.FormaPagamentoRepository.Insert(model);

            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpPut]
        public IHttpActionResult Put(int id, FormaPagamentoModel model)
        {
            // Ownership is checked against the stored card; the body's UsuarioId and
            // FormaPagamentoId are then overwritten with the caller's id and the route id.
            if (UnitOfWork.FormaPagamentoRepository.Find(id).UsuarioId != UsuarioId)
                return NotFound();

            model.UsuarioId = UsuarioId;
            model.FormaPagamentoId = id;
            var usuario = UnitOfWork.UsuarioRepository.Find(UsuarioId);
            model.Token = ValidarFormaPagamento(model, usuario);

            UnitOfWork.BeginTransaction();
            UnitOfWork.FormaPagamentoRepository.Update(model);
            UnitOfWork.Commit();

            return Ok(GetData(model));
        }

        [HttpDelete]
        public IHttpActionResult Delete(int id)
        {
            UnitOfWork.BeginTransaction();

            var model = UnitOfWork.FormaPagamentoRepository.Find(id);

            if (model.UsuarioId != UsuarioId)
                return NotFound();

            UnitOfWork.FormaPagamentoRepository.Delete(model);

            UnitOfWork.Commit();

            // The deleted card's masked data is still returned, which needs a fresh brand lookup
            // in GetData after the delete.
            return Ok(GetData(model));
        }
    }
}
