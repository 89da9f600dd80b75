using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using TalleNor.Misc.WIN32;

namespace TalleNor.Net {
	/// <summary>
	/// Each connected client gets its own pipe instance and reader thread. Incoming text is raised
	/// through MessageReceived, and SendMessage writes to every client in the list.
	/// </summary>
	public class NamedPipeServer {
		private const int BUFFER_SIZE = 4096;
		// P/Invoke constants
		private const string pipeHead = @"\\.\pipe\";
		private const uint PIPE_ACCESS_INBOUND = 0x1;
		private const uint PIPE_ACCESS_OUTBOUND = 0x2;
		private const uint PIPE_ACCESS_DUPLEX = 0x3;
		private const uint FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000;
		private const uint FILE_FLAG_WRITE_THROUGH = 0x80000000;
		private const uint FILE_FLAG_OVERLAPPED = 0x40000000;
		private const int ERROR_PIPE_CONNECTED = 535;

		private Thread listenThread;
		private bool running;
		private List<IncomingClient> clients;

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern SafeFileHandle CreateNamedPipe(
		String pipeName,
		uint dwOpenMode,
		uint dwPipeMode,
		uint nMaxInstances,
		uint nOutBufferSize,
		uint nInBufferSize,
		uint nDefaultTimeOut,
		SECURITY_ATTRIBUTES lpSecurityAttributes);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern int ConnectNamedPipe(SafeFileHandle hNamedPipe, IntPtr lpOverlapped);

		public event MessageReceivedHandler MessageReceived;
		string _pipeName = "mynamedpipe";
		public string PipeName {
			get { return _pipeName; }
			set { _pipeName = value; }
		}
		bool _bAllowFullAccess;
		public bool AllowFullAccess {
			get { return _bAllowFullAccess; }
			set { _bAllowFullAccess = value; }
		}
		public bool Running {
			get { return running; }
		}
		public NamedPipeServer() {
			clients = new List<IncomingClient>();
		}
		public NamedPipeServer(string pipeName)
			: this() {
			_pipeName = pipeName;
		}

		public void Start() {
			listenThread = new Thread(ListenForClients);
			// A background thread does not keep the process alive.
			listenThread.IsBackground = true;
			listenThread.Start();
			running = true;
		}

		public void Stop() {
			listenThread.Abort();
			lock (clients) {
				foreach (IncomingClient c in clients) {
					c.stream.Close();
					c.handle.Close();
				}
				clients.Clear();
			}
			running = false;
		}

		private void ListenForClients() {
			while (true) {
				// A new instance is created only after the previous one has a client, so one
				// instance waits at a time, up to 255. Mode 0 means byte-type pipes, and
				// AllowFullAccess chooses which DACL is applied.
				SafeFileHandle clientHandle =
					CreateNamedPipe(
						pipeHead + _pipeName,
						PIPE_ACCESS_DUPLEX | FILE_FLAG_OVERLAPPED,
						0,	// Disable multiple flags of PIPE_READMODE_BYTE, PIPE_READMODE_MESSAGE, PIPE_TYPE_BYTE, PIPE_TYPE_MESSAGE, PIPE_WAIT, and PIPE_NOWAIT
						255, // Maximum Instances
						BUFFER_SIZE,
						BUFFER_SIZE,
						0, // Use default wait time
						_bAllowFullAccess ? SECURITY_ATTRIBUTES.GetNullDacl() : SECURITY_ATTRIBUTES.GetEmptyDacl());

				// Could not create handle - server probably not running.
				if (clientHandle.IsInvalid)
					return;

				// Wait for a client to connect. A client that opened the pipe before this call
				// makes it return 0 with ERROR_PIPE_CONNECTED, and is connected all the same.
				int success = ConnectNamedPipe(clientHandle, IntPtr.Zero);

				// Could not connect client - server probably not running.
				if (success == 0 && Marshal.GetLastWin32Error() != ERROR_PIPE_CONNECTED)
					return;
				// Add the client to the list of clients and start it up. Its stream exists before
				// it is listed, so SendMessage and Stop can use it at once; isAsync true matches
				// the FILE_FLAG_OVERLAPPED the handle was created with.
				IncomingClient newClient = new IncomingClient();
				newClient.handle = clientHandle;
				newClient.stream = new FileStream(clientHandle, FileAccess.ReadWrite, BUFFER_SIZE, true);
				lock (clients)
					clients.Add(newClient);
				Thread readThread = new Thread(Read);
				readThread.Start(newClient);
			}
		}

		public class IncomingClient {
			public SafeFileHandle handle;
			public FileStream stream;
		}

		private void Read(object incomingClient) {
			IncomingClient client = (IncomingClient)incomingClient;
			byte[] readBuffer = new byte[BUFFER_SIZE];
			// Text is decoded as ASCII, so non-ASCII bytes come through as '?'.
			ASCIIEncoding encoder = new ASCIIEncoding();
			int bytesRead;
			while (true) {
				bytesRead = 0;
				try {
					// Byte-mode reads return at most 4096 bytes. One write may arrive across
					// several events, and several writes may arrive in one.
					bytesRead = client.stream.Read(readBuffer, 0, BUFFER_SIZE);
				}
				catch {
					break; // catch error from reading in closed clients
				}

				// The client has disconnected.
				if (bytesRead == 0)
					break;
				// Raised on this client's reader thread, not the thread that called Start.
				if(MessageReceived != null)
					MessageReceived(client, encoder.GetString(readBuffer, 0, bytesRead));
			}
			// Closing and removing the client means SendMessage no longer writes to it.
			client.stream.Close();
			client.handle.Close();
			lock (clients)
				clients.Remove(client);
		}

		public delegate void MessageReceivedHandler(IncomingClient client, string message);

		public void SendMessage(string message) {
			// The lock is held for every write, so a blocked client stalls other senders and list
			// changes.
			lock (clients) {
				ASCIIEncoding encoder = new ASCIIEncoding();
				byte[] messageBuffer = encoder.GetBytes(message);

				// A client that has gone but is not yet removed by its reader is skipped.
				foreach (IncomingClient c in clients) {
					try {
						c.stream.Write(messageBuffer, 0, messageBuffer.Length);
						c.stream.Flush();
					}
					catch (IOException) { }
					catch (ObjectDisposedException) { }
				}
			}
		}
	}
}
