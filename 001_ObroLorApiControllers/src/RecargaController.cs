/*
 * Creates, tracks and settles transport-card top-ups (recargas) for the authenticated user, paid
 * by bank slip, credit card or bank transfer. Post stores the recarga and its card lines, asks the
 * partner API to perform the top-up, and then runs one payment path. Each payment path cancels the
 * partner top-up when its own integration exception is thrown, and Post saves the outcome on the
 * same model. Card payments may first be scored by ClearSale and are then charged through PayZen;
 * a charge with no authorization number stays Processando until GetProcessar polls PayZen and
 * marks it Pago or Recusado. Get and GetBoletoBase64 read back the caller's recargas, with
 * BindRecarga filling in related data and masking card details.
 */
using ObroLor.Data.Models;
using ObroLor.Integration;
using ObroLor.Integration.BancoBrasil;
using ObroLor.Integration.BancoBrasil.Exceptions;
using ObroLor.Integration.BancoBrasil.Models;
using ObroLor.Integration.ClearSale.Exceptions;
using ObroLor.Integration.ClearSale.Models;
using ObroLor.Integration.PayZen.Exceptions;
using ObroLor.Integration.PayZen.Models;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    [Authorize]
    public class RecargaController : BaseController
    {
        /// <summary>
        /// Each of these properties reads AppSettings on every access, so a changed value takes
        /// effect on the next call. A missing key makes ToString throw on null, and int.Parse or
        /// bool.Parse throw when the text is not a valid number or boolean.
        /// </summary>
        private string _shopName { get { return ConfigurationManager.AppSettings["payzen_shopName"].ToString(); } }
        /// <summary>
        /// Number of days added to the recarga DataHora to get the boleto due date. For example, a
        /// DataHora of 10 March with a setting of 5 gives 15 March.
        /// </summary>
        private int _diasVencimento { get { return int.Parse(ConfigurationManager.AppSettings["bb_diasVencimento"].ToString()); } }
        private string _Smtp { get { return ConfigurationManager.AppSettings["smtp"].ToString(); } }
        private int _SmtpPort { get { return int.Parse(ConfigurationManager.AppSettings["smtp_port"].ToString()); } }
        private string _Email { get { return ConfigurationManager.AppSettings["smtp_email"].ToString(); } }
        private string _Senha { get { return ConfigurationManager.AppSettings["smtp_senha"].ToString(); } }
        /// <summary>
        /// An empty value turns off the matching alert channel in PagamentoTransferencia.
        /// </summary>
        private string _alertaTransferenciaEmail { get { return ConfigurationManager.AppSettings["AlertaTransferenciaEmail"].ToString(); } }
        private string _alertaTransferenciaSMS { get { return ConfigurationManager.AppSettings["AlertaTransferenciaSMS"].ToString(); } }
        /// <summary>
        /// When true, PagamentoCartaoCredito sends the order to ClearSale before charging the card
        /// through PayZen.
        /// </summary>
        private bool _ClearSaleEnabled { get { return bool.Parse(ConfigurationManager.AppSettings["clearSale_enabled"].ToString()); } }

        /// <summary>
        /// Wraps the message text, inserted as is, in a single HTML paragraph and sends it as HTML
        /// (the last argument is true), using the SMTP server and credentials from configuration.
        /// </summary>
        private void Email(string destinatario, string assunto, string mensagem)
        {
            Utils.Utils.Email email = new Utils.Utils.Email(_Email, _Senha, _Smtp, _SmtpPort);

            System.Text.StringBuilder mensagemHTML = new System.Text.StringBuilder();
            mensagemHTML.AppendFormat("<html><body><p>{0}</p>", mensagem);
            mensagemHTML.AppendFormat("</body></html>");

            email.Enviar(destinatario, assunto, mensagemHTML.ToString(), true);
        }

        /// <summary>
        /// Loads the card lines and then the related data for the payment type. For card payments,
        /// the number is reduced to "*** " plus its last four digits, and the security code and
        /// token are cleared, so the returned model does not carry them. For example, "4111 1111
        /// 1111 1234" becomes "*** 1234". A number shorter than four characters makes Substring
        /// throw, and a null FormaPagamentoId or ContaBancariaId makes .Value throw.
        /// </summary>
        private void BindRecarga(RecargaModel model)
        {
            model.RecargaCartoesTransportes = UnitOfWork.RecargaCartaoTransporteRepository.GetByRecargaId(model.RecargaId);

            if (model.Boleto == RecargaTipo.CartaoCredito)
            {
                model.FormaPagamento = UnitOfWork.FormaPagamentoRepository.Find(model.FormaPagamentoId.Value);
                model.FormaPagamento.Bandeira = UnitOfWork.BandeiraRepository.Find(model.FormaPagamento.BandeiraId);
                model.FormaPagamento.Numero = ("*** " + model.FormaPagamento.Numero.Substring(model.FormaPagamento.Numero.Length - 4, 4));
                model.FormaPagamento.CodigoSeguranca = null;
                model.FormaPagamento.Token = null;
            }
            else if (model.Boleto == RecargaTipo.Boleto)
            {
                model.RecargaBoletos = UnitOfWork.RecargaBoletoRepository.GetByRecargaId(model.RecargaId);
            }
            else if (model.Boleto == RecargaTipo.Transferencia)
            {
                model.ContaBancaria = UnitOfWork.ContaBancariaRepository.Find(model.ContaBancariaId.Value);
                model.ContaBancaria.Banco = UnitOfWork.BancoRepository.Find(model.ContaBancaria.BancoId);
                model.ContaBancariaDest = UnitOfWork.ContaBancariaDestRepository.Find(model.ContaBancariaDestId.Value);
                model.ContaBancariaDest.Banco = UnitOfWork.BancoRepository.Find(model.ContaBancariaDest.BancoId);
            }
        }

        /// <summary>
        /// Applies the single-model binding to each item in turn, so one failing item stops the
        /// rest.
        /// </summary>
        private void BindRecarga(ICollection<RecargaModel> models)
        {
            foreach (RecargaModel model in models)
            {
                BindRecarga(model);
            }
        }

        /// <summary>
        /// The boleto id is reserved before the request is built because PreparaRecargaBoleto
        /// embeds it in the client title number. The boleto row is filled from the bank response
        /// and inserted only after registration succeeds, inside the transaction Post has open. A
        /// BancoBrasilException cancels the partner top-up and is rethrown so Post marks the
        /// recarga Recusado; other exceptions pass up without a cancel here.
        /// </summary>
        private void PagamentoBoleto(RecargaModel model, UsuarioModel usuario)
        {
            RecargaBoletoModel recargaBoleto = new RecargaBoletoModel();
            recargaBoleto.RecargaBoletoId = UnitOfWork.RecargaBoletoRepository.GetNewSequence();

            ObroLor.Integration.BancoBrasil.Models.Requisicao requisicao = PreparaRecargaBoleto(model, usuario, recargaBoleto);

            try
            {
                Resposta resposta = UnitOfWorkAPI.BancoBrasilAPI.RegistrarBoleto(requisicao);

                recargaBoleto.RecargaId = model.RecargaId;
                recargaBoleto.Emissao = model.DataHora;
                // Uses the same formula as dataVencimentoTitulo in PreparaRecargaBoleto, so the
                // stored due date matches the registered one.
                recargaBoleto.Vencimento = model.DataHora.AddDays(_diasVencimento);
                recargaBoleto.LinhaDigitavel = resposta.linhaDigitavel;
                recargaBoleto.CodigoBarraNumerico = resposta.codigoBarraNumerico;
                recargaBoleto.CaminhoBoleto = resposta.caminhoBoleto;

                UnitOfWork.RecargaBoletoRepository.Insert(recargaBoleto);
            }
            catch (BancoBrasilException ex)
            {
                UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(model);
                throw ex;
            }
        }

        /// <summary>
        /// The card and its brand are loaded here because Post receives only FormaPagamentoId, and
        /// PreparaRecargaCartao needs the number, expiry, security code and brand value.
        /// </summary>
        private void PagamentoCartaoCredito(RecargaModel model, string cartoes, UsuarioModel usuario)
        {
            model.FormaPagamento = UnitOfWork.FormaPagamentoRepository.Find(model.FormaPagamentoId.Value);
            model.FormaPagamento.Bandeira = UnitOfWork.BandeiraRepository.Find(model.FormaPagamento.BandeiraId);

            createPayment createPayment = PreparaRecargaCartao(model, cartoes, usuario);

            try
            {
                createPaymentResponse createPaymentResponse;

                // ClearSale runs first, so an order it rejects throws before CreatePayment and the
                // card is never charged.
                if (_ClearSaleEnabled)
                {
                    ResponseOrder responseOrder = UnitOfWorkAPI.ClearSaleAPI.Sending(usuario, model, SessionId, ClienteId.ToString(), GetIPAddress(), "Bilhetagem Eletrônica", cartoes);

                    // Only the first order in the ClearSale response is used for the code, status
                    // and score.
                    model.ClearSaleCode = responseOrder.orders.FirstOrDefault().code;
                    model.ClearSaleStatus = responseOrder.orders.FirstOrDefault().status;
                    model.ClearSaleScore = responseOrder.orders.FirstOrDefault().score;
                }

                createPaymentResponse = UnitOfWorkAPI.PayZenAPI.CreatePayment(createPayment);

                model.TransacaoUuId = createPaymentResponse.createPaymentResult.paymentResponse.transactionUuid;
                model.Transacao = createPaymentResponse.createPaymentResult.paymentResponse.transactionId;

                // An empty authorization number means the result is not yet known, so the recarga
                // is left Processando for GetProcessar. Otherwise it is marked Pago and the
                // partner top-up is confirmed at once.
                if (string.IsNullOrEmpty(createPaymentResponse.createPaymentResult.authorizationResponse.number))
                {
                    model.Situacao = RecargaSituacao.Processando;
                }
                else
                {
                    model.Autorizacao = createPaymentResponse.createPaymentResult.authorizationResponse.number;
                    model.AutorizacaoClienteId = ClienteId;
                    model.AutorizacaoDataHora = createPaymentResponse.createPaymentResult.authorizationResponse.date;
                    model.Situacao = RecargaSituacao.Pago;

                    UnitOfWorkAPI.RecargaParceiroAPI.ConfirmarRecarga(model);
                }
            }
            catch (ClearSaleException ex)
            {
                UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(model);

                model.ClearSaleCode = ex.ResponseOrder.orders.FirstOrDefault().code;
                model.ClearSaleStatus = ex.ResponseOrder.orders.FirstOrDefault().status;
                model.ClearSaleScore = ex.ResponseOrder.orders.FirstOrDefault().score;

                throw ex;
            }
            catch (PayZenException ex)
            {
                UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(model);
                throw ex;
            }
        }

        /// <summary>
        /// Sends an alert about a transfer to the configured e-mail address and SMS number. The
        /// model must already have ContaBancaria, ContaBancariaDest and their Banco set. Each
        /// channel is tried on its own, and failures are logged and swallowed, so a failed alert
        /// never fails the recarga or changes its status.
        /// </summary>
        private void PagamentoTransferencia(RecargaModel model)
        {
            string assunto = "Recarga Fácil informa:";
            // Total is formatted with two decimals and the current culture's separators. For
            // example, 1234.5 gives "1,234.50" under an English culture and "1.234,50" under
            // pt-BR.
            string mensagem = string.Format("Transf. entre contas pedido {0} para o banco {1} de {2}/{3}/{4}-{5} no valor de R$ {6}. Favor verificar o extrato para liberação.", model.RecargaId, model.ContaBancariaDest.Banco.Codigo, model.ContaBancaria.Banco.Codigo, model.ContaBancaria.Agencia, model.ContaBancaria.Conta, model.ContaBancaria.ContaDigito, model.Total.ToString("N2"));

            if (!string.IsNullOrEmpty(_alertaTransferenciaEmail))
            {
                try
                {
                    Email(_alertaTransferenciaEmail, assunto, mensagem);
                }
                catch (Exception ex)
                {
                    SalvarLog(ex);
                }
            }

            if (!string.IsNullOrEmpty(_alertaTransferenciaSMS))
            {
                try
                {
                    UnitOfWorkAPI.ZenviaAPI.SendSMS(model.RecargaId.ToString(), assunto, mensagem, _alertaTransferenciaSMS);
                }
                catch (Exception ex)
                {
                    SalvarLog(ex);
                }
            }
        }

        /// <summary>
        /// Builds the PayZen charge request. The amount is sent in cents: a Total of 25.90 becomes
        /// 2590, and Convert.ToInt64 rounds any further decimals. The orderId format, shop name + "
        /// - " + RecargaId, must stay identical to the one GetProcessar uses in FindPayments to
        /// find charges with no stored uuid.
        /// </summary>
        private createPayment PreparaRecargaCartao(RecargaModel model, string cartoes, UsuarioModel usuario)
        {
            createPayment payment = new createPayment();

            payment.commonRequest = new commonRequest()
            {
                paymentSource = "EC",
                submissionDate = DateTime.UtcNow
            };

            payment.threeDSRequest = new threeDSRequest()
            {
                mode = Integration.PayZen.Enums.threeDSMode.MPI_V1_WITH_FALLBACK
            };

            payment.paymentRequest = new paymentRequest()
            {
                amount = Convert.ToInt64(model.Total * 100),
                currency = 986,
                manualValidation = 0
            };

            payment.orderRequest = new orderRequest()
            {
                orderId = _shopName + " - " + model.RecargaId.ToString(),
                extInfo = new extInfo() { key = "CT Transporte", value = cartoes }
            };

            // Spaces are removed from the stored card number. The stored security code is sent as
            // is.
            payment.cardRequest = new cardRequest()
            {
                number = model.FormaPagamento.Numero.Replace(" ", ""),
                scheme = model.FormaPagamento.Bandeira.Valor,
                expiryMonth = model.FormaPagamento.Validade.Month,
                expiryYear = model.FormaPagamento.Validade.Year,
                cardSecurityCode = model.FormaPagamento.CodigoSeguranca,
                cardHolderName = QuoteInject.ToClearText(model.FormaPagamento.Nome)
            };

            // The first name is the first space-separated word and the last name is the last word.
            // For example, "Maria da Silva" gives "Maria" and "Silva", and a one-word name fills
            // both fields. The IP address comes from HttpContext.Current, so this must run inside
            // a request.
            payment.customerRequest = new customerRequest()
            {
                billingDetails = new billingDetailsRequest()
                {
                    firstName = QuoteInject.ToClearText(usuario.Nome.Split(' ').FirstOrDefault()),
                    lastName = QuoteInject.ToClearText(usuario.Nome.Split(' ').LastOrDefault()),
                    email = usuario.Email,
                    cellPhoneNumber = usuario.Celular
                },
                extraDetails = new extraDetailsRequest()
                {
                    ipAddress = System.Web.HttpContext.Current.Request.UserHostAddress
                }
            };

            return payment;
        }

        /// <summary>
        /// Fills a bank registration request obtained from NewRequisicao, with both dates written
        /// as dd.MM.yyyy.
        /// </summary>
        private ObroLor.Integration.BancoBrasil.Models.Requisicao PreparaRecargaBoleto(RecargaModel model, UsuarioModel usuario, RecargaBoletoModel recargaBoleto)
        {
            ObroLor.Integration.BancoBrasil.Models.Requisicao requisicao = UnitOfWorkAPI.BancoBrasilAPI.NewRequisicao();
            requisicao.dataEmissaoTitulo = model.DataHora.ToString("dd.MM.yyyy");
            requisicao.dataVencimentoTitulo = model.DataHora.AddDays(_diasVencimento).ToString("dd.MM.yyyy");
            requisicao.valorOriginalTitulo = model.Total;
            requisicao.textoNumeroTituloBeneficiario = model.RecargaId.ToString();
            requisicao.textoCampoUtilizacaoBeneficiario = model.RecargaId.ToString();
            // The client title number is "000", then numeroConvenio, then the boleto id
            // left-padded with zeros to ten digits. For example, a convenio of 1234567 and an id
            // of 42 give "00012345670000000042". An id longer than ten digits is not cut.
            requisicao.textoNumeroTituloCliente = string.Format("000{0}{1}", requisicao.numeroConvenio, recargaBoleto.RecargaBoletoId.ToString().PadLeft(10, '0'));
            // Punctuation is stripped so only digits remain: "123.456.789-09" becomes
            // "12345678909". A null CPF makes Replace throw.
            requisicao.numeroInscricaoPagador = usuario.CPF.Replace(".", "").Replace("-", "").Trim();
            requisicao.nomePagador = usuario.Nome;
            // The address fields are fixed constants; the user's own address is not used.
            requisicao.textoEnderecoPagador = "NÃO INFORMADO";
            requisicao.nomeMunicipioPagador = "CUIABÁ";
            requisicao.siglaUfPagador = "MT";
            requisicao.nomeBairroPagador = "NÃO INFORMADO";
            requisicao.numeroCepPagador = "78000000";
            // "(65) 99999-0000" becomes "65999990000".
            requisicao.textoNumeroTelefonePagador = usuario.Celular.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim();

            return requisicao;
        }

        /// <summary>
        /// Returns every recarga of the calling user, each with its related data bound and card
        /// details masked.
        /// </summary>
        [HttpGet]
        public IHttpActionResult Get()
        {
            ICollection<RecargaModel> models = UnitOfWork.RecargaRepository.Get(UsuarioId);
            BindRecarga(models);

            return Ok(models);
        }

        /// <summary>
        /// A recarga owned by another user gets 404, the same response as a missing one. The first
        /// boleto's file is read from the server path saved at registration and returned as a
        /// base64 string; First throws if the recarga has no boleto.
        /// </summary>
        [HttpGet]
        public IHttpActionResult GetBoletoBase64(decimal recargaId)
        {
            if (UnitOfWork.RecargaRepository.Find(recargaId).UsuarioId != UsuarioId)
                return NotFound();

            ICollection<RecargaBoletoModel> recargaBoletos = UnitOfWork.RecargaBoletoRepository.GetByRecargaId(recargaId);
            byte[] bytes = File.ReadAllBytes(recargaBoletos.First().CaminhoBoleto);
            String file = Convert.ToBase64String(bytes);

            return Ok(file);
        }

        /// <summary>
        /// Polls PayZen for card recargas still Processando. Errors are isolated per recarga. A
        /// PayZenException marks that recarga Recusado, saves it, cancels the partner top-up and
        /// sends an SMS. Any other exception is only logged, so the recarga stays Processando and
        /// is retried on a later call. The response is 200 even when loading fails.
        /// </summary>
        [HttpGet]
        public IHttpActionResult GetProcessar()
        {
            try
            {
                ICollection<RecargaModel> models = UnitOfWork.RecargaRepository.GetBySituacao(RecargaSituacao.Processando, RecargaTipo.CartaoCredito);
                BindRecarga(models);

                foreach (RecargaModel recarga in models)
                {
                    try
                    {
                        getPaymentDetails getPaymentDetails;
                        getPaymentDetailsResponse getPaymentDetailsResponse;

                        // A recarga with no stored uuid is found by the orderId that
                        // PreparaRecargaCartao sent. The uuid found this way is saved only if the
                        // recarga is updated below.
                        if (string.IsNullOrEmpty(recarga.TransacaoUuId))
                        {
                            findPayments findPayments = new findPayments()
                            {
                                queryRequest =
                             new queryRequest
                             {
                                 orderId = _shopName + " - " + recarga.RecargaId.ToString()
                             }
                            };

                            findPaymentsResponse findPaymentsResponse = UnitOfWorkAPI.PayZenAPI.FindPayments(findPayments);

                            recarga.TransacaoUuId = findPaymentsResponse.findPaymentsResult.transactionItem.transactionUuid;
                        }

                        getPaymentDetails = new getPaymentDetails()
                        {
                            queryRequest = new queryRequest { uuid = recarga.TransacaoUuId }
                        };

                        getPaymentDetailsResponse = UnitOfWorkAPI.PayZenAPI.GetPaymentDetails(getPaymentDetails);

                        // With no authorization number yet, nothing is changed and the recarga is
                        // polled again next time.
                        if (!string.IsNullOrEmpty(getPaymentDetailsResponse.getPaymentDetailsResult.authorizationResponse.number))
                        {
                            recarga.Autorizacao = getPaymentDetailsResponse.getPaymentDetailsResult.authorizationResponse.number;
                            recarga.AutorizacaoClienteId = ClienteId;
                            recarga.AutorizacaoDataHora = getPaymentDetailsResponse.getPaymentDetailsResult.authorizationResponse.date;
                            recarga.Situacao = RecargaSituacao.Pago;

                            // The paid state is committed before the partner confirmation and the
                            // SMS, so it is kept even if either of them throws. That exception
                            // then falls to the generic catch, and the recarga is no longer picked
                            // up as Processando.
                            UnitOfWork.BeginTransaction();
                            UnitOfWork.RecargaRepository.Update(recarga);
                            UnitOfWork.Commit();

                            UnitOfWorkAPI.RecargaParceiroAPI.ConfirmarRecarga(recarga);

                            ObroLor.Data.Models.UsuarioModel usuario = UnitOfWork.UsuarioRepository.Find(recarga.UsuarioId);

                            // The SMS id is the user id plus the current time to the second.
                            UnitOfWorkAPI.ZenviaAPI.SendSMS(string.Format("{0}_{1}", recarga.UsuarioId, DateTime.Now.ToString("yyyyMMddHHmmss")), "Recarga Fácil DRALERIA", string.Format("Recarga {0} no valor de R$ {1} realizada com sucesso.", recarga.RecargaId, recarga.Total.ToString("N2")), usuario.Celular);
                        }
                    }
                    catch (PayZenException ex)
                    {
                        recarga.Situacao = RecargaSituacao.Recusado;
                        recarga.Erro = ex.Message;

                        UnitOfWork.BeginTransaction();
                        UnitOfWork.RecargaRepository.Update(recarga);
                        UnitOfWork.Commit();

                        UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(recarga);

                        ObroLor.Data.Models.UsuarioModel usuario = UnitOfWork.UsuarioRepository.Find(recarga.UsuarioId);

                        UnitOfWorkAPI.ZenviaAPI.SendSMS(string.Format("{0}_{1}", recarga.UsuarioId, DateTime.Now.ToString("yyyyMMddHHmmss")), "Recarga Fácil DRALERIA", string.Format("Recarga {0} no valor de R$ {1} não autorizado.", recarga.RecargaId, recarga.Total.ToString("N2")), usuario.Celular);
                    }
                    catch (Exception ex)
                    {
                        SalvarLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SalvarLog(ex);
            }

            return Ok();
        }

        /// <summary>
        /// A transfer is refused before anything is stored. A card payment must use a
        /// FormaPagamento owned by the caller. The first transaction stores the recarga as
        /// Aguardando, with a new sequence id, and stores its card lines. That commit happens
        /// before any external call, so the recarga exists even if the process stops later.
        /// </summary>
        [HttpPost]
        public IHttpActionResult Post(RecargaModel model)
        {
            try
            {
                if (model.Boleto == RecargaTipo.Transferencia)
                {
                    throw new Exception("Atenção: A forma de pagamento transferência entre contas foi desabilitada temporariamente!");
                }

                if (model.Boleto == RecargaTipo.CartaoCredito && UnitOfWork.FormaPagamentoRepository.Find(model.FormaPagamentoId.Value).UsuarioId != UsuarioId)
                    throw new Exception("Forma de pagamento não encontrada.");

                UnitOfWork.BeginTransaction();

                model.ClienteId = ClienteId;
                model.UsuarioId = UsuarioId;
                model.RecargaId = UnitOfWork.RecargaRepository.GetNewSequence();
                model.Situacao = RecargaSituacao.Aguardando;

                UnitOfWork.RecargaRepository.Insert(model);

                string cartoes = string.Empty;

                foreach (RecargaCartaoTransporteModel recargaCartaoTransporte in model.RecargaCartoesTransportes)
                {
                    recargaCartaoTransporte.RecargaId = model.RecargaId;
                    recargaCartaoTransporte.RecargaCartaoTransporteId = UnitOfWork.RecargaCartaoTransporteRepository.GetNewSequence();

                    UnitOfWork.RecargaCartaoTransporteRepository.Insert(recargaCartaoTransporte);

                    // Builds the card list sent to PayZen as extInfo. For example, two cards give
                    // "[123 - 10.00] [456 - 5.00] ", with a trailing space and culture-dependent
                    // decimals.
                    cartoes += ("[" + recargaCartaoTransporte.CartaoTransporte + " - " + recargaCartaoTransporte.Valor.ToString("n2") + "] ");
                }

                UnitOfWork.Commit();

                UnitOfWork.BeginTransaction();

                // Set only after RealizarRecarga returns, so the catch below can tell whether a
                // partner top-up exists to undo.
                bool realizada = false;
                try
                {
                    UnitOfWorkAPI.RecargaParceiroAPI.RealizarRecarga(model);
                    realizada = true;

                    UsuarioModel usuario = UnitOfWork.UsuarioRepository.Find(UsuarioId);

                    switch (model.Boleto)
                    {
                        case ObroLor.Data.Models.RecargaTipo.Boleto:
                            PagamentoBoleto(model, usuario);
                            break;
                        case ObroLor.Data.Models.RecargaTipo.CartaoCredito:
                            PagamentoCartaoCredito(model, cartoes, usuario);
                            break;
                        case ObroLor.Data.Models.RecargaTipo.Transferencia:
                            PagamentoTransferencia(model);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    SalvarLog(ex);
                    // Any failure in the partner call or the payment path ends as Recusado with
                    // the exception message. ClearSale fields already copied onto the model by
                    // PagamentoCartaoCredito are kept.
                    model.Situacao = RecargaSituacao.Recusado;
                    model.Erro = ex.Message;

                    // the payment integrations cancel it themselves, and a partner error leaves nothing made to cancel
                    if (realizada && !(ex is BancoBrasilException || ex is ClearSaleException || ex is PayZenException || ex is RecargaParceiroException))
                        UnitOfWorkAPI.RecargaParceiroAPI.CancelarRecarga(model);
                }

                // Runs on both success and failure, so the final state is saved. That state is
                // Pago or Processando for cards, Aguardando for boleto and transfer, or Recusado,
                // together with the payment fields set along the way.
                UnitOfWork.RecargaRepository.Update(model);
                UnitOfWork.Commit();

                // Binding happens after the commit, so the card masking only shapes the response
                // and is not part of the saved update.
                BindRecarga(model);

                return Ok(model);
            }
            catch (Exception ex)
            {
                // Errors outside the inner catch, such as the refused transfer or the card
                // ownership check, are logged and rethrown to the caller.
                SalvarLog(ex);
                throw ex;
            }
        }
    }
}
