/*
 * Checks Simulation's turn rules directly, without the network: movement and wall bounces,
 * painting, swap and same-cell collisions, enclosures that flip tiles and kill the slime inside,
 * and the winner tie-break order. Each test sets slime positions, board cells or score arrays by
 * hand, calls NextTurn or CalculateCurrentWinningTeam once, and then inspects the public state and
 * the DeadEvent log. The assembly attribute makes xUnit run every test in this assembly one after
 * another, the network tests included.
 */
using System.Collections.Generic;
using System.Drawing;
using FENVETIA.SlimeAI.Logic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FENVETIA.SlimeAI.Tests
{
	public class SimulationTests
	{
		/// <summary>
		/// Builds an order grid where every Red slime gets one direction and every Blue slime gets
		/// another.
		/// </summary>
		private static Direction[,] Orders(Direction red, Direction blue)
		{
			var order = new Direction[Team.Max, Simulation.MaxSlime];
			for (int i = 0; i < Simulation.MaxSlime; i++)
			{
				order[Team.Red, i] = red;
				order[Team.Blue, i] = blue;
			}
			return order;
		}

		private static List<string> RecordDeaths(Simulation simulation)
		{
			var deaths = new List<string>();
			// Deaths are stored as "team:index" strings in the order DeadEvent fires, so tests can
			// check both order and count.
			simulation.DeadEvent += (team, slimeIndex) => deaths.Add(team + ":" + slimeIndex);
			return deaths;
		}

		[Fact]
		public void SlimesMovePaintAndBounceOffWalls()
		{
			var simulation = new Simulation();
			var order = Orders(Direction.Left, Direction.Default);
			// NextTurn writes back into the order array, which is why the bounce shows up below as
			// Right.
			simulation.NextTurn(order);

			// Red 0은 (0, 12)에서 왼쪽 벽에 튕겨 (1, 12)로 가고, 명령은 Right가 된다.
			Assert.Equal(new Point(1, 12), simulation.RedSlimes[0]);
			Assert.Equal(Direction.Right, order[Team.Red, 0]);
			Assert.Equal(new Point(5, 3), simulation.RedSlimes[3]);
			// The tile a slime moves onto takes its team's color.
			Assert.Equal(Team.Red, simulation.BoardState[5, 3]);
			// Default는 이전 방향(Blue의 처음 방향 Right)을 따르므로 오른쪽 벽에 튕긴다.
			Assert.Equal(new Point(23, 6), simulation.BlueSlimes[1]);
			Assert.Equal(new Point(19, 3), simulation.BlueSlimes[3]);
			// One NextTurn call moves the turn counter from 0 to 1.
			Assert.Equal(1, simulation.CurrentTurn);
		}

		[Theory]
		[InlineData(11)] // 마주 보고 자리를 바꿈
		[InlineData(12)] // 같은 칸으로 들어감
		public void CollidingSlimesDieOnceAndRespawn(int blueX)
		{
			var simulation = new Simulation();
			var deaths = RecordDeaths(simulation);
			simulation.RedSlimes[3] = new Point(10, 5);
			simulation.BlueSlimes[3] = new Point(blueX, 5);
			// All other slimes move Up, so only slime 3 of each team can meet.
			var order = Orders(Direction.Up, Direction.Up);
			order[Team.Red, 3] = Direction.Right;
			order[Team.Blue, 3] = Direction.Left;
			simulation.NextTurn(order);

			// In both the swap and the same-cell case, each slime dies exactly once and Red is
			// reported before Blue.
			Assert.Equal(new[] { "0:3", "1:3" }, deaths.ToArray());
			Assert.Equal(simulation.RespawnPoint[Team.Red], simulation.RedSlimes[3]);
			Assert.Equal(simulation.RespawnPoint[Team.Blue], simulation.BlueSlimes[3]);
			Assert.Equal(new[] { 1, 1 }, simulation.TotalDeadSlimes);
		}

		[Fact]
		public void EnclosedTilesFlipAndKillTheSlimeInside()
		{
			var simulation = new Simulation();
			var deaths = RecordDeaths(simulation);
			// x 10..14, y 4..8의 테두리를 (14, 8)만 빼고 Red로 칠한다.
			for (int x = 10; x <= 14; x++)
				for (int y = 4; y <= 8; y++)
					if (x == 10 || x == 14 || y == 4 || y == 8)
						simulation.BoardState[x, y] = Team.Red;
			// With (14, 8) left open, the ring closes only when Red slime 3 steps into it from
			// (15, 8).
			simulation.BoardState[14, 8] = Team.Neutral;
			simulation.RedSlimes[3] = new Point(15, 8);
			// Blue slime 3 starts at the center and is still inside the ring after its one-step
			// move.
			simulation.BlueSlimes[3] = new Point(12, 6);
			var order = Orders(Direction.Up, Direction.Down);
			order[Team.Red, 3] = Direction.Left;
			order[Team.Blue, 3] = Direction.Up;
			simulation.NextTurn(order);

			for (int x = 11; x <= 13; x++)
				for (int y = 5; y <= 7; y++)
					Assert.Equal(Team.Red, simulation.BoardState[x, y]);
			// FlipState records the team for flipped inner cells, and the test expects -2 at the
			// cell that closed the ring.
			Assert.Equal(Team.Red, simulation.FlipState[12, 7]);
			Assert.Equal(-2, simulation.FlipState[14, 8]);
			Assert.Equal(new[] { "1:3" }, deaths.ToArray());
			Assert.Equal(simulation.RespawnPoint[Team.Blue], simulation.BlueSlimes[3]);
		}

		[Theory]
		[InlineData(10, 12, 0, 0, 0, 0, Team.Blue)]    // 타일이 많은 팀
		[InlineData(12, 12, 3, 1, 0, 0, Team.Blue)]    // 같으면 덜 죽은 팀
		[InlineData(12, 12, 1, 3, 0, 0, Team.Red)]
		[InlineData(12, 12, 2, 2, 90, 80, Team.Red)]   // 그래도 같으면 누적 점수가 높은 팀
		[InlineData(12, 12, 2, 2, 80, 80, Team.Neutral)] // 모두 같으면 무승부
		public void WinnerIsDecidedByTilesThenDeathsThenAccumulatedScore(int redScore, int blueScore, int redDead, int blueDead, int redAcc, int blueAcc, int winner)
		{
			var simulation = new Simulation();
			// Score, TotalDeadSlimes and AccScore are indexed by team, Red first.
			simulation.Score = new[] { redScore, blueScore };
			simulation.TotalDeadSlimes = new[] { redDead, blueDead };
			simulation.AccScore = new[] { redAcc, blueAcc };
			simulation.CalculateCurrentWinningTeam();

			// For example, tiles 12 to 12 and deaths 2 to 2 are tied, so an accumulated score of
			// 90 against 80 makes Red the winner; at 80 to 80 the result is Neutral.
			Assert.Equal(winner, simulation.CurrentWinningTeam);
		}
	}
}
