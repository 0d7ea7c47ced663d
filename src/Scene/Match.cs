using FENVETIA.SlimeAI.Logic;
using FENVETIA.SlimeAI.Network;

namespace FENVETIA.SlimeAI.Scene
{
	/// <summary>
	/// 경기 진행
	/// 실행 모드에 따라 각 턴의 명령을 받아 시뮬레이션을 진행한다.
	/// Demo: 내장 RandomAI 둘, Replay: record.txt, NetworkPlay: 접속한 두 AI 프로그램(경기는 리플레이로 저장됨)
	/// </summary>
	public class Match
	{
		public readonly RunMode Mode;
		public readonly Simulation Simulation = new Simulation();
		public readonly Replay Replay = new Replay();
		public readonly NetworkServer Server;
		public readonly string[] TeamNames;

		/// <summary>
		/// NetworkPlay에서 턴이 끝날 때 AI의 답을 더 기다리는 시간(ms)
		/// </summary>
		public int AnswerTimeout;

		private RandomAI[] randomAIs;

		/// <param name="mode">실행 모드</param>
		/// <param name="port">NetworkPlay에서 접속을 받을 포트</param>
		public Match(RunMode mode, int port)
		{
			Mode = mode;
			if (mode == RunMode.Demo)
			{
				TeamNames = new[] { "RandomAI Red", "RandomAI Blue" };
				randomAIs = new[] { new RandomAI(Team.Red), new RandomAI(Team.Blue) };
			}
			else if (mode == RunMode.Replay)
			{
				Replay.Load();
				TeamNames = Replay.TeamNames;
			}
			else
			{
				Server = new NetworkServer(port);
				TeamNames = Server.TeamNames;
				Server.Start();
			}
		}

		/// <summary>
		/// 경기를 시작할 수 있는지: Replay는 재생할 기록이 있을 때, NetworkPlay는 두 팀이 이름을 보냈을 때
		/// </summary>
		public bool Ready
		{
			get
			{
				if (Mode == RunMode.Replay)
					return Replay.Inputs.Count > 0;
				if (Mode == RunMode.NetworkPlay)
					return Server.Ready;
				return true;
			}
		}

		public bool Started { get; private set; }

		public bool Finished
		{
			get { return Simulation.CurrentTurn >= Simulation.MaxTurn; }
		}

		/// <summary>
		/// 경기를 시작한다. NetworkPlay는 기록을 비우고 첫 상태를 보낸다.
		/// </summary>
		public void Start()
		{
			Started = true;
			if (Server == null)
				return;
			Replay.Clear(TeamNames);
			Server.SendState(Simulation);
		}

		/// <summary>
		/// 한 턴을 진행한다. NetworkPlay는 그 턴을 기록하고, 마지막 턴이면 기록을 저장한다.
		/// </summary>
		public void NextTurn()
		{
			int turn = Simulation.CurrentTurn;
			Direction[,] order;
			if (Mode == RunMode.Demo)
			{
				order = new Direction[Team.Max, Simulation.MaxSlime];
				for (int team = 0; team < Team.Max; team++)
				{
					Direction[] directions = randomAIs[team].Run(Simulation.SlimePosition, Simulation.BoardState);
					for (int i = 0; i < Simulation.MaxSlime; i++)
						order[team, i] = directions[i];
				}
			}
			else if (Mode == RunMode.Replay)
				order = Replay.GetTurnInput(turn);
			else
				order = Server.ReceiveOrders(AnswerTimeout);

			Simulation.NextTurn(order);

			if (Server == null)
				return;
			Replay.Record(turn, order);
			if (Finished)
			{
				Replay.Save();
				Server.Stop();
			}
			else
				Server.SendState(Simulation);
		}
	}
}
