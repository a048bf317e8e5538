using System;
using System.IO;
using System.Net;

namespace Example
{
    // What the calling program does with each library: one case a call, chosen by the first argument.
    class Program
    {
        static void Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "putf":
                    Console.WriteLine(new httppost.putf().hputfile(args[1], args[2]));
                    break;
                case "beep":
                    new welbetec.buzzer().Beep(int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]));
                    break;
                case "invia":
                    Console.WriteLine(new rch.Multidrivers().Invia(args[1], args[2], args[3], args[4], File.ReadAllText(args[5])));
                    break;
                case "mail":
                    // The SMTP server that App.config names (the stand-in in stubs/smtp) has a self-signed certificate.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
                    ZALBELIA.Reporter.Mailer.Send(args[1], args[2], args[3], args[4], args[5], File.ReadAllText(args[6]), true);
                    break;
                default:
                    Console.WriteLine("Example putf URL FILE | beep FREQ MS TIMES | invia MODEL CONNECTION PORT IP COMMANDFILE | mail FROM PASSWORD TO BCC SUBJECT BODYFILE");
                    break;
            }
        }
    }
}
