namespace FendaTo.Common
{
    /// <summary>
    /// Light obfuscation for save files, not real encryption.
    /// </summary>
    public static class Encryptor
    {
        /// <summary>
        /// XORs every character with the key, so applying it twice with the same key gives the
        /// text back, and chunks transformed apart join up as if transformed together. Only the
        /// key's low 16 bits count.
        /// </summary>
        public static string EncryptDecrypt(string text, int key)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] ^ key);
            }
            return new string(chars);
        }
    }
}
