/*
 * Carries data packages to a gateway over UDP. transmit wraps each package in an Fdcp frame and
 * sends it as one datagram to the remote endpoint. A background thread feeds each datagram from
 * the gateway's address into the same Fdcp parser. When the parser reports an answer that matches
 * the package in flight, the node stops the response timer, passes the answer to acknowledge and
 * pulses lockObject. The socket opens while Enabled and GlobalEnabled are both true and closes
 * otherwise; udpLock guards udpClient across open, close, send and the receive thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Calderix.Communication
{
    /// <summary>
    /// Node that sends each package as one Fdcp frame in a UDP datagram to the gateway and takes
    /// the answer from the datagrams the gateway sends back. The socket is open while the node is
    /// enabled and communication is open.
    /// </summary>
    public class UdpComNode : ComNode
    {
        private UdpComNodeInfo info;
        private UdpClient udpClient;
        private IPEndPoint remoteEndPoint;
        private object udpLock = new object();
        private Fdcp fdcp = new Fdcp();

        public UdpComNode(Plugin sender, UdpComNodeInfo udpComNodeInfo)
            : base(sender, udpComNodeInfo)
        {
            info = udpComNodeInfo;
            // The info is marked as taken before the first update, which opens or closes the
            // socket at once to match the current flags. StatusChanged keeps it in step
            // afterwards.
            info.Ready();
            info.StatusChanged += info_StatusChanged;
            fdcp.OnAcknowledge += fdcp_OnAcknowledge;
            update();
            startThread();
        }

        private void info_StatusChanged(object sender, EventArgs e)
        {
            update();
        }

        /// <summary>
        /// Opens the socket when the node should run and closes it when not.
        /// </summary>
        private void update()
        {
            if (info.Enabled && info.GlobalEnabled)
            {
                open();
            }
            else
            {
                close();
            }
        }

        private void open()
        {
            lock (udpLock)
            {
                // If the node is already open, it keeps its existing socket and receive thread.
                if (udpClient != null)
                {
                    return;
                }
                try
                {
                    remoteEndPoint = new IPEndPoint(IPAddress.Parse(info.RemoteHost), info.RemotePort);
                    udpClient = new UdpClient(info.LocalPort);
                    Thread receiveThread = new Thread(receiveLoop);
                    receiveThread.Name = String.Format("UDP receive {0}", info.Name);
                    receiveThread.IsBackground = true;
                    // Each socket gets its own thread, which is handed that socket as state so it
                    // can later tell whether its socket is still the current one.
                    receiveThread.Start(udpClient);
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine(String.Format("{0} {1} open failed: {2}", info.Plugin, info.Name, ex.Message));
                    // A parse or bind failure is logged and leaves the node closed, so
                    // availability becomes false.
                    udpClient = null;
                }
            }
            // SetAvailable raises StatusChanged only on a change, which re-enters update. open
            // then returns early because udpClient is already set, so this does not loop.
            info.SetAvailable(udpClient != null);
        }

        private void close()
        {
            lock (udpLock)
            {
                if (udpClient != null)
                {
                    udpClient.Close();
                    udpClient = null;
                }
            }
            info.SetAvailable(false);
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
                    // An ICMP error from an earlier send; the socket is still usable unless it
                    // was closed.
                    lock (udpLock)
                    {
                        // Comparing with the current udpClient shows whether close or a reopen has
                        // replaced this thread's socket.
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
                // Only the source address is compared, not the port, so datagrams from any port on
                // the gateway host are accepted.
                if (!from.Address.Equals(remoteEndPoint.Address))
                {
                    continue;
                }
                // One datagram holds one frame.
                fdcp.Reset();
                fdcp.Feed(datagram);
            }
        }

        private void fdcp_OnAcknowledge(object sender, FdcpAcknowledgeEventArgs e)
        {
            // currentPackage is read once into a local, so the checks and acknowledge use the same
            // package even if the field changes meanwhile.
            DataPackage dp = currentPackage;
            // Only the answer of the package in flight counts: same device and same command, so
            // a late answer to an earlier package of the device is not taken for it.
            if (dp == null || dp.DeviceAddr != e.RemoteAddr || dp.Command != e.Command)
            {
                return;
            }
            // The timer is stopped before ElapsedMilliseconds is read, so the logged response time
            // ends at the matching answer.
            time.Stop();
            idle = false;
            int responseTime = (int)time.ElapsedMilliseconds;
            SystemLog.Instance.WriteLine(String.Format("{6} {0} {1} received {2} bytes from id {3} RXDATA {4} ({5}ms)", Info.Plugin, Info.Name, e.ReceivedBytes.Length, e.RemoteAddr, SystemLog.GetHexString(e.ReceivedBytes), responseTime, dp.SendId));
            acknowledge(dp, e.ReceivedBytes, responseTime);
            // Monitor.Pulse must be called while holding lockObject; it wakes one thread waiting
            // on that object.
            lock (lockObject)
            {
                Monitor.Pulse(lockObject);
            }
        }

        protected override bool transmit(DataPackage package)
        {
            SystemLog.Instance.WriteLine(String.Format("{7} {0} {1} sending command {2} to id {3} MSB {4} LSB {5} TXDATA {6}", Info.Plugin, Info.Name, package.Command, package.DeviceAddr, package.Addr_msb, package.Addr_lsb, SystemLog.GetHexString(package.Data), package.SendId));
            // The frame is built before udpLock is taken, so a closed node still builds the frame
            // and logs the send before returning false.
            byte[] frame = fdcp.Send(package.DeviceAddr, package.Data.Length, package.Command, package.Addr_msb, package.Addr_lsb, package.Data);
            lock (udpLock)
            {
                // A closed node reports the send as failed by returning false, without throwing.
                if (udpClient == null)
                {
                    return false;
                }
                try
                {
                    udpClient.Send(frame, frame.Length, remoteEndPoint);
                    return true;
                }
                catch (Exception ex)
                {
                    SystemLog.Instance.WriteLine(String.Format("{0} {1} send failed: {2}", info.Plugin, info.Name, ex.Message));
                    return false;
                }
            }
        }

        protected override void stopped()
        {
            // Unsubscribing first keeps a later status change from reopening the socket after the
            // node has stopped.
            info.StatusChanged -= info_StatusChanged;
            close();
        }

        public override void Close()
        {
            // Close and Open only set GlobalEnabled. The StatusChanged it raises runs update,
            // which closes or opens the socket.
            info.GlobalEnabled = false;
        }

        public override void Open()
        {
            info.GlobalEnabled = true;
        }
    }
}
