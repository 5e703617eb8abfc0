/*
 * Error item with a code and a description, carried in ProdataResponse.Errors.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class ProdataError
    {
        public string Code { get; set; }
        public string Desc { get; set; }
    }
}
