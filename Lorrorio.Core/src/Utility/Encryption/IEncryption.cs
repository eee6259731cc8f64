/*
 * Password-based string encryption and decryption, with an overload that encrypts an integer.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    public interface IEncryption
    {
        string Decrypt(string data, string password);
        string Encrypt(int data, string password);
        string Encrypt(string data, string password);
    }
}
