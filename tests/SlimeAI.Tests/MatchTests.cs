using System;
using System.Drawing;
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

		/// <summary>
		/// RandomAI에 turns턴 동안 같은 판을 주고, 마지막 턴의 방향을 받는다. 좌표는 Red 기준이고 Blue면 대칭으로 바꾼다.
		/// </summary>
		private static Direction[] RunRandomAI(RandomAI ai, int team, int turns, Point[] mine, Point enemy, int[,] board)
		{
			Func<Point, Point> convert = p => team == Team.Red ? p : new Point(Simulation.Width - 1 - p.X, Simulation.Height - 1 - p.Y);
			var slimes = new Point[Team.Max][];
			slimes[team] = Array.ConvertAll(mine, p => convert(p));
			slimes[1 - team] = Enumerable.Repeat(convert(enemy), Simulation.MaxSlime).ToArray();
			Direction[] directions = null;
			for (int turn = 0; turn < turns; turn++)
				directions = ai.Run(slimes, board);
			return directions;
		}

		private static Direction Mirror(Direction direction)
		{
			return direction == Direction.Left ? Direction.Right : direction == Direction.Right ? Direction.Left : direction == Direction.Up ? Direction.Down : Direction.Up;
		}

		[Fact]
		public void RandomAIDefenderDoesNotStepTowardANearEnemy()
		{
			var mine = new[] { new Point(0, 0), new Point(0, 6), new Point(12, 5), new Point(0, 12), new Point(5, 10) };
			Direction[] directions = RunRandomAI(new RandomAI(Team.Red), Team.Red, 1, mine, new Point(12, 6), new Simulation().BoardState);

			Assert.Contains(directions[2].ToString(), new[] { "Left", "Right", "Down" });
		}

		[Theory]
		[InlineData(Team.Red, 0, 2, Direction.Left)]
		[InlineData(Team.Red, 3, 4, Direction.Right)]
		[InlineData(Team.Blue, 3, 2, Direction.Left)]
		[InlineData(Team.Blue, 0, 4, Direction.Right)]
		public void RandomAIGivesTheOtherSlimesTheirTargetsInTheMiddleTurns(int team, int defender, int slime, Direction expected)
		{
			// 수비는 (24, 6)에 가장 가까운 슬라임이 맡고, 0~2번은 (10, 5), 3~4번은 상대 땅 사이의 빈 타일 (20, 5)로 간다.
			var board = new int[Simulation.Width, Simulation.Height];
			for (int x = 0; x < Simulation.Width; x++)
				for (int y = 0; y < Simulation.Height; y++)
					board[x, y] = 1 - team;
			Point neutral = team == Team.Red ? new Point(20, 5) : new Point(4, 7);
			board[neutral.X, neutral.Y] = Team.Neutral;
			var mine = new[] { new Point(0, 0), new Point(0, 12), new Point(5, 10), new Point(5, 2), new Point(2, 2) };
			mine[defender] = new Point(24, 6);
			mine[slime] = new Point(12, 5);

			Direction[] directions = RunRandomAI(new RandomAI(team), team, 31, mine, new Point(20, 12), board);

			Assert.Equal((team == Team.Red ? expected : Mirror(expected)).ToString(), directions[slime].ToString());
		}

		[Fact]
		public void RandomAIKeepsItsDefenderUntilItDies()
		{
			var ai = new RandomAI(Team.Red);
			var mine = new[] { new Point(21, 6), new Point(0, 0), new Point(0, 12), new Point(5, 10), new Point(5, 2) };
			var board = new Simulation().BoardState;
			RunRandomAI(ai, Team.Red, 30, mine, new Point(12, 12), board);
			mine[0] = new Point(22, 6);
			RunRandomAI(ai, Team.Red, 1, mine, new Point(12, 12), board);

			// 한 칸 움직인 수비 슬라임보다 다른 슬라임이 (24, 6)에 더 가까워져도 수비는 그대로다.
			mine[0] = new Point(23, 6);
			mine[1] = new Point(24, 6);
			Direction[] directions = RunRandomAI(ai, Team.Red, 1, mine, new Point(12, 12), board);

			Assert.Equal("Right", directions[0].ToString());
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
