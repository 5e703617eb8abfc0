/*
 * Sends mail through a single SmtpClient that the constructor builds and that logs in with the
 * sender address and password. Each send builds a message from that address, can attach one file
 * by path, and disposes the message once Send returns.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace ObroLor.Utils.Utils
{
	/// <summary>
	/// Sends mail from the configured account through its SMTP server.
	/// </summary>
	public class Email
	{
		readonly String _Email;
		readonly SmtpClient _Client;

		public Email(String email, String senha, String smtp, int smtpPort)
		{
			_Email = email;
			_Client = new SmtpClient(smtp, smtpPort) { Credentials = new NetworkCredential(email, senha) };
		}

		public void Enviar(String destinatario, String assunto, String mensagem, bool html)
		{
			Enviar(destinatario, assunto, mensagem, html, null);
		}

		public void Enviar(String destinatario, String assunto, String mensagem, bool html, String caminhoAnexo)
		{
			using (MailMessage message = new MailMessage(_Email, destinatario, assunto, mensagem) { IsBodyHtml = html })
			{
				// A null or empty path sends with no attachment; the four-argument overload always
				// passes null.
				if (!String.IsNullOrEmpty(caminhoAnexo))
					message.Attachments.Add(new Attachment(caminhoAnexo));
				_Client.Send(message);
			}
		}
	}
}
