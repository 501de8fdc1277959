// Stand-in for Anti-Cheat Toolkit's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): a string kept XOR-ed with a per-instance key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString
    {
        private static int nextKey = 0x2B7E151;

        /// <summary>
        /// One key char XORs every char alike, where the toolkit's type cycles through a key of
        /// several chars.
        /// </summary>
        private char currentCryptoKey;
        private char[] hiddenValue;

        private ObscuredString(string value)
        {
            nextKey = nextKey * 1103515245 + 12345;
            currentCryptoKey = (char)((nextKey >> 8) & 0xFFFF);
            hiddenValue = Crypt(value.ToCharArray(), currentCryptoKey);
        }

        private static char[] Crypt(char[] chars, char key)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] ^ key);
            }
            return chars;
        }

        private string GetDecrypted()
        {
            return new string(Crypt((char[])hiddenValue.Clone(), currentCryptoKey));
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted(); }
    }
}
