/*
 * Tests Control against a scripted server over loopback: the frames each command writes, the typed
 * events raised from incoming frames, the end of a session on a quit line, and false results
 * before any connection. CtiServer owns the server side of one connection, and each test must call
 * Accept after Control.Connect before reading or sending. Events are collected in a
 * BlockingCollection and taken with a ten-second limit, so a missing event fails the test instead
 * of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CtiCommon;
using CtiServerConnector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the CTI server on a free loopback port. It reads with Encoding.Default, as Control
    /// writes, so the byte-order mark that Mono's default UTF-8 writes first is dropped.
    /// </summary>
    internal sealed class CtiServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient _client;
        private StreamReader _reader;
        private StreamWriter _writer;

        public CtiServer() { _listener.Start(); }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public void Accept()
        {
            _client = _listener.AcceptTcpClient();
            // A ten-second read timeout makes ReadLine throw rather than block forever when an
            // expected frame never comes.
            _client.GetStream().ReadTimeout = 10000;
            _reader = new StreamReader(_client.GetStream(), Encoding.Default);
            // UTF8Encoding(false) writes no byte-order mark, so the first line Control reads
            // starts with the frame itself; AutoFlush sends each line at once.
            _writer = new StreamWriter(_client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        }

        public string ReadLine() { return _reader.ReadLine(); }

        public void Send(string line) { _writer.WriteLine(line); }

        public void Send(EventsFromCtiServer opcode, params string[] fields)
        {
            Send(MethodsTools.GetMessageCommand(opcode, fields));
        }

        public void Dispose()
        {
            // _client is still null if Accept never ran.
            if (_client != null) _client.Close();
            _listener.Stop();
        }
    }

    public class ControlTests
    {
        private static string Take(BlockingCollection<string> events)
        {
            string e;
            Assert.True(events.TryTake(out e, 10000), "no event raised");
            return e;
        }

        [Fact]
        public void ConnectRegistersTheAgentAndRaisesConnectedAndVersion()
        {
            using (CtiServer server = new CtiServer())
            {
                Control control = new Control();
                BlockingCollection<string> events = new BlockingCollection<string>();
                control.CTIServerConnected_Event += () => events.Add("connected");
                control.CTIServerVersion_Event += v => events.Add("version " + v);

                // Connect can succeed before Accept because the listener is already started and
                // the connection waits in its backlog.
                Assert.True(control.Connect("localhost", server.Port, "1234"));
                server.Accept();

                // The register frame for agent 1234 is STX, 10, the body length 08, then opcode 80
                // and the agent, each field ending in a bar. The server sends nothing before the
                // two events, so Control raises both itself.
                Assert.Equal("\u00021008" + "80|1234|", server.ReadLine());
                Assert.Equal("connected", Take(events));
                Assert.Equal("version 0.9", Take(events));
            }
        }

        [Fact]
        public void CommandsReachTheServerAsTheirFrames()
        {
            using (CtiServer server = new CtiServer())
            {
                Control control = new Control();
                // Connect without an agent writes no register frame, so the first line read is the
                // state change.
                control.Connect("localhost", server.Port);
                server.Accept();

                Assert.True(control.ChangeAgentState(commandAgentState.PersonnalPause));
                Assert.True(control.MakeCall("0123"));
                Assert.True(control.SendIdentification("ref", "Doe", "Jane", "Acme"));
                Assert.True(control.LogonAutomateCampaign("42"));
                Assert.True(control.Quit());

                // Each length counts the body after it: 11|3| has 5 characters, and
                // 02|ref|Doe|Jane|Acme| has 21.
                Assert.Equal("\u00021005" + "11|3|", server.ReadLine());
                Assert.Equal("\u00021008" + "04|0123|", server.ReadLine());
                Assert.Equal("\u00021021" + "02|ref|Doe|Jane|Acme|", server.ReadLine());
                Assert.Equal("\u00021006" + "32|42|", server.ReadLine());
                Assert.Equal("\u00021003" + "99|", server.ReadLine());
            }
        }

        [Fact]
        public void NotificationsRaiseTheirTypedEvents()
        {
            using (CtiServer server = new CtiServer())
            {
                Control control = new Control();
                BlockingCollection<string> events = new BlockingCollection<string>();
                control.Agent_State_Event += (agent, state) => events.Add("state " + agent + " " + state);
                control.Incoming_Call_Event += (agent, caller, called) => events.Add("incoming " + agent + " " + caller + " " + called);
                control.CstaEstablished_Event += (agent, refCom, caller, called) => events.Add("established " + agent + " " + refCom + " " + caller + " " + called);
                control.Automate_Call_Event += (agent, ticket, contact, info) => events.Add("automate " + agent + " " + ticket + " " + contact + " " + info);
                control.Connect("localhost", server.Port);
                server.Accept();

                // Incoming_Call with only the agent field raises no event, since the first event
                // taken is the state change sent after it.
                server.Send(EventsFromCtiServer.Incoming_Call, "1234");
                server.Send(EventsFromCtiServer.Agent_State, "1234", "1");
                server.Send(EventsFromCtiServer.Incoming_Call, "1234", "0600", "4000");
                server.Send(EventsFromCtiServer.CSTA_Event, ((int)CstaEvents.CSTA_ESTABLISHED).ToString(), "1234", "r1", "0600", "4000");
                server.Send(EventsFromCtiServer.Automate_Call, "1234", "t1", "c1", "x", "y");

                // Agent_State value 1 is reported as the AgentState name Available.
                Assert.Equal("state 1234 Available", Take(events));
                Assert.Equal("incoming 1234 0600 4000", Take(events));
                Assert.Equal("established 1234 r1 0600 4000", Take(events));
                // Fields past those Automate_Call names are joined into the info argument, each
                // followed by a bar.
                Assert.Equal("automate 1234 t1 c1 x|y|", Take(events));
            }
        }

        [Fact]
        public void AQuitLineEndsTheConnectionAndTheProcessGoesOn()
        {
            using (CtiServer server = new CtiServer())
            {
                Control control = new Control();
                control.Connect("localhost", server.Port);
                server.Accept();

                server.Send("quit");

                // Null means end of stream: Control closed its side after the quit line, and the
                // test process keeps running.
                Assert.Null(server.ReadLine());
            }
        }

        [Fact]
        public void CommandsBeforeConnectReturnFalse()
        {
            // With no connection, every command returns false instead of throwing.
            Control control = new Control();
            Assert.False(control.RegisterAgent("1"));
            Assert.False(control.UnregisterAgent("1"));
            Assert.False(control.RegisterAgentState("1"));
            Assert.False(control.UnregisterAgentState("1"));
            Assert.False(control.ChangeAgent("1", "p", "2"));
            Assert.False(control.ChangeAgentState(commandAgentState.Connect));
            Assert.False(control.MakeCall("1"));
            Assert.False(control.AnswerCall("r"));
            Assert.False(control.ClearCall("r"));
            Assert.False(control.HoldCall("r"));
            Assert.False(control.RetrieveCall("r"));
            Assert.False(control.RedirectCall("r"));
            Assert.False(control.TransferCall("r"));
            Assert.False(control.ConsultCall("1"));
            Assert.False(control.TransferData("d"));
            Assert.False(control.SendIdentification("r", "a", "b", "c"));
            Assert.False(control.Quit());
            Assert.False(control.LogonAutomateCampaign("1"));
            Assert.False(control.LogoutAutomateCampaign());
            Assert.False(control.EndAutomateCall("t", "1"));
            Assert.False(control.EndAutomatePreviewCall("t", "1"));
        }
    }
}
