/*
 * Carries one card record deserialized from the card lookups. Many fields are nullable, so values
 * the JSON omits or sends as null stay null. FullExternalNumber builds one digit string from four
 * of the fields.
 */
using System;

namespace ObroLor.Integration.CuiabaCard.Models
{
    public class CartaoModel
    {
        public int iss_id { get; set; }
        public int cd_id { get; set; }
        public decimal crd_snr { get; set; }
        public int? dc_code { get; set; }

        public int? cty_id { get; set; }
        public int? crd_chkdg { get; set; }
        public decimal? crd_intsnr { get; set; }

        public int? crd_size { get; set; }

        public int? crd_type { get; set; }

        public int? crd_version { get; set; }

        public decimal? crd_lote { get; set; }

        public string crd_updatestatus { get; set; }

        public int crd_certificate { get; set; }

        public string crd_status { get; set; }

        public DateTime crd_regdate { get; set; }

        public string crd_reguser { get; set; }

        public int? crd_extendserialnumber { get; set; }

        public string crd_migrationstatus { get; set; }

        public int? crd_copynbr { get; set; }

        public DateTime? crd_migrationdate { get; set; }

        public int? crd_samtype { get; set; }

        public int? crd_secondcopytax { get; set; }

        /// <summary>
        /// Joins iss_id unpadded, cd_id padded to two digits, crd_snr padded to eight and
        /// crd_chkdg; e.g. 1, 5, 1234, 7 gives 105000012347. Wider values are not truncated, and a
        /// null crd_chkdg adds nothing. Being getter-only, Json.NET writes it but ignores it on
        /// reading.
        /// </summary>
        public string FullExternalNumber
        {
            get
            {
                return $"{iss_id}" +
                       $"{cd_id.ToString("00")}" +
                       $"{crd_snr.ToString("00000000")}" +
                       $"{crd_chkdg}";
            }
        }

        public CardUserModel cardUser { get; set; }
    }
}
