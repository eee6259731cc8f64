/*
 * Declares the COM contract that script and VBA-style clients use to reach the logging, messaging,
 * email and state services of the .NET core. NetIntrinzk in this document implements each member
 * by forwarding it to its own static members. Marking the interface dual lets clients bind either
 * late through IDispatch or early through the vtable.
 */
using System.Runtime.InteropServices;
using Lorrorio.Core;
namespace E1CoreCOM
{
    [ComVisible(true)]
    [Guid("8FCC3ECC-4E70-4C66-ADE9-8AE6B7B7EFC0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICore
    {
        /// <summary>
        /// For early-bound clients the order of these members fixes the vtable slots, so inserting
        /// or reordering members breaks clients built against this layout; new members belong at
        /// the end.
        /// </summary>
        void Initialize(string AppFamily, string AppTitle, string ShortTitle);

        int EmailTechSupport(string AppVersion, string Attachments);

        string LogFile { get; }

        int LogError(string AppTitle, string Library, string Module, string Procedure, string Description, int Number, string State);
        int AuditMessage(string Message, int Icon, string Title, string AdditionalInfo);

        void LogActivity(string AppTitle, string Library, string Module, string Procedure, string Description);

        void Trace(string AppTitle, string Library, string Module, string Procedure, string Description);

        bool IsTracing { get; set; }
        bool SuppressUI { get; set; }
        bool IsDeveloperMode { get; set; }

        void DeveloperAlert(string Message);

        int SendEmail(string From, string To, string Cc, string Subject, string MessageBody, string Attachments, ISmtpClientConfiguration SmtpConfiguration);
        bool RealtimeLog { get; set; }
        string SystemFolder { get; }
    }
}
