/*
 * Composes mail and sends it with SmtpClient, using server, credentials, timeout and SSL settings
 * from an ISmtpClientConfiguration. SendDiagnostics and SendLicenseRequest address the support
 * mailbox and both go through SendMessage, which builds the message, adds CC, detects an HTML
 * body, attaches existing files and sends. SendMessage logs any failure and rethrows it to the
 * caller. The address helpers turn semicolon- or tab-separated input into comma lists by parsing
 * it with MailAddressCollection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using Ionic.Zip;
using Lorrorio.Core.Net;

namespace Lorrorio.Core
{
    public static class Email
    {
        /// <summary>
        /// zipArchive returns the archive path, or "" when zipping failed; in that case the
        /// original files are attached unzipped.
        /// </summary>
        public static void SendDiagnostics(out string zipArchive, string from, string cc, string subject, string messageBody, IEnumerable<string> additionalAttachments)
        {
            zipArchive = Utility.Files.GetTempFileName("Attachments.zip");
            IEnumerable<string> attachments = App.DiagnosticFiles;
            // Union also drops duplicate paths, so a file listed twice is attached once.
            if (additionalAttachments != null) attachments = attachments.Union(additionalAttachments);

            try 
            {
                Utility.Zip.ArchiveFiles(zipArchive, attachments);
                // Reached only after zipping succeeded, so the message then carries just the
                // archive.
                attachments = Utility.Cast.ToIEnumerable(zipArchive); 
            }
            catch(Exception ex) 
            { 
                Log.Exception(ex, "Unable to zip attachments to archive " + zipArchive + ". Attempting to continue."); zipArchive = ""; 
            }

            SendMessage(from, TechnicalSupportAddress, cc, subject, messageBody, attachments, new E1SmtpClientConfiguration());
        }

        public static void SendLicenseRequest(string from, string messageBody, IEnumerable<string> additionalAttachments)
        {
            SendMessage(from, TechnicalSupportAddress, "", "License Key Request for " + App.ShortTitle, messageBody, additionalAttachments, new E1SmtpClientConfiguration());
        }

        public static string TechnicalSupportAddress { get { return FormatAddresses(WebInfo.GetCommonValue("support@vendor.example", "SupportEmail")); } }

        public static void SendMessage(string from, string to, string cc, string subject, string body, IEnumerable<string> additionalAttachments, ISmtpClientConfiguration clientConfig)
        {
            try
            {
                // to may hold several comma-separated addresses. Disposing the message also
                // disposes its attachments, which releases the attached files.
                using (MailMessage message = new MailMessage(from, to, subject, body))
                {
                    // CC accepts semicolon-separated lists by turning each semicolon into a comma.
                    if (!string.IsNullOrWhiteSpace(cc)) message.CC.Add(cc.Replace(';', ','));
                    // The body is sent as HTML only when it starts with "<html>" in any case. A
                    // shorter body, or one with leading whitespace, is sent as plain text.
                    message.IsBodyHtml = body.Length >= 6 && body.Substring(0, 6).ToUpper() == "<HTML>";
                    // additionalAttachments must not be null, because the loop in zzAddAttachments
                    // enumerates it directly.
                    zzAddAttachments(message.Attachments, additionalAttachments);
                    zzSend(message, clientConfig);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "from", from, "to", to, "subject", subject, "messageBody", body, "additionalAttachments", additionalAttachments);
                throw;
            }
        }

        /// <summary>
        /// Paths that do not exist are skipped silently, and unreadable files are logged and
        /// skipped. Other exceptions reach SendMessage, which logs and rethrows them.
        /// </summary>
        private static void zzAddAttachments(AttachmentCollection attachments, IEnumerable<string> additionalAttachments)
        {
            foreach (string file in additionalAttachments)
            {
                try
                {
                    if (File.Exists(file))
                        attachments.Add(new Attachment(file));
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Exception(ex, "attachment", file);
                }
            }
        }

        private static void zzSend(MailMessage message, ISmtpClientConfiguration config)
        {
            SmtpClient client = new SmtpClient(config.Server, config.Port);
            client.Credentials = new NetworkCredential(config.User, config.Password);
            // SmtpClient.Timeout is in milliseconds.
            client.Timeout = config.Timeout;
            client.EnableSsl = config.EnableSSL;
            
            client.Send(message);
        }

        public const char AddressDelimiter = ',';

        public static string FormatAddresses(string addresses)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(addresses)) return addresses;

                addresses = zzNormalizeEmailDelimiters(addresses);
                MailAddressCollection emails = NewAddressCollection(addresses);
                return emails.ToString();
            }
            catch (Exception ex)
            {
                Log.Trace("Exception", ex.Message, "addresses", addresses);
                return addresses;
            }
        }

        /// <summary>
        /// Returns 0 for blank input and for any list that fails to parse.
        /// </summary>
        public static int CountAddresses(string addresses)
        {
            if (string.IsNullOrWhiteSpace(addresses)) return 0;

            try
            {
                MailAddressCollection emails = NewAddressCollection(addresses);
                return emails.Count;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return 0;
            }
        }

        private static MailAddressCollection NewAddressCollection(string addresses)
        {
            addresses = zzNormalizeEmailDelimiters(addresses);
            // The collection initializer calls Add(string), which splits on commas and throws
            // FormatException on any malformed address.
            return new MailAddressCollection { addresses };
        }

        private static string zzNormalizeEmailDelimiters(string addresses)
        {
            // "; " is replaced before ";" so that "a; b" becomes "a, b" rather than "a,  b" with
            // two spaces.
            return zzConvertSeparators(addresses, "; ", ";", "\t").TrimEnd(new char[] { (char)AddressDelimiter, ' ' });
        }

        private static string zzConvertSeparators(string list, params string[] oldSeparators)
        {
            for (int i = oldSeparators.GetLowerBound(0); i <= oldSeparators.GetUpperBound(0); i++)
                list = list.Replace(oldSeparators[i], ", ");
            return list;
        }

        public static int ValidateEmailList(string addressList)
        {
            int addressIndex = 0;
            try
            {
                string[] addresses = addressList.Split(AddressDelimiter);
                foreach(string address in addresses)
                {
                    if (!IsValidAddress(address)) return addressIndex;
                    else addressIndex += 1;
                }

                return -1;
            }
            catch (ArgumentNullException) { /* Fall through return 0 */ }
            catch (Exception ex)
            {
                Log.Exception(ex, "addressIndex", addressIndex, "addressList", addressList);
                if (State.ShowDeveloperAlerts) throw;
            }

            return addressIndex;
        }

        /// <summary>
        /// Any exception from the MailAddress constructor counts as invalid.
        /// </summary>
        public static bool IsValidAddress(string emailAddress)
        {
            try
            {
                MailAddress address = new MailAddress(emailAddress);
                return (!string.IsNullOrWhiteSpace(address.Address)); // MailAddress will auto-correct address strings with leading/trailing whitespace (e.g. ' myEmail@mydomain.com ') and will not allow other embedded whitespace (e.g. 'my email@mydomain.com'); if whitespace is found, we can't validate it - must be invalid
            }
            catch { return false; }
        }
   }
}
