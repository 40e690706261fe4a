// Replacement for the Anti-Cheat Toolkit's obscured types, which no registry serves:
// plain structs that hold their value and convert to and from the plain types.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		/// <summary>
		/// Holds the number as plain data, unlike the toolkit's ObscuredInt, which keeps it
		/// encrypted in memory; the other structs here work the same way.
		/// </summary>
		readonly int value;

		ObscuredInt(int value) { this.value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

		public static implicit operator int(ObscuredInt obscured) { return obscured.value; }

		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredLong
	{
		readonly long value;

		ObscuredLong(long value) { this.value = value; }

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }

		public static implicit operator long(ObscuredLong obscured) { return obscured.value; }

		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredFloat
	{
		readonly float value;

		ObscuredFloat(float value) { this.value = value; }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }

		public static implicit operator float(ObscuredFloat obscured) { return obscured.value; }

		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredBool
	{
		readonly bool value;

		ObscuredBool(bool value) { this.value = value; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }

		public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }

		public override string ToString() { return value.ToString(); }
	}
}
