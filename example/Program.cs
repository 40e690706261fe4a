/*
 * Runs a command-line simulation. It builds a GameManager, loads the game and machine XML named by
 * the first two arguments, and sets credits, level and bet. Then, for each spin, it bumps the
 * stored spin count, refreshes the logic's values, asks for a forced win and prints the logic's
 * state on one line. A failed load or parse, or fewer than six arguments, prints usage and returns
 * 2; otherwise Free is called once after the loop.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace BigFruits
{
	// Does the engine's part: loads the two XML files, sets the player and spins.
	public static class Program
	{
		public static int Main(string[] args)
		{
			var gm = new GameManager();
			int spins;
			try
			{
				gm.Load(XElement.Load(args[0]), XElement.Load(args[1]));
				gm.ActualCredits = long.Parse(args[2], CultureInfo.InvariantCulture);
				gm.ActualLevel = int.Parse(args[3], CultureInfo.InvariantCulture);
				gm.ActualBet = int.Parse(args[4], CultureInfo.InvariantCulture);
				spins = int.Parse(args[5], CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				Console.Error.WriteLine("usage: dotnet run --project example -- GAME.xml MACHINE.xml CREDITS LEVEL BET SPINS");
				return 2;
			}

			var logic = gm.logic;
			for (int i = 0; i < spins; i++)
			{
				// SPINS lives in Storage, which reads storage.txt on first use, so the count and
				// the printed spin number continue from whatever that file already holds.
				gm.globalStats.AddStat(GlobalStatsConstants.SPINS, 1);
				logic.RefreshValues();
				bool forcedWin = logic.CheckForceWin();

				Console.WriteLine("spin " + gm.globalStats.GetStat(GlobalStatsConstants.SPINS)
					+ " globalWin " + logic.globalWin
					+ " globalWinSpin " + logic.globalWinSpin
					+ " globalWinSpecial " + logic.globalWinSpecial
					+ " globalWinBonusGame " + logic.globalWinBonusGame
					+ " weakCoefficient " + logic.weakCoefficient
					+ " weakSymbolsNumber " + logic.weakSymbolsNumber
					+ " win " + logic.win
					+ " lostProbability " + logic.lostProbability
					+ " specialScatter " + logic.specialScatter
					+ " wannaBonusGame " + logic.wannaBonusGame
					+ " CoinsPurchased " + logic.CoinsPurchased
					+ " forcedWin " + forcedWin
					+ " symbolsProbs " + string.Join(" ", gm.symbolsProbs));
			}

			logic.Free();
			return 0;
		}
	}
}
