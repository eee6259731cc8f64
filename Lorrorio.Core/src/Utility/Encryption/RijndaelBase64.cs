/*
 * Adds a Base64 text layer over RijndaelEncryption. Encrypt takes the text's UTF-8 bytes, encrypts
 * them and Base64-encodes the bottled result. Decrypt Base64-decodes its input before passing it
 * to the base class.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    using System;
    using System.Text;
    using System.Security.Cryptography;

    public class RijndaelBase64 : RijndaelEncryption, IEncryption
    {
        public string Decrypt(string textBase64, string password)
        {
            // Null or empty input returns "" without touching the cipher, so "" encrypts to "" and
            // decrypts back to it.
            if (String.IsNullOrEmpty(textBase64))
            {
                return "";
            }

            var bytesEnc = Convert.FromBase64String(textBase64);
            return base.Decrypt(bytesEnc, password);
        }

        public string Encrypt(string text, string password)
        {
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }

            byte[] bytesEnc = Encoding.UTF8.GetBytes(text.ToCharArray());
            return Convert.ToBase64String(base.Encrypt(bytesEnc, password));
        }

        public string Encrypt(int data, string password)
        {
            return Encrypt(data.ToString(), password);
        }
    }
}
