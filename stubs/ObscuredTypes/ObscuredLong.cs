// Stand-in for Anti-Cheat Toolkit's ObscuredLong (CodeStage.AntiCheat.ObscuredTypes): a long kept XOR-ed with a per-instance key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredLong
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

        private long GetDecrypted()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        /// <summary>
        /// Reading only XORs the key back. Unlike the toolkit's type, it keeps no decoy value and
        /// detects no tampering.
        /// </summary>
        public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
