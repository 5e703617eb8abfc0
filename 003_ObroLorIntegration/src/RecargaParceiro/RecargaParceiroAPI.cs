/*
 * Calls the partner's SOAP recharge service to validate cards, query balances, and place, confirm
 * or cancel recharges. Every request authenticates with a user and an MD5 of user, password and a
 * 14-digit yyyyMMddHHmmss timestamp, and sends that same moment as the request date. Methods
 * without usuario and senha parameters take credentials from app settings and re-hash on each
 * _Senha read. The overloads that take them hash the caller's pair once per call. After each
 * service call, TratarRetorno turns any nonzero return code into a RecargaParceiroException, so
 * list methods stop at the first failing item.
 */
using ObroLor.Data.Models;
using ObroLor.Integration.ObroLorWsdl;
using ObroLor.Integration.RecargaParceiro.Contracts;
using ObroLor.Integration.RecargaParceiro.Exceptions;
using ObroLor.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using ConsultarSaldo_Ret = ObroLor.Integration.RecargaParceiro.Models.ConsultarSaldo_Ret;
using ConsultarSaldoCPF_Ret = ObroLor.Integration.RecargaParceiro.Models.ConsultarSaldoCpf_Ret;

namespace ObroLor.Integration.RecargaParceiro
{
    public class RecargaParceiroAPI : IRecargaParceiroAPI
    {
        /// <summary>
        /// Read from app settings on every access; a missing RecargaParceiroUsuario key makes
        /// ToString throw a NullReferenceException.
        /// </summary>
        private string _Usuario
        {
            get
            {
                return ConfigurationManager.AppSettings["RecargaParceiroUsuario"].ToString();
            }
        }

        /// <summary>
        /// Each read builds a fresh MD5 of user, configured password and the current second, and keeps
        /// that clock read in _DataHora, which the call sends as its date.
        /// </summary>
        private string _Senha
        {
            get
            {
                string senha = ConfigurationManager.AppSettings["RecargaParceiroSenha"].ToString();
                _DataHora = DateTime.Now;
                return QuoteInject.ToMD5(_Usuario + senha + _DataHora.ToString("yyyyMMddHHmmss"));
            }
        }

        /// <summary>
        /// Written only by the _Senha getter. Callers must pass it right after reading _Senha, with
        /// no other _Senha read in between, or the date sent will not match the hashed one.
        /// </summary>
        private DateTime _DataHora;

        #region Factory

        /// <summary>
        /// Validates one card with the configured credentials, copies the card type and the minimum
        /// and maximum recharge values onto the given model, and returns that model.
        /// </summary>
        public CartaoTransporteModel ValidaRecarga(
            CartaoTransporteModel cartaoTransporte)
        {
            // C# evaluates arguments left to right, so _Senha is read, setting _DataHora, before
            // _DataHora is passed. Moving _DataHora ahead of _Senha would send the previous call's
            // date, or DateTime.MinValue on the first call. The last argument is the channel: 1
            // here, 6 in the caller-credential overloads.
            ValidarRecarga_Ret retorno = Service.ValidarRecarga(
                _Usuario, 
                _Senha,
                cartaoTransporte.CartaoTransporteId.ToString(),
                _DataHora,
                cartaoTransporte.CartaoTransporte,
                1);

            // Throws before the model is touched, so on any nonzero code the card keeps its old
            // Tipo, ValorMin and ValorMax.
            TratarRetorno(retorno.codigo_Ret);

            cartaoTransporte.Tipo = retorno.tipoCartao_Ret;
            cartaoTransporte.ValorMin = retorno.valorMinRec_Ret;
            cartaoTransporte.ValorMax = retorno.valorMaxRec_Ret;

            return cartaoTransporte;
        }

        /// <summary>
        /// Sends one recharge per RecargaCartoesTransportes item, with that item's id as text, its
        /// value and its card number; returns the model unchanged.
        /// </summary>
        public RecargaModel RealizarRecarga(
            RecargaModel recarga)
        {
            foreach (var item in recarga.RecargaCartoesTransportes)
            {
                // _Senha is read inside the loop, so each item gets its own timestamp and hash,
                // and items that cross a second boundary send different dates.
                RealizarRecarga_Ret retorno = Service.RealizarRecarga(
                    _Usuario,
                    _Senha,
                    item.RecargaCartaoTransporteId.ToString(),
                    _DataHora,
                    item.Valor,
                    item.CartaoTransporte,
                    1);

                // A nonzero code throws here: items already sent stay submitted and later items
                // are not tried.
                TratarRetorno(retorno.codigo_Ret);
            }

            return recarga;
        }

        /// <summary>
        /// Confirms each item by sending the same RecargaCartaoTransporteId text that
        /// RealizarRecarga sent, so both calls must see the same item ids.
        /// </summary>
        public RecargaModel ConfirmarRecarga(
            RecargaModel recarga)
        {
            foreach (var item in recarga.RecargaCartoesTransportes)
            {
                // A fifth argument of 1 confirms; CancelarRecarga calls the same service method
                // with 0 there.
                ConfirmarRecarga_Ret retorno = Service.ConfirmarRecarga(
                    _Usuario,
                    _Senha,
                    item.RecargaCartaoTransporteId.ToString(),
                    _DataHora,
                    1,
                    0);

                TratarRetorno(retorno.codigo_Ret);
            }

            return recarga;
        }

        /// <summary>
        /// Cancels by reusing the service's ConfirmarRecarga with 0 as the fifth argument. Items
        /// are handled in order, and the first nonzero code stops the loop.
        /// </summary>
        public RecargaModel CancelarRecarga(
            RecargaModel recarga)
        {
            foreach (var item in recarga.RecargaCartoesTransportes)
            {
                ConfirmarRecarga_Ret retorno = Service.ConfirmarRecarga(
                    _Usuario,
                    _Senha,
                    item.RecargaCartaoTransporteId.ToString(),
                    _DataHora,
                    0,
                    0);

                TratarRetorno(retorno.codigo_Ret);
            }

            return recarga;
        }

        /// <summary>
        /// Fills the card model's Saldo and DataHora from a balance query.
        /// </summary>
        public CartaoTransporteModel ConsultaSaldo(
            CartaoTransporteModel cartaoTransporte)
        {
            // The application id depends on the card number prefix; any other prefix keeps the
            // default of 500.
            int idAplicacao = 500;

            // The prefixes include the dot, so only the formatted number matches: "71.06.000123-4"
            // gives 901, while "7106000123-4" keeps 500.
            if (cartaoTransporte.CartaoTransporte.StartsWith("71.06"))
                idAplicacao = 901;
            else if (cartaoTransporte.CartaoTransporte.StartsWith("71.12"))
                idAplicacao = 505; 

            ConsultarSaldo_Ret retorno = Service.ConsultarSaldo(
                _Usuario,
                _Senha,
                cartaoTransporte.CartaoTransporteId.ToString(),
                _DataHora,
                cartaoTransporte.CartaoTransporte,
                idAplicacao,
                1);

            TratarRetorno(retorno.codigo_Ret);

            // A null balance becomes 0 and a null time becomes DateTime.MinValue, so the model
            // never holds null here.
            cartaoTransporte.Saldo = retorno.valorsaldo_Ret ?? 0;
            cartaoTransporte.DataHora = retorno.dataHoraSaldo_Ret ?? DateTime.MinValue;
            return cartaoTransporte;
        }

        /// <summary>
        /// Balance query by card and CPF that also returns the VT balance and its time.
        /// </summary>
        public CartaoTransporteModel ConsultaSaldoCpf(
          CartaoTransporteModel cartaoTransporte, string cpf)
        {
            // Strips dots and dashes, so 111.222.333-44 becomes 11122233344. Other characters such
            // as spaces pass through, and a null cpf throws.
            cpf = cpf.Replace(".", "").Replace("-", "");
            ConsultarSaldoCPF_Ret retorno = Service.ConsultarSaldoCPF(
                _Usuario,
                _Senha,
                cartaoTransporte.CartaoTransporteId.ToString(),
                _DataHora,
                cartaoTransporte.CartaoTransporte,
                cpf,
                1);

            TratarRetorno(retorno.codigo_Ret);

            cartaoTransporte.Saldo = retorno.valorsaldo_Ret ?? 0;
            // SaldoVT below, unlike Saldo, keeps null. A returned 0 becomes 0.001 and any other
            // value passes through: 0 gives 0.001, null stays null, 12.50 stays 12.50.
            cartaoTransporte.DataHora = retorno.dataHoraSaldo_Ret ?? DateTime.MinValue;

            //Corrigindo o erro que retorna 0.0 ao invés de vazio quando sem saldo
            cartaoTransporte.SaldoVT = retorno.valorsaldoVT_Ret == 0 && retorno.valorsaldoVT_Ret != null ? 0.001M : retorno.valorsaldoVT_Ret;
            // Passed through as returned, null included, unlike DataHora.
            cartaoTransporte.DataHoraVT = retorno.dataHoraSaldoVT_Ret;
            return cartaoTransporte;
        }

        /// <summary>
        /// Caller-supplied credentials with channel 6.
        /// </summary>
        public CartaoTransporteModel ValidaRecarga(
            string usuario,
            string senha,
            CartaoTransporteModel cartaoTransporte)
        {
            // One timestamp per call feeds the hash and is sent as the date, so both always match
            // without going through _DataHora.
            DateTime now = DateTime.Now;

            // The senha parameter is overwritten with the hash before the call, so the service
            // receives only the hash.
            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            ValidarRecarga_Ret retorno = Service.ValidarRecarga(
                usuario,
                senha,
                cartaoTransporte.CartaoTransporteId.ToString(),
                now,
                cartaoTransporte.CartaoTransporte,
                6);

            TratarRetorno(retorno.codigo_Ret);

            cartaoTransporte.Tipo = retorno.tipoCartao_Ret;
            cartaoTransporte.ValorMin = retorno.valorMinRec_Ret;
            cartaoTransporte.ValorMax = retorno.valorMaxRec_Ret;

            return cartaoTransporte;
        }

        /// <summary>
        /// Validates by internal card number through ValidarRecarga2. Besides type and limits, it
        /// fills CartaoTransporte from the returned codExtCartao_Ret.
        /// </summary>
        public CartaoTransporte_InternoModel ValidaRecarga(
            string usuario,
            string senha,
            CartaoTransporte_InternoModel cartaoTransporte)
        {
            DateTime now = DateTime.Now;

            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            ValidarRecarga2_Ret retorno = Service.ValidarRecarga2(
                usuario,
                senha,
                cartaoTransporte.CartaoTransporteId.ToString(),
                now,
                cartaoTransporte.NumInterno,
                6);

            TratarRetorno(retorno.codigo_Ret);

            cartaoTransporte.Tipo = retorno.tipoCartao_Ret;
            cartaoTransporte.ValorMin = retorno.valorMinRec_Ret;
            cartaoTransporte.ValorMax = retorno.valorMaxRec_Ret;
            cartaoTransporte.CartaoTransporte = retorno.codExtCartao_Ret;

            return cartaoTransporte;
        }

        /// <summary>
        /// Recharges each card in the list with the caller's credentials; dinheiro goes through as
        /// the last service argument.
        /// </summary>
        public List<AtmTransacaoCTModel> RealizarRecarga(
            string usuario,
            string senha,
            List<AtmTransacaoCTModel> cartoesTransporte,
            int dinheiro)
        {
            DateTime now = DateTime.Now;

            // Hash and timestamp are computed once before the loop, so every card in the list goes
            // out with the same date and hash.
            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            foreach (var cartaoTransporte in cartoesTransporte)
            {
                // The request id is the transaction id, a dash, and the card number without dots
                // and dashes. AtmTransacao_Id 42 with CT_Numero 71.06.000123-4 gives
                // 42-71060001234. The card number argument itself stays formatted.
                RealizarRecarga_Ret retorno = Service.RealizarRecarga2(
                usuario,
                senha,
                cartaoTransporte.AtmTransacao_Id.ToString() + "-" + cartaoTransporte.CT_Numero.Replace(".", "").Replace("-", ""),
                now,
                cartaoTransporte.Valor,
                cartaoTransporte.CT_Numero,
                6,
                dinheiro);

                // The first nonzero code stops the loop; earlier cards have already been
                // submitted, and no list is returned.
                TratarRetorno(retorno.codigo_Ret);
            }                

            return cartoesTransporte;
        }

        /// <summary>
        /// Confirms each card with the same id RealizarRecarga built, so AtmTransacao_Id and
        /// CT_Numero must be unchanged between the two calls.
        /// </summary>
        public List<AtmTransacaoCTModel> ConfirmarRecarga(
            string usuario,
            string senha,
            List<AtmTransacaoCTModel> cartoesTransporte)
        {
            DateTime now = DateTime.Now;

            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            foreach (var cartaoTransporte in cartoesTransporte)
            {
                ConfirmarRecarga_Ret retorno = Service.ConfirmarRecarga(
               usuario,
                 senha,
                 cartaoTransporte.AtmTransacao_Id.ToString() + "-" + cartaoTransporte.CT_Numero.Replace(".", "").Replace("-", ""),
                 now,
                 1,
                 0);

                TratarRetorno(retorno.codigo_Ret);
            }

            return cartoesTransporte;
        }

        /// <summary>
        /// Cancels the listed recharges by sending 0 as the fifth argument of ConfirmarRecarga,
        /// with ids built as in RealizarRecarga.
        /// </summary>
        public List<AtmTransacaoCTModel> CancelarRecarga(
            string usuario,
            string senha,
            List<AtmTransacaoCTModel> cartoesTransporte)
        {
            DateTime now = DateTime.Now;

            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            foreach (var cartaoTransporte in cartoesTransporte)
            {
                ConfirmarRecarga_Ret retorno = Service.ConfirmarRecarga(
                  usuario,
                  senha,
                  cartaoTransporte.AtmTransacao_Id.ToString() + "-" + cartaoTransporte.CT_Numero.Replace(".", "").Replace("-", ""),
                  now,
                  0,
                  0);

                TratarRetorno(retorno.codigo_Ret);
            }

            return cartoesTransporte;
        }

        /// <summary>
        /// Same as the list RealizarRecarga, except that it sends 3 where that method sends 6, the
        /// position the caller-credential ValidaRecarga documents as the channel.
        /// </summary>
        public List<AtmTransacaoCTModel> RealizarRecargaPOS(
            string usuario,
            string senha,
            List<AtmTransacaoCTModel> cartoesTransporte,
            int dinheiro)
        {
            DateTime now = DateTime.Now;

            senha = QuoteInject.ToMD5(usuario + senha + now.ToString("yyyyMMddHHmmss"));

            foreach (var cartaoTransporte in cartoesTransporte)
            {
                RealizarRecarga_Ret retorno = Service.RealizarRecarga2(
                usuario,
                senha,
                cartaoTransporte.AtmTransacao_Id.ToString() + "-" + cartaoTransporte.CT_Numero.Replace(".", "").Replace("-", ""),
                now,
                cartaoTransporte.Valor,
                cartaoTransporte.CT_Numero,
                3,
                dinheiro);

                TratarRetorno(retorno.codigo_Ret);
            }
                

            return cartoesTransporte;
        }

        /// <summary>
        /// One SOAP client per instance, created with the object and shared by every method.
        /// </summary>
        private readonly RecargaParceiroSoapClient Service
           = new RecargaParceiroSoapClient();

        /// <summary>
        /// Maps the partner's return code. 0 returns normally, and 1 to 27 each throw with that
        /// code and a fixed message. Anything else throws with code 99, so the original value is
        /// not kept: 30 and -1 both surface as 99.
        /// </summary>
        private void TratarRetorno(int codigoRetorno)
        {
          
            switch (codigoRetorno)
            {
                case 0:
                    break;
                case 1:
                    throw new RecargaParceiroException(1, "Usuário não Informado");
                case 2:
                    throw new RecargaParceiroException(2, "Usuário inválido");
                case 3:
                    throw new RecargaParceiroException(3, "Senha do Parceiro não informada");
                case 4:
                    throw new RecargaParceiroException(4, "Senha do Parceiro inválida");
                case 5:
                    throw new RecargaParceiroException(5, "Data hora não informada");
                case 6:
                    throw new RecargaParceiroException(6, "Parceiro inativo");
                case 7:
                    throw new RecargaParceiroException(7, "UUid não informada");
                case 8:
                    throw new RecargaParceiroException(8, "UUid já existente para esse parceiro");
                case 9:
                    throw new RecargaParceiroException(9, "Código do Cartão não informado");
                case 10:
                    throw new RecargaParceiroException(10, "Código do Cartão não corresponde a um cartão existente");
                case 11:
                    throw new RecargaParceiroException(11, "Cartão não contemplado neste programa de recarga");
                case 12:
                    throw new RecargaParceiroException(12, "Cartão em Lista Negra");
                case 13:
                    throw new RecargaParceiroException(13, "Cartão Inativo");
                case 14:
                    throw new RecargaParceiroException(14, "Cartão em confecção");
                case 15:
                    throw new RecargaParceiroException(15, "UUid inexistente");
                case 16:
                    throw new RecargaParceiroException(16, "UUid com situação inválida para esse método");
                case 17:
                    throw new RecargaParceiroException(17, "Valor da recarga menor que o mínimo permitido");
                case 18:
                    throw new RecargaParceiroException(18, "Valor da recarga maior que o máximo permitido");
                case 19:
                    throw new RecargaParceiroException(19, "Canal não informado");
                case 20:
                    throw new RecargaParceiroException(20, "Canal inválido");
                case 21:
                    throw new RecargaParceiroException(21, "Ação não informada");
                case 22:
                    throw new RecargaParceiroException(22, "Ação Inválida");
                case 23:
                    throw new RecargaParceiroException(23, "Valor da recarga excedeu o limite");
                case 24:
                    throw new RecargaParceiroException(24, "Qtde de recargas excedeu o limite do período");
                case 25:
                    throw new RecargaParceiroException(25, "Valor da recarga excedeu o limite do período");
                case 26:
                    throw new RecargaParceiroException(26, "Erro na verificação dos limites do cartão");
                case 27:
                    throw new RecargaParceiroException(27, "Valor da recarga inválido");
                default:
                    throw new RecargaParceiroException(99, "Retorno não catalogado");
            }
        }

        #endregion
    }
}
