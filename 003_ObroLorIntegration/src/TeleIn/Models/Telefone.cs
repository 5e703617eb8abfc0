/*
 * Phone number record whose Operadora setter stores the id and also resolves OperadoraTel through
 * Operadoras.GetOperadora; setting OperadoraTel directly leaves the id unchanged.
 */
namespace ObroLor.Integration.TeleIn.Models
{
    public class Telefone
    {
        private int IdOperadora;
        public int Portado { get; set; }
        public int Operadora { 
            get 
            { 
                return IdOperadora; 
            } 
            set {
                IdOperadora = value;
                OperadoraTel = Operadoras.GetOperadora(IdOperadora); 
            } 
        }
        public Operadora OperadoraTel { get; set; }
        public string Numero { get; set; }
    }
}
