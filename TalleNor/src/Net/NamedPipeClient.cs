using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Text;

namespace TalleNor.Net
{
    public class NamedPipeClient
    {
        #region Win32 API
        /// <summary>
        /// Access rights and the overlapped flag are combined into the CreateFile arguments below.
        /// </summary>
        const UInt32 GENERIC_READ = 0x80000000;
        const UInt32 GENERIC_WRITE = 0x40000000;
        const UInt32 OPEN_EXISTING = 3;
        const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;

        const int BUFFER_SIZE = 4096;

        const string pipeHead = @"\\.\pipe\";

        private FileStream stream;


        // See http://msdn2.microsoft.com/en-us/library/aa363858.aspx
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        static extern SafeFileHandle CreateFile(
           String pipeName,
           UInt32 dwDesiredAccess,
           UInt32 dwShareMode,
           IntPtr lpSecurityAttributes,
           UInt32 dwCreationDisposition,
           UInt32 dwFlagsAndAttributes,
           IntPtr hTemplate);

        #endregion

        private SafeFileHandle handle;
        private Thread readThread;

        private bool connected;
        public bool Connected { get { return this.connected; } }

        public delegate void MessageReceivedHandler(string message);

        public event MessageReceivedHandler MessageReceived;
        public event System.EventHandler Disconnected;



        // Disconnect from the pipe by closing handles and changing connected state
        public void Disconnect()
        {
            if (this.readThread != null)
                this.readThread.Abort();

            if (handle != null && !handle.IsInvalid)
                handle.Close();

            this.connected = false;
        }


        // Pipe name is set to "mynamedpipe" by default
        private string _pipeName = "mynamedpipe";
        public string PipeName
        {
            get { return this._pipeName; }
            set { this._pipeName = value; }
        }


        public string LastError = "";


        // Connect to pipe and start read thread
        // 
        // Returns true on success or false on fail
        public bool Connect()
        {
            // Share mode 0 opens the pipe exclusively; OPEN_EXISTING fails unless the server end
            // already exists.
            this.handle = CreateFile(
                pipeHead + _pipeName,
                GENERIC_READ | GENERIC_WRITE,
                0,
                IntPtr.Zero,
                OPEN_EXISTING,
                FILE_FLAG_OVERLAPPED,
                IntPtr.Zero);

            // The Win32 error must be read immediately after CreateFile, before another call can
            // overwrite it.
            if (this.handle.IsInvalid)
            {
                int err = Marshal.GetLastWin32Error();
                Win32Exception w32ex = new Win32Exception(err);

               LastError = w32ex.Message;

                return false;
            }

            // The stream is opened asynchronous to match the FILE_FLAG_OVERLAPPED handle; Read and
            // SendMessage use this same stream, so it exists before connected is set.
            stream = new FileStream(handle, FileAccess.ReadWrite, BUFFER_SIZE, true);

            // Connected to pipe so set client state to connected
            // and start read thread.
            this.connected = true;
            // A background thread does not keep the process alive when the application exits.
            this.readThread = new Thread(new ThreadStart(this.Read));
            this.readThread.IsBackground = true;
            this.readThread.Start();

            return true;
        }

        /// <summary>
        /// Opens a separate write-only connection per call, sends one ASCII message and closes it;
        /// independent of any Connect state.
        /// </summary>
        public static bool SendMsgToNamedPipe(string pipeName, string message, out string err)
        {
            err = "";

            SafeFileHandle handle =  CreateFile(
                    pipeHead + pipeName,
                    GENERIC_WRITE,
                    0,
                    IntPtr.Zero,
                    OPEN_EXISTING,
                    FILE_FLAG_OVERLAPPED,
                    IntPtr.Zero);

            if (handle.IsInvalid)
            {
                int err2 = Marshal.GetLastWin32Error();
                Win32Exception w32ex = new Win32Exception(err2);

                err = w32ex.Message;

                return false;
            }

            // Non-ASCII characters are replaced during ASCII encoding, so the receiver sees '?'
            // for them.
            FileStream stream = new FileStream(handle, FileAccess.Write);
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] messageBuffer = encoding.GetBytes(message);
            try
            {
                stream.Write(messageBuffer, 0, messageBuffer.Length);
                stream.Flush();
            }
            finally
            {
                stream.Close();

                handle.Close();
            }

            return true;
        }


        // Thread executes this code, read bytes from pipe, convert them to a string and
        // execute callback method passing the message on success.  On failure it executes
        // callback method indicating the read thread is closed.
        public void Read()
        {
            byte[] readBuffer = new byte[BUFFER_SIZE];
            ASCIIEncoding encoding = new ASCIIEncoding();

            while (true)
            {
                int bytesRead = 0;

                try
                {
                    // Each read delivers up to 4096 bytes as one message, so a longer or merged
                    // message arrives split across events.
                    bytesRead = stream.Read(readBuffer, 0, BUFFER_SIZE);
                }
                catch
                {
                    // Read will throw an exception if the pipe is closed
                    break;
                }

                // Read returns 0 if connection terminated
                if (bytesRead == 0)
                    break;

                // MessageReceived runs on the read thread, not the caller's or UI thread.
                if (MessageReceived != null)
                    MessageReceived(encoding.GetString(readBuffer, 0, bytesRead));
            }

            // Callback to indicate we've been disconnected
            this.connected = false;
            // Disconnected is raised on the read thread before the stream and handle are closed.
            if (this.Disconnected != null)
                this.Disconnected(this, new EventArgs());

            // Dispose of stream and handle
            stream.Close();
            handle.Close();
        }

        // Send a message to the server by encoding a string and writing to the connection
        public void SendMessage(string message)
        {
            // Messages are silently dropped while not connected.
            if (connected)
            {
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] messageBuffer = encoding.GetBytes(message);
                stream.Write(messageBuffer, 0, messageBuffer.Length);
                stream.Flush();
            }
        }
    }
}
