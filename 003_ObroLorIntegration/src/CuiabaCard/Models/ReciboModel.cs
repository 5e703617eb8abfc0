/*
 * Request body built by IncluirRecibo from its sixteen arguments and posted as JSON. The property
 * names are the JSON keys, so renaming a property changes what the service receives.
 */
using System;

namespace ObroLor.Integration.CuiabaCard.Models
{
    public class ReciboModel
    {
        public decimal idrecibo { get; set; }
        public decimal idterminal { get; set; }
        public int iss_id { get; set; }
        public int cd_id { get; set; }
        public decimal crd_snr { get; set; }
        public int pp_code { get; set; }
        public int qtd_dias { get; set; }
        public decimal valor { get; set; }
        public int origem { get; set; }
        /// <summary>
        /// These non-nullable dates are always serialized, even when left at DateTime.MinValue.
        /// </summary>
        public DateTime datarecarga { get; set; }
        public DateTime datavalidold { get; set; }
        public DateTime datavalidnew { get; set; }
        public decimal usr_id { get; set; }
        public decimal ci_id { get; set; }
        public int app_id { get; set; }
        public decimal ciapp_seqnbr { get; set; }
    }
}
