/*
 * Tests build command packages, and decode replies with the decoder type each request names,
 * without any network. The decode helper is shared with the send-id test. Each test checks the
 * bytes a package carries, or the values the decoder extracts from hand-built reply payloads.
 */
using System;
using System.Linq;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Firmware;
using Calderix.FwUpdate;
using Xunit;

namespace CalveZa.Tests
{
    public class CommunicationPackagesTests
    {
        /// <summary>
        /// The decoder type must have a constructor taking the reply, and must derive from
        /// DecodedDataPackge, or the creation or the cast throws.
        /// </summary>
        private static DecodedDataPackge decode(DataPackage request, ReceivedDataPackage reply)
        {
            // the way the communication creates a request's decoder
            return (DecodedDataPackge)Activator.CreateInstance(request.decoder, reply);
        }

        [Fact]
        public void FwpakCommandSendsBlockOrAsksForItsLength()
        {
            // A block of 133 bytes: byte 0 is the write command, byte 1 the verify command, byte 2
            // the data length (3), bytes 3–4 the address, and the data starts at byte 5. Byte 8
            // (10) lies past the length, and the assertions expect it to be left out.
            byte[] raw = new byte[133];
            raw[0] = 0x41; raw[1] = 0x42; raw[2] = 3; raw[3] = 0x12; raw[4] = 0x34;
            raw[5] = 7; raw[6] = 8; raw[7] = 9; raw[8] = 10;
            FwpakBlock block = new FwpakBlock(raw);

            FwpakCommand write = new FwpakCommand(5, block, true, 2);
            // The boolean selects writing or verifying. The writing command carries the three data
            // bytes, while the verifying one uses byte 1 as its command and carries only the
            // length byte 3.
            FwpakCommand verify = new FwpakCommand(5, block, false, 2);

            Assert.Equal(new byte[] { 0x41, 0x12, 0x34 }, new[] { write.Command, write.Addr_msb, write.Addr_lsb });
            Assert.Equal(new byte[] { 7, 8, 9 }, write.Data);
            Assert.Equal(0x42, verify.Command);
            Assert.Equal(new byte[] { 3 }, verify.Data);
            Assert.Equal(5, verify.DeviceAddr);
        }

        [Fact]
        public void DeviceInfoReplyGivesVersionClassAndFirmwareCheck()
        {
            byte[] payload = new byte[24];
            // Payload bytes 0x0A, 0x13 give the tag text "0x0A13" and a device class of 0x0A10.
            // Bytes 2, 10, 2 give version 2.10.2.
            payload[0] = 0x0A; payload[1] = 0x13; payload[2] = 2; payload[3] = 10; payload[4] = 2;
            ReceivedDataPackage reply = new ReceivedDataPackage(7, CommandId.DeviceInfo, 0, 0, payload, 0);

            DecodedDeviceInfo decoded = (DecodedDeviceInfo)decode(new HighPriorityScan(7), reply);
            DeviceTag tag = new DeviceTag(decoded.Info);
            ComDeviceStatus status = new ComDeviceStatus(decoded);
            // The minimum 2.10.3 is above the reported 2.10.2, so FirmwareVersionOk must be false
            // while the device still reads as online.
            status.SetMinVersion(new byte[] { 2, 10, 3 });

            Assert.Equal("2.10.2", tag.Version.ToString());
            Assert.Equal("0x0A13", tag.ToString());
            Assert.True(new VersionInfo("2.10.3") > tag.Version);
            Assert.Equal(0x0A10, status.DeviceClass);
            Assert.Equal(DeviceStatusId.Online, status.GetStatusId());
            Assert.False(status.FirmwareVersionOk());
        }

        [Fact]
        public void SendIdHelperMatchesRepliesAndCancels()
        {
            SendIdHelper ids = new SendIdHelper();
            // Two ids are registered. A reply is matched by its own send id (12), while a cancel
            // is matched by the request's send id (8001).
            ids.AddSendId(12);
            ids.AddSendId(8001);
            DataPackage request = new SetEEProm(3, CommandId.EEPromChip, 3, 0);
            request.SetNewSendId(8001);
            ReceivedDataPackage reply = new ReceivedDataPackage(3, request.Command, 0, 0, new byte[0], 12);

            Assert.True(ids.IsMyData(new DataReceivedEventArgs(reply, decode(request, reply))));
            // A reply matches by send id even when no decoded data is attached.
            Assert.True(ids.IsMyData(new DataReceivedEventArgs(reply, null)));
            Assert.True(ids.IsMyData(new DataCanceledEventArgs(request)));
            // The assertions expect the first cancel for 8001 to match and the second not to,
            // while the reply for 12 matched twice.
            Assert.False(ids.IsMyData(new DataCanceledEventArgs(request)));
        }

        [Fact]
        public void ChannelNameSetBytesReadBackThroughGetDecoder()
        {
            SetOutputChannelName set = new SetOutputChannelName(4, 2, "Left-Hang 1");
            GetOutputChannelName get = new GetOutputChannelName(4, 2);
            // The reply carries the set command's own command, address bytes and data. Decoding it
            // with the get command's decoder therefore checks that both use the same layout.
            ReceivedDataPackage reply = new ReceivedDataPackage(4, set.Command, set.Addr_msb, set.Addr_lsb, set.Data, 0);

            DecodedOutputChannelName decoded = (DecodedOutputChannelName)decode(get, reply);

            Assert.Equal(0x95, set.Command);
            Assert.Equal(0x94, get.Command);
            Assert.True(decoded.DataValid);
            Assert.Equal(2, decoded.ChannelName.Channel);
            Assert.Equal("Left-Hang 1", decoded.ChannelName.Name);
        }

        [Fact]
        public void EEPromWriteAndReadAddressLikeEefRecords()
        {
            Calderix.Remote.Binary.EEF eef = new Calderix.Remote.Binary.EEF();
            // The EEF record is filled in the same way as the commands below. The asserts compare
            // whatever bytes its buffer holds with the bytes in the commands.
            eef.EEAddr = CommandId.EEPromChip;
            eef.Addr = 0x0180;
            byte[] block = Enumerable.Range(0, 128).Select(i => (byte)i).ToArray();

            SetEEProm select = new SetEEProm(3, CommandId.EEPromChip, 3, 0);
            WriteEEProm write = new WriteEEProm(3, eef.Addr, block, 3, 0);
            ReadEEProm read = new ReadEEProm(3, eef.Addr, 16, 3, 0);

            Assert.Equal(eef.Buffer[0], select.Data[0]);
            Assert.Equal(new[] { eef.Buffer[1], eef.Buffer[2] }, new[] { write.Addr_msb, write.Addr_lsb });
            Assert.Equal(block, write.Data);
            Assert.Equal(new[] { eef.Buffer[1], eef.Buffer[2] }, new[] { read.Addr_msb, read.Addr_lsb });
            // A read carries its byte count as its only data byte, here 16.
            Assert.Equal(new byte[] { 16 }, read.Data);
        }
    }
}
