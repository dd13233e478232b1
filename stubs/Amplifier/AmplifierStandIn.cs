// Amplifier stand-in: a plain console program that plays amplifiers on the network so that
// CalveZa's own communication code can run where no device is at hand. It is no model of a real
// device, only enough of one for the program's jobs. It listens on 127.0.0.1 (UDP, --port) and
// speaks the program's own frame codec (Calderix.Communication.Fdcp, one frame per datagram, the
// command ids of Calderix.Communication.Commands.CommandId). Each device it holds
// (--device ADDR:CLASS, CLASS in hex as in the program's device XMLs) answers as StandInDevice
// describes; frames to any other address get no answer. It also answers the program's node
// discovery (UdpNodeDiscovery: "CALDERIX?" to 127.0.0.1:5099) with its port.
//
//   mono Amplifier.exe --port 5100 --device 1:300 --device 2:300 --device 3:500
//
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Calderix.Communication;
using Calderix.Communication.Commands;

namespace CalveZa.Stubs
{
    public class AmplifierStandIn : IDisposable
    {
        public static readonly string Usage =
            "Amplifier stand-in for CalveZa: answers the program's frames on 127.0.0.1 (UDP).\n" +
            "usage: mono Amplifier.exe --port PORT --device ADDR:CLASS [--device ADDR:CLASS ...] [--no-discovery]\n" +
            "  ADDR   Calderix-Net address 1..254\n" +
            "  CLASS  device class in hex with a device XML in the program, e.g. 300 (D-2.750), 500 (XT-33), a00 (EldaDor)\n" +
            "  --no-discovery  do not answer node discovery on 127.0.0.1:" + UdpNodeDiscovery.DiscoveryPort;

        private UdpClient udp;
        private UdpClient discovery;
        private Dictionary<int, StandInDevice> devices = new Dictionary<int, StandInDevice>();
        private volatile bool closed;

        /// <summary>
        /// Starts answering for the devices on 127.0.0.1:port (0 = any free port) and, with
        /// answerDiscovery, node discovery on 127.0.0.1:UdpNodeDiscovery.DiscoveryPort.
        /// </summary>
        public AmplifierStandIn(int port, IEnumerable<StandInDevice> devices, bool answerDiscovery)
        {
            foreach (StandInDevice device in devices)
            {
                if (this.devices.ContainsKey(device.Addr))
                {
                    throw new ArgumentException(String.Format("address {0} is given twice", device.Addr));
                }
                this.devices[device.Addr] = device;
            }
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            start(receiveLoop, "stand-in frames");
            if (answerDiscovery)
            {
                try
                {
                    discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, UdpNodeDiscovery.DiscoveryPort));
                    start(discoveryLoop, "stand-in discovery");
                }
                catch (SocketException ex)
                {
                    Console.Error.WriteLine("discovery port {0} not available ({1}); the program finds the stand-in only through its node configuration", UdpNodeDiscovery.DiscoveryPort, ex.Message);
                }
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
        }

        public void Dispose()
        {
            closed = true;
            udp.Close();
            if (discovery != null)
            {
                discovery.Close();
            }
        }

        public static int Main(string[] args)
        {
            int port = -1;
            bool answerDiscovery = true;
            List<StandInDevice> devices = new List<StandInDevice>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == "--port" && i + 1 < args.Length)
                    {
                        port = int.Parse(args[++i]);
                    }
                    else if (args[i] == "--device" && i + 1 < args.Length)
                    {
                        string[] parts = args[++i].Split(':');
                        devices.Add(new StandInDevice(int.Parse(parts[0]), int.Parse(parts[1], NumberStyles.HexNumber)));
                    }
                    else if (args[i] == "--no-discovery")
                    {
                        answerDiscovery = false;
                    }
                    else
                    {
                        throw new ArgumentException("unknown option " + args[i]);
                    }
                }
                if (port < 1 || port > 65535 || devices.Count == 0)
                {
                    throw new ArgumentException("a port and at least one device are needed");
                }
                using (AmplifierStandIn standIn = new AmplifierStandIn(port, devices, answerDiscovery))
                {
                    Console.WriteLine("Amplifier stand-in on 127.0.0.1:{0} (UDP)", standIn.Port);
                    foreach (StandInDevice device in devices)
                    {
                        Console.WriteLine("  address {0}: {1} (class 0x{2:X4}, firmware {3})", device.Addr, device.Name, device.DeviceClassWithHw, String.Join(".", device.FirmwareVersion));
                    }
                    Console.WriteLine("Stop with Ctrl+C.");
                    Thread.Sleep(Timeout.Infinite);
                }
                return 0;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException || ex is SocketException)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                return 1;
            }
        }

        private static void start(ThreadStart loop, string name)
        {
            Thread thread = new Thread(loop);
            thread.Name = name;
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// One frame per datagram; the answer goes back to the sender, under the address and with
        /// the command, msb and lsb of the request.
        /// </summary>
        private void receiveLoop()
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] datagram;
                try
                {
                    datagram = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    // an ICMP error of an earlier answer; the socket goes on unless closed
                    if (closed)
                    {
                        return;
                    }
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                FdcpAcknowledgeEventArgs frame = Fdcp.ParseFrame(datagram);
                StandInDevice device;
                if (frame == null || !devices.TryGetValue(frame.RemoteAddr, out device))
                {
                    continue;
                }
                byte[] data = device.Answer(frame.Command, frame.AddrMsb, frame.AddrLsb, frame.ReceivedBytes);
                byte[] reply = Fdcp.BuildFrame(frame.RemoteAddr, frame.Command, frame.AddrMsb, frame.AddrLsb, data);
                try
                {
                    udp.Send(reply, reply.Length, from);
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (frame.Command == CommandId.DeviceSetNewAddress && frame.ReceivedBytes.Length == 1)
                {
                    // The answer came from the old address; the device now listens on the new one
                    // unless another device holds it.
                    int newAddr = frame.ReceivedBytes[0];
                    if (newAddr >= CalderixCom.FirstDeviceAddr && newAddr <= CalderixCom.LastDeviceAddr && !devices.ContainsKey(newAddr))
                    {
                        devices.Remove(device.Addr);
                        device.Addr = newAddr;
                        devices[newAddr] = device;
                    }
                }
            }
        }

        /// <summary>
        /// Answers "CALDERIX?" with "CALDERIX &lt;port&gt; &lt;description&gt;" (UdpNodeDiscovery).
        /// </summary>
        private void discoveryLoop()
        {
            byte[] reply = Encoding.ASCII.GetBytes(String.Format("{0}{1} Amplifier stand-in", UdpNodeDiscovery.ReplyPrefix, Port));
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    byte[] request = discovery.Receive(ref from);
                    if (Encoding.ASCII.GetString(request).Trim() == UdpNodeDiscovery.RequestText)
                    {
                        discovery.Send(reply, reply.Length, from);
                    }
                }
                catch (SocketException)
                {
                    if (closed)
                    {
                        return;
                    }
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }
    }
}
