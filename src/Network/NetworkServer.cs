using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FENVETIA.SlimeAI.Logic;

namespace FENVETIA.SlimeAI.Network
{
    /// <summary>
    /// 두 AI 프로그램을 TCP로 받아 대전을 중계하는 서버
    /// 먼저 접속한 클라이언트가 Red(0), 다음이 Blue(1) 팀이 되며, 접속하면 팀 번호 1바이트를 받는다.
    /// 클라이언트는 255와 40바이트 팀 이름으로 인사하고, 매 턴 상태를 받아 슬라임마다 1바이트(0 Right, 1 Up, 2 Left, 3 Down)로 답한다.
    /// </summary>
    public class NetworkServer
    {
        /// <summary>
        /// 기본 포트
        /// </summary>
        public const int DefaultPort = 9700;

        /// <summary>
        /// 인사 메시지의 길이: 255와 팀 이름 40바이트
        /// </summary>
        public const int GreetingLength = 41;

        /// <summary>
        /// 답의 바이트 값에 해당하는 방향
        /// </summary>
        public static readonly Direction[] AnswerDirections = { Direction.Right, Direction.Up, Direction.Left, Direction.Down };

        /// <summary>
        /// 클라이언트가 팀 이름을 보냈을 때 호출된다. (수신 스레드에서 호출됨)
        /// </summary>
        public event TeamStringHandler TeamStringEvent = (team, teamName) => { return; };

        /// <summary>
        /// 클라이언트가 턴 안에 답하지 않았거나, 접속을 끊었거나, 규약에 없는 것을 보냈을 때 호출된다.
        /// </summary>
        public event ErrorHandler ErrorEvent = (team) => { return; };

        public string[] TeamNames = new string[Team.Max];

        private TcpListener listener;
        private TcpClient[] clients = new TcpClient[Team.Max];
        private Direction[][] answers = new Direction[Team.Max][];
        /// <summary>
        /// 팀마다 보낸 상태 중 아직 답을 받지 못한 수. 답은 보낸 순서대로 오므로, 이것이 0이 되는 답만 이번 턴의 답이다.
        /// </summary>
        private int[] unanswered = new int[Team.Max];
        private readonly object sync = new object();

        public NetworkServer(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
        }

        /// <summary>
        /// 두 팀이 모두 이름을 보냈는지
        /// </summary>
        public bool Ready
        {
            get
            {
                lock (sync)
                    return TeamNames[Team.Red] != null && TeamNames[Team.Blue] != null;
            }
        }

        /// <summary>
        /// 접속을 받기 시작한다.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 접속을 끊고 서버를 닫는다.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            for (int team = 0; team < Team.Max; team++)
                Disconnect(team);
        }

        private void AcceptClients()
        {
            try
            {
                for (int team = 0; team < Team.Max; team++)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    try
                    {
                        client.GetStream().WriteByte((byte)team);
                    }
                    catch (IOException)
                    {
                        // 팀 번호를 받기 전에 끊긴 클라이언트는 닫고, 그 팀의 접속을 다시 받는다.
                        client.Close();
                        team--;
                        continue;
                    }
                    lock (sync)
                        clients[team] = client;
                    int receiveTeam = team;
                    new Thread(() => Receive(receiveTeam, client.GetStream())) { IsBackground = true }.Start();
                }
                listener.Stop();
            }
            catch (SocketException)
            {
                // Stop으로 닫힘
            }
        }

        private void Receive(int team, NetworkStream stream)
        {
            try
            {
                byte[] greeting = new byte[GreetingLength];
                if (!ReadFully(stream, greeting) || greeting[0] != 255)
                    return;
                string teamName = Encoding.UTF8.GetString(greeting, 1, GreetingLength - 1).TrimEnd('\0');
                TeamStringEvent(team, teamName);
                lock (sync)
                    TeamNames[team] = teamName;

                byte[] answer = new byte[Simulation.MaxSlime];
                while (ReadFully(stream, answer))
                {
                    Direction[] order = new Direction[Simulation.MaxSlime];
                    for (int i = 0; i < order.Length; i++)
                    {
                        if (answer[i] >= AnswerDirections.Length)
                            return;
                        order[i] = AnswerDirections[answer[i]];
                    }
                    lock (sync)
                    {
                        // 턴이 끝난 뒤에 온 이전 상태의 답은 버린다.
                        if (unanswered[team] > 0 && --unanswered[team] == 0)
                        {
                            answers[team] = order;
                            Monitor.PulseAll(sync);
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                Disconnect(team);
            }
        }

        private void Disconnect(int team)
        {
            lock (sync)
            {
                if (clients[team] != null)
                    clients[team].Close();
                clients[team] = null;
                Monitor.PulseAll(sync);
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read == 0)
                    return false;
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// 두 클라이언트에게 현재 상태를 보내고 새 답을 기다리기 시작한다.
        /// 턴(상위, 하위 바이트), BoardState(x * Height + y 순서, 중립은 255), 팀 0과 팀 1의 슬라임 좌표(x, y)
        /// </summary>
        public void SendState(Simulation simulation)
        {
            byte[] data = new byte[2 + Simulation.Width * Simulation.Height + Team.Max * Simulation.MaxSlime * 2];
            data[0] = (byte)(simulation.CurrentTurn >> 8);
            data[1] = (byte)simulation.CurrentTurn;
            int index = 2;
            for (int x = 0; x < Simulation.Width; x++)
                for (int y = 0; y < Simulation.Height; y++)
                    data[index++] = simulation.BoardState[x, y] == Team.Neutral ? (byte)255 : (byte)simulation.BoardState[x, y];
            for (int team = 0; team < Team.Max; team++)
            {
                foreach (var position in simulation.SlimePosition[team])
                {
                    data[index++] = (byte)position.X;
                    data[index++] = (byte)position.Y;
                }
            }

            for (int team = 0; team < Team.Max; team++)
            {
                TcpClient client;
                lock (sync)
                {
                    answers[team] = null;
                    unanswered[team]++;
                    client = clients[team];
                }
                try
                {
                    if (client != null)
                        client.GetStream().Write(data, 0, data.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    Disconnect(team);
                }
            }
        }

        /// <summary>
        /// 이번 턴의 답을 받는다. 두 팀이 답할 때까지 최대 timeout(ms) 기다린다.
        /// 답이 없는 팀은 ErrorEvent를 호출하고, 그 팀의 슬라임은 Direction.Default(이전 방향 유지)를 받는다.
        /// </summary>
        public Direction[,] ReceiveOrders(int timeout)
        {
            var order = new Direction[Team.Max, Simulation.MaxSlime];
            var received = new Direction[Team.Max][];
            DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
            lock (sync)
            {
                TimeSpan remaining;
                while (((answers[Team.Red] == null && clients[Team.Red] != null) || (answers[Team.Blue] == null && clients[Team.Blue] != null))
                    && (remaining = deadline - DateTime.Now) > TimeSpan.Zero)
                    Monitor.Wait(sync, remaining);
                for (int team = 0; team < Team.Max; team++)
                {
                    received[team] = answers[team];
                    answers[team] = null;
                }
            }

            for (int team = 0; team < Team.Max; team++)
            {
                if (received[team] == null)
                    ErrorEvent(team);
                for (int i = 0; i < Simulation.MaxSlime; i++)
                    order[team, i] = received[team] == null ? Direction.Default : received[team][i];
            }
            return order;
        }
    }
}
