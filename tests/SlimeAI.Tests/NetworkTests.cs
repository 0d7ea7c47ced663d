/*
 * Runs the TCP match server end to end over loopback. Each test starts a NetworkServer on a free
 * port and connects raw clients that read their team byte and send a name greeting. The tests then
 * check the byte layout of a sent state and how answers become a team-by-slime Direction grid.
 * Shared helpers do the handshake, so Red always connects first and Blue second. The cases cover
 * good answers, silent, closed and invalid answers, and a late answer, and the last two tests
 * drive the AI template and full AIClient instances through a Match to a saved replay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FENVETIA.SlimeAI.Logic;
using FENVETIA.SlimeAI.Network;
using FENVETIA.SlimeAI.Scene;
using Xunit;

namespace FENVETIA.SlimeAI.Tests
{
	public class NetworkTests
	{
		/// <summary>
		/// Bytes in one state message: a two-byte turn counter, one byte per board cell, then an x
		/// and a y byte for each slime of each team.
		/// </summary>
		private const int StateLength = 2 + Simulation.Width * Simulation.Height + Team.Max * Simulation.MaxSlime * 2;

		private static int FreePort()
		{
			// Binding to port 0 lets the OS pick a port; it is read back and the listener is
			// stopped so the server can bind that number.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static NetworkStream Connect(int port, int expectedTeam, string name)
		{
			var stream = new TcpClient("127.0.0.1", port).GetStream();
			stream.ReadTimeout = 5000;
			// The server's first byte is the team it assigned; these tests expect teams in
			// connection order, Red then Blue.
			Assert.Equal(expectedTeam, stream.ReadByte());
			var greeting = new byte[NetworkServer.GreetingLength];
			// The greeting is a fixed block of GreetingLength bytes: 255, then the UTF-8 name,
			// with the rest left zero.
			greeting[0] = 255;
			Encoding.UTF8.GetBytes(name, 0, name.Length, greeting, 1);
			stream.Write(greeting, 0, greeting.Length);
			return stream;
		}

		private static byte[] Read(Stream stream, int length)
		{
			var data = new byte[length];
			// Stream.Read may return fewer bytes than asked, so it loops until the whole message
			// has arrived.
			for (int offset = 0; offset < length;)
				offset += stream.Read(data, offset, length - offset);
			return data;
		}

		private static void WaitUntil(Func<bool> condition)
		{
			// Polls for about 5 seconds (500 tries of 10 ms), then checks once more so a timeout
			// fails the test.
			for (int i = 0; i < 500 && !condition(); i++)
				Thread.Sleep(10);
			Assert.True(condition());
		}

		private static NetworkServer StartServer(string[] names, List<int> errors, out NetworkStream red, out NetworkStream blue)
		{
			int port = FreePort();
			var server = new NetworkServer(port);
			// The handlers are attached before Start so the names and errors raised by the first
			// connections are caught.
			server.TeamStringEvent += (team, teamName) => names[team] = teamName;
			server.ErrorEvent += errors.Add;
			server.Start();
			red = Connect(port, Team.Red, "Alpha");
			blue = Connect(port, Team.Blue, "Beta");
			// Tests go on only after the server reports that both teams are ready.
			WaitUntil(() => server.Ready);
			return server;
		}

		[Fact]
		public void ServerNamesTeamsSendsStateAndReadsAnswers()
		{
			var names = new string[Team.Max];
			var errors = new List<int>();
			NetworkStream red, blue;
			var server = StartServer(names, errors, out red, out blue);
			Assert.Equal(new[] { "Alpha", "Beta" }, names);

			var simulation = new Simulation();
			// Turn 300 is sent high byte first as 1, 44, since 1 * 256 + 44 = 300.
			simulation.CurrentTurn = 300;
			server.SendState(simulation);
			byte[] state = Read(red, StateLength);
			Assert.Equal(state, Read(blue, StateLength));
			Assert.Equal(new byte[] { 1, 44 }, state.Take(2));
			// Board cells are stored column by column as x * Height + y, so this is cell (0, 12),
			// where Red slime 0 starts.
			Assert.Equal(Team.Red, state[2 + 0 * Simulation.Height + 12]);
			Assert.Equal(Team.Blue, state[2 + 18 * Simulation.Height + 3]);
			Assert.Equal(255, state[2 + 1 * Simulation.Height + 1]);
			// The slime section starts with Red's slimes as x, y pairs: slime 0 at (0, 12), then
			// slime 1 at (0, 6).
			Assert.Equal(new byte[] { 0, 12, 0, 6 }, state.Skip(2 + Simulation.Width * Simulation.Height).Take(4));
			// The last ten bytes are Blue's five slimes, and the first of them is at (24, 12).
			Assert.Equal(new byte[] { 24, 12 }, state.Skip(StateLength - 10).Take(2));

			// Each answer is one direction byte per slime; the assertion below reads 0 as Right, 1
			// as Up, 2 as Left and 3 as Down.
			red.Write(new byte[] { 0, 1, 2, 3, 0 }, 0, 5);
			blue.Write(new byte[] { 3, 3, 3, 3, 3 }, 0, 5);
			Direction[,] order = server.ReceiveOrders(5000);
			// Cast walks the [team, slime] grid row by row, so the first five entries belong to
			// Red and the rest to Blue.
			Assert.Equal("Right Up Left Down Right", string.Join(" ", order.Cast<Direction>().Take(5)));
			Assert.All(order.Cast<Direction>().Skip(5), direction => Assert.Equal(Direction.Down, direction));
			Assert.Empty(errors);
			server.Stop();
		}

		[Theory]
		[InlineData("silent")]
		[InlineData("closed")]
		[InlineData("invalid")]
		public void FailingClientRaisesErrorAndGetsDefaultDirections(string failure)
		{
			var errors = new List<int>();
			NetworkStream red, blue;
			var server = StartServer(new string[Team.Max], errors, out red, out blue);
			server.SendState(new Simulation());
			Read(red, StateLength);
			Read(blue, StateLength);

			// Red answers correctly, while Blue sends nothing, closes its socket, or sends the
			// out-of-range byte 4.
			red.Write(new byte[] { 1, 1, 1, 1, 1 }, 0, 5);
			if (failure == "closed")
				blue.Close();
			else if (failure == "invalid")
				blue.Write(new byte[] { 0, 0, 4, 0, 0 }, 0, 5);
			// A silent client is found only by the timeout, so that case uses a short wait.
			Direction[,] order = server.ReceiveOrders(failure == "silent" ? 300 : 5000);

			// Only Blue raises an error: Blue's slimes fall back to Direction.Default while Red
			// keeps its Up orders.
			Assert.Equal(new[] { Team.Blue }, errors);
			Assert.All(order.Cast<Direction>().Take(5), direction => Assert.Equal(Direction.Up, direction));
			Assert.All(order.Cast<Direction>().Skip(5), direction => Assert.Equal(Direction.Default, direction));
			server.Stop();
		}

		[Fact]
		public void AnswerThatCameAfterItsTurnIsNotTakenForTheNextTurn()
		{
			var errors = new List<int>();
			NetworkStream red, blue;
			var server = StartServer(new string[Team.Max], errors, out red, out blue);
			for (int turn = 0; turn < 2; turn++)
			{
				server.SendState(new Simulation());
				Read(red, StateLength);
				Read(blue, StateLength);
				red.Write(new byte[] { 1, 1, 1, 1, 1 }, 0, 5);
				// On turn 0 Blue stays silent, so this call times out and records Blue's one
				// error; turn 1's state is then sent without collecting answers.
				if (turn == 0)
					server.ReceiveOrders(300);
			}
			// Blue가 첫 턴의 답을 늦게 보내고, 조금 뒤 이번 턴의 답을 보낸다.
			blue.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5);
			// The real answer comes 300 ms after the stale one, so a server that read the first
			// bytes it got would take the zeros.
			new Thread(() => { Thread.Sleep(300); blue.Write(new byte[] { 3, 3, 3, 3, 3 }, 0, 5); }).Start();
			Direction[,] order = server.ReceiveOrders(5000);

			// Blue's orders are all Down and no second error appears, so the stale zeros were
			// dropped.
			Assert.Equal(new[] { Team.Blue }, errors);
			Assert.All(order.Cast<Direction>().Skip(5), direction => Assert.Equal(Direction.Down, direction));
			server.Stop();
		}

		[Fact]
		public void AITemplateGreetsByNameAndAnswersTheState()
		{
			var names = new string[Team.Max];
			var errors = new List<int>();
			int port = FreePort();
			var server = new NetworkServer(port);
			server.TeamStringEvent += (team, teamName) => names[team] = teamName;
			server.ErrorEvent += errors.Add;
			server.Start();
			// AI's constructor is not public, so Activator is called with nonPublic set to true.
			var ai = (AI)Activator.CreateInstance(typeof(AI), true);
			var red = new TcpClient("127.0.0.1", port).GetStream();
			// The template takes the team byte and builds the greeting itself, so the name check
			// shows its format matches the server's.
			ai.setTeam((byte)red.ReadByte());
			red.Write(ai.sendmsg("Alpha"), 0, NetworkServer.GreetingLength);
			NetworkStream blue = Connect(port, Team.Blue, "Beta");
			WaitUntil(() => server.Ready);
			Assert.Equal("Alpha", names[Team.Red]);

			server.SendState(new Simulation());
			// The template's answer to a real state must parse with no error; exactly MaxSlime
			// bytes are sent.
			red.Write(ai.main(Read(red, StateLength)), 0, Simulation.MaxSlime);
			blue.Write(new byte[] { 3, 3, 3, 3, 3 }, 0, 5);
			server.ReceiveOrders(5000);
			Assert.Empty(errors);
			server.Stop();
		}

		[Fact]
		public void NetworkPlayMatchBetweenTwoClientsIsSavedAsReplay()
		{
			int port = FreePort();
			// An AnswerTimeout of 5000 ms gives the real clients time to answer each turn.
			var match = new Match(RunMode.NetworkPlay, port) { AnswerTimeout = 5000 };
			var errors = new List<int>();
			match.Server.ErrorEvent += errors.Add;
			new Thread(() => AIClient.AIClient.Run("localhost", port, "Alpha")) { IsBackground = true }.Start();
			// The second client starts only after Red has a name, so Alpha connects as Red and
			// Beta as Blue.
			WaitUntil(() => match.TeamNames[Team.Red] != null);
			new Thread(() => AIClient.AIClient.Run("localhost", port, "Beta")) { IsBackground = true }.Start();
			WaitUntil(() => match.Ready);

			match.Start();
			// Every turn is played until Finished; the loaded replay must then hold both names and
			// MaxTurn inputs, one per turn.
			while (!match.Finished)
				match.NextTurn();

			Assert.Empty(errors);
			var replay = new Replay();
			replay.Load();
			Assert.Equal(new[] { "Alpha", "Beta" }, replay.TeamNames);
			Assert.Equal(Simulation.MaxTurn, replay.Inputs.Count);
		}
	}
}
