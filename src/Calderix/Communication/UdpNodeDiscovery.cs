using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// Finds gateways with a plain UDP exchange. Request sends the ASCII text "CALDERIX?" to
    /// RequestAddress, port DiscoveryPort. A gateway answers to the sender with the ASCII text
    /// "CALDERIX &lt;port&gt; &lt;description&gt;", where port is the UDP port of its node and the
    /// description is the rest of the line (may be empty). Each answer is reported through
    /// ServiceReply with the answer's source address.
    /// </summary>
    public class UdpNodeDiscovery
    {
        public const int DiscoveryPort = 5099;
        public const string RequestText = "CALDERIX?";
        public const string ReplyPrefix = "CALDERIX ";

        /// <summary>
        /// Where requests go; CalderixCom sets it from the node configuration (discover_address).
        /// </summary>
        public static IPAddress RequestAddress = IPAddress.Loopback;

        private UdpClient udpClient;
        private object clientLock = new object();

        public event EventHandler<UdpNodeDiscoveryEventArgs> ServiceReply;

        public UdpNodeDiscovery()
        {
        }

        public void Open()
        {
            lock (clientLock)
            {
                if (udpClient != null)
                {
                    return;
                }
                try
                {
                    udpClient = new UdpClient(0);
                    // A user may point discover_address at the broadcast address of the network.
                    udpClient.EnableBroadcast = true;
                    Thread receiveThread = new Thread(receiveLoop);
                    receiveThread.Name = "UdpNodeDiscovery receive";
                    receiveThread.IsBackground = true;
                    receiveThread.Start(udpClient);
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine("UdpNodeDiscovery.Open: " + ex.Message);
                    udpClient = null;
                }
            }
        }

        public void Close()
        {
            lock (clientLock)
            {
                if (udpClient != null)
                {
                    udpClient.Close();
                    udpClient = null;
                }
            }
        }

        /// <summary>
        /// Sends one discovery request.
        /// </summary>
        public void Request()
        {
            lock (clientLock)
            {
                if (udpClient == null)
                {
                    return;
                }
                byte[] request = Encoding.ASCII.GetBytes(RequestText);
                try
                {
                    udpClient.Send(request, request.Length, new IPEndPoint(RequestAddress, DiscoveryPort));
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine("UdpNodeDiscovery.Request: " + ex.Message);
                }
            }
        }

        private void receiveLoop(object state)
        {
            UdpClient client = (UdpClient)state;
            while (true)
            {
                byte[] datagram;
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    datagram = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    lock (clientLock)
                    {
                        if (udpClient != client)
                        {
                            return;
                        }
                    }
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                string text = Encoding.ASCII.GetString(datagram).Trim();
                if (!text.StartsWith(ReplyPrefix))
                {
                    continue;
                }
                string[] parts = text.Substring(ReplyPrefix.Length).Split(new char[] { ' ' }, 2);
                int port;
                if (!int.TryParse(parts[0], out port) || port < 1 || port > 65535)
                {
                    continue;
                }
                string description = parts.Length > 1 ? parts[1].Trim() : "";
                EventHandler<UdpNodeDiscoveryEventArgs> handler = ServiceReply;
                if (handler != null)
                {
                    handler(this, new UdpNodeDiscoveryEventArgs(from.Address.ToString(), port, description));
                }
            }
        }
    }
}
