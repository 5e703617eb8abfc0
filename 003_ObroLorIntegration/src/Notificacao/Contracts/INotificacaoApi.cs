/*
 * Async contract that sends a notification of one NotificacaoTipo for a serial number.
 */
using System.Threading.Tasks;
using ObroLor.Integration.Notificacao.Model;

namespace ObroLor.Integration.Notificacao.Contracts
{
    public interface INotificacaoApi
    {
        Task Notificar(string numeroSerial, NotificacaoTipo notificacaoTipo);
    }
}
