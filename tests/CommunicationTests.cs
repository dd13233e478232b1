/*
 * Tests run CalderixCom against a UDP socket owned by the test, which parses every Fdcp frame it
 * receives. The socket records each frame and answers with whatever data the current Answer
 * function returns. Each test opens one or more CalderixCom instances through openCom, each with a
 * temp configuration naming the gateway's port, and sets Answer to decide which addresses and
 * commands respond. Dispose closes every opened communication before the gateway, then deletes
 * every temp file, including ones that were never written.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    /// <summary>
    /// CalderixCom with one UDP node on 127.0.0.1 whose gateway is a socket of the test: it
    /// answers the Fdcp frames of the devices it is told to answer for.
    /// </summary>
    public class CommunicationTests : IDisposable
    {
        private class Gateway : IDisposable
        {
            /// <summary>
            /// Binding to port 0 on loopback lets the system choose a free port, which Port reads
            /// back from the socket.
            /// </summary>
            private UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            /// <summary>
            /// Every parsed frame is queued, answered or not, so tests can count sends and retries.
            /// </summary>
            public ConcurrentQueue<FdcpAcknowledgeEventArgs> Frames = new ConcurrentQueue<FdcpAcknowledgeEventArgs>();
            /// <summary>Answer data for a frame, null for no answer.</summary>
            public volatile Func<FdcpAcknowledgeEventArgs, byte[]> Answer = f => null;

            public Gateway()
            {
                // The receive loop ends only when Dispose closes the socket, which makes Receive
                // throw one of the two caught exceptions.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                            // A datagram that ParseFrame cannot read gives null and is skipped
                            // without being recorded or answered.
                            FdcpAcknowledgeEventArgs frame = Fdcp.ParseFrame(udp.Receive(ref from));
                            if (frame == null)
                                continue;
                            Frames.Enqueue(frame);
                            // Answer is volatile because tests replace it while this thread is
                            // running. The monitoring test swaps it to silence a device.
                            byte[] data = Answer(frame);
                            if (data != null)
                            {
                                // The reply repeats the frame's address, command and address
                                // bytes, and is sent back to whichever endpoint the frame came
                                // from.
                                byte[] reply = Fdcp.BuildFrame(frame.RemoteAddr, frame.Command, frame.AddrMsb, frame.AddrLsb, data);
                                udp.Send(reply, reply.Length, from);
                            }
                        }
                    }
                    catch (ObjectDisposedException) { }
                    catch (SocketException) { }
                });
                // A background thread does not keep the test process alive if the socket is never
                // closed.
                thread.IsBackground = true;
                thread.Start();
            }

            public int Port
            {
                get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
            }

            public void Dispose()
            {
                udp.Close();
            }
        }

        /// <summary>
        /// Builds a device-info payload: the class as high byte then low byte, followed by 1, 2, 3.
        /// For example, 0x0A12 gives 0x0A, 0x12, 1, 2, 3, and the version bytes read back as
        /// "1.2.3".
        /// </summary>
        private static byte[] deviceInfo(int deviceClassWithHw)
        {
            return new byte[] { (byte)(deviceClassWithHw >> 8), (byte)deviceClassWithHw, 1, 2, 3 };
        }

        private Gateway gateway = new Gateway();
        private List<string> files = new List<string>();
        private List<CalderixCom> coms = new List<CalderixCom>();

        /// <summary>
        /// A null content only reserves a unique path. The path is still listed for deletion, and
        /// File.Delete does not throw for a file that was never created.
        /// </summary>
        private string configFile(string content)
        {
            string file = Path.Combine(Path.GetTempPath(), "calteza_" + Guid.NewGuid().ToString("N") + ".xml");
            files.Add(file);
            if (content != null)
                File.WriteAllText(file, content);
            return file;
        }

        private CalderixCom openCom()
        {
            CalderixCom com = new CalderixCom("CalveZaTests", true);
            // The node's description "Rack 1" and timeout_offset 40 are what the
            // saved-configuration test expects to read back.
            com.ConfigFileName = configFile(
                "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" +
                "<node plugin=\"UDP\" active=\"true\" description=\"Rack 1\" timeout_offset=\"40\">" +
                "<remote_host>127.0.0.1</remote_host><remote_port>" + gateway.Port + "</remote_port>" +
                "</node></calteza_config>");
            // A 100 ms monitor interval lets the monitoring test see devices come online and drop
            // offline quickly.
            com.MonitorInterval = 100;
            coms.Add(com);
            com.Open();
            return com;
        }

        public void Dispose()
        {
            // Communications are closed before the gateway, so none of them is still sending to a
            // socket that is already gone.
            foreach (CalderixCom com in coms)
                com.Close();
            gateway.Dispose();
            foreach (string file in files)
                File.Delete(file);
        }

        [Fact]
        public void CommandComesBackDecodedFromTheNode()
        {
            CalderixCom com = openCom();
            // Only address 5 asking for an output channel name gets an answer. The answer is built
            // from a SetOutputChannelName for the channel in the frame's AddrMsb, so channel 3
            // comes back as 3.
            gateway.Answer = f => f.RemoteAddr == 5 && f.Command == CommandId.GetOutputChannelName
                ? new SetOutputChannelName(5, f.AddrMsb, "Bass left").Data : null;
            DataReceivedEventArgs received = null;
            object sender = null;
            com.DataReceived += (s, e) => { sender = s; received = e; };

            Assert.True(com.StatusOk());
            int sendId = com.Send(new GetOutputChannelName(5, 3));
            waitFor(() => received != null);

            Assert.NotNull(received);
            Assert.Equal(sendId, received.Data.SendId);
            Assert.Equal(5, received.Data.DeviceAddr);
            Assert.True(received.DecodedData.DataValid);
            OutputChannelName name = Assert.IsType<OutputChannelName>(received.DecodedData.DataType);
            Assert.Equal("Bass left", name.Name);
            Assert.Equal(3, name.Channel);
            // The event's sender is the ComNodeInfo of the node that answered, identified by its
            // configured description.
            Assert.Equal("Rack 1", Assert.IsAssignableFrom<ComNodeInfo>(sender).Description);
        }

        [Fact]
        public void UnansweredCommandIsRetriedThenCanceled()
        {
            CalderixCom com = openCom();
            DataCanceledEventArgs canceled = null;
            com.DataCanceled += (s, e) => canceled = e;
            SetStepDelay command = new SetStepDelay(7, 1, 2, 10, 2);
            // A 20 ms timeout keeps the retries short. The gateway's default Answer never replies,
            // so every attempt times out.
            command.timeout = 20;

            int sendId = com.Send(command);
            waitFor(() => canceled != null);

            Assert.NotNull(canceled);
            Assert.Equal(sendId, canceled.SendId);
            Assert.Equal(7, canceled.DeviceAddr);
            // Three frames for address 7 with this command are expected before the command is
            // canceled under its send id.
            Assert.Equal(3, gateway.Frames.Count(f => f.RemoteAddr == 7 && f.Command == command.Command));
        }

        [Fact]
        public void ScanReportsOnlyTheAnsweringAddresses()
        {
            CalderixCom com = openCom();
            // Only addresses 2 and 4 answer DeviceInfo, each with class 0x0A10 plus its address:
            // 0x0A12 and 0x0A14.
            gateway.Answer = f => (f.RemoteAddr == 2 || f.RemoteAddr == 4) && f.Command == CommandId.DeviceInfo
                ? deviceInfo(0x0A10 + f.RemoteAddr) : null;
            ConcurrentBag<ComDeviceStatus> found = new ConcurrentBag<ComDeviceStatus>();
            com.NewDevice += (s, e) => found.Add(e.DeviceStatus);

            com.Query(1, 5);
            // Query counts as pending right after the call, before any answer comes back.
            Assert.True(com.GetQueryCount() > 0);
            waitFor(() => com.GetQueryCount() == 0 && found.Count == 2);
            // The extra pause gives any late NewDevice event time to arrive, so the exact-set
            // assertion below would catch an unexpected address.
            Thread.Sleep(100);

            Assert.Equal(new[] { 2, 4 }, found.Select(s => s.DeviceAddr).OrderBy(a => a));
            Assert.All(found, s => Assert.Equal(0x0A10 + s.DeviceAddr, s.DeviceClassWithHw));
            Assert.All(found, s => Assert.True(s.Online));
            Assert.False(com.IsDeviceAddrFree(2));
            Assert.True(com.IsDeviceAddrFree(3));
        }

        [Fact]
        public void MonitoringMarksASilentDeviceOffline()
        {
            CalderixCom com = openCom();
            gateway.Answer = f => f.RemoteAddr == 9 && f.Command == CommandId.DeviceInfo ? deviceInfo(0x0A10) : null;
            // The device starts offline and comes online only through monitoring, once its
            // DeviceInfo query is answered.
            ComDeviceStatus status = com.AddOfflineDevice(9, 0x0A10);
            int changes = 0;
            com.DeviceStatusChanged += (s, e) => Interlocked.Increment(ref changes);

            waitFor(() => status.Online);
            Assert.True(status.Online);
            Assert.Equal("1.2.3", status.VersionString);

            // Silencing every answer makes the next monitoring queries time out.
            gateway.Answer = f => null;
            waitFor(() => !status.Online);

            Assert.False(status.Online);
            Assert.Equal(DeviceStatusId.Offline, status.GetStatusId());
            // The two changes are offline to online and online to offline.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void SavedNodeConfigurationIsReadBack()
        {
            CalderixCom com = openCom();
            string saved = configFile(null);
            // Pointing at the empty path means the dialog's save writes a new file that nothing
            // else has touched.
            com.ConfigFileName = saved;

            // The configuration dialog closed with OK saves the nodes it shows.
            Exception error = null;
            // Configure shows a WinForms dialog, which needs its own STA thread with a message
            // loop. Exceptions are captured so the test thread can assert on them.
            Thread ui = new Thread(() =>
            {
                try
                {
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = 200;
                    // The Forms timer ticks on the dialog's message loop. It looks up the open
                    // form named CalteZaConfiguration, stops itself, and closes the dialog with
                    // OK, which triggers the save.
                    timer.Tick += (s, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "CalteZaConfiguration");
                        if (dialog != null)
                        {
                            timer.Stop();
                            dialog.DialogResult = DialogResult.OK;
                        }
                    };
                    timer.Start();
                    com.Configure();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Join with a 10 s limit makes the test fail rather than hang if the dialog is never
            // found.
            Assert.True(ui.Join(10000));
            Assert.Null(error);

            // The second instance is never opened and only reads the node list and discovery
            // settings from the saved file.
            CalderixCom reread = new CalderixCom("CalveZaTests", false);
            reread.ConfigFileName = saved;
            coms.Add(reread);
            ComNodeInfo node = Assert.Single(reread.GetNodeInfoList());

            Assert.Equal("UDP", node.Plugin);
            // The node's name is host and port joined with a colon.
            Assert.Equal("127.0.0.1:" + gateway.Port, node.Name);
            Assert.Equal("Rack 1", node.Description);
            Assert.Equal(40, node.TimeoutOffset);
            Assert.True(node.Enabled);
            Assert.False(reread.DiscoverNodes);
            Assert.Equal("127.0.0.1", reread.DiscoverAddress);
        }
    }
}
