/*
 * Static shortcuts that decrypt Base64 text with a new RijndaelBase64 on each call, plus an Int32
 * variant that converts the plaintext through Cast.ToInt.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    public static class Decrypt
    {
        public static string RijndaelBase64(string data, string password)
        {
            return new RijndaelBase64().Decrypt(data, password);
        }

        public static int RijndaelBase64AsInt32(string data, string password)
        {
            return Cast.ToInt(RijndaelBase64(data, password));
        }
    }
}
