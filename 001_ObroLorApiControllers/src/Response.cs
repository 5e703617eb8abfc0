/*
 * Reply envelope used by these controllers: Code signals success or error, Message explains it,
 * and Data carries any payload, null by default.
 */
namespace ObroLor.Api.Controllers
{
    public class Response
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        public Response(int code, string message, object data = null)
        {
            Code = code;
            Message = message;
            Data = data;
        }
    }
}
