/*
 * Keeps one TCP connection to a gateway on its own background thread. Connect starts that thread,
 * which connects, publishes client and stream under lockObject, and then reads until the peer
 * closes, an error occurs or run is cleared. Send writes from the caller's thread under the same
 * lock. Close or a send error goes through end, which clears both flags and closes the client.
 * Received chunks go out through DataReceived on the reading thread, in arrival order.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// One TCP connection to a gateway. Connect works in the background: Run is true from the
    /// attempt on until the connection fails or ends, Active while it is up. The received bytes
    /// are passed on as they come through DataReceived.
    /// </summary>
    public class Tcp
    {
        private string remoteHost;
        private int remotePort;
        private TcpClient client;
        private NetworkStream stream;
        private object lockObject = new object();
        /// <summary>
        /// Volatile because the reading thread polls it while other threads clear it in end.
        /// </summary>
        private volatile bool run;
        private volatile bool active;

        public event EventHandler<TcpDataReceivedEventArgs> DataReceived;

        /// <summary>
        /// Raised when the connection is up and again when it has ended; Active tells which.
        /// </summary>
        public event EventHandler TcpConnectionEstablished;

        public Tcp(string remoteHost, int remotePort)
        {
            this.remoteHost = remoteHost;
            this.remotePort = remotePort;
        }

        public bool Run
        {
            get { return run; }
        }

        public bool Active
        {
            get { return active; }
        }

        /// <summary>
        /// Starts connecting; returns at once.
        /// </summary>
        public void Connect()
        {
            run = true;
            Thread thread = new Thread(connectAndReceive);
            thread.Name = String.Format("TCP {0}:{1}", remoteHost, remotePort);
            thread.IsBackground = true;
            thread.Start();
        }

        private void connectAndReceive()
        {
            try
            {
                TcpClient tcpClient = new TcpClient();
                tcpClient.NoDelay = true;
                tcpClient.Connect(remoteHost, remotePort);
                lock (lockObject)
                {
                    // Close may have run while Connect was blocking; then the fresh connection is
                    // dropped and no event is raised.
                    if (!run)
                    {
                        tcpClient.Close();
                        return;
                    }
                    client = tcpClient;
                    stream = tcpClient.GetStream();
                    active = true;
                }
                emitConnectionChanged();
                byte[] buffer = new byte[4096];
                while (run)
                {
                    // Blocks until data arrives; it returns 0 when the peer closes and throws once
                    // end has closed the client.
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (count <= 0)
                    {
                        break;
                    }
                    // A new array for each chunk lets handlers keep it while the buffer is reused;
                    // chunk boundaries follow the reads, not the gateway's packets.
                    byte[] data = new byte[count];
                    Array.Copy(buffer, data, count);
                    EventHandler<TcpDataReceivedEventArgs> handler = DataReceived;
                    if (handler != null)
                    {
                        handler(this, new TcpDataReceivedEventArgs(data));
                    }
                }
            }
            catch (Exception ex)
            {
                SystemLog.Instance.WriteLine(String.Format("TCP {0}:{1} {2}", remoteHost, remotePort, ex.Message));
            }
            // Captured before end resets active, so the closing event is raised only for a
            // connection that had been up, and its handlers then see Active false.
            bool wasActive = active;
            end();
            if (wasActive)
            {
                emitConnectionChanged();
            }
        }

        private void emitConnectionChanged()
        {
            EventHandler handler = TcpConnectionEstablished;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public void Send(byte[] data)
        {
            try
            {
                lock (lockObject)
                {
                    // Before the connection is up, or after it has ended, the data is dropped
                    // without error.
                    if (stream != null)
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                SystemLog.Instance.WriteLine(String.Format("TCP {0}:{1} send: {2}", remoteHost, remotePort, ex.Message));
                // A failed write ends the connection; the reading thread's Read then fails and
                // that thread exits.
                end();
            }
        }

        public void Close()
        {
            end();
        }

        private void end()
        {
            lock (lockObject)
            {
                run = false;
                active = false;
                if (client != null)
                {
                    client.Close();
                    client = null;
                    stream = null;
                }
            }
        }
    }
}
