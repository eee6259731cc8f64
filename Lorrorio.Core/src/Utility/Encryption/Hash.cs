namespace Lorrorio.Core.Utility.Encryption
{
    public class Hash
    {
        /// <summary>
        /// This is the DJB2 hash algorithm, applied to a string. The result is a 64-bit number that is
        /// suitable for identifying groups of strings.
        /// </summary>
        public static ulong ComputeUInt64(string input)
        {
            // An empty input returns this seed unchanged.
            ulong hash = 5357;
            foreach (char c in input.ToCharArray())
            {
                // Equivalent to hash * 33 + c. In an unchecked context the value wraps on overflow
                // instead of throwing.
                hash = ((hash << 5) + hash) + c;
            }
            return hash;
        }
    }
}
