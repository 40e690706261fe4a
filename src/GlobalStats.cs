namespace BigFruits
{
	// The stats are kept in Storage under their keys.
	public class GlobalStats
	{
		public int GetStat(string key)
		{
			return Storage.GetInt(key, 0);
		}

		public void AddStat(string key, int value)
		{
			Storage.SetInt(key, GetStat(key) + value);
		}
	}
}
