// Stand-in for Anti-Cheat Toolkit's ObscuredInt (a plain int, not obscured).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private int m_value;

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { m_value = value }; }

        public static implicit operator int(ObscuredInt value) { return value.m_value; }

        // The game writes it into analytics strings.
        public override string ToString() { return m_value.ToString(); }
    }
}
