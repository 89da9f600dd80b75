/*
 * Listens for TCP connections on every local address at Port. Start binds a new listener and
 * queues a single asynchronous accept. Each accept callback wraps the connection in a
 * SimpleTCPClient, passing the encoding only if one was given. It then raises ClientConnected and
 * queues the next accept, so connections are accepted one at a time in a chain. Stop clears the
 * running flag before stopping the listener, so a callback that races it closes the connection
 * instead of handing it out.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace TalleNor.Net {
    public class SimpleTCPListener {
        private int _port;
        private TcpListener _listener;
        private bool _bRunning;
        private Encoding _enc;

        public int Port {
            get { return _port; }
            set { _port = value; }
        }

        public event SimpleTCPClientHandler ClientConnected;

        public SimpleTCPListener(int port, Encoding encoding)
            : this(port) {
            // When this constructor is not used, _enc stays null and clients are built with the
            // single-argument SimpleTCPClient constructor.
            _enc = encoding;
        }

        public SimpleTCPListener(int port) {
            _port = port;
        }

        public SimpleTCPListener() {

        }

        public void Start() {
            // A new listener is created on every Start from the current _port, so a changed Port
            // takes effect only on the next Start.
            _listener = new TcpListener(IPAddress.Any, _port);

            try {
                // The flag is set before the first accept is queued so that its callback does not
                // close the connection.
                _bRunning = true;
                _listener.Start();
                _listener.BeginAcceptTcpClient(new AsyncCallback(AcceptClient), _listener);
            }
            catch (SocketException ex) {
                if (ex.ErrorCode == 10048) {
                    // When the server's local endpoint is already used.
                    throw new PortInUseException(ex);
                }
                else throw ex;
            }
        }

        public void Stop() {
            _bRunning = false;
            if (_listener != null) {
                _listener.Stop();
            }
        }

        private void AcceptClient(IAsyncResult ar) {
            // The listener passed as state to BeginAcceptTcpClient is used, not the field, so the
            // chain stays on the instance it started with.
            TcpListener l = ar.AsyncState as TcpListener;
            try {
                TcpClient tClient = l.EndAcceptTcpClient(ar);
                if (_bRunning) {
                    SimpleTCPClient client = null;
                    try {
                        if (_enc == null) {
                            client = new SimpleTCPClient(tClient);
                        }
                        else {
                            client = new SimpleTCPClient(tClient, _enc);
                        }
                        OnClientConnected(client);
                    }
                    catch (Exception) {
                        // A failure in construction or in a ClientConnected handler stops that
                        // client and is swallowed, so accepting carries on.
                        if (client != null) client.Stop();
                    }
                    // The next accept is queued only after the handlers return, so a slow handler
                    // delays later connections.
                    l.BeginAcceptTcpClient(new AsyncCallback(AcceptClient), l);
                }
                else tClient.Close();
            }
            catch (ObjectDisposedException) {

            }
            catch (SocketException) {
                // if stop() is called on a TcpListener when it has no pending connections, accept throws a socketexception.
                if (_bRunning)
                    l.BeginAcceptTcpClient(new AsyncCallback(AcceptClient), l);
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        private void OnClientConnected(SimpleTCPClient c) {
            if (ClientConnected != null) {
                ClientConnected(this, c);
            }
        }

    }
}
