using System;
using System.Net.Mail;
using System.Text;
using System.Web;
using AppEngine.Lib;

namespace Tools
{
    /// <summary>
    /// Envío de correo con la configuración de system.net/mailSettings del archivo de configuración.
    /// </summary>
    public static class Mail
    {
        /// <summary>
        /// Envía un correo HTML; retorna false cuando no fue posible enviarlo.
        /// </summary>
        public static bool SendMail(string to, string subject, string htmlBody)
        {
            try
            {
                using (SmtpClient client = new SmtpClient())
                using (MailMessage message = new MailMessage())
                {
                    message.To.Add(to);
                    message.Subject = subject;
                    message.Body = htmlBody;
                    message.IsBodyHtml = true;
                    client.Send(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetLog("Tools.Mail.SendMail()", "No fue posible enviar el correo").AddInfo("To", to).AddException(ex).WriteLog(false);
                return false;
            }
        }

        public static class Templates
        {
            /// <summary>
            /// Cuerpo HTML de las notificaciones por correo: un párrafo por llamada a AddParagraph.
            /// </summary>
            public class DefaultNotifyBuilder
            {
                private readonly HttpContext context;
                private readonly StringBuilder paragraphs = new StringBuilder();

                public DefaultNotifyBuilder(HttpContext context)
                {
                    this.context = context;
                }

                public void AddParagraph(string html)
                {
                    paragraphs.Append("<p>").Append(html).Append("</p>");
                }

                public override string ToString()
                {
                    string home = Platform.GetCurrentDomain(context);
                    return "<html><body><h2>" + Platform.Name() + "</h2>" + paragraphs + "<p><a href='" + home + "'>" + home + "</a></p></body></html>";
                }
            }
        }
    }
}
