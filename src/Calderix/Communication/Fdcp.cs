using System;
using System.Collections.Generic;

namespace Calderix.Communication
{
    /// <summary>
    /// Frame codec shared by every node (UDP, TCP, USB). A command and the device's answer use the
    /// same frame:
    ///
    ///   offset 0        0x02 (STX, start of frame)
    ///   offset 1        device address
    ///   offset 2..3     length of the data, big-endian (0..MaxDataLength)
    ///   offset 4        command
    ///   offset 5        address msb
    ///   offset 6        address lsb
    ///   offset 7..      data (length bytes)
    ///   last byte       checksum: low byte of the sum of every byte from offset 1 to the last
    ///                   data byte
    ///
    /// A frame is 8 + length bytes. The answer carries the answering device's address, the command
    /// and address bytes of the request and the answer's data. On a byte stream (TCP, USB) the
    /// parser looks for STX, and a frame whose checksum does not match is dropped byte by byte
    /// until the next STX. Over UDP one datagram holds one frame.
    /// Example: device 5, command 0x20, msb 0, lsb 0, data {0x01}:
    ///   02 05 00 01 20 00 00 01 27
    /// </summary>
    public class Fdcp
    {
        public const byte Stx = 0x02;

        /// <summary>Frame bytes around the data: STX, device, length (2), command, msb, lsb, checksum.</summary>
        public const int FrameOverhead = 8;

        /// <summary>Largest data part accepted by the parser.</summary>
        public const int MaxDataLength = 1024;

        private List<byte> buffer = new List<byte>();
        private object bufferLock = new object();

        /// <summary>
        /// Raised for every complete frame with a valid checksum found by Feed.
        /// </summary>
        public event FdcpAcknowledgeEventHandler OnAcknowledge;

        /// <summary>
        /// Builds the frame of a command. length is the count of data bytes to send.
        /// </summary>
        public byte[] Send(int deviceAddr, int length, int command, int addr_msb, int addr_lsb, byte[] data)
        {
            byte[] part = new byte[length];
            Array.Copy(data, part, length);
            return BuildFrame(deviceAddr, command, addr_msb, addr_lsb, part);
        }

        /// <summary>
        /// Appends received bytes and raises OnAcknowledge for each complete frame. Handlers may
        /// call Reset, which drops whatever is still buffered.
        /// </summary>
        public void Feed(byte[] bytes)
        {
            lock (bufferLock)
            {
                buffer.AddRange(bytes);
            }
            while (true)
            {
                FdcpAcknowledgeEventArgs frame = null;
                lock (bufferLock)
                {
                    frame = takeFrame();
                }
                if (frame == null)
                {
                    return;
                }
                FdcpAcknowledgeEventHandler handler = OnAcknowledge;
                if (handler != null)
                {
                    handler(this, frame);
                }
            }
        }

        /// <summary>
        /// Drops every buffered byte.
        /// </summary>
        public void Reset()
        {
            lock (bufferLock)
            {
                buffer.Clear();
            }
        }

        /// <summary>
        /// Removes and returns the first valid frame of the buffer; null when none is complete.
        /// Bytes before an STX and frames with a wrong checksum are dropped.
        /// </summary>
        private FdcpAcknowledgeEventArgs takeFrame()
        {
            while (buffer.Count > 0)
            {
                if (buffer[0] != Stx)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                if (buffer.Count < FrameOverhead)
                {
                    return null;
                }
                int length = (buffer[2] << 8) | buffer[3];
                if (length > MaxDataLength)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                if (buffer.Count < FrameOverhead + length)
                {
                    return null;
                }
                byte[] frame = buffer.GetRange(0, FrameOverhead + length).ToArray();
                FdcpAcknowledgeEventArgs parsed = ParseFrame(frame);
                if (parsed == null)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                buffer.RemoveRange(0, frame.Length);
                return parsed;
            }
            return null;
        }

        /// <summary>
        /// Builds one frame from its fields.
        /// </summary>
        public static byte[] BuildFrame(int deviceAddr, int command, int addrMsb, int addrLsb, byte[] data)
        {
            if (data == null)
            {
                data = new byte[0];
            }
            byte[] frame = new byte[FrameOverhead + data.Length];
            frame[0] = Stx;
            frame[1] = (byte)deviceAddr;
            frame[2] = (byte)(data.Length >> 8);
            frame[3] = (byte)data.Length;
            frame[4] = (byte)command;
            frame[5] = (byte)addrMsb;
            frame[6] = (byte)addrLsb;
            Array.Copy(data, 0, frame, 7, data.Length);
            frame[frame.Length - 1] = checksum(frame, frame.Length - 1);
            return frame;
        }

        /// <summary>
        /// Parses exactly one frame (for example one UDP datagram). Returns null when the bytes
        /// are not one complete frame with a valid checksum.
        /// </summary>
        public static FdcpAcknowledgeEventArgs ParseFrame(byte[] frame)
        {
            if (frame == null || frame.Length < FrameOverhead || frame[0] != Stx)
            {
                return null;
            }
            int length = (frame[2] << 8) | frame[3];
            if (frame.Length != FrameOverhead + length)
            {
                return null;
            }
            if (checksum(frame, frame.Length - 1) != frame[frame.Length - 1])
            {
                return null;
            }
            byte[] data = new byte[length];
            Array.Copy(frame, 7, data, 0, length);
            return new FdcpAcknowledgeEventArgs(frame[1], frame[4], frame[5], frame[6], data);
        }

        /// <summary>
        /// Low byte of the sum of frame[1] .. frame[end - 1].
        /// </summary>
        private static byte checksum(byte[] frame, int end)
        {
            int sum = 0;
            for (int i = 1; i < end; i++)
            {
                sum += frame[i];
            }
            return (byte)sum;
        }
    }
}
