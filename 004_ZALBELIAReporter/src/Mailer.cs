/*
 * Sends one email from the given account, with an optional semicolon-separated BCC list. The SMTP
 * host comes from the calling program's configuration when one is set; otherwise a fixed host on
 * port 587 is used. SSL is always on, and the sender address and password serve as the login.
 */
using System;
using System.Text;
using System.Net.Mail;
using System.Net;

namespace ZALBELIA.Reporter
{
    public static class Mailer
    {
        public static void Send(string from, string password, string to,string icc, string subject, string text, bool html)
        {
            using (MailMessage mail = new MailMessage(from, to))
            {
                mail.Subject = subject;
                mail.Body = text;
                mail.IsBodyHtml = html;
                mail.From = new MailAddress(from, "Selvotra.com");
                mail.BodyEncoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(icc))
                {
                    // Empty entries from doubled or trailing semicolons are dropped, and each
                    // address is trimmed before it is added.
                    var bccAddresses = icc.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
                    foreach(string bccAddress in bccAddresses)
                        mail.Bcc.Add(bccAddress.Trim());
                }
                using (SmtpClient client = new SmtpClient())
                {
                    if (string.IsNullOrEmpty(client.Host)) // no SMTP host in the calling program's configuration
                    {
                        client.Host = "smtp.gmail.com";
                        client.Port = 587;
                    }
                    client.EnableSsl = true;
                    NetworkCredential credentialInfo = new NetworkCredential(from, password);
                    // Default credentials are switched off so that the given account is used.
                    client.UseDefaultCredentials = false;
                    client.Credentials = credentialInfo;

                    client.Send(mail);
                }
            }

        }
    }
}
