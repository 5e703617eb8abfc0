using System.Collections.Generic;

namespace ObroLor.Integration.BigPag.Models
{
    /// <summary>
    /// Error reply of the Pix service: {title, status, errors:[...]}.
    /// </summary>
    public class BigPagErrorResponse
    {
        public string title { get; set; }
        public int status { get; set; }
        public Errors errors { get; set; }
    }

    public class Errors : List<object>
    {
    }
}
