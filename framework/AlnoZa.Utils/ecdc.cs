using System;
using System.Text;

namespace AlnoZa.Utils
{
    /// <summary>Hides a stored secret (a password in the settings): XOR with the setting's name, then Base64.</summary>
    public static class ecdc
    {
        /// <summary>encode: the hidden form of text; else text read back from its hidden form (text that is not one, e.g.
        /// an empty setting, is given back as it is).</summary>
        public static string make(string text, string key, bool encode)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            byte[] bytes;
            if (encode)
                bytes = Encoding.UTF8.GetBytes(text);
            else
            {
                try
                {
                    bytes = Convert.FromBase64String(text);
                }
                catch (FormatException)
                {
                    return text;
                }
            }
            byte[] mask = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "ecdc" : key);
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] ^= mask[i % mask.Length];
            return encode ? Convert.ToBase64String(bytes) : Encoding.UTF8.GetString(bytes);
        }
    }
}
