/*
 * Holds one card user's identifiers, validity end date and the server's date, read from the
 * card-user lookup.
 */
namespace ObroLor.Integration.CuiabaCard.Models
{
    public class CardUserModel
    {
        public decimal usr_id { get; set; }
        public decimal ci_id { get; set; }
        public int app_id { get; set; }

        public System.DateTime? ciapp_valenddate { get; set; }

        public decimal ciapp_seqnbr { get; set; }

        public System.DateTime server_date { get; set; }
    } 
}
