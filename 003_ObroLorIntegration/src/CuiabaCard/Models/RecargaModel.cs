/*
 * Matches RecargaCuiabaCardModel property for property, so the same JSON fits either type, but a
 * change to one is not carried over to the other.
 */
using System;

namespace ObroLor.Integration.CuiabaCard.Models
{
    public class RecargaModel
    {
        public decimal ptm_trannbr { get; set; }
        public decimal pd_code { get; set; }
        public DateTime ptm_date { get; set; }

        public string ptm_status { get; set; }
        public DateTime ptm_regdate { get; set; }
        public decimal ptd_qty { get; set; }
        public decimal ptd_amount { get; set; }
        public int pp_code { get; set; }
        public int nro_dias { get; set; }
        public bool Utilizada { get; set; }
    } 
}
