/*
 * Result shapes for the partner recharge service's operations. Each carries a numeric codigo_Ret,
 * a timestamp, a uuid_Ret string and the original message. The balance types add nullable balances
 * with their times, and the validation type adds card type, holder name and minimum and maximum
 * recharge amounts. RecargaParceiroAPI reads the two balance shapes through using aliases and
 * treats codigo_Ret as the outcome, where 0 passes and anything else throws. It turns a null
 * balance into 0 and a null balance time into DateTime.MinValue.
 */
using System;

namespace ObroLor.Integration.RecargaParceiro.Models
{
    public class ConfirmarRecarga_Ret
    {
        public int codigo_Ret { get; set; }
        public DateTime dataHora_Ret { get; set; }
        public string uuid_Ret { get; set; }
        public string msgOriginal_Ret { get; set; }
    }

    public class ConsultarSaldo_Ret
    {
        public int codigo_Ret { get; set; }
        public DateTime dataHora_Ret { get; set; }
        public string uuid_Ret { get; set; }
        public decimal? valorsaldo_Ret { get; set; }
        public DateTime? dataHoraSaldo_Ret { get; set; }
        public string msgOriginal_Ret { get; set; }
    }

    public class ConsultarSaldoCpf_Ret
    {
        public int codigo_Ret { get; set; }
        public DateTime dataHora_Ret { get; set; }
        public string uuid_Ret { get; set; }
        public decimal? valorsaldo_Ret { get; set; }
        public DateTime? dataHoraSaldo_Ret { get; set; }
        public decimal? valorsaldoVT_Ret { get; set; }
        public DateTime? dataHoraSaldoVT_Ret { get; set; }
        public string msgOriginal_Ret { get; set; }
    }

    public class RealizarRecarga_Ret
    {
        public int codigo_Ret { get; set; }
        public DateTime dataHora_Ret { get; set; }
        public string uuid_Ret { get; set; }
        public string msgOriginal_Ret { get; set; }
    }

    public class ValidarRecarga_Ret
    {
        public int codigo_Ret { get; set; }
        public DateTime dataHora_Ret { get; set; }
        public string uuid_Ret { get; set; }
        public int? tipoCartao_Ret { get; set; }
        public string nomePortadorCartao_Ret { get; set; }
        public decimal? valorMinRec_Ret { get; set; }
        public decimal? valorMaxRec_Ret { get; set; }
        public string msgOriginal_Ret { get; set; }
    }
}
