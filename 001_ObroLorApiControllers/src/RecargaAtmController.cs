/*
 * Serves ATM kiosks and POS terminals. They validate transit cards, sell card and phone top-ups,
 * record how each sale was paid, log device status, collect the cash box with a commission split,
 * and read device configuration. Each sale is first written to the local database through
 * UnitOfWork, between BeginTransaction and Commit. Card sales are then also sent to the partner
 * service through UnitOfWorkAPI.RecargaParceiroAPI. The AtmTransacao_Id returned by a sale is the
 * key that the confirm, cancel, TEF and cash-note endpoints take later, and those endpoints move
 * Situacao from 0 to 1 or 2. Every action answers with HTTP 200 and a Response carrying a numeric
 * code, a message and a payload, where code 0 means success. Exceptions caught in an action go to
 * TratarException.
 */
using ObroLor.Data.Models;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Integration.TeleIn.Models;
using ObroLor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    /// <summary>
    /// The Authorize attribute rejects unauthenticated requests before any action runs. Business
    /// failures are still returned through Ok with a non-zero Response code, so clients must check
    /// that code and not the HTTP status.
    /// </summary>
    [Authorize]
    public class RecargaAtmController : BaseController
    {
        /// <summary>
        /// Validates a printed transit card number locally and then asks the partner API whether it
        /// can take a top-up. The partner's type and value limits are copied into the response,
        /// IdParceiro is null and no token is required.
        /// </summary>
        [HttpGet]
        public IHttpActionResult ValidarCartao(string cartaoTransporte, string usuarioAPIBil, string senhaAPIBil)
        {
            try
            {
                // The local check runs first, so malformed numbers never reach the partner. The
                // RecargaParceiroException it throws carries code 10 into TratarException.
                if (!Validation.ValidaCartaoTransporte(TipoCartao.CartaoTransporte, cartaoTransporte))
                {
                    throw new RecargaParceiroException(10, "Código do Cartão não corresponde a um cartão existente");
                }

                // The partner call receives the number formatted with this mask, not the raw
                // digits the caller sent.
                var cartao = Function.Mask("##.##.########-#", cartaoTransporte);
                var result = UnitOfWorkAPI.RecargaParceiroAPI.ValidaRecarga(usuarioAPIBil, senhaAPIBil, new CartaoTransporteModel() { CartaoTransporte = cartao });
                // Tipo, ValorMax and ValorMin are nullable on the partner result. If the partner
                // leaves any of them empty, .Value throws and the catch below turns that into an
                // error response.
                var response = new ValidarCartaoResponse() { CartaoTransporte = result.CartaoTransporte, Tipo = result.Tipo.Value, ValorMax = result.ValorMax.Value, ValorMin = result.ValorMin.Value, IdParceiro = null, RequerToken = false };
                return Ok(new Response(0, "sucesso", response));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Validates a card by its internal number. If the partner validation fails for any reason,
        /// the catch tries the same number as an operator card in the local AtmCartao table, so one
        /// endpoint serves both customer cards and operator cards.
        /// </summary>
        [HttpGet]
        public IHttpActionResult ValidarCartao_Interno(decimal numInterno, string usuarioAPIBil, string senhaAPIBil)
        {
            try
            {
                var result = UnitOfWorkAPI.RecargaParceiroAPI.ValidaRecarga(usuarioAPIBil, senhaAPIBil, new CartaoTransporte_InternoModel() { NumInterno = numInterno });
                var response = new ValidarCartaoResponse() { CartaoTransporte = result.CartaoTransporte, Tipo = result.Tipo.Value, ValorMax = result.ValorMax.Value, ValorMin = result.ValorMin.Value, IdParceiro = null, RequerToken = false };
                return Ok(new Response(0, "sucesso", response));
            }
            catch (Exception ex)
            {
                // This fallback runs only after the partner call has thrown. The original
                // exception ex is kept so it can be reported if the number is not an operator card
                // either.
                try
                {
                    var result = UnitOfWork.AtmCartaoRepository.Find(numInterno);
                    if (result != null)
                    {
                        // Situacao 1 counts as active. Any other value gives code 13 with no
                        // payload.
                        if (result.Situacao == 1)
                        {
                            // For an operator card the value limits are zero and the operator's
                            // partner id and name are returned. An empty stored password becomes
                            // null. Token_Req is converted to a bool that tells the terminal
                            // whether a token step is needed.
                            var response = new ValidarCartaoResponse() { CartaoTransporte = numInterno.ToString(), Tipo = 0, ValorMax = 0, ValorMin = 0, IdParceiro = result.IdParceiro, NmOperador = result.NmOperador, SenhaOperador = string.IsNullOrEmpty(result.Senha) ? null : result.Senha, RequerToken = Convert.ToBoolean(result.Token_Req) };
                            return Ok(new Response(0, "sucesso", response));
                        }
                        else
                            return Ok(new Response(13, "Cartão Inativo", null));
                    }
                    else
                    {
                        // The number matched neither a partner card nor an operator card, so the
                        // partner's own error is reported, not a lookup failure.
                        return TratarException(ex);
                    }
                }
                catch (Exception ex2)
                {
                    return TratarException(ex2);
                }
            }
        }

        /// <summary>
        /// Records a multi-card top-up sold at an ATM and then sends it to the partner. The local
        /// header and item rows are committed with Situacao 0 before the partner call. If that call
        /// throws, those rows stay in place and the caller gets the TratarException response.
        /// </summary>
        [HttpPost]
        public IHttpActionResult RealizarRecarga(AtmTransacao model)
        {
            try
            {
                // CartoesTransporte is read without a null check. A missing list throws, and the
                // catch handles it instead of returning code 101.
                if (model.CartoesTransporte.Count == 0)
                {
                    return Ok(new Response(101, "Nenhum cartão de Transporte encontrado para a recarga", null));
                }

                if (model.Atm_Id == 0)
                {
                    return Ok(new Response(102, "Id do ATM não encontrado", null));
                }

                // Sums the card values so they can be compared with the payment split. For
                // example, two cards of 10.00 and 5.00 give 15.00.
                decimal totalCartoes = 0.0m;

                foreach (var ct in model.CartoesTransporte)
                {
                    totalCartoes += ct.Valor;
                }

                // The four payment parts must add up exactly to the card total. ValCred 10 +
                // ValDeb 0 + ValDin 5 + ValPix 0 = 15 passes against the 15.00 above, and 14.99
                // would be rejected with code 103.
                if (model.ValCred + model.ValDeb + model.ValDin + model.ValPix != totalCartoes)
                {
                    throw new RecargaParceiroException(103, "Total da transação não confere com a soma dos valores dos cartões transporte");
                }

                // A sale needs an open cash session for the ATM. Its AtmCaixa_Id ties the
                // transaction to that session.
                var atmCaixa = UnitOfWork.AtmCaixaRepository.FindCurrent(model.Atm_Id);

                if (atmCaixa == null)
                {
                    return Ok(new Response(104, "Nenhum caixa aberto para esse Atm.", null));
                }

                // Everything from here up to Commit is one database unit: the header row and every
                // card row are written together.
                UnitOfWork.BeginTransaction();

                var atmTransacao = new AtmTransacaoModel()
                {
                    Atm_Id = model.Atm_Id,
                    AtmCaixa_Id = atmCaixa.AtmCaixa_Id,
                    Data = DateTime.Now,
                    IdParceiro = model.IdParceiro,
                    Tipo = model.Tipo,
                    Situacao = 0,
                    ValDin = model.ValDin,
                    ValDeb = model.ValDeb,
                    ValCred = model.ValCred,
                    ValPix = model.ValPix,
                    AtmComissao_Id = null,
                    AtmSangria_Id = null,
                    TipoDisp = 0
                };

                // The id comes from a sequence before the insert, because each card row below
                // needs it as a foreign key.
                atmTransacao.AtmTransacao_Id = UnitOfWork.AtmTransacaoRepository.GetNewSequence();
                UnitOfWork.AtmTransacaoRepository.Insert(atmTransacao);

                List<AtmTransacaoCTModel> listAtmTransacaoCT = new List<AtmTransacaoCTModel>();
                foreach (var ct in model.CartoesTransporte)
                {
                    // Card numbers are stored in the masked format, matching what ValidarCartao
                    // sends to the partner.
                    var cartao = Function.Mask("##.##.########-#", ct.CT_Numero);

                    var objAtmTransacaoCT = new AtmTransacaoCTModel()
                    {
                        AtmTransacao_Id = atmTransacao.AtmTransacao_Id,
                        CT_Numero = cartao,
                        Valor = ct.Valor
                    };
                    UnitOfWork.AtmTransacaoCTRepository.Insert(objAtmTransacaoCT);
                    listAtmTransacaoCT.Add(objAtmTransacaoCT);
                }

                // The commit comes before the partner call, so the partner is never asked to load
                // a card the local database has not recorded.
                UnitOfWork.Commit();

                // The partner receives only two payment forms: 1 when any cash was paid and 0
                // otherwise. A sale of 5 cash + 10 debit is sent as 1.
                int formaPagto = model.ValDin > 0 ? 1 : 0;
                // The list passed here holds the same AtmTransacaoCTModel objects that were
                // inserted, with masked numbers and values.
                UnitOfWorkAPI.RecargaParceiroAPI.RealizarRecarga(model.UsuarioAPIBil, model.SenhaAPIBil, listAtmTransacaoCT, formaPagto);

                return Ok(new Response(0, "Sucesso.", atmTransacao));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Same flow as RealizarRecarga for POS terminals. The open cash session is looked up per
        /// agent, user and device, and the transaction is marked with TipoDisp 1, the agent, the
        /// user, the POS CaixaId and the POS version. AtmCaixa_Id is set to 1 for every POS sale.
        /// </summary>
        [HttpPost]
        public IHttpActionResult RealizarRecargaPOS(AtmTransacao model)
        {
            try
            {
                if (model.CartoesTransporte.Count == 0)
                {
                    return Ok(new Response(101, "Nenhum cartão de Transporte encontrado para a recarga", null));
                }

                if (model.Atm_Id == 0)
                {
                    return Ok(new Response(102, "Id do ATM não encontrado", null));
                }

                decimal totalCartoes = 0.0m;

                foreach (var ct in model.CartoesTransporte)
                {
                    totalCartoes += ct.Valor;
                }

                if ((model.ValCred + model.ValDeb + model.ValDin + model.ValPix) != totalCartoes)
                {
                    throw new RecargaParceiroException(103, "Total da transação não confere com a soma dos valores dos cartões transporte");
                }


                // AgenteId and UsuarioId are the controller's values for the authenticated caller.
                // An empty result is signalled by CaixaId 0, not by null.
                var posCaixa = UnitOfWork.PosCaixaRepository.GetCaixaAbertoByAgenteUsuario(this.AgenteId, this.UsuarioId, model.Atm_Id);
                if (posCaixa.CaixaId == 0)
                {
                    return Ok(new Response(105, "Nenhum caixa aberto para a POS.", null));
                }

                UnitOfWork.BeginTransaction();

                // ValPix is stored and counted in the total check above. The partner still
                // receives only the cash/non-cash flag below.
                var atmTransacao = new AtmTransacaoModel()
                {
                    Atm_Id = model.Atm_Id,
                    AtmCaixa_Id = 1,
                    Data = DateTime.Now,
                    IdParceiro = model.IdParceiro,
                    Tipo = model.Tipo,
                    Situacao = 0,
                    ValDin = model.ValDin,
                    ValDeb = model.ValDeb,
                    ValCred = model.ValCred,
                    ValPix = model.ValPix,
                    AtmComissao_Id = null,
                    AtmSangria_Id = null,
                    TipoDisp = 1,
                    AgenteId = this.AgenteId,
                    UsuarioId = this.UsuarioId,
                    CaixaId = posCaixa.CaixaId,
                    VersaoPos = model.VersaoPos
                };

                atmTransacao.AtmTransacao_Id = UnitOfWork.AtmTransacaoRepository.GetNewSequence();
                UnitOfWork.AtmTransacaoRepository.Insert(atmTransacao);

                List<AtmTransacaoCTModel> listAtmTransacaoCT = new List<AtmTransacaoCTModel>();
                foreach (var ct in model.CartoesTransporte)
                {
                    var cartao = Function.Mask("##.##.########-#", ct.CT_Numero);

                    var objAtmTransacaoCT = new AtmTransacaoCTModel()
                    {
                        AtmTransacao_Id = atmTransacao.AtmTransacao_Id,
                        CT_Numero = cartao,
                        Valor = ct.Valor
                    };
                    UnitOfWork.AtmTransacaoCTRepository.Insert(objAtmTransacaoCT);
                    listAtmTransacaoCT.Add(objAtmTransacaoCT);
                }

                UnitOfWork.Commit();

                int formaPagto = model.ValDin > 0 ? 1 : 0;
                // This is the POS variant of the partner call; the arguments are built the same
                // way as in RealizarRecarga.
                UnitOfWorkAPI.RecargaParceiroAPI.RealizarRecargaPOS(model.UsuarioAPIBil, model.SenhaAPIBil, listAtmTransacaoCT, formaPagto);

                return Ok(new Response(0, "Sucesso.", atmTransacao));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Marks a recorded card sale as confirmed (Situacao 1) and then forwards the confirmation
        /// for all of its cards to the partner. The local update is committed first, so a partner
        /// failure leaves the local row confirmed.
        /// </summary>
        [HttpPost]
        public IHttpActionResult ConfirmarRecarga(AtmTransacao model)
        {
            try
            {
                // Find signals a missing row with AtmTransacao_Id 0 instead of null, which is what
                // the next check relies on.
                var result = UnitOfWork.AtmTransacaoRepository.Find(model.AtmTransacao_Id);

                if (result.AtmTransacao_Id == 0)
                {
                    return Ok(new Response(107, "Transação não encontrada.", null));
                }

                UnitOfWork.BeginTransaction();
                result.Situacao = 1;
                UnitOfWork.AtmTransacaoRepository.Update(result);
                UnitOfWork.Commit();

                // The card rows are reloaded from the database by transaction id, so the request
                // only needs to carry AtmTransacao_Id and the partner credentials.
                var listAtmTransacaoCT = UnitOfWork.AtmTransacaoCTRepository.GetByAtmTransacao_Id(model.AtmTransacao_Id);
                UnitOfWorkAPI.RecargaParceiroAPI.ConfirmarRecarga(model.UsuarioAPIBil, model.SenhaAPIBil, listAtmTransacaoCT);

                return Ok(new Response(0, "Sucesso.", result));
            }
            catch (Exception ex)
            {
                // The request model is attached to the exception's Data so that TratarException
                // has it. This is the only action here that does so.
                ex.Data.Add("model", model);
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Marks a recorded card sale as cancelled (Situacao 2), stores the reason in Erro,
        /// commits, and then sends the cancellation for every card row to the partner.
        /// </summary>
        [HttpPost]
        public IHttpActionResult CancelarRecarga(AtmTransacao model)
        {
            try
            {
                var result = UnitOfWork.AtmTransacaoRepository.Find(model.AtmTransacao_Id);

                if (result.AtmTransacao_Id == 0)
                {
                    return Ok(new Response(107, "Transação não encontrada.", null));
                }

                // The transaction lookup runs before the reason check, and both failures use code
                // 107, so clients must tell them apart by the message.
                if (string.IsNullOrEmpty(model.MotivoCancelamento))
                {
                    return Ok(new Response(107, "Motivo do cancelamento não informado.", null));
                }

                UnitOfWork.BeginTransaction();
                result.Situacao = 2;
                result.Erro = model.MotivoCancelamento;
                UnitOfWork.AtmTransacaoRepository.Update(result);
                UnitOfWork.Commit();

                var listAtmTransacaoCT = UnitOfWork.AtmTransacaoCTRepository.GetByAtmTransacao_Id(model.AtmTransacao_Id);
                UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(model.UsuarioAPIBil, model.SenhaAPIBil, listAtmTransacaoCT);

                return Ok(new Response(0, "Sucesso.", result));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Records a phone top-up locally with Situacao 0 and one phone row. Unlike card sales,
        /// nothing is sent to the partner here, and ValPix is neither checked nor stored.
        /// </summary>
        [HttpPost]
        public IHttpActionResult RealizarRecargaCel(AtmTransacao model)
        {
            try
            {
                if (model.Celular == null)
                {
                    return Ok(new Response(101, "Telefone Celular não encontrado para a recarga", null));
                }

                if (model.Atm_Id == 0)
                {
                    return Ok(new Response(102, "Id do ATM não encontrado", null));
                }

                // The phone total check uses only credit, debit and cash. For example, 10 credit +
                // 0 debit + 5 cash must equal a phone Valor of 15.
                if ((model.ValCred + model.ValDeb + model.ValDin) != model.Celular.Valor)
                {
                    throw new RecargaParceiroException(103, "Total da transação não confere com o valor da recarga do celular");
                }

                var atmCaixa = UnitOfWork.AtmCaixaRepository.FindCurrent(model.Atm_Id);

                if (atmCaixa == null)
                {
                    return Ok(new Response(104, "Nenhum caixa aberto para esse Atm.", null));
                }

                UnitOfWork.BeginTransaction();

                var atmTransacao = new AtmTransacaoModel()
                {
                    Atm_Id = model.Atm_Id,
                    AtmCaixa_Id = atmCaixa.AtmCaixa_Id,
                    Data = DateTime.Now,
                    IdParceiro = model.IdParceiro,
                    Tipo = model.Tipo,
                    Situacao = 0,
                    ValDin = model.ValDin,
                    ValDeb = model.ValDeb,
                    ValCred = model.ValCred,
                    AtmComissao_Id = null,
                    AtmSangria_Id = null
                };

                atmTransacao.AtmTransacao_Id = UnitOfWork.AtmTransacaoRepository.GetNewSequence();
                UnitOfWork.AtmTransacaoRepository.Insert(atmTransacao);

                // The operator enum is cast to int for storage.
                AtmTransacaoCelModel celular = new AtmTransacaoCelModel()
                {
                    AtmTransacao_Id = atmTransacao.AtmTransacao_Id,
                    CEL_Numero = model.Celular.Cel_Numero,
                    CEL_Operadora = (int)model.Celular.Cel_Operadora,
                    Valor = model.Celular.Valor
                };
                UnitOfWork.AtmTransacaoCelRepository.Insert(celular);

                // The header and phone row are committed together. No partner call follows, unlike
                // RealizarRecarga.
                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", atmTransacao));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Sets Situacao 1 on a phone top-up. It only updates the local row, with no partner call
        /// and no item reload.
        /// </summary>
        [HttpPost]
        public IHttpActionResult ConfirmarRecargaCel(AtmTransacao model)
        {
            try
            {
                var result = UnitOfWork.AtmTransacaoRepository.Find(model.AtmTransacao_Id);

                if (result.AtmTransacao_Id == 0)
                {
                    return Ok(new Response(107, "Transação não encontrada.", null));
                }

                UnitOfWork.BeginTransaction();
                result.Situacao = 1;
                UnitOfWork.AtmTransacaoRepository.Update(result);
                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", result));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Sets Situacao 2 on a phone top-up and stores the reason, with the same checks and shared
        /// 107 code as CancelarRecarga. Nothing is sent to any external API.
        /// </summary>
        [HttpPost]
        public IHttpActionResult CancelarRecargaCel(AtmTransacao model)
        {
            try
            {
                var result = UnitOfWork.AtmTransacaoRepository.Find(model.AtmTransacao_Id);

                if (result.AtmTransacao_Id == 0)
                {
                    return Ok(new Response(107, "Transação não encontrada.", null));
                }

                if (string.IsNullOrEmpty(model.MotivoCancelamento))
                {
                    return Ok(new Response(107, "Motivo do cancelamento não informado.", null));
                }

                UnitOfWork.BeginTransaction();
                result.Situacao = 2;
                result.Erro = model.MotivoCancelamento;
                UnitOfWork.AtmTransacaoRepository.Update(result);
                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", result));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Stores the card-payment (TEF) authorisation data for an ATM transaction under a new TEF
        /// id. The request model is returned with that id filled in.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetAtmTransacaoTef(AtmTransacaoTef model)
        {
            try
            {
                // Each required field is checked in this order and the first missing one is
                // reported with code 108. Autorizacao and Nomeportador are copied without checks.
                // The existence of AtmTransacao_Id is not checked here.
                if (model.AtmTransacao_Id == 0) return Ok(new Response(108, "Campo AtmTransacao_Id deve ser preenchido.", null));
                if (model.AutorizacaoDataHora == DateTime.MinValue) return Ok(new Response(108, "Campo AutorizacaoDataHora deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.TransacaoId)) return Ok(new Response(108, "Campo TransacaoId deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.Instituicao)) return Ok(new Response(108, "Campo Instituicao deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.ModPagamento)) return Ok(new Response(108, "Campo ModPagamento deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.NsuHost)) return Ok(new Response(108, "Campo NsuHost deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.NsuSiteF)) return Ok(new Response(108, "Campo NsuSiteF deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.NumeroCartao)) return Ok(new Response(108, "Campo NumeroCartao deve ser preenchido.", null));

                // The sequence read and the insert share one transaction.
                UnitOfWork.BeginTransaction();

                // The generated id is written back onto the request model, which is what the
                // response returns.
                model.AtmTransacaoTEF_Id = UnitOfWork.AtmTransacaoTEFRepository.GetNewSequence();
                var TEF = new AtmTransacaoTEFModel()
                {
                    AtmTransacaoTef_Id = model.AtmTransacaoTEF_Id,
                    AtmTransacao_Id = model.AtmTransacao_Id,
                    Autorizacao = model.Autorizacao,
                    AutorizacaoDataHora = model.AutorizacaoDataHora,
                    TransacaoId = model.TransacaoId,
                    Instituicao = model.Instituicao,
                    ModPagamento = model.ModPagamento,
                    NsuHost = model.NsuHost,
                    NsuSiteF = model.NsuSiteF,
                    Nomeportador = model.Nomeportador,
                    NumeroCartao = model.NumeroCartao
                };

                UnitOfWork.AtmTransacaoTEFRepository.Insert(TEF);

                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// POS variant of SetAtmTransacaoTef. NumeroCartao is optional here, and a credit payment
        /// also reclassifies the parent transaction inside the same database transaction.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetPOSTransacaoTef(AtmTransacaoTef model)
        {
            try
            {
                if (model.AtmTransacao_Id == 0) return Ok(new Response(108, "Campo AtmTransacao_Id deve ser preenchido.", null));
                if (model.AutorizacaoDataHora == DateTime.MinValue) return Ok(new Response(108, "Campo AutorizacaoDataHora deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.TransacaoId)) return Ok(new Response(108, "Campo TransacaoId deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.Instituicao)) return Ok(new Response(108, "Campo Instituicao deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.ModPagamento)) return Ok(new Response(108, "Campo ModPagamento deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.NsuHost)) return Ok(new Response(108, "Campo NsuHost deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.NsuSiteF)) return Ok(new Response(108, "Campo NsuSiteF deve ser preenchido.", null));

                UnitOfWork.BeginTransaction();

                model.AtmTransacaoTEF_Id = UnitOfWork.AtmTransacaoTEFRepository.GetNewSequence();
                var TEF = new AtmTransacaoTEFModel()
                {
                    AtmTransacaoTef_Id = model.AtmTransacaoTEF_Id,
                    AtmTransacao_Id = model.AtmTransacao_Id,
                    Autorizacao = model.Autorizacao,
                    AutorizacaoDataHora = model.AutorizacaoDataHora,
                    TransacaoId = model.TransacaoId,
                    Instituicao = model.Instituicao,
                    ModPagamento = model.ModPagamento,
                    NsuHost = model.NsuHost,
                    NsuSiteF = model.NsuSiteF,
                    Nomeportador = model.Nomeportador,
                    NumeroCartao = model.NumeroCartao
                };

                UnitOfWork.AtmTransacaoTEFRepository.Insert(TEF);

                // The null-conditional makes a missing DebitoCredito compare as not credit. Case
                // is ignored, so "c" and "C" both trigger UpdateToCredito.
                if (model.DebitoCredito?.ToUpper() == "C")
                {
                    UnitOfWork.AtmTransacaoRepository.UpdateToCredito(model.AtmTransacao_Id);
                }

                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Records the notes inserted into the ATM for a transaction, one row per entry in Cedulas.
        /// These rows are what GetAtmCofre and SetAtmSangria later read back as the box contents.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetAtmTransacaoDin(AtmTransacaoDin model)
        {
            try
            {
                if (model.AtmTransacao_Id == 0) return Ok(new Response(108, "Campo AtmTransacao_Id deve ser preenchido.", null));
                if (model.Cedulas.Count == 0) return Ok(new Response(108, "Campo Cedulas deve ser preenchido.", null));

                // Only these note values are accepted. Decimal equality ignores scale, so 20 and
                // 20.00 both match.
                List<decimal> cedulas = new List<decimal> { 2.00m, 5.00m, 10.00m, 20.00m, 50.00m, 100.00m };

                // Every entry is validated before the transaction opens, so one bad note rejects
                // the whole request and nothing is written.
                foreach (var cedula in model.Cedulas)
                {
                    if (!cedulas.Any(s => s == cedula.ValCedula)) return Ok(new Response(108, "Campo ValCedula com valor inválido.", null));

                    if (!(cedula.QtdCedula > 0)) return Ok(new Response(108, "Campo QtdCedula com valor inválido.", null));
                }

                // Duplicate denominations are not merged: two entries of 10.00 produce two rows.
                UnitOfWork.BeginTransaction();

                foreach (var cedula in model.Cedulas)
                {
                    var atmTransacaoDin = new AtmTransacaoDinModel()
                    {
                        AtmTransacao_Id = model.AtmTransacao_Id,
                        ValCedula = cedula.ValCedula,
                        QtdCedula = cedula.QtdCedula
                    };

                    UnitOfWork.AtmTransacaoDinRepository.Insert(atmTransacaoDin);
                }

                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Stores a device status snapshot. It then, in a separate step, sends a single
        /// out-of-paper alert to support by email and SMS and records that the alert was sent.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetAtmLog(AtmLog model)
        {
            try
            {
                if (model.Atm_Id == 0) return Ok(new Response(109, "Campo Atm_Id deve ser preenchido.", null));
                if (model.DataHora == DateTime.MinValue) return Ok(new Response(109, "Campo DataHora deve ser preenchido.", null));
                // The paper status allows 0 to 2, while every other status and enabled flag allows
                // only 0 or 1. All of them fail with code 109.
                if ((model.Imp_Papel_Sta > 2) || model.Imp_Papel_Sta < 0) return Ok(new Response(109, "Campo Imp_Papel_Sta está com um valor inválido. O valor correto deve estar entre 0 e 2.", null));
                if ((model.Imp_Tampa_Sta > 1) || model.Imp_Tampa_Sta < 0) return Ok(new Response(109, "Campo Imp_Tampa_Sta está com um valor inválido. O valor correto deve estar entre 0 e 1.", null));
                if ((model.PinPad_Sta > 1) || model.PinPad_Sta < 0) return Ok(new Response(109, "Campo PinPad_Sta está com um valor inválido. O valor correto deve estar entre 0 e 1.", null));
                if ((model.Noteiro_Sta > 1) || model.Noteiro_Sta < 0) return Ok(new Response(109, "Campo Noteiro_Sta está com um valor inválido. O valor correto deve estar entre 0 e 1.", null));
                if ((model.PinPad_Hab > 1) || model.PinPad_Hab < 0) return Ok(new Response(109, "Campo PinPad_Hab está com um valor inválido. O valor correto deve estar entre 0 e 1.", null));
                if ((model.Noteiro_Hab > 1) || model.Noteiro_Hab < 0) return Ok(new Response(109, "Campo Noteiro_Hab está com um valor inválido. O valor correto deve estar entre 0 e 1.", null));

                UnitOfWork.BeginTransaction();

                // The new log id is set on the request model so that the response returns it.
                model.AtmIdLogId = UnitOfWork.AtmLogRepository.GetNewSequence();
                var log = new AtmLogModel()
                {
                    Atm_Log_Id = model.AtmIdLogId,
                    Atm_Id = model.Atm_Id,
                    DataHora = model.DataHora,
                    Imp_Papel_Sta = model.Imp_Papel_Sta,
                    Imp_Tampa_Sta = model.Imp_Tampa_Sta,
                    Pinpad_Sta = model.PinPad_Sta,
                    Noteiro_Sta = model.Noteiro_Sta,
                    Pinpad_Hab = model.PinPad_Hab,
                    Noteiro_Hab = model.Noteiro_Hab,
                };

                UnitOfWork.AtmLogRepository.Insert(log);

                UnitOfWork.Commit();

                // The configuration is read after the log commit. A failure in this alert section
                // returns an error even though the log row is already saved.
                var configuracoesBobina = UnitOfWork.AtmRepository.GetAtmConfiguracoesBobina(model.Atm_Id);

                // The alert fires only when an alert percentage is configured, the paper status is
                // 1 and AlertaBobinaFim is still false. Later logs with status 1 skip it for as
                // long as that flag stays true.
                if (configuracoesBobina.PercentualAlertaBobina > 0 && model.Imp_Papel_Sta == 1 && !configuracoesBobina.AlertaBobinaFim)
                {
                    var mensagem = "Atenção: Bobina acabou - " + configuracoesBobina.Nome;

                    Notificar(configuracoesBobina.SuporteEmail, configuracoesBobina.SuporteCelular, mensagem, mensagem);

                    // Notificar comes before this update and swallows its own send errors. The
                    // flag is updated whether or not any email or SMS went out.
                    UnitOfWork.BeginTransaction();
                    UnitOfWork.AtmRepository.UpdateAlertaBobinaFim(configuracoesBobina.Atm_Id);
                    UnitOfWork.Commit();
                }

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Records a cash collection for an ATM. The amount must equal exactly what the box holds
        /// and reach the ATM's minimum. The partner's commission is computed from two
        /// configurations, written as one header plus up to two detail rows, and the transactions
        /// are marked with the collection and commission ids.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetAtmSangria(AtmSangria model)
        {
            try
            {
                if (model.Atm_Id == 0)
                {
                    return Ok(new Response(104, "Campo Atm_Id deve ser preenchido.", null));
                }

                if (model.AtmCartao_Id == 0)
                {
                    return Ok(new Response(104, "Campo AtmCartao_Id deve ser preenchido.", null));
                }

                if (model.IdParceiro == 0)
                {
                    return Ok(new Response(104, "Campo IdParceiro deve ser preenchido.", null));
                }

                var atm = UnitOfWork.AtmRepository.Find(model.Atm_Id);

                if (atm == null)
                {
                    return Ok(new Response(104, "O Campo Atm_Id não corresponde a um ATM cadastrado.", null));
                }

                var atmCaixa = UnitOfWork.AtmCaixaRepository.FindCurrent(model.Atm_Id);

                if (atmCaixa == null)
                {
                    return Ok(new Response(104, "Nenhum caixa aberto para esse Atm.", null));
                }

                // GetAtmCofreValue is the box value computed from transactions. It is the same
                // figure GetAtmConfig and GetAtmCofre report.
                var valorCofre = UnitOfWork.AtmTransacaoRepository.GetAtmCofreValue(model.Atm_Id);

                if (valorCofre == 0.0m)
                {
                    return Ok(new Response(104, "Nenhum valor disponível para sangria nesse Atm.", null));
                }

                // The check is exact: a box of 150.00 with ValorSangria 149.99 is rejected, and no
                // partial collection is possible.
                if (model.ValorSangria != valorCofre)
                {
                    return Ok(new Response(104, "O valor identificado no cofre diverge do valor informado da sangria.", null));
                }

                // The minimum applies after the equality check. With ValMinSangria 200 and a box
                // of 150, the request is refused.
                if (atm.ValMinSangria > valorCofre)
                {
                    return Ok(new Response(104, "O Valor disponível para sangria não ultrapassou o valor mínimo permitido.", null));
                }

                //COFRE
                var atmComissaoConfigCofre = UnitOfWork.AtmComissaoRepository.GetAtmComissaoConfigParceiro(model.IdParceiro, (int)AtmTipoTransacao.TarifasCofre);

                //TRANSAÇÕES
                var atmComissaoConfigTransacao = UnitOfWork.AtmComissaoRepository.GetAtmComissaoConfigParceiro(model.IdParceiro, (int)AtmTipoTransacao.TarifasTransacao);

                // Each payment type gets a base amount and a commission for both configurations.
                // All of them stay 0 when the matching configuration is missing or its percentage
                // is not positive.
                decimal transacaoDin = 0.0m;
                decimal transacaoDeb = 0.0m;
                decimal transacaoCred = 0.0m;

                decimal comissaoDin = 0.0m;
                decimal comissaoDeb = 0.0m;
                decimal comissaoCred = 0.0m;

                decimal transacaoDinTarifa = 0.0m;
                decimal transacaoDebTarifa = 0.0m;
                decimal transacaoCredTarifa = 0.0m;

                decimal comissaoDinTarifa = 0.0m;
                decimal comissaoDebTarifa = 0.0m;
                decimal comissaoCredTarifa = 0.0m;

                // The two boolean flags select the payment type: true,false for cash, false,true
                // for debit, false,false for credit. The same pattern repeats for the box
                // configuration below.
                if (atmComissaoConfigTransacao != null)
                {
                    if (atmComissaoConfigTransacao.PercDin > 0)
                    {
                        transacaoDin = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasTransacao, true, false); //TIPO TRANSACAO = 1 (recargas), apenas dinheiro, tudo que não atingiu comissão
                        comissaoDin = transacaoDin * (atmComissaoConfigTransacao.PercDin / 100);
                    }

                    if (atmComissaoConfigTransacao.PercDeb > 0)
                    {
                        transacaoDeb = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasTransacao, false, true);
                        comissaoDeb = transacaoDeb * (atmComissaoConfigTransacao.PercDeb / 100);
                    }

                    if (atmComissaoConfigTransacao.PercCred > 0)
                    {
                        transacaoCred = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasTransacao, false, false);
                        comissaoCred = transacaoCred * (atmComissaoConfigTransacao.PercCred / 100);
                    }
                }

                // The box configuration repeats the same three calculations with TarifasCofre as
                // the transaction type. Each percentage is divided by 100, so 1000.00 at PercDin
                // 2.5 gives 25.00.
                if (atmComissaoConfigCofre != null)
                {
                    if (atmComissaoConfigCofre.PercDin > 0)
                    {
                        transacaoDinTarifa = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasCofre, true, false);
                        comissaoDinTarifa = transacaoDinTarifa * (atmComissaoConfigCofre.PercDin / 100);
                    }

                    if (atmComissaoConfigCofre.PercDeb > 0)
                    {
                        transacaoDebTarifa = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasCofre, false, true);
                        comissaoDebTarifa = transacaoDebTarifa * (atmComissaoConfigCofre.PercDeb / 100);
                    }

                    if (atmComissaoConfigCofre.PercCred > 0)
                    {
                        transacaoCredTarifa = UnitOfWork.AtmTransacaoRepository.GetAtmTransacaoValueWithOutComissao(model.Atm_Id, model.IdParceiro, (int)AtmTipoTransacao.TarifasCofre, false, false);
                        comissaoCredTarifa = transacaoCredTarifa * (atmComissaoConfigCofre.PercCred / 100);
                    }
                }

                // The total is the sum of all six parts. For example, 25.00 cash + 4.00 debit + 0
                // credit + 3.00 box cash gives 32.00. These amounts are computed before
                // SetAtmSangria_Id and SetAtmComissao_Id below mark the transactions.
                decimal ValorComissao = (comissaoDin + comissaoDeb + comissaoCred + comissaoDinTarifa + comissaoDebTarifa + comissaoCredTarifa);

                //CÉDULAS (lidas antes de a sangria marcar as transações)
                List<AtmCofreDinModel> listCofreCedulas = UnitOfWork.AtmTransacaoDinRepository.GetAtmCofreCedulas(model.Atm_Id);

                // The collection, its transaction marking and the commission rows are all
                // committed together.
                UnitOfWork.BeginTransaction();

                // ValorTitulo is set to the collection amount and IdTitulo is left null.
                var atmSangria = new AtmSangriaModel()
                {
                    Atm_Id = model.Atm_Id,
                    Data = DateTime.Now,
                    AtmCartao_Id = model.AtmCartao_Id,
                    Valor = model.ValorSangria,
                    IdTitulo = null,
                    ValorTitulo = model.ValorSangria
                };

                // The id is taken from a sequence first, because it is written onto the
                // transactions right after the insert.
                atmSangria.AtmSangria_Id = UnitOfWork.AtmSangriaRepository.GetNewSequence();
                UnitOfWork.AtmSangriaRepository.Insert(atmSangria);

                // Marks the ATM's transactions with this collection id.
                UnitOfWork.AtmTransacaoRepository.SetAtmSangria_Id(model.Atm_Id, atmSangria.AtmSangria_Id);

                // No commission header, detail or marking is written when the total is zero, even
                // if a configuration exists.
                if (ValorComissao > 0)
                {
                    AtmComissaoModel atmComissao = new AtmComissaoModel()
                    {
                        AtmCaixa_Id = atmCaixa.AtmCaixa_Id,
                        AtmSangria_Id = atmSangria.AtmSangria_Id,
                        Atm_Id = atmSangria.Atm_Id,
                        IdParceiro = model.IdParceiro,
                        Valor = ValorComissao
                    };

                    atmComissao.AtmComissao_Id = UnitOfWork.AtmComissaoRepository.GetNewSequence();
                    UnitOfWork.AtmComissaoRepository.Insert(atmComissao);

                    // A detail row is written only for a configuration that exists. It stores the
                    // base amounts, percentages and commissions, so each part of the total can be
                    // traced back.
                    if (atmComissaoConfigTransacao != null)
                    {
                        AtmComissaoDetModel atmComissaoDetTransacao = new AtmComissaoDetModel()
                        {
                            AtmComissao_Id = atmComissao.AtmComissao_Id,
                            TipoTransacao = (int)AtmTipoTransacao.TarifasTransacao,
                            ValDin = transacaoDin,
                            PercDin = atmComissaoConfigTransacao.PercDin,
                            ValComissaoDin = comissaoDin,
                            ValDeb = transacaoDeb,
                            PercDeb = atmComissaoConfigTransacao.PercDeb,
                            ValComissaoDeb = comissaoDeb,
                            ValCred = transacaoCred,
                            PercCred = atmComissaoConfigTransacao.PercCred,
                            ValComissaoCred = comissaoCred
                        };

                        UnitOfWork.AtmComissaoRepository.Insert(atmComissaoDetTransacao);
                    }

                    if (atmComissaoConfigCofre != null)
                    {
                        AtmComissaoDetModel atmComissaoDetCofre = new AtmComissaoDetModel()
                        {
                            AtmComissao_Id = atmComissao.AtmComissao_Id,
                            TipoTransacao = (int)AtmTipoTransacao.TarifasCofre,
                            ValDin = transacaoDinTarifa,
                            PercDin = atmComissaoConfigCofre.PercDin,
                            ValComissaoDin = comissaoDinTarifa,
                            ValDeb = transacaoDebTarifa,
                            PercDeb = atmComissaoConfigCofre.PercDeb,
                            ValComissaoDeb = comissaoDebTarifa,
                            ValCred = transacaoCredTarifa,
                            PercCred = atmComissaoConfigCofre.PercCred,
                            ValComissaoCred = comissaoCredTarifa
                        };

                        UnitOfWork.AtmComissaoRepository.Insert(atmComissaoDetCofre);
                    }

                    // Marks the ATM's transactions with the commission id, inside the same
                    // transaction as the collection.
                    UnitOfWork.AtmTransacaoRepository.SetAtmComissao_Id(model.Atm_Id, atmComissao.AtmComissao_Id);
                }

                // Commit comes after every write. Any exception before this line is handled by
                // TratarException without reaching it.
                UnitOfWork.Commit();

                // The response echoes the stored collection, the computed commission, and the
                // notes read before the transaction opened.
                AtmSangria result = new AtmSangria()
                {
                    AtmSangria_Id = atmSangria.AtmSangria_Id,
                    Atm_Id = atmSangria.Atm_Id,
                    AtmCartao_Id = atmSangria.AtmCartao_Id,
                    Data = atmSangria.Data,
                    IdParceiro = model.IdParceiro,
                    ValorSangria = atmSangria.Valor,
                    ValorComissao = ValorComissao,
                    Cedulas = new List<Cedula>()
                };

                foreach (var cedula in listCofreCedulas)
                {
                    result.Cedulas.Add(new Cedula()
                    {
                        ValCedula = cedula.ValCedula,
                        QtdCedula = cedula.QtdCedula
                    });
                }

                return Ok(new Response(0, "Sucesso.", result));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Loads an ATM's configuration by id and serial together. It adds partner API credentials
        /// and the current box value, and can SMS the partner's active operator cards when the
        /// caller asks for the full-box alert and the box has reached ValMaxSangria.
        /// </summary>
        [HttpPost]
        public IHttpActionResult GetAtmConfig(AtmConfig model)
        {
            try
            {
                if (model.Atm_Id == 0) return Ok(new Response(109, "Campo Atm_Id deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.Serial)) return Ok(new Response(109, "Campo Serial deve ser preenchido.", null));

                // Both id and serial must match, so a correct id with another device's serial
                // returns code 1.
                var result = UnitOfWork.AtmRepository.Find(model.Atm_Id, model.Serial);

                if (result != null)
                {
                    // The stored flags are converted with Convert.ToBoolean, so any non-zero value
                    // becomes true.
                    var atm = new AtmConfig()
                    {
                        Atm_Id = result.Atm_Id,
                        Serial = result.Serial,
                        Nome = result.Nome,
                        IdParceiro = result.IdParceiro,
                        RecCred = Convert.ToBoolean(result.RecCred),
                        RecDeb = Convert.ToBoolean(result.RecDeb),
                        RecDin = Convert.ToBoolean(result.RecDin),
                        RecPix = Convert.ToBoolean(result.RecPix),
                        RecCredCel = Convert.ToBoolean(result.RecCredCel),
                        RecDebCel = Convert.ToBoolean(result.RecDebCel),
                        RecDinCel = Convert.ToBoolean(result.RecDinCel),
                        ValMinSangria = result.ValMinSangria,
                        ValMaxSangria = result.ValMaxSangria,
                        Situacao = Convert.ToBoolean(result.Situacao),
                        AlertaCofreCheio = model.AlertaCofreCheio,
                        ValCofre = UnitOfWork.AtmTransacaoRepository.GetAtmCofreValue(result.Atm_Id),
                        IntegradorTEF = result.IntegradorTEF
                    };

                    // Credentials are filled in only when a connection record exists. Otherwise
                    // UsuarioAPIBil and SenhaAPIBil are left unset.
                    var api = UnitOfWork.AtmRepository.GetCnxBilhetagem(model.Atm_Id);
                    if (api != null)
                    {
                        atm.UsuarioAPIBil = api.Login;
                        atm.SenhaAPIBil = api.Senha;
                    }

                    // The alert is sent only when the caller requests it. The threshold is
                    // inclusive: a box of 1000 with ValMaxSangria 1000 triggers it.
                    if (atm.AlertaCofreCheio)
                    {
                        if (atm.ValCofre >= result.ValMaxSangria)
                        {
                            var atmCartoes = UnitOfWork.AtmCartaoRepository.FindAtivoByIdParceiro(atm.IdParceiro);
                            string titulo = "Recarga Fácil:";
                            string mensagem = "Favor realizar sangria no ATM: " + result.Nome + ".";

                            foreach (var atmCartao in atmCartoes)
                            {
                                if (!string.IsNullOrEmpty(atmCartao.Token_FoneCel))
                                {
                                    // The message id is the operator card id, an underscore and
                                    // the current time as 14 digits, so card 42 gets "42_"
                                    // followed by the timestamp. Cards without a phone are
                                    // skipped.
                                    UnitOfWorkAPI.ZenviaAPI.SendSMS(atmCartao.AtmCartao_Id.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"), titulo, mensagem, atmCartao.Token_FoneCel);
                                }
                            }
                        }
                    }

                    return Ok(new Response(0, "Sucesso.", atm));
                }
                else
                {
                    return Ok(new Response(1, "Atm não encontrado com esse serial", null));
                }
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// GET variant that finds the ATM by serial only and builds the same configuration with the
        /// same full-box alert. For agent-network clients it also requires an open POS cash session
        /// from today and applies the agent's cash-sale limit.
        /// </summary>
        [HttpGet]
        public IHttpActionResult GetAtmConfig(string serial, bool alertaCofreCheio)
        {
            try
            {
                if (string.IsNullOrEmpty(serial))
                {
                    return Ok(new Response(109, "Parâmetro Serial não pode ser nulo ou vazio.", null));
                }

                // Lookup is by serial alone, unlike the POST variant, so the id comes from the
                // stored row.
                var result = UnitOfWork.AtmRepository.Find(serial);

                if (result != null)
                {
                    var atm = new AtmConfig()
                    {
                        Atm_Id = result.Atm_Id,
                        Serial = result.Serial,
                        Nome = result.Nome,
                        IdParceiro = result.IdParceiro,
                        RecCred = Convert.ToBoolean(result.RecCred),
                        RecDeb = Convert.ToBoolean(result.RecDeb),
                        RecDin = Convert.ToBoolean(result.RecDin),
                        RecPix = Convert.ToBoolean(result.RecPix),
                        RecCredCel = Convert.ToBoolean(result.RecCredCel),
                        RecDebCel = Convert.ToBoolean(result.RecDebCel),
                        RecDinCel = Convert.ToBoolean(result.RecDinCel),
                        ValMinSangria = result.ValMinSangria,
                        ValMaxSangria = result.ValMaxSangria,
                        Situacao = Convert.ToBoolean(result.Situacao),
                        AlertaCofreCheio = alertaCofreCheio,
                        ValCofre = UnitOfWork.AtmTransacaoRepository.GetAtmCofreValue(result.Atm_Id),
                        IntegradorTEF = result.IntegradorTEF
                    };

                    var api = UnitOfWork.AtmRepository.GetCnxBilhetagem(result.Atm_Id);
                    if (api != null)
                    {
                        atm.UsuarioAPIBil = api.Login;
                        atm.SenhaAPIBil = api.Senha;
                    }

                    if (atm.AlertaCofreCheio)
                    {
                        if (atm.ValCofre >= result.ValMaxSangria)
                        {
                            var atmCartoes = UnitOfWork.AtmCartaoRepository.FindAtivoByIdParceiro(atm.IdParceiro);
                            string titulo = "Recarga Fácil:";
                            string mensagem = "Favor realizar sangria no ATM: " + result.Nome + ".";

                            foreach (var atmCartao in atmCartoes)
                            {
                                if (!string.IsNullOrEmpty(atmCartao.Token_FoneCel))
                                {
                                    UnitOfWorkAPI.ZenviaAPI.SendSMS(atmCartao.AtmCartao_Id.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"), titulo, mensagem, atmCartao.Token_FoneCel);
                                }
                            }
                        }
                    }

                    // Validar usuários da rede agente
                    if (this.ClienteId == TokenController.ClienteRedeAgente)
                    {
                        // Checks the open cash session for the calling agent and user on this
                        // device, with CaixaId 0 meaning none. Any SMS alert above has already
                        // gone out even if this check fails.
                        var posCaixa = UnitOfWork.PosCaixaRepository.GetCaixaAbertoByAgenteUsuario(this.AgenteId, this.UsuarioId, atm.Atm_Id);

                        if (posCaixa.CaixaId == 0)
                        {
                            return Ok(new Response(109, "Nenhum caixa aberto para esse usuário.", null));
                        }

                        // Only the date parts are compared, so a session opened late yesterday is
                        // rejected today and must be closed and reopened.
                        if (posCaixa.DataAbertura.Date != DateTime.Now.Date)
                        {
                            return Ok(new Response(109, $"ATENÇÃO: Caixa aberto no dia {posCaixa.DataAbertura.Date}, para continuar realize o fechamento e abertura de um novo caixa para a data de hoje.", null));
                        }

                        // An AgenteId of 0 means no configuration row exists for the agent.
                        var configCT = UnitOfWork.PosAgenteCfgCTRepository.GetConfigAgente(this.AgenteId);

                        if (configCT.AgenteId == 0)
                        {
                            return Ok(new Response(109, "Configurações do agente não encontrado", null));
                        }

                        atm.AlertaBoleto = configCT.BolAlerta;
                        atm.ValorMaximoBoleto = configCT.BolValMax;

                        // Cash-sale totals are computed only when blocking or alerting is on.
                        // Otherwise TotalVendaDinheiro stays unset.
                        if (configCT.BolBloq == 1 || configCT.BolAlerta == 1)
                        {
                            // The total is the sum of ValDin over the open session's transactions,
                            // or 0 when there are none.
                            var lstTransacoes = UnitOfWork.AtmTransacaoRepository.GetTransacaoCaixaPorAtmIdCaixaId(posCaixa.PosId, posCaixa.CaixaId);
                            atm.TotalVendaDinheiro = lstTransacoes.Any() ? lstTransacoes.Sum(t => t.ValDin) : 0.0m;
                            if (configCT.BolBloq == 1)
                            {
                                // The block applies only when the total strictly exceeds the
                                // limit. With BolValMax 500, a total of 520 is refused and 500
                                // passes.
                                if (atm.TotalVendaDinheiro > configCT.BolValMax)
                                {
                                    return Ok(new Response(109, $"Total de vendas em dinheiro ultrapassou o máximo permitido de {configCT.BolValMax:N2}. Realize o fechamento do caixa para continuar.", null));
                                }
                            }
                        }
                    }

                    return Ok(new Response(0, "Sucesso.", atm));
                }
                else
                {
                    return Ok(new Response(1, "Atm não encontrado com esse serial", null));
                }
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Returns the POS settings for a serial. When an autonomous user is linked, it generates
        /// and stores a new GUID token for that user on every call and returns it with the user's
        /// CPFCNPJ as login.
        /// </summary>
        [HttpGet]
        public IHttpActionResult GetPOSConfig(string serial)
        {
            try
            {
                if (string.IsNullOrEmpty(serial))
                {
                    return Ok(new Response(109, "Parâmetro Serial não pode ser nulo ou vazio.", null));
                }

                var result = UnitOfWork.AtmRepository.Find(serial);

                if (result != null)
                {
                    var pos = new PosConfig()
                    {
                        Atm_Id = result.Atm_Id,
                        Serial = result.Serial,
                        Situacao = Convert.ToBoolean(result.Situacao),
                        TelaSempreLigada = Convert.ToBoolean(result.POSTelaSempreLigada),
                        ImprimeReciboCliente = Convert.ToBoolean(result.POSReciboCliente),
                        SessaoEmMinutos = result.TempoSessao
                    };

                    // The token change is committed before the response is built, so every
                    // previously returned token is replaced in storage by this one.
                    if (result.UsuarioAutonomoId > 0)
                    {
                        UnitOfWork.BeginTransaction();
                        var usuario = UnitOfWork.PosUsuarioRepository.Find((decimal)result.UsuarioAutonomoId);
                        usuario.Token = Guid.NewGuid().ToString();
                        UnitOfWork.PosUsuarioRepository.AlterarToken(usuario);
                        UnitOfWork.Commit();

                        pos.UsuarioAutonomo = true;
                        pos.Login = usuario.CPFCNPJ;
                        pos.Token = usuario.Token;
                    }

                    return Ok(new Response(0, "Sucesso.", pos));
                }
                else
                {
                    return Ok(new Response(1, "POS não encontrada com esse serial", null));
                }
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Reports the box value and the notes recorded for it. It uses code 1, with the data still
        /// attached, when the value computed from transactions differs from the value of the notes.
        /// </summary>
        [HttpPost]
        public IHttpActionResult GetAtmCofre(AtmCofre model)
        {
            try
            {
                if (model.Atm_Id == 0) return Ok(new Response(109, "Campo Atm_Id deve ser preenchido.", null));

                // When the box value is not positive, the notes are not read and the note total
                // stays 0. An empty box therefore reports success with no notes.
                decimal valorCofre = UnitOfWork.AtmTransacaoRepository.GetAtmCofreValue(model.Atm_Id);

                AtmCofre atmCofre = new AtmCofre()
                {
                    Atm_Id = model.Atm_Id,
                    Valor = valorCofre,
                    DataHora = DateTime.Now,
                    Cedulas = new List<Cedula>()
                };

                decimal valor = 0.0m;

                if (valorCofre > 0)
                {
                    List<AtmCofreDinModel> listCofreCedulas = UnitOfWork.AtmTransacaoDinRepository.GetAtmCofreCedulas(model.Atm_Id);

                    foreach (var cedula in listCofreCedulas)
                    {
                        atmCofre.Cedulas.Add(new Cedula()
                        {
                            ValCedula = cedula.ValCedula,
                            QtdCedula = cedula.QtdCedula
                        });

                        valor += (cedula.ValCedula * cedula.QtdCedula);
                    }
                }

                // For example, a box of 70.00 against notes of 2 x 20 + 1 x 50 = 90.00 returns
                // code 1 with both figures visible in the payload.
                if (valorCofre != valor)
                {
                    return Ok(new Response(1, "Valor total das transações divergente do valor total das cédulas.", atmCofre));
                }

                return Ok(new Response(0, "Sucesso.", atmCofre));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Stores a new password for an operator card within a transaction. Whether the card exists
        /// is not checked here.
        /// </summary>
        [HttpPost]
        public IHttpActionResult SetPasswordAtmCartao(AtmCartao model)
        {
            try
            {
                if (model.AtmCartao_Id == 0) return Ok(new Response(109, "Campo AtmCartao_Id deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.Senha)) return Ok(new Response(109, "Campo Senha deve ser preenchido.", null));

                UnitOfWork.BeginTransaction();
                UnitOfWork.AtmCartaoRepository.SetPassword(model.AtmCartao_Id, model.Senha);
                UnitOfWork.Commit();

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Generates a six-digit one-time token for an operator card, stores it with a two-minute
        /// expiry, and sends it by SMS to the card's registered phone. The response describes the
        /// card but does not contain the token.
        /// </summary>
        [HttpPost]
        public IHttpActionResult GetTokenAtmCartao(AtmCartao model)
        {
            try
            {
                if (model.AtmCartao_Id == 0) return Ok(new Response(109, "Campo AtmCartao_Id deve ser preenchido.", null));

                var result = UnitOfWork.AtmCartaoRepository.Find(model.AtmCartao_Id);

                if (result == null) return Ok(new Response(109, "Campo AtmCartao_Id não corresponde a um cartão cadastrado.", null));

                string token;
                // The random bytes come from the cryptographic generator.
                using (var rng = new RNGCryptoServiceProvider())
                {
                    byte[] bytes = new byte[4];
                    rng.GetBytes(bytes);
                    // Four random bytes form an unsigned 32-bit number. Modulo 999998 plus 1 gives
                    // a value from 1 to 999998, padded to six digits, so a raw 5 becomes "000006".
                    token = (1 + (BitConverter.ToUInt32(bytes, 0) % 999998u)).ToString().PadLeft(6, '0');
                }

                UnitOfWork.BeginTransaction();
                // The expiry is based on the server's local clock, which CheckTokenAtmCartao
                // compares against.
                UnitOfWork.AtmCartaoRepository.SetToken(result.AtmCartao_Id, token, DateTime.Now.AddMinutes(2));
                UnitOfWork.Commit();

                string titulo = "Recarga Fácil:";
                string mensagem = "Token: " + token + ". Favor digitar esse token para liberação.";

                // The token is sent after the commit, so a failed send still leaves the stored
                // token valid until it expires.
                UnitOfWorkAPI.ZenviaAPI.SendSMS(result.AtmCartao_Id.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"), titulo, mensagem, result.Token_FoneCel);

                // The result has only display fields and the phone; neither the token nor its
                // expiry is included.
                AtmCartao atm = new AtmCartao()
                {
                    AtmCartao_Id = result.AtmCartao_Id,
                    NmOperador = result.NmOperador,
                    IdParceiro = result.IdParceiro,
                    Situacao = result.Situacao,
                    token_FoneCel = result.Token_FoneCel
                };

                return Ok(new Response(0, "Sucesso.", atm));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Checks a token sent by the terminal against the card's stored token and its expiry.
        /// Nothing is changed on success.
        /// </summary>
        [HttpPost]
        public IHttpActionResult CheckTokenAtmCartao(AtmCartao model)
        {
            try
            {
                if (model.AtmCartao_Id == 0) return Ok(new Response(109, "Campo AtmCartao_Id deve ser preenchido.", null));
                if (string.IsNullOrEmpty(model.token)) return Ok(new Response(109, "Campo token deve ser preenchido.", null));

                var result = UnitOfWork.AtmCartaoRepository.Find(model.AtmCartao_Id);

                if (result == null) return Ok(new Response(109, "Campo AtmCartao_Id não corresponde a um cartão cadastrado.", null));

                // This is an exact, case-sensitive string comparison, so leading zeros must be
                // kept: "000006" and "6" do not match.
                if (result.Token_Numero != model.token) return Ok(new Response(109, "Token Inválido.", null));
                // A token whose expiry is still later than the current time passes. At or after
                // expiry it fails.
                if (result.Token_DataVal < DateTime.Now) return Ok(new Response(109, "Token Expirado.", null));

                return Ok(new Response(0, "Sucesso.", model));
            }
            catch (Exception ex)
            {
                return TratarException(ex);
            }
        }

        /// <summary>
        /// Looks up a phone's carrier through the external telecom API. It has no try block, so its
        /// exceptions leave through the Web API pipeline, not TratarException.
        /// </summary>
        [HttpGet]
        public IHttpActionResult GetOperadora(string fone)
        {
            // Non-digits are stripped first, so a number written as (XX)XXXXX-XXXX keeps its 11
            // digits.
            fone = Utils.Function.OnlyNumber(fone);

            // Exactly 11 digits are required: a two-digit area code plus nine digits.
            if (fone.Length != 11)
            {
                throw new Exception("Informe o telefone com 11 dígitos no formato (XX)XXXXX-XXXX!");
            }

            var resultado = UnitOfWorkAPI.TeleInAPI.GetOperadora(fone);
            return Ok(resultado);
        }

        /// <summary>
        /// Sends the same message to every email and every phone in two semicolon-separated lists.
        /// Each send is tried on its own and a failure is only logged, so one bad address does not
        /// stop the rest or fail the caller.
        /// </summary>
        private void Notificar(string emails, string celulares, string titulo, string mensagem)
        {
            if (!string.IsNullOrEmpty(emails))
            {
                string[] emailTo = new string[] { emails };

                // Without a semicolon the whole string is one recipient. Split keeps spaces and
                // empty entries, and those are attempted like any other.
                if (emails.Contains(";"))
                    emailTo = emails.Split(new char[] { ';' });

                foreach (var email in emailTo)
                {
                    // The mensagem argument is passed as the email body; the title is the subject
                    // argument.
                    try
                    {
                        this.EnviarEmail(email, titulo, mensagem, null);
                    }
                    catch (Exception ex)
                    {
                        this.SalvarLog(ex);
                    }
                }
            }

            if (!string.IsNullOrEmpty(celulares))
            {
                // Phones are split the same way, and each SMS gets a fresh GUID as its message id.
                string[] celularTo = new string[] { celulares };

                if (celulares.Contains(";"))
                    celularTo = celulares.Split(new char[] { ';' });

                foreach (var celular in celularTo)
                {
                    try
                    {
                        UnitOfWorkAPI.ZenviaAPI.SendSMS(Guid.NewGuid().ToString(), titulo, mensagem, celular);
                    }
                    catch (Exception ex)
                    {
                        this.SalvarLog(ex);
                    }
                }
            }
        }
    }
}
