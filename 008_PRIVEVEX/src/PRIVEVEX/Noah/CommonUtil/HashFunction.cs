namespace PRIVEVEX.Noah.CommonUtil
{
    internal sealed class HashFunction
    {
        /// <summary>
        /// ComputeStringHash instance.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static uint ComputeStringHash(string s)
        {
            // Null input hashes to zero, the same as no characters read.
            uint hash = 0;
            // if you care this can be done much faster with unsafe 
            // using fixed char* reinterpreted as a byte*
            if (s != null)
            {
                hash = (uint)2166136261;
                for (int i = 0; i < s.Length; i++)
                {
                    // FNV-1a style step: XOR each UTF-16 char, then multiply by the FNV prime,
                    // wrapping modulo 2^32.
                    hash = (s[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }
    }
}
