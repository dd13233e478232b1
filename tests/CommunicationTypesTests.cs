/*
 * These xUnit tests check the communication data types from several sides. A theory builds each
 * value's Set command and decodes that payload as a Get reply. One end-to-end test reads a
 * device's volume back through a loopback UDP thread that answers frames. Further facts cover the
 * readback percentage of an empty list, the hardware status of a device built from the embedded
 * device0300 XML, what loading a preset marks for resend and readback, and how delay, gain and
 * channel names are clamped. The static dictionary and the text, bytes and device helpers are
 * shared by all the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Calderix.GUI;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    public class CommunicationTypesTests
    {
        /// <summary>
        /// One dictionary, built once, is handed to every CalderixDevice that the device helper
        /// creates.
        /// </summary>
        private static readonly Dict dict = new Dict("ENU");

        /// <summary>
        /// Pads with spaces up to length, so text("Amp 1", 16) gives 5 letters and 11 spaces, 16
        /// bytes in all; a longer string is left as is and gives more bytes, and ASCII turns any
        /// non-ASCII character into '?'.
        /// </summary>
        private static byte[] text(string s, int length)
        {
            return Encoding.ASCII.GetBytes(s.PadRight(length));
        }

        /// <summary>
        /// Lets payload bytes be written as a short list of int literals such as bytes(0xFF, 0x83)
        /// without a cast on each one.
        /// </summary>
        private static byte[] bytes(params int[] values)
        {
            return values.Select(v => (byte)v).ToArray();
        }

        /// <summary>
        /// One value of each payload layout, its command id and the payload its Set carries.
        /// </summary>
        public static IEnumerable<object[]> Layouts()
        {
            // The expected bytes follow from the arguments: gain -12.5 is sent as -125, the 16-bit
            // two's complement 0xFF83, and the same tenths scale turns Routing's -80.0 into 0xFCE0
            // (-800).
            yield return new object[] { new Volume(3, 2, 2, -12.5, 3, ChannelType.Output), 0x96, bytes(0xFF, 0x83, 0x01, 0x03) };
            yield return new object[] { new Routing(3, 2, 3, 2, 3, -80.0, 1), 0x81, bytes(0xFC, 0xE0, 0x01) };
            yield return new object[] { new ChannelName(3, 5, 1, "Left-Hang 1", ChannelType.Input), 0x95, bytes(0, 0).Concat(text("Left-Hang 1", 18)).ToArray() };
            yield return new object[] { new Standby(3, true), 0x0C, bytes(1) };
            yield return new object[] { new Xover(3, 1, 2, 1, 120, XoverType.LowPass, true, ChannelType.Output), 0x68, bytes(0x00, 0x78, 0x02, 0x01) };
            // Here the second value is in hundredths: frequency 1000 gives 0x03E8, 2.0 gives
            // 0x00C8 (200), and -3.5 gives 0xFFDD (-35).
            yield return new object[] { new Filter(3, 1, 2, 1, 2, 1000, 2.0, -3.5, true, ChannelType.Output), CommandId.SetFilter, bytes(0x03, 0xE8, 0x00, 0xC8, 0xFF, 0xDD, 0x01) };
            yield return new object[] { new SystemDelay(3, 1, 1, 12.34, true, 640.62, ChannelType.Output), CommandId.SetSystemDelay, bytes(0x04, 0xD2, 0x01) };
            // The gain takes four bytes: -7.25 times 100 is -725, which as a 32-bit two's
            // complement is 0xFFFFFD2B.
            yield return new object[] { new LineFocusParameters(3, 1, 4, -7.25, 2), CommandId.SetLineFocusParameters, bytes(0xFF, 0xFF, 0xFD, 0x2B, 0x02) };
            yield return new object[] { new Generator(3, 1, 1, 1000, -20.0, 1, ChannelType.Output), CommandId.SetGenerator, bytes(0x03, 0xE8, 0xFF, 0x38, 0x01) };
            yield return new object[] { new SwitchConfiguration(3, 2, 5, 3, 12, 1), CommandId.SetSwitchConfiguration, bytes(5, 3, 12, 1) };
            // 26.0 is sent in tenths as 0x0104 (260), 1200 as 0x04B0, and the name follows as 16
            // space-padded bytes.
            yield return new object[] { new AmplifierPreset(3, 12, "Amp 1", 26.0, 1200), CommandId.SetAmplifierPreset, bytes(0x01, 0x04, 0x04, 0xB0).Concat(text("Amp 1", 16)).ToArray() };
            yield return new object[] { new CurrentSpeakerPresetName(3, 1, 1, 3, "XT-33", 2, 0x0133, 1, 4, 1), CommandId.SetCurrentSpeakerPresetName, bytes(3, 2, 0x01, 0x33, 1, 4, 1).Concat(text("XT-33", 16)).ToArray() };
        }

        /// <summary>
        /// The Set command (as the communication builds it from the value) carries the layout; a Get
        /// reply with that payload decodes back to the same element with the same values.
        /// </summary>
        [Theory]
        [MemberData(nameof(Layouts))]
        public void SetPayloadComesBackThroughTheGetDecoder(DataType value, int command, byte[] payload)
        {
            // The Set is built first and Readback is set only after it, because the same value
            // yields its Get command once Readback is true, as the NotEqual check below requires.
            DataPackage set = value.CreateCommand(2, 0);
            value.Readback = true;
            DataPackage get = value.CreateCommand(2, 0);
            // This fakes a device answer: the Get's command and address together with the Set's
            // payload. The first argument, 3, is the device address that every Layouts value
            // carries as its first constructor argument.
            ReceivedDataPackage reply = new ReceivedDataPackage(3, get.Command, get.Addr_msb, get.Addr_lsb, set.Data, 0);
            // The Get package names its decoder type, and it is created with the reply as its only
            // constructor argument.
            DecodedDataPackge decoded = (DecodedDataPackge)Activator.CreateInstance(get.decoder, reply);

            Assert.Equal(command, set.Command);
            Assert.Equal(new[] { (byte)value.DspAddrMsb, (byte)value.DspAddrLsb }, new[] { set.Addr_msb, set.Addr_lsb });
            Assert.Equal(payload, set.Data);
            Assert.NotEqual(set.Command, get.Command);
            Assert.True(decoded.DataValid);
            // SameElement only shows that the decoded value addresses the same element; the values
            // themselves are compared on the next line by encoding the decoded value again and
            // matching its Set payload byte for byte.
            Assert.True(value.SameElement(decoded.DataType));
            Assert.Equal(payload, decoded.DataType.CreateCommand(2, 0).Data);
        }

        /// <summary>
        /// Wraps the XML text in a reader; startSending is false in every call in this file, so
        /// these devices are only started through StartSendLoop.
        /// </summary>
        private static CalderixDevice device(CalderixCom com, ComDeviceStatus status, string xmlText, bool startSending)
        {
            XmlTextReader xml = new XmlTextReader(new StringReader(xmlText));
            return new CalderixDevice(xml, com, status, 0, 0, startSending, dict);
        }

        /// <summary>
        /// A device built from its XML reads its volume back: the gateway on 127.0.0.1 answers the
        /// Get with the payload the device's Set would carry, and the reply lands in the device's
        /// Volume with NewData, readback done and nothing left to send.
        /// </summary>
        [Fact]
        public void ReadbackReplyLoadsIntoTheDevicesVolume()
        {
            Volume inDevice = new Volume(6, 1, 1, -12.5, 3, ChannelType.Output);
            // Gives the payload the fake gateway sends back for each command. The volume answer is
            // exactly what a SetVolume of inDevice would carry, and any other command gets null,
            // so no reply is sent for it.
            Func<FdcpAcknowledgeEventArgs, byte[]> answer = f =>
                f.Command == CommandId.DeviceInfo ? bytes(0x03, 0x00, 1, 2, 3)
                : f.Command == CommandId.GetVolume ? new SetVolume(inDevice, 0, 0).Data
                : f.Command == CommandId.GetDeviceAlias ? text("Stage left", 16)
                : f.Command == CommandId.GetSpeakerPosition ? new byte[6] : null;
            // Port 0 lets the system choose a free loopback port; that port is read back below and
            // written into the config.
            UdpClient gateway = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Answers only frames for address 6 and sends the reply to the sender's endpoint.
            // Closing the gateway in finally ends the blocking Receive with
            // ObjectDisposedException or SocketException, which ends the loop.
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        FdcpAcknowledgeEventArgs f = Fdcp.ParseFrame(gateway.Receive(ref from));
                        byte[] data = f != null && f.RemoteAddr == 6 ? answer(f) : null;
                        if (data != null)
                        {
                            byte[] reply = Fdcp.BuildFrame(f.RemoteAddr, f.Command, f.AddrMsb, f.AddrLsb, data);
                            gateway.Send(reply, reply.Length, from);
                        }
                    }
                }
                catch (ObjectDisposedException) { }
                catch (SocketException) { }
            });
            // As a background thread it cannot keep the test process alive if the loop does not
            // end.
            thread.IsBackground = true;
            thread.Start();
            // A GUID in the "N" format makes the file name unique between runs; the file is
            // deleted in finally.
            string config = Path.Combine(Path.GetTempPath(), "calteza_" + Guid.NewGuid().ToString("N") + ".xml");
            // Discovery is off, and one active UDP node points at the gateway's port, so the
            // device is reached only through that node.
            File.WriteAllText(config, "<calteza_config discover=\"false\" discover_address=\"127.0.0.1\">" +
                "<node plugin=\"UDP\" active=\"true\" description=\"Rack\" timeout_offset=\"40\"><remote_host>127.0.0.1</remote_host>" +
                "<remote_port>" + ((IPEndPoint)gateway.Client.LocalEndPoint).Port + "</remote_port></node></calteza_config>");
            CalderixCom com = new CalderixCom("CalveZaTests", true);
            com.ConfigFileName = config;
            com.MonitorInterval = 100;
            try
            {
                com.Open();
                // Address 6 is the one address the gateway thread answers.
                ComDeviceStatus status = com.AddOfflineDevice(6, 0x0300);
                // The device is built only after its status reports online; waitFor comes from
                // TestUi.
                waitFor(() => status.Online);
                CalderixDevice amp = device(com, status,
                    "<device class=\"300\" name=\"Amp\" outputs=\"1\" addr_mode=\"dec\"><data type=\"Volume\" channel=\"1\" readback=\"true\"></data></device>", false);
                Volume volume = amp.Data.OfType<Volume>().Single();
                int newData = 0;
                volume.NewData += (s, e) => Interlocked.Increment(ref newData);

                amp.StartSendLoop();
                // The wait covers both conditions because the alias arrives in its own reply,
                // separate from the volume.
                waitFor(() => !volume.Readback && amp.Alias.Name == "Stage left");
                amp.PrepareToRemove();

                Assert.Equal(-12.5, volume.Gain);
                Assert.True(volume.On);
                Assert.True(volume.Inv);
                Assert.False(volume.Readback);
                // Changed stays false: the loaded readback values do not count as local edits.
                Assert.False(volume.Changed);
                // Interlocked is used because the handler can run on a thread other than the
                // test's.
                Assert.True(newData > 0);
                Assert.Equal("Stage left", amp.Alias.Name);
            }
            finally
            {
                // Closing the gateway here also stops the answer thread, even when an assert has
                // failed.
                com.Close();
                gateway.Close();
                File.Delete(config);
            }
        }

        /// <summary>
        /// A device with nothing to read back, as the remote switch, counts as read back in full.
        /// </summary>
        [Fact]
        public void NothingToReadBackCountsAsComplete()
        {
            ReadbackStatus readback = new ReadbackStatus();
            // An empty list is still expected to give Ready and a total of 100.
            readback.Calculate(new List<DataType>());
            Assert.True(readback.Ready);
            Assert.Equal(100, readback.GetTotalValue());
        }

        /// <summary>
        /// The hardware status the device list shows: a failed amp channel stays a fault when
        /// the temperature (65 degrees) or the voltage (35 V, checked) only gives a warning.
        /// </summary>
        [Fact]
        public void AFailedAmpChannelStaysAFaultBesideAWarning()
        {
            CalderixCom com = new CalderixCom("CalveZa", false);
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            // Switches on the voltage check by editing the embedded XML; if the resource lacked
            // the exact text ampchannels="2", the Replace would change nothing.
            string text = new StreamReader(xml).ReadToEnd().Replace("ampchannels=\"2\"", "ampchannels=\"2\" checkvoltage=\"true\"");
            ComDeviceStatus status = com.AddOfflineDevice(1, 0x0300);
            // The device's controls member is fetched through TestUi's field helper so that
            // readings can be loaded into it directly.
            Controls controls = field<Controls>(device(com, status, text, false), "controls");

            // 65 degrees alone would be only a warning, yet with the failed channel the status
            // must still be Error.
            controls.Load(new Controls(1, new[] { false, true }, 65, new bool[8], 48), DataTypeNewDataEventTrigger.Device);
            Assert.Equal(HwStatusId.Error, status.GetHwStatusId());
            // Now the temperature is 25 and the voltage of 35 gives the warning, and the channel
            // fault still keeps the status at Error.
            controls.Load(new Controls(1, new[] { false, true }, 25, new bool[8], 35), DataTypeNewDataEventTrigger.Device);
            Assert.Equal(HwStatusId.Error, status.GetHwStatusId());
        }

        /// <summary>
        /// Loading a preset on a device sends LoadPreset (0x05, MSB 1, LSB the preset) and asks
        /// the device again for all its values but the speaker presets and the generator.
        /// </summary>
        [Fact]
        public void LoadingAPresetSendsItAndReadsTheDeviceBack()
        {
            CalderixCom com = new CalderixCom("CalveZa", false);
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            CalderixDevice amp = device(com, com.AddOfflineDevice(1, 0x0300), new StreamReader(xml).ReadToEnd(), false);
            // Clears both flags on every value first, so that the asserts afterwards see only what
            // LoadPreset set.
            foreach (DataType d in amp.Data)
            {
                d.Readback = false;
                d.Changed = false;
            }
            bool loading = false;
            amp.LoadingPreset += (s, e) => loading = true;

            amp.LoadPreset(7);

            CurrentPreset preset = amp.Data.OfType<CurrentPreset>().Single();
            // With Changed set and Readback cleared, the current preset builds the LoadPreset
            // package: command 0x05, address MSB 1, LSB 7 (the preset number) and one zero data
            // byte.
            DataPackage load = preset.CreateCommand(2, 0);
            Assert.True(loading);
            Assert.Equal(7, preset.Nr);
            Assert.True(preset.Changed);
            Assert.False(preset.Readback);
            Assert.Equal(new byte[] { 0x05, 1, 7 }, new[] { load.Command, load.Addr_msb, load.Addr_lsb });
            Assert.Equal(new byte[] { 0 }, load.Data);
            Assert.All(amp.Data.Where(d => d is Volume || d is Filter || d is SystemDelay || d is ChannelName),
                d => Assert.True(d.Readback && d.Changed));
            Assert.All(amp.Data.Where(d => d is SpeakerPresetName || d is CurrentSpeakerPresetName || d is Generator),
                d => Assert.False(d.Readback || d.Changed));
        }

        /// <summary>
        /// The rules the values hold: a delay stays within the XML's max_delay and a stack delay
        /// waits until stacking is enabled, which needs the readback done; volume gain is clamped to -80..12 with the delta after
        /// clamping; a channel name is cut to 16 characters and an empty one gets its default.
        /// </summary>
        [Fact]
        public void ValuesKeepTheirRanges()
        {
            CalderixCom com = new CalderixCom("CalveZa", false);
            Stream xml = typeof(MainWindow).Assembly.GetManifestResourceStream("CalveZa.devices.device0300.xml");
            CalderixDevice amp = device(com, com.AddOfflineDevice(1, 0x0300), new StreamReader(xml).ReadToEnd(), false);
            SystemDelay delay = amp.Data.OfType<SystemDelay>().First(d => d.ChannelType == ChannelType.Output);
            Volume volume = amp.Data.OfType<Volume>().First(d => d.ChannelType == ChannelType.Input);
            ChannelName input = amp.Data.OfType<ChannelName>().First(d => d.ChannelType == ChannelType.Input);

            // 700 is above the max_delay of 640.62 in the XML, so the delay is clamped to it.
            delay.Delay = 700;
            Assert.Equal(640.62, delay.Delay);
            Assert.True(delay.Changed);
            // The stack delay is only stored here and the delay stays unchanged. EnableStack is
            // then tried twice: while Readback is still set it is ignored, and only after Readback
            // is cleared does it apply the 12.5.
            delay.SetStackDelay(12.5);
            Assert.Equal(640.62, delay.Delay);
            delay.EnableStack();
            Assert.Equal(640.62, delay.Delay);
            delay.Readback = false;
            delay.EnableStack();
            Assert.Equal(12.5, delay.Delay);

            // ResetDelta takes 10 as the baseline; 20 is clamped to 12, so the delta is 12 - 10 =
            // 2, not 10.
            volume.Gain = 10;
            volume.ResetDelta();
            volume.Gain = 20;
            Assert.Equal(12, volume.Gain);
            Assert.Equal(2, volume.GainDelta);

            // "Microphone stage left" has 21 characters and is cut to its first 16, "Microphone
            // stage". A name of only spaces then falls back to "Input " plus the channel number.
            input.Name = "Microphone stage left";
            Assert.Equal("Microphone stage", input.Name);
            input.Name = "  ";
            Assert.Equal("Input " + input.Channel, input.Name);
        }
    }
}
