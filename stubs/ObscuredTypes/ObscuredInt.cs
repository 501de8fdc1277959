// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int kept XOR-ed with a per-instance key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        private static int nextKey = 0x5A3C1E7;

        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            nextKey = nextKey * 1103515245 + 12345;
            currentCryptoKey = nextKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        public int GetDecrypted()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }

        public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() + 1); }
        public static ObscuredInt operator --(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() - 1); }

        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() == b.GetDecrypted(); }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() != b.GetDecrypted(); }

        public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }

        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
    }
}
