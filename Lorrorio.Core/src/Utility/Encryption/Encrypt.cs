/*
 * Static shortcuts that encrypt text to Base64 with a new RijndaelBase64 on each call; an int is
 * encrypted as its ToString() text.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    using System.Security.Cryptography;

    public static class Encrypt
    {
        public static string RijndaelBase64(string text, string password)
        {
            return new RijndaelBase64().Encrypt(text, password);
        }

        public static string RijndaelBase64(int data, string password)
        {
            return RijndaelBase64(data.ToString(), password);
        }
    }
}
