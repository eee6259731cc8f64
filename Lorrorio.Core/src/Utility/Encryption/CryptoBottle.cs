/*
 * Packs an initialization vector and a payload into one byte array and splits it back apart. Byte
 * 0 holds the IV length, the IV follows, then the data. RijndaelEncryption creates one from
 * plaintext and a fresh IV when encrypting, and parses one from ciphertext when decrypting.
 */
namespace Lorrorio.Core.Utility.Encryption
{
    using System;

    class CryptoBottle
    {
        public CryptoBottle(byte[] nakedData, byte[] initializationVector)
        {
            VectorSize = initializationVector.Length;
            IV = initializationVector;
            Data = nakedData;
        }

        public CryptoBottle(byte[] bottledData)
        {
            VectorSize = Convert.ToInt32(bottledData[0]);
            IV = new byte[VectorSize];
            Array.Copy(bottledData, 1, IV, 0, VectorSize);
            Log.Trace("IV", IV);
            var dataSize = bottledData.Length - (VectorSize + 1);
            Data = new byte[dataSize];
            Array.Copy(bottledData, VectorSize + 1, Data, 0, dataSize);
        }

        internal byte[] AsBytes()
        {
            // A 16-byte IV and 5 data bytes give 1 + 16 + 5 = 22 bytes, with data starting at
            // index 17; the byte cast keeps only IV lengths up to 255.
            var totalLength = 1 + IV.Length + Data.Length;
            var result = new byte[totalLength];
            result[0] = (byte)VectorSize;
            Array.Copy(IV, 0, result, 1, VectorSize);
            Array.Copy(Data, 0, result, VectorSize + 1, Data.Length);
            return result;
        }

        public int VectorSize { get; set; }

        public byte[] IV { get; set; }

        public byte[] Data { get; set; }
    }
}
