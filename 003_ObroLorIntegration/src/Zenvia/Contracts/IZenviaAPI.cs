/*
 * Synchronous SMS send with no return value, so a failure can only surface as an exception.
 */
namespace ObroLor.Integration.Zenvia.Contracts
{
    public interface IZenviaAPI
    {
        void SendSMS(string id, string titulo, string mensagem, string numero);
    }
}
