/*
 * Relative query template: {0} takes the serial number and {1} the numeric notification type.
 */
namespace ObroLor.Integration.Notificacao
{
    public class NotificacaoApiConstraint
    {
        //numeroSerial, notificacaoTipo
        public const string ENVIAR_NOTIFICACAO = "Notificacao?numeroSerial={0}&mensagem={1}";
    }
}
