/*
 * Encrypts and decrypts byte arrays with RijndaelManaged, deriving the key from the password with
 * Rfc2898DeriveBytes and keeping the IV with the ciphertext in a CryptoBottle. Both directions go
 * through CryptoChangeO, where the stream mode selects the path. Write encrypts into a memory
 * stream and returns bottled bytes, and Read decrypts the bottled data and returns a string.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;
    using System.IO;

    public abstract class RijndaelEncryption
    {
        /// <summary>
        /// 32 bytes gives a 256-bit Rijndael key.
        /// </summary>
        const int cKeyLength = 32;

        protected RijndaelEncryption()
        {
        }

        public virtual string Decrypt(byte[] data, string password)
        {
            return (string)CryptoChangeO(data, password, CryptoStreamMode.Read);
        }

        public virtual byte[] Encrypt(byte[] data, string password)
        {
            return (byte[])CryptoChangeO(data, password, CryptoStreamMode.Write);
        }

        /// <summary>
        /// The salt and iteration count are fixed, so a given password always derives the same key;
        /// only the IV differs between ciphertexts.
        /// </summary>
        private static byte[] CreateKey(string password)
        {
            byte[] salt = Encoding.ASCII.GetBytes("SALT-PLACEHOLDER");
            using (Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, salt, 9872))
            {
                return rfc.GetBytes(cKeyLength);
            }
        }

        private object CryptoChangeO(byte[] data, string password, CryptoStreamMode mode)
        {
            using (var cryptoProvider = new RijndaelManaged())
            {
                // When encrypting, the bottle takes the IV the new provider generated; when
                // decrypting, it reads the IV stored in the input's leading bytes.
                var bottle = NewCryptoBottle(data, cryptoProvider, mode);
                cryptoProvider.IV = bottle.IV;
                using (var memory = NewMemoryStream(bottle.Data, mode))
                {
                    using (var cryptoStream = NewCryptoStream(memory, cryptoProvider, bottle, password, mode))
                    {
                        if (mode == CryptoStreamMode.Read)
                        {
                            return ReadDecrypted(cryptoStream);
                        }
                        else
                        {
                            return WriteEncrypted(memory, cryptoStream, bottle);
                        }
                    }
                }
            }
        }

        private CryptoBottle NewCryptoBottle(byte[] data, RijndaelManaged cryptoProvider, CryptoStreamMode mode)
        {
            if (mode == CryptoStreamMode.Read)
            {
                return new CryptoBottle(data); // user decrypting
            }
            else
            {
                return new CryptoBottle(data, cryptoProvider.IV); //user encrypting
            }
        }

        private string ReadDecrypted(CryptoStream cryptoStream)
        {
            // Disposing the reader also disposes the crypto stream; StreamReader decodes as UTF-8
            // by default, matching the UTF-8 bytes RijndaelBase64 encrypts.
            using (var sr = new StreamReader(cryptoStream))
            {
                return sr.ReadToEnd();
            }
        }

        private byte[] WriteEncrypted(MemoryStream memory, CryptoStream cryptoStream, CryptoBottle bottle)
        {
            cryptoStream.Write(bottle.Data, 0, bottle.Data.Length);
            // Close flushes the final padded block into memory, so reading the array before it
            // would lose the end of the ciphertext; MemoryStream.ToArray still works after
            // closing.
            cryptoStream.Close();
            // The ciphertext replaces the plaintext in the bottle, and AsBytes prefixes it with
            // the IV length and the IV.
            bottle.Data = memory.ToArray();
            return bottle.AsBytes();
        }

        private CryptoStream NewCryptoStream(MemoryStream memory, RijndaelManaged cryptoProvider, CryptoBottle bottle, string password, CryptoStreamMode mode)
        {
            var transformer = NewTransformer(cryptoProvider, bottle, password, mode);
            return new CryptoStream(memory, transformer, mode);
        }

        private ICryptoTransform NewTransformer(RijndaelManaged cryptoProvider, CryptoBottle bottle, string password, CryptoStreamMode mode)
        {
            cryptoProvider.Key = CreateKey(password);
            cryptoProvider.IV = bottle.IV;
            if (mode == CryptoStreamMode.Read)
            {
                return cryptoProvider.CreateDecryptor();
            }
            else
            {
                return cryptoProvider.CreateEncryptor();
            }
        }

        /// <summary>
        /// The byte array is used only for decryption, wrapped read-only; encryption writes into a
        /// new, growable stream.
        /// </summary>
        private MemoryStream NewMemoryStream(byte[] text, CryptoStreamMode mode)
        {
            if (mode == CryptoStreamMode.Write)
            {
                return new MemoryStream();
            }
            else
            {
                return new MemoryStream(text, false);
            }
        }
    }
}
