/*
 * SMTP connection settings exposed to COM as a dual interface, so early-bound and IDispatch
 * late-bound COM clients can both read and set them.
 */
using System.Runtime.InteropServices;

namespace Lorrorio.Core
{
    [Guid("8FCC3ECC-4E70-4C66-ADE9-8AE6B7B7EFC2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface ISmtpClientConfiguration
    {
        string Server { get; set; }
        int Port { get; set; }
        string User { get; set; }
        string Password { get; set; }
        int Timeout { get; set; }
        bool EnableSSL { get; set; }
    }
}
