// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int kept XOR-ed with a per-instance key.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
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

        private int GetDecrypted()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        /// <summary>
        /// Reading only XORs the key back. Unlike the toolkit's type, it keeps no decoy value and
        /// detects no tampering.
        /// </summary>
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }

        public override string ToString() { return GetDecrypted().ToString(); }
    }
}
