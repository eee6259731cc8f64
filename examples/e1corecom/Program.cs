using System;
using E1CoreCOM;
using Lorrorio.Core;
using Microsoft.VisualBasic;

namespace E1CoreComExample
{
    /// <summary>
    /// Host example for E1CoreCOM: does what a VB6 client does, creating NetIntrinzk by its ProgId
    /// and calling each member once. Args: the SMTP server and port to send the email through, and
    /// the address to send it to. EmailTechSupport comes last: it opens the diagnostics email.
    /// </summary>
    static class Program
    {
        const string Title = "VB6 Client", Library = "VB6Client", Module = "modMain";

        [STAThread]
        static void Main(string[] args)
        {
            var core = (ICore)Interaction.CreateObject("E1CoreCOM.NetIntrinzk");
            core.Initialize("Event 1", "Event 1 " + Title, Title);
            Console.WriteLine("Log file: " + core.LogFile);
            Console.WriteLine("System folder: " + core.SystemFolder);
            Console.WriteLine("Tracing: {0}, UI suppressed: {1}, developer mode: {2}", core.IsTracing, core.SuppressUI, core.IsDeveloperMode);

            core.LogActivity(Title, Library, Module, "Main", "The client started.");
            core.Trace(Title, Library, Module, "Main", "Traced only while tracing is on.");
            Console.WriteLine("LogError returned " + core.LogError(Title, Library, Module, "Main", "Subscript out of range", 9, "row=12"));
            core.DeveloperAlert("Shown only in developer mode; always logged.");

            // vbInformation + vbOKCancel
            Console.WriteLine("AuditMessage returned " + core.AuditMessage("The client is about to send an email.", 0x40 | 1, Title, "The answer is written to the log."));

            var smtp = (ISmtpClientConfiguration)Interaction.CreateObject("E1CoreCOM.SmtpClientConfiguration");
            smtp.Server = args.Length > 0 ? args[0] : "127.0.0.1";
            smtp.Port = args.Length > 1 ? int.Parse(args[1]) : 25;
            Console.WriteLine("SendEmail returned " + core.SendEmail("client@example.com", args.Length > 2 ? args[2] : "office@example.com", "",
                                                                     "Report from " + Title, "The nightly report ran.", "", smtp));

            core.RealtimeLog = true;
            Console.WriteLine("Log monitor on: " + core.RealtimeLog);
            core.RealtimeLog = false;

            Console.WriteLine("EmailTechSupport returned " + core.EmailTechSupport("1.0", core.LogFile));
        }
    }
}
