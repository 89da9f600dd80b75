/*
 * Runs a CTI session end to end in one process: a listener answers as the server, and the agent
 * side connects, registers, is offered a call, answers it and quits. The server replies to each
 * frame in ServerRead, and the main thread waits on _linkClosed until the agent's link closes.
 */
using System;
using System.Text;
using System.Threading;
using CtiCommon;
using CtiServerConnector;
using TalleNor.Net;

namespace CtiExample
{
    /// <summary>
    /// A TalleNor SimpleTCPListener plays the CTI server on the PCB port; a CtiServerConnector
    /// Control connects to it as agent 1001, answers the call it is offered and quits.
    /// </summary>
    class Program
    {
        private const string cAgent = "1001";
        /// <summary>
        /// Set by the server link's ClientClosed handler; Main blocks on it so the process lives
        /// until the agent disconnects.
        /// </summary>
        private static readonly ManualResetEvent _linkClosed = new ManualResetEvent(false);

        static void Main()
        {
            // Encoding.Default, as Control's own link, so the reader drops the byte-order mark
            // that a UTF-8 default writes first.
            SimpleTCPListener server = new SimpleTCPListener(Default.PCB_TO_CTI_PORT, Encoding.Default);
            server.ClientConnected += (listener, link) =>
            {
                link.DataRead += ServerRead;
                link.ClientClosed += (sender, e) => _linkClosed.Set();
                link.Start();
            };
            server.Start();

            Control agent = new Control();
            agent.CTIServerConnected_Event += () => Console.WriteLine("agent: connected");
            agent.CTIServerVersion_Event += version => Console.WriteLine("agent: server version " + version);
            agent.Agent_State_Event += (agentNum, state) => Console.WriteLine("agent: " + agentNum + " is " + state);
            agent.Incoming_Call_Event += (agentNum, caller, called) =>
                Console.WriteLine("agent: incoming call for " + agentNum + " from " + caller + " to " + called);
            agent.CstaDelivered_Event += (agentNum, refCom, called) =>
            {
                Console.WriteLine("agent: call " + refCom + " delivered to " + called + ", answering and quitting");
                // AnswerCall gets the reference from the delivered event, REF42 here, and Quit
                // follows it, which the server answers with the quit line.
                agent.AnswerCall(refCom);
                agent.Quit();
            };
            agent.Connect("localhost", Default.PCB_TO_CTI_PORT, cAgent);

            // The listener is stopped only after the agent's link has closed.
            _linkClosed.WaitOne();
            server.Stop();
            Console.WriteLine("server: agent gone");
        }

        private static void ServerRead(SimpleTCPClient link, string frame)
        {
            // STX is a control character, so it is shown as <STX> in the log.
            Console.WriteLine("server: read " + frame.Replace(cConsts.STX.ToString(), "<STX>"));
            // The part before the first field separator holds STX, the two-digit length and the
            // opcode, so only it is read to pick the case.
            switch ((MethodsToCtiServer)EventsTools.GetIntOpcode(frame.Split(cConsts.ISI_SEPARATOR)[0]))
            {
                // One register frame makes the server push, in order, the agent's Available state,
                // an incoming call and a delivered CSTA event whose reference the agent then
                // answers.
                case MethodsToCtiServer.RegisterAgent:
                    link.Send(MethodsTools.GetMessageCommand(EventsFromCtiServer.Agent_State, new string[] { cAgent, ((int)AgentState.Available).ToString() }));
                    link.Send(MethodsTools.GetMessageCommand(EventsFromCtiServer.Incoming_Call, new string[] { cAgent, "0612345678", "4000" }));
                    link.Send(MethodsTools.GetMessageCommand(EventsFromCtiServer.CSTA_Event, new string[] { ((int)CstaEvents.CSTA_DELIVERED).ToString(), cAgent, "REF42", "4000" }));
                    break;
                // A plain quit line, not a framed event, makes the agent close its link, which in
                // turn sets _linkClosed.
                case MethodsToCtiServer.Quit:
                    link.Send("quit");
                    break;
            }
        }
    }
}
