/*
 * Manages POS cash-register sessions: reading one, finding the open one, opening and closing.
 * Abrir checks the caller, the date, the password, any existing open register and the agent's
 * credit limit before inserting a new register inside a transaction. Fechar runs in one UnitOfWork
 * transaction: it copies the register's ATM transactions into per-transaction and summary records,
 * posts cash and commission movements, and, when the agent still owes enough, issues a boleto. The
 * boleto is either a local barcode image for payment at the POS or is registered through the bank
 * API and e-mailed. A register must be opened by Abrir before Fechar can find it by agent, user
 * and POS.
 */
using ObroLor.Api.ViewModels;
using ObroLor.Data.Enums;
using ObroLor.Data.Models;
using ObroLor.Integration.BancoBrasil.Models;
using BarcodeStandard;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Http;

namespace ObroLor.Api.Controllers
{
    [Authorize]
    public class PosCaixaController : BaseController
    {
        /// <summary>
        /// Read from app settings on every access. The value is joined to "imagem/" by plain string
        /// concatenation, so it must end with a path separator to land inside that folder.
        /// </summary>
        private string _pathBoleto => ConfigurationManager.AppSettings["bb_pathBoleto"].ToString();

        /// <summary>
        /// Projects the register into an anonymous object so responses carry only these seven
        /// fields. Get, ObterCaixaAberto and Abrir all use it.
        /// </summary>
        private dynamic GetData(PosCaixaModel model)
        {
            return new
            {
                model.CaixaId,
                model.AgenteId,
                model.UsuarioId,
                model.PosId,
                model.DataAbertura,
                model.DataFch,
                model.FchAut
            };
        }

        [HttpGet]
        public IHttpActionResult Get(int caixaId)
        {
            // The repository result is treated as "not found" when its CaixaId is 0, not when it
            // is null.
            var model = UnitOfWork.PosCaixaRepository.Find(caixaId);

            if (model.CaixaId == 0)
            {
                return BadRequest("Caixa não encontrado.");
            }

            return Ok(GetData(model));
        }

        [HttpGet]
        public IHttpActionResult ObterCaixaAberto(decimal posId)
        {
            // UsuarioId and AgenteId are inherited from BaseController. A value of 0 is rejected
            // before any lookup.
            if (UsuarioId == 0)
            {
                return BadRequest("Código do usuário não encontrado.");
            }

            if (AgenteId == 0)
            {
                return BadRequest("Código do agente não encontrado.");
            }

            var model = UnitOfWork.PosCaixaRepository.GetCaixaAbertoByAgenteUsuario(AgenteId, UsuarioId, posId);

            // A missing open register is a normal answer here. It returns 200 with code 1 instead
            // of BadRequest, so the POS can tell "none open" apart from an error.
            if (model.CaixaId == 0)
            {
                return Ok(new Response(1, "nenhum caixa aberto", null));
            }

            return Ok(new Response(0, "sucesso", GetData(model)));
        }

        [HttpPost]
        public IHttpActionResult Abrir(AbrirCaixaViewModel model)
        {
            if (UsuarioId == 0)
            {
                return BadRequest("Código do usuário não encontrado.");
            }

            if (AgenteId == 0)
            {
                return BadRequest("Código do agente não encontrado.");
            }

            // Checks run in a fixed order and the first failure is returned. Identity and POS come
            // first, then the date, the password, duplicates and credit, so no database write
            // happens until all have passed.
            if (model.PosId == 0)
            {
                return BadRequest("Código da Pos não informado.");
            }

            //validação da data
            if (model.DataAbertura.Date != DateTime.Today)
            {
                // Compares only the date part with the server's local date. A POS whose clock is
                // on the previous day is rejected even if the time difference is minutes.
                return BadRequest("A data de abertura deve ser a data do dia. Sincronize a data e hora da sua POS.");
            }

            //validação da senha
            var usuario = UnitOfWork.PosUsuarioRepository.CheckPassword(UsuarioId, model.Senha);

            if (usuario.UsuarioId == 0)
            {
                return BadRequest("Senha inválida.");
            }

            //verificando se já possui caixa aberto
            var caixaAberto = UnitOfWork.PosCaixaRepository.GetCaixaAbertoByAgenteUsuario(AgenteId, UsuarioId, model.PosId);
            if (caixaAberto.CaixaId != 0)
            {
                // Only one open register is allowed per agent, user and POS. Fechar relies on this
                // when it fetches the open register by the same three keys.
                return BadRequest("Já existe um caixa aberto para esse usuário e POS.");
            }

            //configurações do parceiro e seu limite de crédito
            var configuracoesAgente = UnitOfWork.PosAgenteCfgCTRepository.GetConfigAgente(AgenteId);
            if (configuracoesAgente.AgenteId == 0)
            {
                return BadRequest("Configurações do agente não encontrado");
            }

            //saldo do agente
            var saldoCredito = UnitOfWork.PosMovRepository.GetSaldoAgente(AgenteId);
            // A negative balance means the agent owes money. For example, a balance of -1500 gives
            // valorAReceber 1500, and with a limit of 1000 the opening is refused. A positive
            // balance gives 0 and never blocks.
            var valorAReceber = saldoCredito < 0 ? Math.Abs(saldoCredito) : 0;
            // A CreditoValLimite of 0 or less switches the limit check off entirely.
            if (configuracoesAgente.CreditoValLimite > 0 && valorAReceber > configuracoesAgente.CreditoValLimite)
            {
                return BadRequest("Limite de crédito ultrapassado! Efetue o pagamento dos boletos para liberação do crédito.");
            }

            //criando a abertura de caixa
            var caixa = new PosCaixaModel()
            {
                UsuarioId = UsuarioId,
                AgenteId = AgenteId,
                PosId = model.PosId,
                DataAbertura = model.DataAbertura
            };

            // The new sequence value and the insert are committed together, so the returned
            // CaixaId matches the stored row.
            UnitOfWork.BeginTransaction();
            caixa.CaixaId = UnitOfWork.PosCaixaRepository.GetNewSequence();
            UnitOfWork.PosCaixaRepository.Abrir(caixa);
            UnitOfWork.Commit();

            return Ok(GetData(caixa));
        }

        [HttpPut]
        public IHttpActionResult Fechar(FecharCaixaViewModel model)
        {
            //Validação
            var error = ValidarPreenchimento(model);

            // ValidarPreenchimento returns an empty string when every check passes, otherwise the
            // first error message.
            if (!string.IsNullOrEmpty(error))
            {
                return BadRequest(error);
            }
            
            //inicia a transação
            UnitOfWork.BeginTransaction();

            //buscando o caixa com status ainda aberto
            var caixa = UnitOfWork.PosCaixaRepository.GetCaixaAbertoByAgenteUsuario(AgenteId, UsuarioId, model.PosId);
            if (caixa.CaixaId == 0)
            {
                // The transaction was already started, so it is rolled back on this early return
                // as well.
                UnitOfWork.Rollback();
                return BadRequest("Nenhum caixa aberto para esse usuário.");
            }

            // Assigned on every path that reaches the final Ok, either "no transactions" or
            // success plus boleto notes.
            string mensagem;

            //move transações pra tabela definitiva
            var caixaFch = new PosCaixaFchCTModel()
            {
                PosId = model.PosId,
                CaixaFchtId = UnitOfWork.PosCaixaFchCTRepository.GetNewSequence(),
                CaixaId = caixa.CaixaId,
                Identificador = UnitOfWork.PosMovRepository.GetNewIdentificador()
            };
            // Everything from here to Commit shares the transaction. Any exception, including
            // those thrown by the helper methods, rolls back all inserts and returns its message
            // as BadRequest.
            try
            {
                var transacoes = UnitOfWork.AtmTransacaoRepository.GetTransacaoCaixaPorAtmIdCaixaId(caixa.PosId, caixa.CaixaId);

                // With no transactions, no summary row, movement or boleto is created, but the
                // register is still closed below.
                if (!transacoes.Any())
                {
                    mensagem = "Nenhuma transação realizada no caixa";
                }
                else
                {
                    //configurações do parceiro
                    var configuracoesAgente = UnitOfWork.PosAgenteCfgCTRepository.GetConfigAgente(AgenteId);
                    if (configuracoesAgente.AgenteId == 0) throw new Exception("Configurações do agente não encontrado");

                    //verificando o saldo do parceiro, se o saldo for 0 precisa consolidar o saldo, pois provavelmente é o primeiro caixa.
                    var saldoCredito = UnitOfWork.PosMovRepository.GetSaldo(AgenteId, caixa.PosId);
                    // A zero balance triggers Consolidar before any movement of this closing is
                    // posted. The local saldoCredito is not re-read afterwards, so the later
                    // arithmetic uses 0.
                    if (saldoCredito == 0) UnitOfWork.PosMovRepository.Consolidar(AgenteId, caixa.PosId);

                    //função que grava na ct de caixa
                    RegistrarTransacoesCaixa(caixaFch, caixa, transacoes, configuracoesAgente);

                    //levando os valores menos o que já pagou com credito
                    var valorDeCredito = caixaFch.ValComissao;
                    // Both values are filled in by RegistrarTransacoesCaixa on caixaFch, so it
                    // must run first.
                    var valorDin = caixaFch.ValDin;

                    //somar com os boletos em aberto, sem a taxa
                    var valorBoletoHoje = UnitOfWork.PosCaixaFchTituloCTRepository.GetValorBoletoEmAbertoSemTaxa(caixa.AgenteId, caixa.PosId);

                    //lança o pagamento em dinheiro efetuado no caixa
                    if (valorDin > 0.1M)
                    {
                        // Cash taken at the POS is posted as a debit against the agent. Amounts of
                        // 0.10 or less are not posted.
                        RegistrarMovimentacao(caixaFch.Identificador, AgenteId, caixa.CaixaId, UsuarioId, caixa.PosId, PosMovTipo.VendaEmDinheiro, model.DataFch, model.DataFch, Movimento.D, valorDin, "", caixaFch.CaixaFchtId);
                    }

                    //lança o credito para contabilizar a comissão
                    if (valorDeCredito > 0.1M)
                    {
                        // Commission is posted as a credit to the agent, with the same 0.10
                        // threshold.
                        RegistrarMovimentacao(caixaFch.Identificador, AgenteId, caixa.CaixaId, UsuarioId, caixa.PosId, PosMovTipo.Comissao, model.DataFch, model.DataFch, Movimento.C, valorDeCredito, "", caixaFch.CaixaFchtId);
                    }

                    mensagem = "Fechamento de caixa realizado com sucesso.";

                    //somando o saldo que o agente possui com as comissões que devem ser adicionadas
                    var saldoAReceber = (saldoCredito - valorDin) + (valorDeCredito + valorBoletoHoje);
                    var valorReceberBoleto = saldoAReceber < 0 ? Math.Abs(saldoAReceber) : 0;
                    
                    //caso o saldo seja maior que o mínimo para gerar boleto segue com a geração
                    if (valorReceberBoleto > 0.1M)
                    {

                        // Debts above 0.10 but under BolValMin produce no boleto, only a note in
                        // the message. For example, 30 owed against a minimum of 50.
                        if (valorReceberBoleto < configuracoesAgente.BolValMin)
                        {
                            mensagem += " Valor devedor é menor que o mínino para geração do boleto.";
                        }
                        else
                        {
                            GerarBoletoAReceberDiferenca(model, caixa, configuracoesAgente, caixaFch, valorReceberBoleto);

                            // Set after caixaFch was passed to Inserir, so this value is placed on
                            // the returned object. It is the debt plus the configured fee, for
                            // example 675 + 3.50 = 678.50.
                            caixaFch.ValBoleto = valorReceberBoleto + configuracoesAgente.BolValorTx;

                            mensagem += " Boleto com o saldo o devedor enviado ao email do parceiro.";
                        }
                    }
                }
                // The register is closed with the POS-supplied date and automatic-close flag,
                // whether or not there were transactions.
                caixa.DataFch = model.DataFch;
                caixa.FchAut = model.FchAut;

                UnitOfWork.PosCaixaRepository.Fechar(caixa);

                UnitOfWork.Commit();

                // Copied only after the commit, to fill the returned summary.
                caixaFch.DataAbertura = caixa.DataAbertura;
                caixaFch.DataFechamento = caixa.DataFch.Value;
            }
            catch (Exception ex)
            {
                UnitOfWork.Rollback();
                SalvarLog(ex);
                return BadRequest(ex.Message);
            }

            return Ok(new Response(0, mensagem, caixaFch));
        }

        /// <summary>
        /// Creates the boleto record for the amount owed. It loads the user (the payer data) and
        /// the agent (the e-mail recipient), then either builds a local barcode or registers the
        /// boleto with the bank. It inserts the title row and, for bank boletos, e-mails it.
        /// </summary>
        private void GerarBoletoAReceberDiferenca(FecharCaixaViewModel model,
                                                  PosCaixaModel caixa,
                                                  PosAgenteCfgCTModel configuracoesAgente,
                                                  PosCaixaFchCTModel caixaFch,
                                                  decimal valorReceberBoleto)
        {
            //consultar o usuario
            var usuario = UnitOfWork.PosUsuarioRepository.Find(UsuarioId);
            if (usuario.UsuarioId == 0) throw new Exception("Usuário não encontrado.");

            //Consultar o agente.
            var agente = UnitOfWork.PosAgenteRepository.Find(caixa.AgenteId);
            // These throws are caught by Fechar's catch, which rolls back the whole closing.
            if (agente.AgenteId == 0) throw new Exception("Agente não encontrado.");

            //somar valor da taxa ao valor a receber
            if (configuracoesAgente.BolValorTx > 0)
                valorReceberBoleto += configuracoesAgente.BolValorTx;

            //prepara o boleto para geração.
            var requisicao = PreparaBoleto(usuario,
                                           caixaFch.Identificador,
                                           model.DataFch,
                                           configuracoesAgente.BolVenctoDia,
                                           valorReceberBoleto);

            // This sequence value becomes both the title's key and, for POS payment, the barcode
            // content.
            var caixaFchTitId = UnitOfWork.PosCaixaFchTituloCTRepository.GetNewSequence();
            Resposta result;

            //caso seja para pagamento na POS
            if (configuracoesAgente.PagamentoBoletoCaixa == 1)
            {
                // When PagamentoBoletoCaixa is 1, nothing is sent to the bank. The digitable line
                // and numeric barcode are both the title id as text, and caminhoBoleto points at
                // the generated PNG.
                result = new Resposta()
                {
                    linhaDigitavel = caixaFchTitId.ToString(),
                    codigoBarraNumerico = caixaFchTitId.ToString(),
                    textoNumeroTituloCobrancaBb = requisicao.textoNumeroTituloCliente,
                    numeroContaCorrenteBeneficiario = string.Empty
                };
                var codigoBarra = GerarCodigoBarras(caixaFchTitId);
                result.caminhoBoleto = codigoBarra;
            }
            else
            {
                // Any other value registers the boleto through the bank API. An exception from the
                // call aborts the closing.
                result = UnitOfWorkAPI.BancoBrasilAPI.RegistrarBoleto(requisicao);
            }

            //Registrar o transação no caixa
            var transacaoTitulo = new PosCaixaFchTituloCTModel()
            {
                CaixaFchtTitId = caixaFchTitId,
                CaixaFchtId = caixaFch.CaixaFchtId,
                DataGeracao = model.DataFch,
                DataEmissao = model.DataFch,
                DataVencimento = model.DataFch.AddDays(configuracoesAgente.BolVenctoDia),
                ValorTx = configuracoesAgente.BolValorTx,
                Valor = valorReceberBoleto,
                LinhaDigitavel = result.linhaDigitavel,
                CodBarraNumerico = result.codigoBarraNumerico,
                CaminhoBoleto = result.caminhoBoleto,
                Identificador = caixaFch.Identificador,
                PagBolCaixa = configuracoesAgente.PagamentoBoletoCaixa
            };
            UnitOfWork.PosCaixaFchTituloCTRepository.Inserir(transacaoTitulo);

            // E-mail is sent only for bank-registered boletos, with the file at CaminhoBoleto
            // attached.
            if (configuracoesAgente.PagamentoBoletoCaixa != 1) //0 = receber os boletos enviando por email
            {
                var assuntoBoleto = "Boleto Recarga Fácil DRALERIA";

                // Formats the value with "N2" and the date as dd/MM/yyyy, both under the server's
                // current culture.
                var corpoEmail = $"<p>Prezado parceiro, segue anexo o boleto bancário para pagamento no valor de R$ {transacaoTitulo.Valor.ToString("N2")}" +
                                 $" e vencimento para o dia {transacaoTitulo.DataVencimento.ToString("dd/MM/yyyy")}, referente ao seu saldo devedor com a DRALERIA.</p>";

                EnviarEmail(agente.Email, assuntoBoleto, corpoEmail, transacaoTitulo.CaminhoBoleto);
            }
        }

        /// <summary>
        /// Renders the title id as a Code39 barcode of 290 by 120 pixels. It saves it as PNG under
        /// the configured boleto folder and returns the full file path.
        /// </summary>
        private string GerarCodigoBarras(decimal caixaFchTitId)
        {
            Barcode codigoBarras = new Barcode();
            var height = 120;
            int width = 290;
            
            var image = codigoBarras.Encode(BarcodeStandard.Type.Code39, caixaFchTitId.ToString(), width, height);

            DirectoryInfo directoryInfo = new DirectoryInfo(_pathBoleto + "imagem/");
            // Creates the folder on first use so the file write does not fail.
            if (!directoryInfo.Exists) directoryInfo.Create();

            // The file name is the current tick count, so each call writes a new file instead of
            // overwriting an earlier one.
            var fileName = Path.Combine(directoryInfo.FullName, $"{DateTime.Now.Ticks}.png");

            using (SKData d = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                using (System.IO.FileStream fileStream = System.IO.File.OpenWrite(fileName))
                {
                    d.SaveTo(fileStream);
                }
            }
            // The SKData wrapper is disposed by its using block, and the image is released here
            // after the file is written.
            image.Dispose();

            return fileName;
        }

        /// <summary>
        /// Returns the first validation error, or an empty string when the model is acceptable.
        /// Identity checks come first, then POS, date and flag.
        /// </summary>
        private string ValidarPreenchimento(FecharCaixaViewModel model)
        {
            //caso não possua o ID do usuário
            if (UsuarioId == 0)
            {
                return "Código do usuário não encontrado.";
            }
            //caso não possua o ID do agente
            if (AgenteId == 0)
            {
                return "Código do agente não encontrado.";
            }
            //caso não tenha enviado o POS
            if (model.PosId == 0)
            {
                return "Código da Pos não informado.";
            }

            // An unset DateTime in the request arrives as MinValue. It gets its own message before
            // the date comparison.
            if (model.DataFch == DateTime.MinValue)
            {
                return "A data de fechamento deve ser informada.";
            }
            if (model.DataFch.Date != DateTime.Today)
            {
                return "A data de fechamento deve ser a data do dia. Sincronize a data e hora da sua POS.";
            }
            // FchAut only accepts 0 or 1, for example 2 is rejected.
            if (model.FchAut < 0 || model.FchAut > 1)
            {
                return "O campo fechamento automático pode ser 0 ou 1.";
            }

            return string.Empty;
        }

        /// <summary>
        /// For each ATM transaction, inserts a per-transaction record with its own commission and
        /// adds its amounts to the summary. It then computes the summary commission and total and
        /// inserts the summary.
        /// </summary>
        private void RegistrarTransacoesCaixa(PosCaixaFchCTModel caixaFch,
                                              PosCaixaModel caixa,
                                              IEnumerable<AtmTransacaoModel> transacoes,
                                              PosAgenteCfgCTModel configuracoesAgente)
        {
            //entrando na transação que o fechamento do caixa consolida todas as transações realizadas.
            foreach (var item in transacoes)
            {
                var caixaFchTran = new PosCaixaTranCTModel()
                {
                    CaixaId = caixa.CaixaId,
                    TransacaoId = item.AtmTransacao_Id,
                    ValCred = item.ValCred,
                    ValDeb = item.ValDeb,
                    ValDin = item.ValDin,
                    ValPix = item.ValPix,
                    PercComissao = configuracoesAgente.PercComissao,
                    ValComissao = ApurarComissao(configuracoesAgente.PercComissao, item.ValCred, item.ValDeb, item.ValDin, item.ValPix)
                };
                // Running totals by payment type on the summary object. Fechar later reads ValDin
                // and ValComissao from it.
                caixaFch.ValCred += caixaFchTran.ValCred;
                caixaFch.ValDeb += caixaFchTran.ValDeb;
                caixaFch.ValDin += caixaFchTran.ValDin;
                caixaFch.ValPix += caixaFchTran.ValPix;

                //registrando a transação do caixa
                caixaFchTran.CaixaTrantId = UnitOfWork.PosCaixaTranCTRepository.GetNewSequence();
                UnitOfWork.PosCaixaTranCTRepository.Inserir(caixaFchTran);
            }

            // Commission is recomputed on the totals rather than summed from per-transaction
            // rounded values, so the two can differ by a cent. For example, three items of 0.50 at
            // 1% round to 0.00 each, while the total of 1.50 gives 0.02.
            caixaFch.ValComissao = ApurarComissao(configuracoesAgente.PercComissao, caixaFch.ValCred, caixaFch.ValDeb, caixaFch.ValDin, caixaFch.ValPix);
            // Uses += on ValTotal, so any value already on the model is kept and added to.
            caixaFch.ValTotal += caixaFch.ValCred + caixaFch.ValDeb + caixaFch.ValDin + caixaFch.ValPix;
            UnitOfWork.PosCaixaFchCTRepository.Inserir(caixaFch);
        }


        /// <summary>
        /// Fills a bank request created by NewRequisicaoPos with dates, value, identifiers and
        /// payer data. The payer address fields are fixed texts.
        /// </summary>
        private Requisicao PreparaBoleto(PosUsuarioModel usuario, decimal identificador, DateTime data, double diasVencimento, decimal valor)
        {
            var requisicao = UnitOfWorkAPI.BancoBrasilAPI.NewRequisicaoPos();

            // The bank dates use dd.MM.yyyy, while the e-mail uses slashes.
            requisicao.dataEmissaoTitulo = data.ToString("dd.MM.yyyy");
            requisicao.dataVencimentoTitulo = data.AddDays(diasVencimento).ToString("dd.MM.yyyy");
            requisicao.valorOriginalTitulo = valor;

            if (requisicao.codigoTipoMulta != 0)
            {
                // When the request carries a fine type, the fine starts the day after the due
                // date. For example, due in 5 days gives a fine date 6 days after the closing
                // date.
                requisicao.dataMultaTitulo = data.AddDays(diasVencimento + 1).ToString("dd.MM.yyyy");
            }

            // vai informar o ID da transação
            requisicao.textoNumeroTituloBeneficiario = identificador.ToString();

            // mesmo número do titulo no beneficiário
            requisicao.textoCampoUtilizacaoBeneficiario = identificador.ToString();

            // Builds "000", then the agreement number, then the identifier left-padded with zeros
            // to 10 digits. For example, agreement 1234567 and identifier 42 give
            // "00012345670000000042".
            requisicao.textoNumeroTituloCliente = $"000{requisicao.numeroConvenio}{identificador.ToString().PadLeft(10, '0')}";

            requisicao.numeroInscricaoPagador = usuario.CPFCNPJ.Replace(".", "").Replace("-", "").Replace("/", "").Trim();
            // After removing punctuation, 11 or fewer digits give type 1 and more give type 2. For
            // example, an 11-digit number gives 1 and a 14-digit one gives 2.
            requisicao.codigoTipoInscricaoPagador = (short)(requisicao.numeroInscricaoPagador.Length > 11 ? 2 : 1);

            requisicao.nomePagador = usuario.Nome;

            requisicao.textoEnderecoPagador = "NÃO INFORMADO";
            requisicao.nomeMunicipioPagador = "CUIABÁ";
            requisicao.siglaUfPagador = "MT";
            requisicao.nomeBairroPagador = "NÃO INFORMADO";
            requisicao.numeroCepPagador = "78000000";
            // Strips brackets, hyphens and spaces from the phone. For example, "(11) 2345-6789"
            // becomes "1123456789".
            requisicao.textoNumeroTelefonePagador = usuario.Celular.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Trim();

            return requisicao;
        }

        /// <summary>
        /// Inserts one movement row with a new sequence id. Movement types and debit or credit
        /// direction are passed by the caller.
        /// </summary>
        private void RegistrarMovimentacao(decimal identificador,
                                           decimal agenteId,
                                           decimal caixaId,
                                           decimal usuarioId,
                                           decimal? posId,
                                           PosMovTipo posMovTipo,
                                           DateTime dataMov,
                                           DateTime dataLanc,
                                           Movimento movimento,
                                           decimal valor,
                                           string historico,
                                           decimal? caixaFchtId = null,
                                           decimal? caixaFchtTitId = null)
        {
            var mov = new PosMovModel()
            {
                MovId = UnitOfWork.PosMovRepository.GetNewSequence(),
                Identificador = identificador,
                AgenteId = agenteId,
                CaixaId = caixaId,
                UsuarioId = usuarioId,
                PosId = posId,
                MovTipoId = (decimal)posMovTipo,
                DataMov = dataMov,
                DataLanc = dataLanc,
                DC = movimento.ToString(),
                Valor = valor,
                Historico = historico,
                CaixaFchtId = caixaFchtId,
                CaixaFchtTitId = caixaFchtTitId
            };
            UnitOfWork.PosMovRepository.Inserir(mov);
        }

        /// <summary>
        /// Sums all four payment types and applies the percentage. Math.Round on decimal rounds
        /// halves to even. For example, 1000 at 2.5 gives 25.00, and a raw 0.125 becomes 0.12.
        /// </summary>
        private decimal ApurarComissao(decimal percentualComissao, decimal valCred, decimal valDeb, decimal valDin, decimal valPix)
        {
            var baseCalc = valCred + valDeb + valDin + valPix;

            return Math.Round(((baseCalc * percentualComissao / 100)), 2);
        }
    }
}
