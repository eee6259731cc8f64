/*
 * A COM-creatable holder for SMTP server, port, credentials, timeout and SSL settings. Because no
 * class interface is generated, COM sees it only through ISmtpClientConfiguration. The explicit
 * interface members forward to the public properties, so both views share one set of values.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrorio.Core
{
    [ProgId("E1CoreCOM.SmtpClientConfiguration")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8FCC3ECC-4E70-4C66-ADE9-8AE6B7B7EFC3")]
    public class SmtpClientConfiguration : ISmtpClientConfiguration
    {
        public SmtpClientConfiguration()
        {
            // Defaults come from WebInfo common values, with 20000 and false as the fallbacks.
            Timeout = Net.WebInfo.GetCommonValue(20000, "Timeout");
            EnableSSL = Net.WebInfo.GetCommonValue(false, "EnableSsl");
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Timeout and EnableSSL still come from
        /// WebInfo.
        /// </summary>
        public SmtpClientConfiguration(string server, int port, string user, string password) : this()
        {
            Server = server;
            Port = port;
            User = user;
            Password = password;
        }

        /// <summary>
        /// Does not chain, so WebInfo is not read; every value comes from the arguments.
        /// </summary>
        public SmtpClientConfiguration(string server, int port, string user, string password, int timeout, bool enableSSL)
        {
            Server = server;
            Port = port;
            User = user;
            Password = password;
            Timeout = timeout;
            EnableSSL = enableSSL;
        }

        public string Server { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int Timeout { get; set; }
        public bool EnableSSL { get; set; }

        string ISmtpClientConfiguration.Server
        {
            get => Server;
            set => Server = value;
        }

        int ISmtpClientConfiguration.Port
        {
            get => Port;
            set => Port = value;
        }

        string ISmtpClientConfiguration.User
        {
            get => User;
            set => User = value;
        }

        string ISmtpClientConfiguration.Password
        {
            get => Password;
            set => Password = value;
        }

        int ISmtpClientConfiguration.Timeout
        {
            get => Timeout;
            set => Timeout = value;
        }

        bool ISmtpClientConfiguration.EnableSSL
        {
            get => EnableSSL;
            set => EnableSSL = value;
        }
    }
}
