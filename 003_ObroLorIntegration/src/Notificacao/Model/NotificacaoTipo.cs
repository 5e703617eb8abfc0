/*
 * Notification kinds; the only member starts at 1, so default(NotificacaoTipo) names none.
 */
namespace ObroLor.Integration.Notificacao.Model
{
    public enum NotificacaoTipo
    {
        ValidarRecebimentoPix = 1
    }
}
