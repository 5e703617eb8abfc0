/*
 * Contract for recharge operations in two forms. One form passes a single CartaoTransporteModel or
 * RecargaModel and returns the same type. The other takes a usuario and senha pair and works on
 * lists of AtmTransacaoCTModel. Validation and balance queries return card models, while recharge,
 * confirm and cancel return recharges or transaction lists.
 */
using ObroLor.Data.Models;
using System.Collections.Generic;


namespace ObroLor.Integration.RecargaParceiro.Contracts
{
    public interface IRecargaParceiroAPI
    {
        CartaoTransporteModel ValidaRecarga(CartaoTransporteModel cartaoTransporte);

        RecargaModel RealizarRecarga(RecargaModel recarga);

        RecargaModel ConfirmarRecarga(RecargaModel recarga);

        RecargaModel CancelarRecarga(RecargaModel recarga);

        CartaoTransporteModel ConsultaSaldo(CartaoTransporteModel cartaoTransporte);

        CartaoTransporteModel ConsultaSaldoCpf(CartaoTransporteModel cartaoTransporte, string cpf);

        /// <summary>
        /// ValidaRecarga has three overloads told apart by parameter types, so passing a
        /// CartaoTransporte_InternoModel selects the next one.
        /// </summary>
        CartaoTransporteModel ValidaRecarga(string usuario, string senha, CartaoTransporteModel cartaoTransporte);

        CartaoTransporte_InternoModel ValidaRecarga(string usuario, string senha, CartaoTransporte_InternoModel cartaoTransporte);

        /// <summary>
        /// Only this call and RealizarRecargaPOS take the extra int dinheiro.
        /// </summary>
        List<AtmTransacaoCTModel> RealizarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte, int dinheiro);

        List<AtmTransacaoCTModel> ConfirmarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte);

        List<AtmTransacaoCTModel> CancelarRecarga(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte);

        List<AtmTransacaoCTModel> RealizarRecargaPOS(string usuario, string senha, List<AtmTransacaoCTModel> cartoesTransporte, int dinheiro);
    }
}
