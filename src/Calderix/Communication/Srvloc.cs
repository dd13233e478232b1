/*
 * Discovers gateways over SLP. Open binds a UDP socket and starts a background receive thread.
 * Request sends a Service Request datagram through that socket, and each URL in a valid reply is
 * raised through ServiceReply together with the address that answered. Open, Close and Request
 * share the client under clientLock, so a request never goes out on a socket that Close is tearing
 * down. The receive thread is tied to the client it was started with and ends once that socket is
 * closed or replaced.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// Finds gateways through the Service Location Protocol (SLP version 2, RFC 2608). Request
    /// sends a Service Request for "service:x-calderix" to RequestAddress, port 427; every URL of
    /// a Service Reply is reported through ServiceReply (see SrvlocEventArgs for the URL).
    /// </summary>
    public class Srvloc
    {
        public const int SlpPort = 427;
        public const string ServiceType = "service:x-calderix";

        private const byte SlpVersion = 2;
        private const byte FunctionSrvRqst = 1;
        private const byte FunctionSrvRply = 2;
        private const string LanguageTag = "en";
        private const string Scope = "DEFAULT";

        /// <summary>
        /// Where requests go; CalderixCom sets it from the node configuration (discover_address).
        /// </summary>
        public static IPAddress RequestAddress = IPAddress.Loopback;

        /// <summary>
        /// Null while closed and replaced on each Open after a Close; the receive thread compares
        /// it with its own client to notice that it has been left behind.
        /// </summary>
        private SrvlocClient client;
        private object clientLock = new object();
        /// <summary>
        /// Transaction ID of the last request; it is a ushort, so after 65535 it wraps to 0.
        /// </summary>
        private ushort xid;

        public event EventHandler<SrvlocEventArgs> ServiceReply;

        public Srvloc()
        {
        }

        /// <summary>
        /// Opens the socket the requests go out on and the replies come back to.
        /// </summary>
        public void Open()
        {
            lock (clientLock)
            {
                if (client != null)
                {
                    return;
                }
                try
                {
                    UdpClient udpClient = new UdpClient(0);
                    // RequestAddress is read only here, so changing it later takes effect only
                    // after Close and Open.
                    client = new SrvlocClient(udpClient, new IPEndPoint(RequestAddress, SlpPort));
                    Thread receiveThread = new Thread(receiveLoop);
                    receiveThread.Name = "Srvloc receive";
                    receiveThread.IsBackground = true;
                    // The thread gets this client as its argument instead of reading the field, so
                    // it keeps its own socket even after the field changes.
                    receiveThread.Start(client);
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine("Srvloc.Open: " + ex.Message);
                    client = null;
                }
            }
        }

        public void Close()
        {
            lock (clientLock)
            {
                if (client != null)
                {
                    // Closing the socket makes the pending Receive in the receive thread throw,
                    // which ends that thread.
                    client.UdpClient.Close();
                    client = null;
                }
            }
        }

        /// <summary>
        /// Sends one Service Request.
        /// </summary>
        public void Request()
        {
            lock (clientLock)
            {
                if (client == null)
                {
                    return;
                }
                xid++;
                byte[] request = buildRequest(xid, client.IpEndPoint.Address);
                try
                {
                    client.UdpClient.Send(request, request.Length, client.IpEndPoint);
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine("Srvloc.Request: " + ex.Message);
                }
            }
        }

        private void receiveLoop(object state)
        {
            SrvlocClient receiver = (SrvlocClient)state;
            while (true)
            {
                byte[] datagram;
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    datagram = receiver.UdpClient.Receive(ref from);
                }
                catch (SocketException)
                {
                    // A socket error on the thread's own, still current client is skipped and
                    // receiving goes on; once Close or a new Open has replaced the client, the
                    // thread exits.
                    lock (clientLock)
                    {
                        if (client != receiver)
                        {
                            return;
                        }
                    }
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    // Receive on an already disposed client ends the thread at once.
                    return;
                }
                List<string> urls;
                try
                {
                    // A datagram whose lengths point past the end of the array throws inside
                    // parseReply; only that datagram is dropped.
                    urls = parseReply(datagram);
                }
                catch
                {
                    continue;
                }
                foreach (string url in urls)
                {
                    // Handlers run on the receive thread; their exceptions are logged so that one
                    // failing subscriber does not stop the loop.
                    EventHandler<SrvlocEventArgs> handler = ServiceReply;
                    if (handler != null)
                    {
                        try
                        {
                            // The sender address comes from each datagram, so every responding
                            // gateway is reported with its own address.
                            handler(this, new SrvlocEventArgs(from.Address.ToString(), url));
                        }
                        catch (Exception ex)
                        {
                            SystemLog.Instance.WriteLine("Srvloc reply: " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SLP header (version, function, length, flags, next extension offset, XID, language
        /// tag) and the Service Request body (previous responders, service type, scopes,
        /// predicate, SPI).
        /// </summary>
        private static byte[] buildRequest(ushort xid, IPAddress target)
        {
            List<byte> body = new List<byte>();
            // Each string gets a two byte big-endian length prefix; an empty one is just 00 00, as
            // for previous responders, predicate and SPI here.
            addString(body, "");
            addString(body, ServiceType);
            addString(body, Scope);
            addString(body, "");
            addString(body, "");

            byte[] tag = Encoding.ASCII.GetBytes(LanguageTag);
            // 14 is the fixed header before the tag bytes. Example: tag "en" is 2 bytes and the
            // body is 2 + 20 + 9 + 2 + 2 = 35, so length = 14 + 2 + 35 = 51, written in three
            // bytes as 00 00 33.
            int length = 14 + tag.Length + body.Count;
            List<byte> packet = new List<byte>();
            packet.Add(SlpVersion);
            packet.Add(FunctionSrvRqst);
            packet.Add((byte)(length >> 16));
            packet.Add((byte)(length >> 8));
            packet.Add((byte)length);
            // The R flag marks a request sent to a multicast group.
            bool multicast = target.AddressFamily == AddressFamily.InterNetwork && (target.GetAddressBytes()[0] & 0xF0) == 0xE0;
            packet.Add((byte)(multicast ? 0x20 : 0x00));
            packet.Add(0);
            packet.Add(0);
            packet.Add(0);
            packet.Add(0);
            packet.Add((byte)(xid >> 8));
            packet.Add((byte)xid);
            packet.Add((byte)(tag.Length >> 8));
            packet.Add((byte)tag.Length);
            packet.AddRange(tag);
            packet.AddRange(body);
            return packet.ToArray();
        }

        private static void addString(List<byte> packet, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            packet.Add((byte)(bytes.Length >> 8));
            packet.Add((byte)bytes.Length);
            packet.AddRange(bytes);
        }

        /// <summary>
        /// Returns the URLs of a Service Reply without error; anything else gives no URL.
        /// </summary>
        private static List<string> parseReply(byte[] packet)
        {
            List<string> urls = new List<string>();
            if (packet.Length < 14 || packet[0] != SlpVersion || packet[1] != FunctionSrvRply)
            {
                return urls;
            }
            // Offset 12 holds the language tag length, after version, function, length, flags,
            // extension offset and XID; the tag itself is skipped.
            int pos = 12;
            int tagLength = readShort(packet, pos);
            pos += 2 + tagLength;
            int errorCode = readShort(packet, pos);
            pos += 2;
            if (errorCode != 0)
            {
                return urls;
            }
            int count = readShort(packet, pos);
            pos += 2;
            for (int i = 0; i < count; i++)
            {
                // reserved (1), lifetime (2), URL length (2), URL, number of authentications (1)
                pos += 3;
                int urlLength = readShort(packet, pos);
                pos += 2;
                urls.Add(Encoding.UTF8.GetString(packet, pos, urlLength));
                pos += urlLength;
                int auths = packet[pos];
                pos += 1;
                for (int a = 0; a < auths; a++)
                {
                    // block structure descriptor (2), block length (2) counts the whole block
                    int blockLength = readShort(packet, pos + 2);
                    // The block length includes its own descriptor and length fields, so adding it
                    // moves pos to the next block or URL entry.
                    pos += blockLength;
                }
            }
            return urls;
        }

        private static int readShort(byte[] packet, int pos)
        {
            // Big-endian: the bytes 0x01 0xAB give 0x01AB = 427.
            return (packet[pos] << 8) | packet[pos + 1];
        }
    }
}
