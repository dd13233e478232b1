/*
 * Runs a TCP listener on a background thread that accepts one connection at a time on the loopback
 * address. It reads each client's bytes until the client closes the connection, then hands them to
 * NewData subscribers as a rewound MemoryStream. Status changes go out through NewStatus, and both
 * events are raised on the listener thread rather than the caller's thread.
 */
using Calderix.GUI;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CalveZa
{
    public sealed class TcpServerEventArgs : EventArgs
    {
        private MemoryStream data;
        public MemoryStream Data { get { return data; } }
        public TcpServerEventArgs(MemoryStream data)
        {
            this.data = data;
        }
    }

    public sealed class TcpServerStatusEventArgs : EventArgs
    {
        private string s;
        private string comment;
        private Color color;

        public TcpServerStatusEventArgs(string s, string comment, Color color)
        {
            this.s = s;
            this.comment = comment;

            this.color = color;
        }

        public Color StatusColor { get { return color; } }
        public string Comment { get { return comment; } }

        public override string ToString()
        {
            return s;
        }
    }

    public class TcpServer
    {
        /// <summary>
        /// Set by Start and cleared by Close. The loop reads it only before each accept, so
        /// clearing it takes effect only after the next connection has been handled.
        /// </summary>
        private bool run;

        public event TcpServerEventHandler NewData;
        public event TcpServerStatusEventHandler NewStatus;

        private Thread thread;

        /// <summary>
        /// Raises NewStatus only when at least one handler is attached.
        /// </summary>
        private void setNewStatus(string s, string comment, Color color)
        {
            if (NewStatus != null)
            {
                NewStatus(this, new TcpServerStatusEventArgs(s, comment, color));
            }
        }

        public TcpServer()
        {
        }

        public void Start()
        {
            run = true;
            this.thread = new Thread(new ThreadStart(listen));
            this.thread.Name = "FAMSA TCP Server Thread";
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Close()
        {
            run = false;
        }

        private void listen()
        {
            TcpListener server = null;
            string statusComment = "";

            try
            {
                Int32 port = 2202;
                System.Net.IPAddress localAddr = IPAddress.Parse("127.0.0.1");

                server = new TcpListener(localAddr, port);

                // Start listening for client requests.
                server.Start();

                // Buffer for reading data
                Byte[] bytes = new Byte[256];
                MemoryStream ms = null;

                // Enter the listening loop.
                while (run)
                {
                    // Reported at the top of every loop pass, before the blocking accept. After
                    // the first connection, the comment becomes the new-data note.
                    setNewStatus("FAMSA ENABLED", statusComment, CalteZaColor.Green);

                    // Perform a blocking call to accept requests.
                    TcpClient client = server.AcceptTcpClient();
                    statusComment = "(New EQ data available)";

                    ms = new MemoryStream();

                    // Get a stream object for reading and writing
                    NetworkStream stream = client.GetStream();

                    // Read returns 0 only when the client closes its side, so a sender must close
                    // the connection to mark the end of its data. Until then, chunks of up to 256
                    // bytes are appended to ms.
                    int i;

                    // Loop to receive all the data sent by the client.
                    while ((i = stream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        ms.Write(bytes, 0, i);
                    }

                    ms.Flush();
                    // Rewinds so handlers read from the first byte.
                    ms.Seek(0, SeekOrigin.Begin);

                    // Handlers run synchronously here, so the next client is not accepted until
                    // they return. A fresh stream is created for each connection.
                    if (NewData != null)
                    {
                        NewData(this, new TcpServerEventArgs(ms));
                    }

                    // Shutdown and end connection
                    client.Close();
                }
            }
            catch
            {
                // Any exception ends the loop and the thread after the error is reported; nothing
                // in this class resumes listening afterwards.
                statusComment = "";
                setNewStatus(String.Format("FAMSA Connection Error"), statusComment, CalteZaColor.Red);
            }
            finally
            {
                // Stop listening for new clients.
                server.Stop();
            }
        }
    }
}
