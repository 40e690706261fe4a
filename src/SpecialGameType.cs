/*
 * The special game kinds a machine can have; none is the default.
 */
namespace BigFruits
{
	public enum SpecialGameType
	{
		none,
		megaWin,
		megaWinProgress,
		multiply
	}
}
