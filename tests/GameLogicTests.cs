/*
 * Tests GameLogic through a GameManager loaded from Data/game.xml and Data/machine.xml. Each test
 * makes a player with given credits, level and bet and resets the stored spin and forced-win
 * counts. It then checks loading, the values RefreshValues sets, the special scatter chance,
 * forced-win limits and Storage writes. The expected numbers depend on those two data files.
 */
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace BigFruits.Tests
{
	// Storage is static, so every test stays in this one class and they run one at a time.
	public class GameLogicTests
	{
		static GameManager Player(long credits, int level, int bet)
		{
			var gm = new GameManager();
			gm.Load(XElement.Load("Data/game.xml"), XElement.Load("Data/machine.xml"));
			// Storage is shared by every test and may hold counts from earlier tests or a leftover
			// storage.txt, so both counters start from zero here.
			Storage.SetInt(GlobalStatsConstants.SPINS, 0);
			gm.ForcedWins = 0;
			gm.ActualCredits = credits;
			gm.ActualLevel = level;
			gm.ActualBet = bet;
			return gm;
		}

		[Fact]
		public void LoadGame_ReadsPercentagesAndDefaults()
		{
			var logic = Player(1000, 30, 100).logic;
			Assert.Equal(1f, logic.globalWin, 4);
			Assert.Equal(1f, logic.weakCoefficient, 4);
			Assert.Equal(3, (int)logic.weakSymbolsNumber);

			logic.LoadGame(XElement.Parse("<game/>"));
			Assert.Equal(1f, logic.globalWin, 4);

			// globalWin="50" is read as a percentage, .5, while the attributes left out fall back
			// to 10, 4 and .1 instead of the 1 and 3 the game file gave.
			logic.LoadGame(XElement.Parse("<game><probabilites globalWin=\"50\"/></game>"));
			Assert.Equal(.5f, logic.globalWin, 4);
			Assert.Equal(10f, logic.weakCoefficient, 4);
			Assert.Equal(4, (int)logic.weakSymbolsNumber);
			Assert.Equal(.1f, logic.win, 4);
		}

		[Fact]
		public void LoadMachine_OnlyPositiveWinReplacesWin()
		{
			var logic = Player(1000, 30, 100).logic;
			Assert.Equal(.25f, logic.win, 4);

			// win="0" is not positive, so the .25 from the machine file stays.
			logic.LoadMachine(XElement.Parse("<machine><probabilites win=\"0\"/></machine>"));
			Assert.Equal(.25f, logic.win, 4);
		}

		[Fact]
		public void RefreshValues_RichPlayerGetsHardestBandAndWeakSymbols()
		{
			var gm = Player(100000, 30, 100);
			gm.logic.RefreshValues();

			Assert.Equal(.49f, gm.logic.globalWin, 4);
			Assert.Equal(.25f, gm.logic.globalWinSpecial, 4);
			Assert.Equal(.5f, gm.logic.globalWinBonusGame, 4);
			Assert.Equal(2000f, gm.logic.weakCoefficient, 4);
			// Only the first three entries, the weak symbol count from the file, are scaled by
			// 2000: 30, 25 and 20 become 60000, 50000 and 40000.
			Assert.Equal(new float[] { 60000, 50000, 40000, 15, 10 }, gm.symbolsProbs);
		}

		[Theory]
		[InlineData(150, 3, 100, false, 1.8f, .3f)] // low level, short of credits, big bet
		[InlineData(1000, 30, 20, false, 1.25f, 1f)] // small bet
		[InlineData(1000, 30, 100, true, 2.05f, .2f)] // missed bonus
		public void RefreshValues_HelpsPlayers(long credits, int level, int bet, bool returnBonus, float spin, float weak)
		{
			var gm = Player(credits, level, bet);
			gm.WannaReturnBonus = returnBonus;
			gm.logic.RefreshValues();

			Assert.Equal(spin, gm.logic.globalWinSpin, 4);
			Assert.Equal(weak, gm.logic.weakCoefficient, 4);
		}

		[Theory]
		[InlineData(1000, 3, 3f, 1f)]
		[InlineData(100000, 5, 2.8f, 2000f)]
		public void RefreshValues_MultiplyGameSetsSpinOnly(long credits, int multiplier, float spin, float weak)
		{
			// Multiply mode changes globalWinSpin, while weakCoefficient stays at the credit
			// band's value: 1 for 1000 credits, 2000 for 100000.
			var gm = Player(credits, 30, 100);
			gm.specialGameMode = true;
			gm.specialGameType = SpecialGameType.multiply;
			gm.WinMultiplier = multiplier;
			gm.logic.RefreshValues();

			Assert.Equal(spin, gm.logic.globalWinSpin, 4);
			Assert.Equal(weak, gm.logic.weakCoefficient, 4);
		}

		[Fact]
		public void RefreshValues_PurchasedCoinsDecayByBetShareAndStopAtZero()
		{
			var gm = Player(1000, 30, 100);
			gm.CoinsPurchased = 1000;
			gm.logic.RefreshValues();
			// Drop of 35 from a bet of 100, i.e. 35% of the bet; with only 10 left, the same drop
			// would go below zero, so the count stops at 0.
			Assert.Equal(965, (int)gm.logic.CoinsPurchased);

			gm.CoinsPurchased = 10;
			gm.logic.RefreshValues();
			Assert.Equal(0, (int)gm.CoinsPurchased);
		}

		[Theory]
		[InlineData(3, 6, true)]
		[InlineData(3, 7, false)]
		[InlineData(5, 6, false)]
		public void RefreshValues_BonusGameOnFixedSpinsBelowLevel5(int level, int spins, bool bonus)
		{
			var gm = Player(150, level, 100);
			// The count is raised before RefreshValues, as Program does, so 6 stands for the sixth
			// spin of a new player.
			gm.globalStats.AddStat(GlobalStatsConstants.SPINS, spins);
			gm.logic.RefreshValues();

			Assert.Equal(bonus, gm.logic.wannaBonusGame);
		}

		[Theory]
		[InlineData(SpecialGameType.megaWin, 100, true, 0, .017820f)] // bet scaling
		[InlineData(SpecialGameType.megaWin, 10, true, 0, .007f)] // floor of the bet scaling
		[InlineData(SpecialGameType.multiply, 10, true, 0, .02f)]
		[InlineData(SpecialGameType.megaWinProgress, 200, true, 10, .08f)] // progress scaling
		[InlineData(SpecialGameType.megaWinProgress, 200, false, 10, .06f)] // first progress game
		[InlineData(SpecialGameType.none, 200, true, 0, 0f)]
		public void SpecialScatter_DependsOnMachineType(SpecialGameType type, int bet, bool hadProgress, int progress, float expected)
		{
			var gm = Player(1000, 30, bet);
			gm.machineInfo.specialGameType = type;
			gm.HadMegaWinProgress = hadProgress;
			gm.specialGameValue = progress;

			// specialScatter is read right after the fields change, with no refresh, so it is
			// worked out on each read: .01782 for megaWin at bet 100, floored at .007 at bet 10,
			// .08 or .06 for progress.
			Assert.Equal(expected, gm.logic.specialScatter, 4);
		}

		[Fact]
		public void CheckForceWin_AtMostThreeKeptInStorage()
		{
			var gm = Player(150, 3, 100);

			// Three forced wins pass for this poor low-level player, and the fourth is refused;
			// the count reaches storage.txt without an explicit Save.
			Assert.True(gm.logic.CheckForceWin());
			Assert.True(gm.logic.CheckForceWin());
			Assert.True(gm.logic.CheckForceWin());
			Assert.False(gm.logic.CheckForceWin());
			Assert.Contains("ForcedWins=3", File.ReadAllLines("storage.txt"));
		}

		[Theory]
		[InlineData(150, 1001)] // past the first 1000 spins
		[InlineData(500, 0)] // three max bets left after the bet
		public void CheckForceWin_Refused(long credits, int spins)
		{
			// Same level and bet as the allowed case above, so only the spin count or the larger
			// balance refuses it, and nothing is counted.
			var gm = Player(credits, 3, 100);
			gm.globalStats.AddStat(GlobalStatsConstants.SPINS, spins);

			Assert.False(gm.logic.CheckForceWin());
			Assert.Equal(0, gm.ForcedWins);
		}

		[Fact]
		public void Free_WritesStorageToItsFile()
		{
			var gm = Player(150, 3, 100);
			gm.globalStats.AddStat(GlobalStatsConstants.SPINS, 42);
			gm.logic.Free();

			Assert.Contains("SPINS=42", File.ReadAllLines("storage.txt"));
		}

		[Fact]
		public void SpecialGameState_FollowsGameManager()
		{
			var gm = Player(1000, 30, 100);
			gm.specialGameMode = true;
			gm.specialGameType = SpecialGameType.megaWinProgress;
			gm.specialGameValue = 40;
			gm.CoinsPurchased = 7;
			var logic = gm.logic;

			// The logic reads these straight from the GameManager; megaWinProgress counts as a
			// mega win but not as SpecialGameMegaWin.
			Assert.True(logic.SpecialGameMode);
			Assert.False(logic.SpecialGameMegaWin);
			Assert.True(logic.SpecialGameMegaWinProgress);
			Assert.True(logic.SpecialGameIsMegaWin);
			Assert.Equal(40, (int)logic.SpecialGameValue);
			Assert.Equal(7, (int)logic.CoinsPurchased);
			Assert.Equal(.75f, logic.lostProbability, 4);
		}
	}
}
