/*
 * Internal exception the notification client throws when the HTTP endpoint reports failure.
 */
using System;

namespace ObroLor.Integration.Notificacao.Exceptions
{
    class NotificacaoApiException : Exception
    {
        public NotificacaoApiException()
        {
        }

        public NotificacaoApiException(string message) : base(message)
        {
        }
    }
}
