/*
 * Exposes the shared core library to COM clients through the NetIntrinzk class, which implements
 * ICore explicitly and forwards every call to a public static member. All real state lives in
 * static fields or in the library's own State, Log and ApplicationMonitor objects, so every COM
 * instance sees the same settings and titles. Initialize is meant to be called first; it runs the
 * helper's one-time setup and caches the titles. Most calls that write the log, show a message or
 * send email take one static lock, so calls from several COM instances run one at a time.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace E1CoreCOM
{
    /// <summary>
    /// Because ClassInterfaceType.None generates no class interface, COM clients see only ICore;
    /// the public static members, including SendEmailEx, are reachable only from .NET code.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("8FCC3ECC-4E70-4C66-ADE9-8AE6B7B7EFC1")]
    [System.Runtime.InteropServices.ProgId("E1CoreCOM.NetIntrinzk")]
    // ReSharper disable once RedundantExtendsListEntry
    public class NetIntrinzk: ICore
    {
    // ReSharper restore RedundantExtendsListEntry

        private static readonly object mLockObject = new object();
        /// <summary>
        /// These remember the titles of the last successful Initialize; they are shared by all
        /// instances.
        /// </summary>
        private static string mAppFamily;
        private static string mLongTitle;
        private static string mShortTitle;

        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor; instances
        /// carry no state of their own.
        /// </summary>
        public NetIntrinzk()
        {
        }

        #region ICore
        void ICore.Initialize(string AppFamily, string AppTitle, string ShortTitle)
        {
            Initialize(AppFamily, AppTitle, ShortTitle);
        }

        int ICore.EmailTechSupport(string AppVersion, string Attachments)
        {
            return EmailTechSupport(AppVersion, Attachments);
        }

        string ICore.LogFile
        {
            get { return LogFile; }
        }

        string ICore.SystemFolder
        {
            get { return SystemFolder; }
        }

        int ICore.LogError(string AppTitle, string Library, string Module, string Procedure, string Description, int Number, string State)
        {
            return LogError(AppTitle, Library, Module, Procedure, Description, Number, State);
        }

        int ICore.AuditMessage(string Message, int Flags, string Title, string AdditionalInfo)
        {
            return AuditMessage(Message, Flags, Title, AdditionalInfo);
        }

        void ICore.LogActivity(string AppTitle, string Library, string Module, string Procedure, string Description)
        {
            LogActivity(AppTitle, Library, Module, Procedure, Description);
        }

        void ICore.Trace(string AppTitle, string Library, string Module, string Procedure, string Description)
        {
            Trace(AppTitle, Library, Module, Procedure, Description);
        }

        bool ICore.IsTracing
        {
            get { return IsTracing; }
            set { IsTracing = value; }
        }

        bool ICore.SuppressUI
        {
            get { return SuppressUI; }
            set { SuppressUI = value; }
        }

        bool ICore.IsDeveloperMode
        {
            get { return IsDeveloperMode; }
            set { IsDeveloperMode = value; }
        }

        void ICore.DeveloperAlert(string Message)
        {
            DeveloperAlert(Message);
        }

        int ICore.SendEmail(string From, string To, string Cc, string Subject, string MessageBody, string Attachments, ISmtpClientConfiguration SmtpConfiguration)
        {
            return SendEmail(From, To, Cc, Subject, MessageBody, Attachments, SmtpConfiguration);
        }

        bool ICore.RealtimeLog
        {
            get { return RealtimeLog; }
            set { RealtimeLog = value; }
        }
        
        #endregion

        public static void Initialize(string AppFamily, string AppTitle, string ShortTitle)
        {
            lock (mLockObject)
            {
                // Only the family and long title are compared, so a repeat call that changes just
                // ShortTitle returns here and leaves mShortTitle unchanged. Once the helper has
                // succeeded it keeps returning true without setting up again, so a later call with
                // new titles only replaces the cached values.
                if (AppTitle == mLongTitle && AppFamily == mAppFamily)
                    return;
                // Runs under the lock so that concurrent COM callers cannot interleave the cached
                // titles with the helper's one-time setup. The titles are cached only once the helper
                // succeeds, so a call after a failure retries it.
                if (!CommonSource.CoreHelper.Initialize(AppFamily, AppTitle, ShortTitle))
                    return;
                mAppFamily = AppFamily;
                mLongTitle = AppTitle;
                mShortTitle = ShortTitle;
            }
        }


        public static int EmailTechSupport(string AppVersion, string Attachments)
        {
            lock (mLockObject)
            {
                // The attachment list is registered with the library before the diagnostics mail
                // is built; the enum result is returned to COM as an int.
                Lorrorio.Core.App.AddDiagnosticFilesLegacy(Attachments);
                return (int)EmailUI.SendDiagnostics(AppVersion);
            }
        }


        public static string LogFile => Lorrorio.Core.Log.FilePath;

        public static int LogError(string AppTitle, string Library, string Module, string Procedure, string Description, int Number, string State)
        {
            lock (mLockObject)
            {
                // Appends the error number and state only when State has text; for example Number
                // 5 and State "Open" turn "Failed" into "Failed\tErr=5, Open". Number is returned
                // unchanged.
                if (!string.IsNullOrEmpty(State))
                    Description += "\tErr=" + Number + ", " + State;
                Lorrorio.Core.Log.WriteEntry(EntryType.Exception, AppTitle, Library, Module, Procedure, "", Description);
                return Number;
            }
        }

        public static int AuditMessage(string Message, int Flags, string Title, string AdditionalInfo)
        {
            lock (mLockObject)
            {
                // Flags is a single integer that packs the icon, button set and default button
                // together; the three helpers below each pull out their own part.
                return (int) Messaging.AuditMessage(Message, zzExtractIcon(Flags), zzExtractButtons(Flags), zzExtractDefButton(Flags), AdditionalInfo, Title);
            }
        }

        /// <summary>
        /// Tests run from the value with the most bits set downward, since zzContains needs every
        /// bit of a value: Exclamation (48) holds the bits of Error (16), so flags 48 give
        /// Exclamation, flags 16 give Error, and flags with no icon bits fall back to Information.
        /// </summary>
        private static MessageBoxIcon zzExtractIcon(int flags)
        {
            if (zzContains(MessageBoxIcon.Exclamation, flags))
                return MessageBoxIcon.Exclamation;
            if (zzContains(MessageBoxIcon.Question, flags))
                return MessageBoxIcon.Question;
            if (zzContains(MessageBoxIcon.Information, flags))
                return MessageBoxIcon.Information;
            if (zzContains(MessageBoxIcon.Error, flags))
                return MessageBoxIcon.Error;
            if (zzContains(MessageBoxIcon.Stop, flags))
                return MessageBoxIcon.Stop;
            if (zzContains(MessageBoxIcon.Warning, flags))
                return MessageBoxIcon.Warning;
            if (zzContains(MessageBoxIcon.Hand, flags))
                return MessageBoxIcon.Hand;
            return MessageBoxIcon.Information;
        }

        /// <summary>
        /// Composite button values come before the values whose bits they contain: RetryCancel (5)
        /// includes YesNo (4) and OKCancel (1), and YesNoCancel (3) includes OKCancel (1) and
        /// AbortRetryIgnore (2). Flags 3 therefore give YesNoCancel and flags 1 give OKCancel.
        /// </summary>
        private static MessageBoxButtons zzExtractButtons(int flags)
        {
            if (zzContains(MessageBoxButtons.RetryCancel, flags))
                return MessageBoxButtons.RetryCancel;
            if (zzContains(MessageBoxButtons.YesNo, flags))
                return MessageBoxButtons.YesNo;
            if (zzContains(MessageBoxButtons.YesNoCancel, flags))
                return MessageBoxButtons.YesNoCancel;
            if (zzContains(MessageBoxButtons.AbortRetryIgnore, flags))
                return MessageBoxButtons.AbortRetryIgnore;
            if (zzContains(MessageBoxButtons.OKCancel, flags))
                return MessageBoxButtons.OKCancel;
            // With no button bits, a Question icon alone (flags 32) gets YesNo; Exclamation (48),
            // which also holds the Question bits, or any other icon gets OK.
            return zzContains(MessageBoxIcon.Exclamation, flags) || !zzContains(MessageBoxIcon.Question, flags) ? MessageBoxButtons.OK : MessageBoxButtons.YesNo;
        }

        private static MessageBoxDefaultButton zzExtractDefButton(int flags)
        {
            // Button3 (512) and Button2 (256) share no bits, so checking Button3 first only
            // decides the case where both are set; no default-button bits means Button1.
            if (zzContains(MessageBoxDefaultButton.Button3, flags))
                return MessageBoxDefaultButton.Button3;
            return zzContains(MessageBoxDefaultButton.Button2, flags) ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1;
        }

        private static bool zzContains(MessageBoxDefaultButton button, int flags)
        {
            return zzContains((int) button, flags);
        }

        private static bool zzContains(MessageBoxButtons buttons, int flags)
        {
            return zzContains((int) buttons, flags);
        }

        private static bool zzContains(MessageBoxIcon icon, int flags)
        {
            return zzContains((int) icon, flags);
        }

        private static bool zzContains(int enumAsInt, int flags)
        {
            // True only when every bit of enumAsInt is present in flags, so a zero value such as
            // MessageBoxButtons.OK always matches; this is why OK is never tested directly.
            return (flags & enumAsInt) == enumAsInt;
        }

        public static void LogActivity(string AppTitle, string Library, string Module, string Procedure, string Description)
        {
            lock (mLockObject)
            {
                Lorrorio.Core.Log.WriteEntry(EntryType.Action, AppTitle, Library, Module, Procedure, "", Description);
            }
        }

        public static void Trace(string AppTitle, string Library, string Module, string Procedure, string Description)
        {
            // The tracing flag is read outside the lock so that disabled tracing costs no locking.
            if (!(IsTracing))
            {
                return;
            }
            lock (mLockObject)
            {
                Lorrorio.Core.Log.WriteEntry(EntryType.Information, AppTitle, Library, Module, Procedure, "", Description);
            }
        }


        public static bool IsTracing
        {
            get { return Lorrorio.Core.State.IsTracing; }
            set
            {
                // The library state is written only when the value actually changes.
                if (Lorrorio.Core.State.IsTracing != value)
                {
                    Lorrorio.Core.State.IsTracing = value;
                }
            }
        }

        public static bool SuppressUI
        {
            get { return Lorrorio.Core.State.SuppressUI; }
            set
            {
                if (Lorrorio.Core.State.SuppressUI != value)
                {
                    Lorrorio.Core.State.SuppressUI = value;
                }
            }
        }

        public static bool IsDeveloperMode
        {
            get { return Lorrorio.Core.State.IsDeveloperMode; }
            set
            {
                if (Lorrorio.Core.State.IsDeveloperMode != value)
                {
                    Lorrorio.Core.State.IsDeveloperMode = value;
                }
            }
        }

        public static void DeveloperAlert(string Message)
        {
            lock (mLockObject)
            {
                Messaging.DeveloperAlert(Message);
            }
        }

        public static int SendEmailEx(string From, string To, string Cc, string Subject, string MessageBody, string Attachments, string Server, int Port, string User, string Password)
        {
            // Wraps the server, port and credentials in a configuration object so that this
            // overload and the ICore path end up in the same send code.
            ISmtpClientConfiguration smtpConfig = new SmtpClientConfiguration(Server, Port, User, Password);
            return SendEmail(From, To, Cc, Subject, MessageBody, Attachments, smtpConfig);
        }

        public static int SendEmail(string From, string To, string Cc, string Subject, string MessageBody, string Attachments, ISmtpClientConfiguration SmtpConfiguration)
        {
            int Result;
            lock (mLockObject)
            {
                try
                {
                    var files = new System.Collections.Generic.List<string>();
                    // Attachments is a tab-separated list of paths; null, empty or whitespace
                    // means none. Split keeps empty entries, so "a\t\tb" yields three items, one
                    // of them empty.
                    if (!string.IsNullOrWhiteSpace(Attachments))
                    {
                        string[] fileArray = Attachments.Split('\t');
                        files.AddRange(fileArray);
                    }

                    Lorrorio.Core.Email.SendMessage(From, To, Cc, Subject, MessageBody, files, SmtpConfiguration);
                    // Zero signals success; on failure the value comes from
                    // Messaging.LogAndReportException, which also logs the error with the sender,
                    // recipients and subject.
                    Result = 0;
                }
                catch (Exception ex)
                {
                    Result = (int) Messaging.LogAndReportException(ex, "From", From, "To", To, "Cc", Cc, "Subject", Subject);
                }
            }

            return Result;
        }


        public static bool RealtimeLog
        {
            // Reads and sets the visibility of the library's ApplicationMonitor window directly,
            // without the lock.
            get { return Lorrorio.CoreUI.ApplicationMonitor.IsVisible; }
            set { Lorrorio.CoreUI.ApplicationMonitor.IsVisible = value; }
        }

        public static string SystemFolder => Lorrorio.Core.Folders.System.Root;
    }
}
