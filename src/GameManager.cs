/*
 * Holds the player and machine state that the game logic reads, and drives loading. Load gives the
 * game XML to the logic, reads the max bet table, then passes the machine XML to the
 * probabilities, machine info, machine and logic, in that order. The logic gets this manager in
 * the constructor, so it shares every field here. Forced wins are counted in Storage rather than
 * in a field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace BigFruits
{
	public class GameManager
	{
		const string ForcedWinsKey = "ForcedWins";

		public GameLogic logic;
		public GlobalStats globalStats = new GlobalStats();
		public Probabilities probabilities = new Probabilities();
		public MachineInfo machineInfo = new MachineInfo();
		public Machine machine = new Machine();

		public ObscuredInt ActualBet;
		public ObscuredInt ActualLevel;
		public ObscuredLong ActualCredits;
		public ObscuredInt CoinsPurchased;
		public ObscuredInt lastSpinWin;
		public ObscuredBool specialGameMode;
		public SpecialGameType specialGameType;
		public ObscuredInt WinMultiplier;
		public ObscuredInt specialGameValue;
		public ObscuredFloat MegaWinProbMultiplier;
		public bool WannaReturnBonus;
		public bool HadMegaWinProgress;

		// The symbol probabilities that the reels draw from.
		public float[] symbolsProbs = new float[0];

		// The game XML's max bet table: level and value, in the file's order.
		List<KeyValuePair<int, int>> maxBets = new List<KeyValuePair<int, int>>();

		public GameManager()
		{
			logic = new GameLogic(this);
		}

		public int ForcedWins
		{
			get { return Storage.GetInt(ForcedWinsKey, 0); }
			set { Storage.SetInt(ForcedWinsKey, value); }
		}

		public ObscuredInt ActualMaxBet => GetOldMaxBetForLevel(ActualLevel);

		// The last max bet whose level is at most the given one, or the first one below that.
		public int GetOldMaxBetForLevel(int level)
		{
			// With a table (1,100),(10,500),(30,1000), level 15 gives 500 and level 0 falls back
			// to the first entry, 100; an empty table throws here. The loop never breaks, so an
			// unsorted table yields the last match in file order.
			var maxBet = maxBets[0];
			foreach (var bet in maxBets)
			{
				if (bet.Key <= level) { maxBet = bet; }
			}
			return maxBet.Value;
		}

		public void SetWeakSymbolsProbs()
		{
			// Builds a new array each call, scaling only the first weakSymbolsNumber entries: with
			// base 30,25,20,15,10, a count of 3 and coefficient 2000, the result is
			// 60000,50000,40000,15,10.
			symbolsProbs = probabilities.symbolsProbs
				.Select((prob, i) => i < logic.weakSymbolsNumber ? prob * logic.weakCoefficient : prob)
				.ToArray();
		}

		public void Load(XElement game, XElement machineXml)
		{
			logic.LoadGame(game);
			maxBets = game.Element("maxBets").Elements("maxBet")
				.Select(bet => new KeyValuePair<int, int>((int)bet.Attribute("level"), (int)bet.Attribute("value")))
				.ToList();

			probabilities.Load(machineXml);
			machineInfo.Load(machineXml);
			machine.Load(machineXml);
			logic.LoadMachine(machineXml);
		}
	}
}
