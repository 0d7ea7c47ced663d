/*
 * Shows one match and drives its turns. The constructor builds a Match for the run mode, creates a
 * tile per board cell and a slime per slime slot, and hooks simulation and server events. Update
 * waits until the match is ready, then advances tile effects and slime movement every frame and
 * calls PlayTurn once per turn length unless manual control is on. PlayTurn steps the match, then
 * syncs tiles, slimes and labels to the new state. Flags set by events during that step decide
 * sounds, instant respawn moves and error text.
 */
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Input;
using FENVETIA.SlimeAI.Logic;
using FENVETIA.SlimeAI.Network;
using FENVETIA.SlimeAI.Rendering;
using FENVETIA.SlimeAI.Resource;
using FENVETIA.SlimeAI.Scene.Component;
using FENVETIA.SlimeAI.Sound;

namespace FENVETIA.SlimeAI.Scene
{
	/// <summary>
	/// 경기 화면
	/// 보드, 슬라임, 남은 턴, 팀 이름과 점수, 승자를 보여 주고 속도 옵션에 맞춰 턴을 진행한다.
	/// 키: 1 수동 조절, 2 기본 속도, 3 2배속, Space 다음 턴(수동 조절), A 애니메이션 켜기/끄기
	/// </summary>
	public class GameScene
	{
		/// <summary>
		/// Board cells are 40 pixels. Tiles are inset by 1 pixel on each side and slimes by 5,
		/// which leaves gaps between neighbours.
		/// </summary>
		private const int TileSize = 40;
		private const int BoardX = 40;
		private const int BoardY = 40;
		private const int SlimeMargin = 5;

		/// <summary>
		/// 슬라임 이동 속도 곡선
		/// </summary>
		public MoveSpeedType MoveSpeedType = MoveSpeedType.concave_curve;

		public SpeedOption SpeedOption = SpeedOption.NormalSpeed;

		private Match match;
		private Tile[,] tiles = new Tile[Simulation.Width, Simulation.Height];
		/// <summary>
		/// Marks cells that have ever had an owner. It is never cleared, so the take-ground sound
		/// plays only the first time a cell is claimed.
		/// </summary>
		private bool[,] takenTiles = new bool[Simulation.Width, Simulation.Height];
		/// <summary>
		/// Holds tiles with a running colour effect. Only these tiles get Update calls, and each
		/// one removes itself through OnTileEffectEnd.
		/// </summary>
		private List<Tile> effectTiles = new List<Tile>();
		private Slime[][] slimes = new Slime[Team.Max][];
		/// <summary>
		/// Per-turn flags set by OnDead and OnError while the match steps, and cleared at the start
		/// of PlayTurn.
		/// </summary>
		private bool[][] deadSlimes = new bool[Team.Max][];
		private bool[] errors = new bool[Team.Max];
		private TimeBar timeBar;
		private Label[] nameLabels = new Label[Team.Max];
		private Label[] scoreLabels = new Label[Team.Max];
		private Label messageLabel;
		private double turnTime;

		public GameScene(RunMode mode)
		{
			match = new Match(mode, NetworkServer.DefaultPort);
			match.Simulation.DeadEvent += OnDead;
			if (match.Server != null)
			{
				match.Server.TeamStringEvent += OnTeamString;
				match.Server.ErrorEvent += OnError;
			}

			for (int x = 0; x < Simulation.Width; x++)
			{
				for (int y = 0; y < Simulation.Height; y++)
				{
					// Example: cell (2, 3) gets the rectangle (121, 161, 38, 38), with y growing
					// upward from the bottom of the window.
					tiles[x, y] = new Tile(new Rectangle(BoardX + x * TileSize + 1, BoardY + y * TileSize + 1, TileSize - 2, TileSize - 2), ToColorState(match.Simulation.BoardState[x, y]));
					tiles[x, y].EffectEnd += OnTileEffectEnd;
					takenTiles[x, y] = match.Simulation.BoardState[x, y] != Team.Neutral;
				}
			}

			var font = GameSystem.FontManager.GetFont(20);
			Color4[] teamColors = { new Color4(1.0f, 0.6f, 0.6f, 1.0f), new Color4(0.6f, 0.75f, 1.0f, 1.0f) };
			for (int team = 0; team < Team.Max; team++)
			{
				slimes[team] = new Slime[Simulation.MaxSlime];
				deadSlimes[team] = new bool[Simulation.MaxSlime];
				for (int i = 0; i < Simulation.MaxSlime; i++)
					slimes[team][i] = new Slime(ResourcePath.Slime[team], SlimePoint(match.Simulation.SlimePosition[team][i])) { MoveSpeedType = MoveSpeedType };

				// Red's labels start at the board's left edge. Blue's 330-pixel labels end at the
				// board's right edge and are right-aligned.
				int labelX = team == Team.Red ? BoardX : BoardX + Simulation.Width * TileSize - 330;
				nameLabels[team] = new Label(match.TeamNames[team] ?? "...", new Rectangle(labelX, 665, 330, 40), font) { Color = teamColors[team] };
				scoreLabels[team] = new Label(" ", new Rectangle(labelX, 620, 330, 40), font) { Color = teamColors[team] };
				nameLabels[team].Alignment = scoreLabels[team].Alignment = team == Team.Red ? TextAlignment.Left : TextAlignment.Right;
			}

			timeBar = new TimeBar(Simulation.MaxTurn, new Rectangle(390, 625, 300, 70));
			messageLabel = new Label(" ", new Rectangle(BoardX, 570, Simulation.Width * TileSize, 40), font) { Alignment = TextAlignment.Center };
			if (mode == RunMode.Replay && !match.Ready)
				messageLabel.Text = "재생할 기록이 없습니다 (" + Replay.loadFilePath + ")";
			else if (mode == RunMode.NetworkPlay)
				messageLabel.Text = "AI 프로그램의 접속을 기다립니다 (포트 " + NetworkServer.DefaultPort + ")";
			UpdateLabels();
		}

		private static TileColorState ToColorState(int boardState)
		{
			return boardState == Team.Red ? TileColorState.red : boardState == Team.Blue ? TileColorState.blue : TileColorState.none;
		}

		private static Point SlimePoint(Point position)
		{
			// Example: cell (2, 3) maps to pixel (125, 165), which is the cell's bottom-left
			// corner plus the margin.
			return new Point(BoardX + position.X * TileSize + SlimeMargin, BoardY + position.Y * TileSize + SlimeMargin);
		}

		/// <summary>
		/// 현재 속도 옵션의 턴 길이(초)
		/// </summary>
		private double TurnLength
		{
			get { return SpeedOption == SpeedOption.FastSpeed ? Simulation.TurnLength / 2 : Simulation.TurnLength; }
		}

		public void KeyDown(Key key)
		{
			// Space steps a turn only in manual mode, and only after the match has started and
			// before its last turn.
			if (key == Key.Number1)
				SpeedOption = SpeedOption.ManuallyControl;
			else if (key == Key.Number2)
				SpeedOption = SpeedOption.NormalSpeed;
			else if (key == Key.Number3)
				SpeedOption = SpeedOption.FastSpeed;
			else if (key == Key.A)
				GameSystem.AnimationFlag = !GameSystem.AnimationFlag;
			else if (key == Key.Space && SpeedOption == SpeedOption.ManuallyControl && match.Started && !match.Finished)
				PlayTurn();
		}

		public void Update(double elapsed)
		{
			// Runs once, on the first frame where the match is ready. Until then nothing animates
			// or advances.
			if (!match.Started)
			{
				if (!match.Ready)
					return;
				match.Start();
				GameSystem.SoundManager.Play(SoundType.BackGround);
				messageLabel.Text = " ";
				UpdateLabels();
			}

			// Iterates a copy because a tile that finishes its effect raises EffectEnd, which
			// removes it from effectTiles. Changing the list while enumerating it would throw.
			foreach (var tile in effectTiles.ToArray())
				tile.Update(elapsed);
			foreach (var teamSlimes in slimes)
				foreach (var slime in teamSlimes)
					slime.Update(elapsed);

			// A finished match or manual mode stops the turn timer but keeps its value, while the
			// animations above still run.
			if (match.Finished || SpeedOption == SpeedOption.ManuallyControl)
				return;
			turnTime += elapsed;
			// Resetting to zero rather than subtracting the turn length drops any time that
			// overshot the turn boundary.
			if (turnTime >= TurnLength)
			{
				turnTime = 0;
				PlayTurn();
			}
		}

		private void PlayTurn()
		{
			// These are cleared before match.NextTurn because OnDead and OnError set them during
			// that call.
			for (int team = 0; team < Team.Max; team++)
			{
				errors[team] = false;
				for (int i = 0; i < Simulation.MaxSlime; i++)
					deadSlimes[team][i] = false;
			}

			match.NextTurn();
			Simulation simulation = match.Simulation;

			bool taken = false;
			for (int x = 0; x < Simulation.Width; x++)
			{
				for (int y = 0; y < Simulation.Height; y++)
				{
					TileColorState state = ToColorState(simulation.BoardState[x, y]);
					Tile tile = tiles[x, y];
					if (state != tile.ColorState)
					{
						// A FlipState of -2 selects the grow-from-centre effect, and any other
						// value selects the corner flip.
						tile.SetColorState(state, simulation.FlipState[x, y] == -2 ? TileEffectState.Normal : TileEffectState.Flip);
						// With animations off, SetColorState leaves the effect as None, so the
						// tile is not tracked. The Contains check stops a tile that changes again
						// mid-effect from being added twice.
						if (tile.EffectState != TileEffectState.None && !effectTiles.Contains(tile))
							effectTiles.Add(tile);
					}
					if (state != TileColorState.none && !takenTiles[x, y])
						taken = takenTiles[x, y] = true;
				}
			}
			if (taken)
				GameSystem.SoundManager.Play(SoundType.TakeGround);

			for (int team = 0; team < Team.Max; team++)
			{
				// 죽은 슬라임은 리스폰 지점에 바로 나타난다.
				for (int i = 0; i < Simulation.MaxSlime; i++)
					slimes[team][i].Move(SlimePoint(simulation.SlimePosition[team][i]), deadSlimes[team][i] ? 0 : TurnLength);
			}
			UpdateLabels();
		}

		private void UpdateLabels()
		{
			Simulation simulation = match.Simulation;
			timeBar.Time = Simulation.MaxTurn - simulation.CurrentTurn;
			for (int team = 0; team < Team.Max; team++)
				scoreLabels[team].Text = "점수 " + simulation.Score[team] + (errors[team] ? "  (통신 오류)" : "");

			if (match.Finished)
			{
				int winner = simulation.CurrentWinningTeam;
				// A winning team of Team.Neutral is shown as a draw.
				messageLabel.Text = winner == Team.Neutral ? "무승부" : "승리: " + match.TeamNames[winner];
			}
		}

		private void OnDead(int team, int slimeIndex)
		{
			deadSlimes[team][slimeIndex] = true;
			GameSystem.SoundManager.Play(SoundType.SlimeRespawn);
		}

		private void OnTeamString(int team, string teamName)
		{
			nameLabels[team].Text = teamName;
		}

		private void OnError(int team)
		{
			errors[team] = true;
		}

		private void OnTileEffectEnd(Tile tile)
		{
			effectTiles.Remove(tile);
		}

		public void Render(Renderer renderer)
		{
			// The draw order sets the layering: tiles first, slimes over them, then the time bar
			// and labels on top.
			foreach (var tile in tiles)
				tile.Render(renderer);
			foreach (var teamSlimes in slimes)
				foreach (var slime in teamSlimes)
					slime.Render(renderer);
			timeBar.Render(renderer);
			for (int team = 0; team < Team.Max; team++)
			{
				nameLabels[team].Render(renderer);
				scoreLabels[team].Render(renderer);
			}
			messageLabel.Render(renderer);
		}
	}
}
