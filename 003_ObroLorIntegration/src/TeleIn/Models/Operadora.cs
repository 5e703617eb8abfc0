/*
 * Holds a carrier's numeric id and three text fields; no logic.
 */
namespace ObroLor.Integration.TeleIn.Models
{
    public class Operadora
    {
        public int IdOperadora { get; set; }
        public string OperadoraNM { get; set; }
        public string Tipo { get; set; }
        public string OperadoraMkt { get; set; }
    }
}
