using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Envío de correo por SMTP (System.Net.Mail).
    /// </summary>
    public static class CLS_Email
    {
        /// <summary>
        /// Indica si el texto es una sola dirección de correo válida, sin nombre para mostrar.
        /// </summary>
        public static bool IsValidEmailAddress(string Address)
        {
            if (string.IsNullOrWhiteSpace(Address))
            {
                return false;
            }
            try
            {
                MailAddress mail = new MailAddress(Address);
                return mail.Address == Address.Trim() && mail.Host.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Envía un correo.
        /// </summary>
        /// <param name="Server">Servidor SMTP.</param>
        /// <param name="Port">Puerto SMTP.</param>
        /// <param name="Login">Cuenta con la que se autentica.</param>
        /// <param name="Password">Contraseña de la cuenta.</param>
        /// <param name="From">Dirección del remitente.</param>
        /// <param name="DisplayName">Nombre del remitente.</param>
        /// <param name="To">Destinatarios.</param>
        /// <param name="Subject">Asunto.</param>
        /// <param name="Body">Cuerpo.</param>
        /// <param name="IsBodyHtml">El cuerpo es HTML.</param>
        /// <param name="UseAuthentication">Se autentica con Login y Password.</param>
        /// <param name="Files">Rutas de archivos adjuntos; puede ser null.</param>
        /// <param name="EnableSSL">Usa una conexión cifrada (STARTTLS).</param>
        /// <param name="CC">Destinatarios en copia; puede ser null.</param>
        public static void SendEmailMessage(string Server, int Port, string Login, string Password, string From, string DisplayName,
                                            List<string> To, string Subject, string Body, bool IsBodyHtml, bool UseAuthentication,
                                            List<string> Files, bool EnableSSL, List<string> CC)
        {
            using (MailMessage message = new MailMessage())
            {
                message.From = new MailAddress(From, DisplayName);
                foreach (string address in To)
                {
                    message.To.Add(address);
                }
                if (CC != null)
                {
                    foreach (string address in CC)
                    {
                        message.CC.Add(address);
                    }
                }
                message.Subject = Subject ?? string.Empty;
                message.Body = Body ?? string.Empty;
                message.IsBodyHtml = IsBodyHtml;
                if (Files != null)
                {
                    foreach (string file in Files)
                    {
                        message.Attachments.Add(new Attachment(file));
                    }
                }

                using (SmtpClient client = new SmtpClient(Server, Port))
                {
                    client.EnableSsl = EnableSSL;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    if (UseAuthentication)
                    {
                        client.UseDefaultCredentials = false;
                        client.Credentials = new NetworkCredential(Login, Password);
                    }
                    client.Send(message);
                }
            }
        }
    }
}
