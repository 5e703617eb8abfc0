/*
 * Envelope that every ProdataApi call sends as its request body. Consumer, target, token and
 * terminal identify the caller, and Message carries the operation-specific payload of type T.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class ProdataHeader<T>
    {
        public string Consumer { get; private set; }
        public int Target { get; private set; }
        public string Token { get; private set; }
        public int Terminal { get; private set; }

        public T Message { get; private set; }

        public ProdataHeader(string consumer, int target, string token, int terminal, T message)
        {
            Consumer = consumer;
            Target = target;
            Token = token;
            Terminal = terminal;
            Message = message;
        }
    }

}
