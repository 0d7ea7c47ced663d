using System;
using System.IO;
using System.Linq;
using FENVETIA.SlimeAI.Logic;
using FENVETIA.SlimeAI.Scene;
using Xunit;

namespace FENVETIA.SlimeAI.Tests
{
	public class MatchTests
	{
		[Fact]
		public void DemoMatchIsPlayedByTwoRandomAIsToTheLastTurn()
		{
			var match = new Match(RunMode.Demo, 0);
			var start = (System.Drawing.Point[])match.Simulation.RedSlimes.Clone();
			Assert.True(match.Ready);
			match.Start();
			match.NextTurn();
			Assert.NotEqual(start, match.Simulation.RedSlimes);
			while (!match.Finished)
				match.NextTurn();

			Simulation simulation = match.Simulation;
			Assert.Equal(Simulation.MaxTurn, simulation.CurrentTurn);
			int[] tiles = new int[Team.Max];
			foreach (int owner in simulation.BoardState)
				if (owner != Team.Neutral)
					tiles[owner]++;
			Assert.Equal(tiles, simulation.Score);
			if (tiles[Team.Red] != tiles[Team.Blue])
				Assert.Equal(tiles[Team.Red] > tiles[Team.Blue] ? Team.Red : Team.Blue, simulation.CurrentWinningTeam);
		}

		[Fact]
		public void SavedMatchReplaysToTheSameBoardAndScore()
		{
			var random = new Random(7);
			var simulation = new Simulation();
			var replay = new Replay();
			replay.Clear(new[] { "Alpha", "Beta" });
			for (int turn = 0; turn < Simulation.MaxTurn; turn++)
			{
				var order = new Direction[Team.Max, Simulation.MaxSlime];
				for (int team = 0; team < Team.Max; team++)
					for (int i = 0; i < Simulation.MaxSlime; i++)
						order[team, i] = (Direction)random.Next(-1, 4);
				simulation.NextTurn(order);
				replay.Record(turn, order);
			}
			replay.Save();

			var match = new Match(RunMode.Replay, 0);
			Assert.Equal(new[] { "Alpha", "Beta" }, match.TeamNames);
			match.Start();
			while (!match.Finished)
				match.NextTurn();
			Assert.Equal(simulation.BoardState, match.Simulation.BoardState);
			Assert.Equal(simulation.Score, match.Simulation.Score);
			Assert.Equal(simulation.CurrentWinningTeam, match.Simulation.CurrentWinningTeam);
		}

		[Fact]
		public void ReplayFileLettersMapToDirections()
		{
			File.WriteAllLines(Replay.loadFilePath, new[] { "2 5 1", "Alpha", "Beta", "U D L R U", "R L D U D" });
			var replay = new Replay();
			replay.Load();

			Assert.Equal(new[] { "Alpha", "Beta" }, replay.TeamNames);
			Direction[,] order = replay.GetTurnInput(0);
			Assert.Equal("Up Down Left Right Up Right Left Down Up Down", string.Join(" ", order.Cast<Direction>()));
		}

		[Fact]
		public void ReplayWithoutRecordIsNotReady()
		{
			File.Delete(Replay.loadFilePath);
			var match = new Match(RunMode.Replay, 0);

			Assert.False(match.Ready);
			Assert.Empty(match.Replay.Inputs);
		}
	}
}
