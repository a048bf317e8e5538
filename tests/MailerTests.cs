using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using Xunit;
using ZALBELIA.Reporter;

namespace Tests
{
    public class MailerTests
    {
        // Runs the SMTP stand-in on the port that App.config names and returns the messages it stored.
        static string[] WithServer(Action send)
        {
            string maildir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string arguments = "server.py " + new SmtpClient().Port + " me@example.org secret " + maildir;
            using (var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    Assert.StartsWith("listening", server.StandardOutput.ReadLine());
                    // The stand-in's certificate is self-signed.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
                    send();
                }
                finally { server.Kill(); server.WaitForExit(); }
            }
            return Directory.GetFiles(Path.Combine(maildir, "new")).Select(File.ReadAllText).ToArray();
        }

        [Fact]
        public void SendsAnHtmlMailWithBccOverStartTls()
        {
            string message = Assert.Single(WithServer(() =>
                Mailer.Send("me@example.org", "secret", "to@example.org", "b1@example.org; b2@example.org", "Monthly report", "<p>Hello</p>", true)));
            Assert.Contains("Subject: Monthly report", message);
            Assert.Contains("From: \"Selvotra.com\" <me@example.org>", message);
            Assert.Contains("X-RcptTo: to@example.org, b1@example.org, b2@example.org", message);
            Assert.Contains("text/html", message);
            string body = message.Substring(message.IndexOf("\n\n")).Trim();
            Assert.Equal("<p>Hello</p>", Encoding.UTF8.GetString(Convert.FromBase64String(body)));
        }

        [Fact]
        public void WrongPasswordIsRefusedAndNothingStored()
        {
            Assert.Empty(WithServer(() =>
                Assert.Throws<SmtpException>(() => Mailer.Send("me@example.org", "wrong", "to@example.org", "", "x", "x", false))));
        }
    }
}
