/*
 * Tunes a slot machine's win odds from how far the player's credits run ahead of what they bought.
 * RefreshValues turns the number of max bets earned beyond purchased coins into one difficulty
 * value. It then applies lucky or bad streaks, low-credit rescue, small-bet help and special-game
 * overrides on top of that value. SetDiffLogicGame derives every global win, special, bonus and
 * weak-symbol value from that single number and pushes the weak-symbol odds to the GameManager.
 * Most inputs and counters live on the GameManager given to the constructor, so it must stay set
 * until Free.
 */
using System;
using System.Xml.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BigFruits
{
	public class GameLogic : ProbabilityReader, IXmlInfo
	{
		public bool wannaBigWin;
		public bool wannaBonusGame;

		GameManager gm;

		public ObscuredFloat globalWin { get; private set; }
		public ObscuredFloat globalWinSpin { get; private set; }
		public ObscuredFloat globalWinSpecial { get; private set; }
		public ObscuredFloat globalWinBonusGame { get; private set; }
		public ObscuredFloat weakCoefficient { get; private set; }
		public ObscuredInt weakSymbolsNumber { get; private set; }
		public ObscuredFloat win { get; private set; }

		/// <summary>
		/// Complement of win, e.g. win .35 gives .65.
		/// </summary>
		public ObscuredFloat lostProbability => 1f - win;

		public ObscuredFloat specialScatter => GetSpecialScatterProb();

		/// <summary>
		/// Stored on the GameManager, so RefreshValues' adjustments persist there and feed back
		/// into GetEarnedMaxBets.
		/// </summary>
		public ObscuredInt CoinsPurchased
		{
			get { return gm.CoinsPurchased; }
			private set { gm.CoinsPurchased = value; }
		}

		ObscuredInt ActualBet => gm.ActualBet;

		ObscuredInt ActualMaxBet => gm.ActualMaxBet;

		ObscuredInt ActualLevel => gm.ActualLevel;

		ObscuredLong ActualCredits => gm.ActualCredits;

		int NumberOfSlots => gm.machine.NumberOfSlots;

		public bool SpecialGameMode => gm.specialGameMode;

		public bool SpecialGameMegaWin => 
			SpecialGameMode && gm.specialGameType == SpecialGameType.megaWin;

		public bool SpecialGameMegaWinProgress => 
			SpecialGameMode && gm.specialGameType == SpecialGameType.megaWinProgress;

		public bool SpecialGameIsMegaWin => SpecialGameMegaWin || SpecialGameMegaWinProgress;

		bool SpecialGameMultiply => 
			SpecialGameMode && gm.specialGameType == SpecialGameType.multiply;

		ObscuredInt SpecialGameMultiplyCoefficent => gm.WinMultiplier;

		public ObscuredInt SpecialGameValue => gm.specialGameValue;

		ObscuredFloat MegaWinProbMultiplier {
			get => gm.MegaWinProbMultiplier;
			set => gm.MegaWinProbMultiplier = value;
		}

		SpecialGameType SpecialGameTypeForMachine => gm.machineInfo.specialGameType;

		ObscuredInt LastSpinWin => gm.lastSpinWin;

		public GameLogic(GameManager gam) { gm = gam; }

		/// <summary>
		/// Single source for all difficulty fields. The input is floored at .1. globalWin is capped
		/// at 1, globalWinSpecial at 1.8, and globalWinBonusGame is kept in [.6, 1], while
		/// globalWinSpin keeps the uncapped value. The weak-symbol bands are checked top down, and
		/// each lower-threshold block overrides the one before it. For example, .49 passes every
		/// low check and ends with coefficient 2000, special .25 and bonus .5, while any value from
		/// .9 to 1.25 keeps coefficient 1.
		/// </summary>
		void SetDiffLogicGame(float setValue)
		{

			if (setValue < 0.1f) { setValue = 0.1f; }

			float winP = setValue;
			if (winP > 1f) { winP = 1f; }

			globalWin = winP;
			globalWinSpin = setValue;
			globalWinSpecial = setValue;
			if (globalWinSpecial > 1.8f) { globalWinSpecial = 1.8f; }

			//Bonuska
			globalWinBonusGame = setValue;
			if (globalWinBonusGame > 1f) { globalWinBonusGame = 1f; }
			if (globalWinBonusGame < 0.6f) { globalWinBonusGame = 0.6f; }

			//Weak Slots
			weakCoefficient = 1f;
			weakSymbolsNumber = 3;

			if (setValue > 1.8f)
			{
				weakCoefficient = .2f;
				weakSymbolsNumber = 3;
			}
			else if (setValue > 1.50f)
			{
				weakCoefficient = .3f;
				weakSymbolsNumber = 3;
			}
			else if (setValue > 1.25f)
			{
				weakCoefficient = .6f;
				weakSymbolsNumber = 3;
			}

			if (setValue < .9f)
			{
				weakCoefficient = 5;
				weakSymbolsNumber = 3;
			}

			if (setValue < .8f)
			{
				weakCoefficient = 30;
				weakSymbolsNumber = 3;
			}

			if (setValue < .7f)
			{
				weakCoefficient = 150;
				weakSymbolsNumber = 3;
				globalWinSpecial = .5f;
			}
			if (setValue < .6f)
			{
				weakCoefficient = 800;
				weakSymbolsNumber = 3;
				globalWinSpecial = .25f;
				globalWinBonusGame = .6f;
			}

			if (setValue < .5f)
			{
				weakCoefficient = 2000;
				weakSymbolsNumber = 3;
				globalWinSpecial = .25f;
				globalWinBonusGame = .5f;
			}

			// Must run last so the manager recomputes weak-symbol odds from the final coefficient.
			RefreshWeakSymbols();
		}

		void SetDiffLogicGamePlus(
			float setValue)
		{
			// Adds to the current globalWinSpin, so the result depends on every earlier call in
			// the same refresh. For example, 2.0 followed by a -.2 call gives 1.8.
			SetDiffLogicGame((globalWinSpin) + setValue);
		}

		/// <summary>
		/// Integer count of max bets the player could place from earned credits alone. For example,
		/// 5000 credits, 1000 purchased and a max bet of 100 give 40. Purchased coins above the
		/// credits clamp the result to 0.
		/// </summary>
		long GetEarnedMaxBets() 
		{
			int maxBet = gm.GetOldMaxBetForLevel(ActualLevel);

			long earnedCredits = ActualCredits - CoinsPurchased;
			if (earnedCredits < 0) { earnedCredits = 0; }

			return earnedCredits / maxBet;
		}

		public void Load(XElement xel) { }

		public enum LuckyBadMode
		{
			none,
			bad,
			lucky
		}

		float LoadFromPrefs(string prefName, float def)
		{
			return Storage.GetFloat(prefName, def);
		}

		int LoadFromPrefsInt(string prefName, int def)
		{
			return Storage.GetInt(prefName, def);
		}

		void LoadVariables() { }

		void SaveVariables(bool toDisk = true) { if (toDisk) { Storage.Save(); } }

		/// <summary>
		/// Scales a probability by bet size along a sine curve. The bet ratio times 126 is taken as
		/// degrees and capped at 90. For example, with a bet of 50 and a max of 100, 63 degrees
		/// gives sin ≈ .89. Bets of about 71% of the max or more give the full defProb. A bet of 10
		/// gives ≈ .22, which is raised to the .35 floor.
		/// </summary>
		float CalculationScaleProb(float defProb, float lowerLimitForChanceScatter = 0.35f)
		{
			int maxBet = gm.GetOldMaxBetForLevel(ActualLevel);

			float v = (float) ActualBet / maxBet * 90f * 1.4f;
			if (v > 90f) { v = 90f; }

			float v2 = Mathf.Sin(Mathf.PI * v / 180f);
			if (v2 < lowerLimitForChanceScatter) { v2 = lowerLimitForChanceScatter; }

			return defProb * v2;
		}

		/// <summary>
		/// Maps the progress value to a multiplier: /4 for [80,100), /2 for [60,80), ×1 for [40,60)
		/// or 100 and above, ×2 for [20,40), and ×4 below 20. The result is then capped at 1 and
		/// floored at lowerLimitForChanceScatter, so .1 at progress 10 becomes .4.
		/// </summary>
		float CalculationScaleProbProgress(float defProb, float progressMultValue, float lowerLimitForChanceScatter = 0.01f)
		{
			float probability = defProb;

			if (progressMultValue < 100f && progressMultValue >= 80f)
			{
				probability /= 4f;
				if (probability > 1) { probability = 1f; }
			}
			if (progressMultValue < 80f && progressMultValue >= 60f)
			{
				probability /= 2f;
				if (probability > 1) { probability = 1f; }
			}


			if (progressMultValue < 60f && progressMultValue >= 40f)
			{
				if (probability > 1) { probability = 1f; }
			}
			if (progressMultValue < 40f && progressMultValue >= 20f)
			{
				probability *= 2;
				if (probability > 1) { probability = 1f; }
			}
			if (progressMultValue < 20f)
			{
				probability *= 4;
			}
			if (probability > 1) { probability = 1f; }

			if (probability < lowerLimitForChanceScatter) { probability = lowerLimitForChanceScatter; }

			return probability;
		}

		public void LoadGame(XElement xel)
		{
			if (xel == null) { return; }

			var el = xel.Element("probabilites");
			if(el == null) { return; }

			globalWin = LoadValue(el, "globalWin", 100f, .01f);
			globalWinSpin = LoadValue(el, "globalWinSpin", 100f, .01f);
			globalWinSpecial = LoadValue(el, "globalWinSpecial", 100f, .01f);
			globalWinBonusGame = LoadValue(el, "globalWinBonusGame", 100f, .01f);
			weakCoefficient = LoadValue(el, "weakCoefficient", 10f, 1f);
			weakSymbolsNumber = (int)LoadValue(el, "weakSymbolsNumber", 4f, 1f);
			win = LoadValue(el, "win", 10f, .01f) ;

			LoadVariables();
		}

		public void LoadMachine(XElement xel)
		{
			if (xel == null) { return; }

			var el = xel.Element("probabilites");
			if (el == null) { return; }
			
			// Only a positive result replaces win, multiplied by .01, so a read of 35 sets .35.
			float p = LoadValue(el, "win", -1f, 1f);

			if (p > 0) { win = p * .01f; }
		}

		enum ETournamentMode
		{
			Normal,
			Bad,
			Lucky
		}

		float tournamentMainChance;
		int tournamentModeSpin = 20;

		void setTournamentMainChancePlus(float pPlusChance) { tournamentMainChance += pPlusChance; }

		void setTournamentMode(ETournamentMode pMode) { tournamentMode = pMode; }
		LuckyBadMode LuckyBadActualMode;
		int LastXSpinsForLuckyBadPlayer = 0;
		int ModeNumberSpin = 0;
		ETournamentMode tournamentMode;

		/// <summary>
		/// Picks 1.4 by default, 2 or 2.8 in multiply mode depending on the multiplier, and 1 for
		/// mega-win machines. The mega-win check comes after the multiply check and overrides it.
		/// </summary>
		void RefreshValuesTorunaments()
		{
			tournamentMainChance = 1.4f;

			Debug.Log("special game:" + SpecialGameMultiply);

			if (SpecialGameMultiply)
			{
				if ((int)SpecialGameMultiplyCoefficent == 3)
				{
					tournamentMainChance = 2;
				}
				else
				{
					tournamentMainChance = 2.8f;
				}
			}

			//Mega win speciale
			if (SpecialGameTypeForMachine == SpecialGameType.megaWin)
			{
				tournamentMainChance = 1f;
			}

			SetDiffLogicGame(tournamentMainChance);
		}

		public void RefreshValues()
		{
			long earnedMaxBets = GetEarnedMaxBets();

			// Baseline of 1.05. Each band below that earnedMaxBets exceeds overwrites it, so the
			// highest band passed wins; 50 earned max bets ends at .9.
			SetDiffLogicGame(1.05f);

			int[] bands = new int[] { 25, 35, 45, 55, 65, 75, 85, 240 };

			if (earnedMaxBets > bands[0]) { SetDiffLogicGame(1f); }
			if (earnedMaxBets > bands[1]) { SetDiffLogicGame(.95f); }
			if (earnedMaxBets > bands[2]) { SetDiffLogicGame(.9f); }
			if (earnedMaxBets > bands[3]) { SetDiffLogicGame(.85f); }
			if (earnedMaxBets > bands[4]) { SetDiffLogicGame(.8f); }
			if (earnedMaxBets > bands[5]) { SetDiffLogicGame(.7f); }
			if (earnedMaxBets > bands[6]) { SetDiffLogicGame(.65f); }
			if (earnedMaxBets > bands[7]) { SetDiffLogicGame(.49f); }

			//SPECIAL
			GameLogicSpecialMode();

			//Less is better
			if (ActualLevel <= 15)
			{
				// These are absolute calls, so they discard the streak adjustment applied just
				// above. The order matters: 150 credits ends at 2.0.
				if (ActualCredits < 600) { SetDiffLogicGame(1.25f); }
				if (ActualCredits < 400) { SetDiffLogicGame(1.35f); }
				if (ActualCredits < 200) { SetDiffLogicGame(2.0f); }

				if (ActualCredits < 600 && ActualBet > ActualMaxBet * 0.7f)
					SetDiffLogicGamePlus(-.2f);
			}

			if (ActualLevel > 15 && ActualLevel <= 20)
			{
				if (ActualCredits < 3000) { SetDiffLogicGame(1.15f); }
				if (ActualCredits < 2000) { SetDiffLogicGame(1.25f); }
				if (ActualCredits < 1000) { SetDiffLogicGame(1.5f); }

				if (ActualCredits < 2000 && ActualBet > ActualMaxBet * 0.7f)
					SetDiffLogicGamePlus(-.2f);
			}

			//Pomoc losowa:
			if (((float)ActualBet / ActualMaxBet <= 0.2f && ActualLevel > 0 && ActualLevel < 50) ||
				((float)ActualBet / ActualMaxBet <= 0.15f && ActualLevel >= 50 && ActualLevel < 100) ||
				((float)ActualBet / ActualMaxBet <= 0.1f && ActualLevel >= 100 && ActualLevel < 500))
			{
				// Small bets relative to the max, within the level ranges above, get +.2 added on
				// top of whatever value is current.
				float plusChance = 0.2f;
				SetDiffLogicGamePlus(plusChance);
			}

			//Pomoc z bonusu nietrafionego:
			if (gm.WannaReturnBonus && globalWinSpin < 1.8f)
				SetDiffLogicGamePlus(1f);

			if (SpecialGameMultiply)
			{
				if (earnedMaxBets > bands[4])
				{
					if (SpecialGameMultiplyCoefficent == 3)
					{
						// Assigned directly without SetDiffLogicGame, so only the spin chance
						// changes. The bonus, special and weak-symbol values stay as set earlier.
						globalWinSpin = 2;
					}
					else
					{
						globalWinSpin = 2.8f;
					}
				}
				else
				{
					if (SpecialGameMultiplyCoefficent == 3)
					{
						globalWinSpin = 3;
					}
					else
					{
						globalWinSpin = 3.5f;
					}
				}
			}

			// On roughly one refresh in three, a recent win is counted as purchased coins.
			// GetEarnedMaxBets subtracts those coins, so it sees fewer earned credits.
			if (LastSpinWin > 0)
			{
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					if (earnedMaxBets < 80)
					{
						CoinsPurchased += LastSpinWin;
					}
				}
			}

			// Each refresh drains purchased coins by 35% of the bet, so a bet of 100 removes 35,
			// never going below 0.
			if (CoinsPurchased > 0)
			{
				CoinsPurchased -= (int)(ActualBet * .35f);
				if (CoinsPurchased < 0)
				{
					CoinsPurchased = 0;
				}
			}

			//Bonuska

			var ShowBonus = gm.globalStats.GetStat(GlobalStatsConstants.BONUS_GAME_SHOWN);
			var MysteryWin = gm.globalStats.GetStat(GlobalStatsConstants.MYSTERY_WIN);
			var spins = gm.globalStats.GetStat(GlobalStatsConstants.SPINS);

			if (ActualLevel < 5)
			{
				// Forces a bonus game on exact spin counts for low-level players. The flag is only
				// set here, never cleared.
				if (spins == 6 || spins == 80 || spins == 200)
				{
					wannaBonusGame = true;
				}
			}
		}

		/// <summary>
		/// Tracks betting behaviour in LastXSpinsForLuckyBadPlayer. A bet under half the max bet
		/// counts -1, over double counts +2, and anything else +1. Past the thresholds it starts a
		/// lucky or bad streak that lasts ModeNumberSpin refreshes.
		/// </summary>
		void GameLogicSpecialMode()
		{
			long earnedMaxBets = GetEarnedMaxBets();
			int maxBet = gm.GetOldMaxBetForLevel(gm.ActualLevel);

			if (ActualBet < maxBet / 2)
				LastXSpinsForLuckyBadPlayer--;
			else if (ActualBet > maxBet * 2)
				LastXSpinsForLuckyBadPlayer += 2;
			else
				LastXSpinsForLuckyBadPlayer++;
			if (earnedMaxBets < 80 && LastXSpinsForLuckyBadPlayer < -40)
			{
				// Integer Random.Range excludes its max, so Range(0,1) always returns 0 and the
				// mode is always set.
				if (UnityEngine.Random.Range(0, 1) == 0)
				{
					LuckyBadActualMode = LuckyBadMode.lucky;
				}
				LastXSpinsForLuckyBadPlayer = 0;
				ModeNumberSpin = 20;
			}
			// Resets the counter when the lucky branch could not fire, e.g. when earnedMaxBets is
			// 80 or more.
			if (LastXSpinsForLuckyBadPlayer < -50)
			{
				LastXSpinsForLuckyBadPlayer = 0;
			}


			if (LastXSpinsForLuckyBadPlayer > 18)
			{
				if (UnityEngine.Random.Range(0, 1) == 0)
				{
					LuckyBadActualMode = LuckyBadMode.bad;
				}
				LastXSpinsForLuckyBadPlayer = 0;
				// Gives a bad streak of 0 to 19. A value of 0 or 1 still applies the penalty once,
				// because the decrement and reset happen after it.
				ModeNumberSpin = UnityEngine.Random.Range(0, 20);
			}

			if (LuckyBadActualMode == LuckyBadMode.bad)
			{
				if (ActualLevel > 15)
				{
					SetDiffLogicGamePlus(-.6f);
				}

				ModeNumberSpin--;
			}
			if (LuckyBadActualMode == LuckyBadMode.lucky)
			{
				SetDiffLogicGamePlus(.55f);
				ModeNumberSpin--;
			}

			if (ModeNumberSpin <= 0)
				LuckyBadActualMode = LuckyBadMode.none;
		}

		/// <summary>
		/// Returns the special-scatter chance for the machine's special game type. Mega-win scales
		/// it by bet. Multiply uses it raw. Mega-win-progress scales it by bet and then by
		/// progress. Any other type yields 0.
		/// </summary>
		float GetSpecialScatterProb()
		{
			float probability = 0;

			float maxProgressMultValue = 3;

			if (SpecialGameTypeForMachine == SpecialGameType.megaWin)
			{
				//Cal by betValew
				float d = gm.probabilities.specialScatter;

				probability = CalculationScaleProb(d, 0.35f);
			}
			else if (SpecialGameTypeForMachine == SpecialGameType.multiply)
			{
				probability = gm.probabilities.specialScatter;
			}
			else if (SpecialGameTypeForMachine == SpecialGameType.megaWinProgress)
			{
				//Cal by betValew
				float v = gm.probabilities.specialScatter;

				probability = CalculationScaleProb(v, 0.10f);
				probability = CalculationScaleProbProgress(probability, SpecialGameValue);


				//Checking for first time:
				if (gm.HadMegaWinProgress == false)
				{
					// Before the first progress mega win, the bet and progress scaling is replaced
					// by triple the unscaled base, clamped to [0,1].
					probability = Mathf.Clamp01(v * maxProgressMultValue);
				}
			}

			return probability;
		}

		void RefreshWeakSymbols()
		{
			gm.SetWeakSymbolsProbs();
		}

		/// <summary>
		/// Grants a forced win only when the player has made at most 1000 spins, has had fewer than
		/// 3 forced wins, and holds under 3 max bets after this bet. For example, 500 credits, a
		/// bet of 100 and a max bet of 200 give 400 &lt; 600, so it grants one. The counter is
		/// saved immediately.
		/// </summary>
		public bool CheckForceWin()
		{
			var spins = gm.globalStats.GetStat(GlobalStatsConstants.SPINS);
			if (spins > 1000) { return false; }

			var forced = gm.ForcedWins;
			if (forced >= 3) { return false; }

			var creditValues = gm.ActualCredits - gm.ActualBet;
			if (creditValues >= gm.ActualMaxBet * 3) { return false; }

			gm.ForcedWins++;
			Storage.Save();

			return true;
		}	

		public void Save()
		{
			SaveVariables();
		}

		public void Free()
		{
			// Saving uses only Storage, not the manager, so clearing gm first does not affect
			// Save.
			gm = null;

			Save();
		}
	}
}
