// 대역(stand-in): NetworkPlay에 접속하는 AI 프로그램(바깥 코드)을 대신하는 작은 클라이언트.
// 서버에 접속해 팀 번호를 받고, 이름으로 인사한 뒤, 매 턴 받은 상태로 내장 RandomAI가 정한 이동을 답한다.
// 사용법: AIClient.exe 이름 [호스트 [포트]] (기본: localhost, NetworkServer.DefaultPort)
using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Text;
using FENVETIA.SlimeAI.Logic;
using FENVETIA.SlimeAI.Network;

namespace AIClient
{
	public static class AIClient
	{
		public static void Main(string[] args)
		{
			Run(args.Length > 1 ? args[1] : "localhost", args.Length > 2 ? int.Parse(args[2]) : NetworkServer.DefaultPort, args.Length > 0 ? args[0] : "AIClient");
		}

		/// <summary>
		/// 서버가 접속을 끊을 때까지 경기한다.
		/// </summary>
		public static void Run(string host, int port, string name)
		{
			using (var client = new TcpClient(host, port))
			{
				NetworkStream stream = client.GetStream();
				int team = stream.ReadByte();
				if (team < 0)
					return;

				var greeting = new byte[NetworkServer.GreetingLength];
				greeting[0] = 255;
				byte[] nameBytes = Encoding.UTF8.GetBytes(name);
				Array.Copy(nameBytes, 0, greeting, 1, Math.Min(nameBytes.Length, greeting.Length - 1));
				stream.Write(greeting, 0, greeting.Length);

				var ai = new RandomAI(team);
				var board = new int[Simulation.Width, Simulation.Height];
				var slimes = new[] { new Point[Simulation.MaxSlime], new Point[Simulation.MaxSlime] };
				var state = new byte[2 + board.Length + 2 * 2 * Simulation.MaxSlime];
				try
				{
					while (ReadFully(stream, state))
					{
						int index = 2;
						for (int x = 0; x < Simulation.Width; x++)
							for (int y = 0; y < Simulation.Height; y++, index++)
								board[x, y] = state[index] == 255 ? Team.Neutral : state[index];
						foreach (var teamSlimes in slimes)
							for (int i = 0; i < Simulation.MaxSlime; i++, index += 2)
								teamSlimes[i] = new Point(state[index], state[index + 1]);

						Direction[] moves = ai.Run(slimes, board);
						var answer = new byte[Simulation.MaxSlime];
						for (int i = 0; i < answer.Length; i++)
							answer[i] = (byte)Array.IndexOf(NetworkServer.AnswerDirections, moves[i]);
						stream.Write(answer, 0, answer.Length);
					}
				}
				catch (IOException)
				{
					// 서버가 접속을 끊음
				}
			}
		}

		private static bool ReadFully(Stream stream, byte[] buffer)
		{
			int offset = 0;
			for (int read; offset < buffer.Length; offset += read)
				if ((read = stream.Read(buffer, offset, buffer.Length - offset)) == 0)
					return false;
			return true;
		}
	}
}
