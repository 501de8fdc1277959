// Stand-in for Anti-Cheat Toolkit's ObscuredLong (CodeStage.AntiCheat.ObscuredTypes): a long kept XOR-ed with a per-instance key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>
    {
        private static int nextKey = 0x5A3C1E7;

        private long currentCryptoKey;
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            nextKey = nextKey * 1103515245 + 12345;
            currentCryptoKey = nextKey;
            hiddenValue = value ^ currentCryptoKey;
        }

        public long GetDecrypted()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }

        public static ObscuredLong operator ++(ObscuredLong value) { return new ObscuredLong(value.GetDecrypted() + 1); }
        public static ObscuredLong operator --(ObscuredLong value) { return new ObscuredLong(value.GetDecrypted() - 1); }

        public static bool operator ==(ObscuredLong a, ObscuredLong b) { return a.GetDecrypted() == b.GetDecrypted(); }
        public static bool operator !=(ObscuredLong a, ObscuredLong b) { return a.GetDecrypted() != b.GetDecrypted(); }

        public bool Equals(ObscuredLong other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public int CompareTo(ObscuredLong other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }

        public override string ToString() { return GetDecrypted().ToString(); }
        public string ToString(string format) { return GetDecrypted().ToString(format); }
    }
}
