/*
 * Top-level shape of the SMS send reply, wrapping one SendSmsResponse.
 */
namespace ObroLor.Integration.Zenvia.Models
{
    public class ResponseSms
    {
        public SendSmsResponse SendSmsResponse { get; set; }
    }
}
