/*
 * Tests SimpleTCPListener and SimpleTCPClient over loopback: clients handed over by the listener,
 * line splitting in both directions, release of the port on Stop, and a single ClientClosed
 * whether the peer's close is found by reading or by a send. Items raised on other threads are
 * gathered in BlockingCollections and taken with a ten-second limit.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalleNor.Net;
using Xunit;

namespace Tests
{
    public class NetTests
    {
        /// <summary>
        /// Binds port 0 to learn a free port and releases it at once, so the listener under test
        /// can bind it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static T Take<T>(BlockingCollection<T> items)
        {
            T item;
            Assert.True(items.TryTake(out item, 10000), "nothing arrived");
            return item;
        }

        [Fact]
        public void ListenerHandsOverClientsThatExchangeLines()
        {
            int port = FreePort();
            SimpleTCPListener listener = new SimpleTCPListener(port);
            BlockingCollection<SimpleTCPClient> accepted = new BlockingCollection<SimpleTCPClient>();
            listener.ClientConnected += (sender, client) => accepted.Add(client);
            listener.Start();
            try
            {
                // A second listener on the same port throws PortInUseException from Start.
                Assert.Throws<PortInUseException>(() => new SimpleTCPListener(port).Start());

                SimpleTCPClient near = new SimpleTCPClient("localhost", port, Encoding.ASCII);
                BlockingCollection<string> nearLines = new BlockingCollection<string>();
                near.DataRead += (client, line) => nearLines.Add(line);
                near.Start();

                SimpleTCPClient far = Take(accepted);
                BlockingCollection<string> farLines = new BlockingCollection<string>();
                far.DataRead += (client, line) => farLines.Add(line);
                far.Start();

                // A lone \r, \r\n and \n each end a line, no empty line comes from the \n after
                // \r\n, and three arrives though it has no terminator of its own.
                near.Send("one\rtwo\r\n\nthree");
                Assert.Equal("one", Take(farLines));
                Assert.Equal("two", Take(farLines));
                Assert.Equal("three", Take(farLines));

                far.Send("back");
                Assert.Equal("back", Take(nearLines));
                near.Stop();
            }
            finally
            {
                listener.Stop();
            }
            // Starting again on the same port after Stop shows the listener released it.
            SimpleTCPListener again = new SimpleTCPListener(port);
            again.Start();
            again.Stop();
        }

        [Fact]
        public void ClientClosedIsRaisedOnceWhenTheServerClosesOrASendFindsItGone()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                SimpleTCPClient client = new SimpleTCPClient("localhost", ((IPEndPoint)server.LocalEndpoint).Port, Encoding.ASCII);
                int closed = 0;
                ManualResetEvent done = new ManualResetEvent(false);
                client.ClientClosed += (sender, e) =>
                {
                    // The handler may run on another thread, so the count uses Interlocked; Stop
                    // is called only on the first raise, and the assert below checks that no
                    // second raise came.
                    if (Interlocked.Increment(ref closed) == 1)
                        client.Stop();
                    done.Set();
                };
                client.Start();
                server.AcceptTcpClient().Close();

                Assert.True(done.WaitOne(10000));
                Assert.Equal(1, closed);

                // This client is never started, so nothing reads from it; only a failing Send can
                // find the closed peer.
                SimpleTCPClient writer = new SimpleTCPClient("localhost", ((IPEndPoint)server.LocalEndpoint).Port, Encoding.ASCII);
                int writerClosed = 0;
                writer.ClientClosed += (s, e) => Interlocked.Increment(ref writerClosed);
                server.AcceptTcpClient().Close();
                // A send to a closed peer can still succeed until the peer's reset comes back, so
                // it retries up to 20 times, 100 ms apart.
                for (int i = 0; i < 20 && writerClosed == 0; i++)
                {
                    writer.Send("line");
                    Thread.Sleep(100);
                }
                Assert.Equal(1, writerClosed);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
