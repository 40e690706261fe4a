/*
 * Storage keys for the counters kept through GlobalStats.
 */
namespace BigFruits
{
	public static class GlobalStatsConstants
	{
		public const string SPINS = "SPINS";
		public const string BONUS_GAME_SHOWN = "BONUS_GAME_SHOWN";
		public const string MYSTERY_WIN = "MYSTERY_WIN";
	}
}
