/*
 * Connects a ComNode to an FTDI adapter. Outgoing packages are framed by Fdcp and written through
 * Ftdi. Bytes received on the rx thread are fed into Fdcp, whose acknowledge completes the current
 * package and pulses lockObject. StatusChanged opens or closes the port, and a timer tries to
 * reopen it every 5 s while info is Active but the port is closed. Frame errors are reported as
 * collisions for the current package's device address.
 */
using System;
using System.Threading;

namespace Calderix.Communication {
    internal class UsbComNode : ComNode {
        private UsbComNodeInfo info;
        private Timer reconnectTimer;

        // FTDI
        private Ftdi ftdi = null;
        private Fdcp fdcp = new Fdcp();

        /// <summary>
        /// The reconnect timer first fires 5000 ms after construction and then every 5000 ms, on a
        /// thread-pool thread.
        /// </summary>
        public UsbComNode(IComProvider provider, UsbComNodeInfo info)
            : base(provider, info) {
            this.info = info;
            this.info.Ready();

            info.StatusChanged += new EventHandler(info_StatusChanged);

            // The port is opened here only when info.Enabled is true; the rx thread starts either
            // way.
            ftdi = new Ftdi(info.Serial, info.Enabled);
            ftdi.Received += new FtdiRxEventHandler(ftdi_Received);
            fdcp.OnAcknowledge += new FdcpAcknowledgeEventHandler(fdcp_OnAcknowledge);
            ftdi.FrameError += new EventHandler(ftdi_FrameError);


            startThread();

            // start reconnect timer
            reconnectTimer = new Timer(new TimerCallback(reconnect), null, 5000, 5000);
        }

        void ftdi_FrameError(object sender, EventArgs e) {
            int addr = 0;
            // With no current package the exception is swallowed, addr stays 0, and no collision
            // is reported.
            try {
                addr = currentPackage.DeviceAddr;
            } catch {
            }

            if (addr > 0) {
                emitCollision(addr);
            }
        }

        void info_StatusChanged(object sender, EventArgs e) {
            if (info.Active) {
                open();
            } else {
                close();
            }
        }


        private void close() {
            SystemLog.Instance.WriteLine(string.Format("FTDI {0} close", info.Serial));
            ftdi.Close();
        }

        private void open() {
            SystemLog.Instance.WriteLine(string.Format("FTDI {0} try to connect", info.Serial));
            ftdi.Open(info.Serial);
        }

        /// <summary>
        /// Runs on a timer thread alongside the rx thread; the Ftdi mutex keeps their driver calls
        /// apart.
        /// </summary>
        private void reconnect(object state) {
            if (!ftdi.IsOpen && info.Active) {
                SystemLog.Instance.WriteLine(string.Format("FTDI {0} reconnect timer", info.Serial));
                open();
            }
        }

        /// <summary>
        /// Runs on the Ftdi rx thread.
        /// </summary>
        void ftdi_Received(object sender, FtdiRxEventArgs e) {
            // rx-stream processig
            fdcp.Feed(e.Buffer);
        }

        void fdcp_OnAcknowledge(object sender, FdcpAcknowledgeEventArgs e) {
            // Read once into a local, so both checks and the acknowledge use the same package even
            // if currentPackage changes meanwhile.
            DataPackage packet = currentPackage;
            if (packet == null) return;

            // Acknowledges from any other address are ignored and leave the parser state as it is.
            if (packet.DeviceAddr != e.RemoteAddr) return;

            // reset parser
            fdcp.Reset();

            time.Stop();
            idle = false;

            int duration = (int)time.ElapsedMilliseconds;

            SystemLog.Instance.WriteLine(String.Format("{6} {0} {1} received {2} bytes from id {3} RXDATA {4} ({5}ms)", Info.Plugin, Info.Name, e.ReceivedBytes.Length, e.RemoteAddr, SystemLog.GetHexString(e.ReceivedBytes), duration, packet.SendId));
            acknowledge(packet, e.ReceivedBytes, duration);

            lock (lockObject) {
                Monitor.Pulse(lockObject);
            }
        }

        /// <summary>
        /// Returns true once the port is open, whatever Write returns. A failed write closes the
        /// port, so the next transmit returns false.
        /// </summary>
        protected override bool transmit(DataPackage package) {
            // transmit package
            if (ftdi.IsOpen) {
                SystemLog.Instance.WriteLine(String.Format("{7} {0} {1} sending command {2} to id {3} MSB {4} LSB {5} TXDATA {6}", Info.Plugin, Info.Name, package.Command, package.DeviceAddr, package.Addr_msb, package.Addr_lsb, SystemLog.GetHexString(package.Data), package.SendId));
                ftdi.Write(fdcp.Send(package.DeviceAddr, package.Data.Length, package.Command, package.Addr_msb, package.Addr_lsb, package.Data));
                return true;
            } else {
                SystemLog.Instance.WriteLine(String.Format("{0} {1} FTDI not ready", Info.Plugin, Info.Name));
            }
            return false;
        }

        /// <summary>
        /// Only clears GlobalEnabled; the port is not touched directly here.
        /// </summary>
        public override void Close() {
            ((UsbComNodeInfo)this.comNodeInfo).GlobalEnabled = false;
        }

        public override void Open() {
            ((UsbComNodeInfo)this.comNodeInfo).GlobalEnabled = true;
        }
    }
}
