// Stand-in for Anti-Cheat Toolkit's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): a string kept XOR-ed with a per-instance key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private static int nextKey = 0x2B7E151;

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

        public string GetDecrypted()
        {
            return new string(Crypt((char[])hiddenValue.Clone(), currentCryptoKey));
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.GetDecrypted(); }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.GetDecrypted() == b.GetDecrypted();
        }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }

        public override string ToString() { return GetDecrypted(); }
    }
}
