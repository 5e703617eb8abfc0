/*
 * Reply shape for ProdataApi calls: status fields, result strings, an optional new token and
 * errors. Return holds a JSON string that ReturnObject parses into T.
 */
using Newtonsoft.Json;

namespace ObroLor.Integration.Prodata.Models
{
    public class ProdataResponse<T>
    {
        private string _returns;

        public string Status { get; set; }
        public int Nsu { get; set; }
        public int Terminal { get; set; }
        public int MessagePerformance { get; set; }

        public string Return
        {
            set => _returns = value;
        }

        public T ReturnObject
        {
            // Each read parses _returns again, so every access returns a new T instance.
            get => JsonConvert.DeserializeObject<T>(_returns);
        }

        public string[] Results { get; set; }
        public string NewToken { get; set; }
        public ProdataError[] Errors { get; set; }
    }
}
