// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt (not available here): an int kept as is, without encryption.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    [System.Serializable]
    public struct ObscuredInt : System.IEquatable<ObscuredInt>
    {
        int value;

        ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.value; }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }

        public bool Equals(ObscuredInt other) { return value == other.value; }

        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }

        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
    }
}
