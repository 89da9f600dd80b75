/*
 * Wraps a TcpClient as a line-based text link: Start begins reading, each received line raises
 * DataRead, Send writes one line, and Stop closes the link and raises ClientClosed. Without an
 * encoding, lines come from an asynchronous read loop over raw bytes; with one, a background
 * thread reads them through a StreamReader. Read errors, end of stream and send failures all lead
 * to Stop, which does its work once. Subscribe to DataRead before calling Start, since lines read
 * while it has no handler are dropped.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TalleNor.Net
{
    public class SimpleTCPClient : IComparable<SimpleTCPClient>
    {
        private const int BUFSIZE = 1024;
        private byte[] _buffer = new byte[BUFSIZE];
        /// <summary>
        /// Holds a partial line between reads in the byte path, so a line split across two
        /// 1024-byte reads comes out joined.
        /// </summary>
        private StringBuilder _sBuf = new StringBuilder();
        private TcpClient _client;
        public TcpClient RawClient
        {
            get { return _client; }
        }
        private NetworkStream _cnwReader;
        private StreamReader _clientEncodedReader;
        private Thread _encodedReadThread;
        private StreamWriter _clientwriter;
        private Encoding _enc;
        /// <summary>
        /// Counts Stop calls; only the call that raises it to 1 does the closing.
        /// </summary>
        private int _nStopCalls;


        /// <summary>
        /// Connects at once and uses the byte read path because no encoding is set; on a
        /// SocketException the client is closed and the exception goes to the caller.
        /// </summary>
        public SimpleTCPClient(string host, int port)
        {
            _client = new TcpClient();
            try
            {
                _client.Connect(host, port);
                _cnwReader = _client.GetStream();
                _clientwriter = new StreamWriter(_client.GetStream());
            }
            catch (SocketException e)
            {
                // Lets the caller handle this. 
                // I didn't think it with will be a good idea to
                // force the caller to implement an event handle just to catch the exception.
                _client.Close();
                throw e;         
            }
        }

        /// <summary>
        /// Storing the encoding makes Start use the line-reading thread instead of the byte loop.
        /// </summary>
        public SimpleTCPClient(string host, int port, Encoding encoding)
        {
            _enc = encoding;
            _client = new TcpClient();
            try
            {
                _client.Connect(host, port);
                _clientEncodedReader = new StreamReader(_client.GetStream(), encoding);
                _clientwriter = new StreamWriter(_client.GetStream(), encoding);

            }
            catch (SocketException e)
            {
                // Lets the caller handle this. 
                // I didn't think it with will be a good idea to
                // force the caller to implement an event handle just to catch the exception.
                _client.Close();
                throw e;         
            }
        }

        /// <summary>
        /// Takes over an already connected client, which Stop will close; GetStream throws if the
        /// client is not connected.
        /// </summary>
        public SimpleTCPClient(TcpClient client)
        {
            _client = client;
            _cnwReader = _client.GetStream();
            _clientwriter = new StreamWriter(_client.GetStream());
        }

        public SimpleTCPClient(TcpClient client, Encoding encoding)
        {
            _client = client;
            _enc = encoding;
            _clientEncodedReader = new StreamReader(_client.GetStream(), encoding);
            _clientwriter = new StreamWriter(_client.GetStream(), encoding);
        }

        public void Start()
        {
            try
            {
                if (_enc == null)
                {

                    // Starts the read loop; ReadData re-arms each next read itself.
                    _cnwReader.BeginRead(_buffer, 0, BUFSIZE, new AsyncCallback(ReadData), null);
                }
                else
                {
                    // A background thread, so a blocked ReadLine does not keep the process alive
                    // at exit.
                    _encodedReadThread = new Thread(EncodedRead);
                    _encodedReadThread.IsBackground = true;
                    _encodedReadThread.Start();
                }
            }
            catch 
            {
                Stop();
            }
        }

        /// <summary>
        /// Can run more than once, from a read error, end of stream, Send or a ClientClosed
        /// handler; only the first call closes the link and raises ClientClosed.
        /// </summary>
        public void Stop()
        {
            if (Interlocked.Increment(ref _nStopCalls) > 1)
                return;
            if (_client != null)
            {
                _client.Close();
            }
            if (ClientClosed != null)
                ClientClosed(this, new EventArgs());

            try
            {
                if (_encodedReadThread != null)
                    _encodedReadThread.Abort();
            }
            catch { }
        }

        private void EncodedRead()
        {
            try
            {
                while (true)
                {
                    // ReadLine ends a line at \r, \n or \r\n and returns null at end of stream,
                    // which ends the loop and stops the link.
                    string line = _clientEncodedReader.ReadLine();
                    if (line == null)
                        break;
                    OnDataRead(line);
                }
            }
            catch
            {
                Stop();
                return;
            }
            Stop();
        }

        private void ReadData(IAsyncResult ar)
        {
            // After Stop has closed the stream, CanRead is false and the loop ends here.
            if (!_cnwReader.CanRead)
            {
                return;
            }
            try
            {
                int bytes;
                try
                {
                    bytes = _cnwReader.EndRead(ar);
                }
                catch
                {
                    Stop();
                    return;
                }
                // Zero bytes means the remote side closed the connection.
                if (bytes > 0)
                {
                    for (int i = 0; i < bytes; i++)
                    {
                        // Each byte becomes the char of the same value (0x41 gives 'A'). A CR LF
                        // pair ends the line at CR and yields an empty message at LF, which is
                        // skipped, so "ab\r\n" raises DataRead once with "ab".
                        if (_buffer[i] == '\r' || _buffer[i] == '\n')
                        {
                            string message = _sBuf.ToString();
                            _sBuf = new StringBuilder();
                            if (!string.IsNullOrEmpty(message))
                            {
                                OnDataRead(message);
                            }
                        }
                        else
                        {
                            _sBuf.Append((char)_buffer[i]);
                        }
                    }
                }
                else
                {
                    Stop();
                    return;
                }

                // Re-arms the read only while connected; otherwise the loop just ends.
                if (_client.Connected)
                    _cnwReader.BeginRead(_buffer, 0, BUFSIZE, new AsyncCallback(ReadData), null);
            }
            catch
            {
                Stop();
            }
        }

        public void Send(string line)
        {
            if (_clientwriter != null)
            {
                // The lock keeps lines from concurrent callers from interleaving; a closed or
                // broken connection stops the link instead of throwing to the caller.
                lock (_clientwriter)
                {
                    try
                    {
                        _clientwriter.WriteLine(line);
                        _clientwriter.Flush();
                    }
                    catch (ObjectDisposedException)
                    {
                        Stop();
                    }
                    catch (SocketException)
                    {
                        Stop();
                    }
                    catch (IOException)
                    {
                        Stop();
                    }
                }
            }
        }

        public event DataReadHandler DataRead;
        /// <summary>
        /// Raised on the reading thread (the async callback or the background reader), not on the
        /// thread that called Start.
        /// </summary>
        private void OnDataRead(string line)
        {
            if (DataRead != null)
                DataRead(this, line);
        }

        public event EventHandler ClientClosed;


        /// <summary>
        /// Gives no ordering: 0 only for the same instance, -1 for null, 1 otherwise, so it works
        /// only as an identity test.
        /// </summary>
        public int CompareTo(SimpleTCPClient other)
        {
            if (other == null) return -1;
            if (this == other) return 0;
            return 1;
        }
    }
}
