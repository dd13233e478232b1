// Stand-in for FTDI's D2XX driver wrapper FTD2XX_NET (outside code for the USB adapters, not
// part of this program). It holds only the members the USB node (Calderix.Communication.Ftdi)
// calls, and it finds no adapter: the device count is 0 and opening, configuring, reading and
// writing fail. Ftdi and FtdiEnumeration create an FTDI object only where the driver DLL
// ftd2xx.dll is installed, so with this stand-in the USB nodes simply stay unavailable.
using System.Threading;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_OTHER_ERROR = 18,
        }

        public class FT_EVENTS
        {
            public const uint FT_EVENT_RXCHAR = 0x00000001;
            public const uint FT_EVENT_LINE_STATUS = 0x00000004;
        }

        public class FT_DATA_BITS
        {
            public const byte FT_BITS_8 = 0x08;
        }

        public class FT_STOP_BITS
        {
            public const byte FT_STOP_BITS_1 = 0x00;
        }

        public class FT_PARITY
        {
            public const byte FT_PARITY_NONE = 0x00;
        }

        public class FT_FLOW_CONTROL
        {
            public const ushort FT_FLOW_NONE = 0x0000;
        }

        public class FT_PURGE
        {
            public const byte FT_PURGE_RX = 0x01;
        }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
            public string Description;
        }

        /// <summary>
        /// IsOpen is fixed at false in this stub, whereas in FTD2XX_NET it reports whether a device
        /// handle is currently open on this object.
        /// </summary>
        public bool IsOpen
        {
            get { return false; }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The stub returns FT_OK but writes nothing into the array, so the passed nodes keep
        /// whatever they held; the real wrapper fills in one node for each attached device.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS Close()
        {
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS SetBaudRate(uint BaudRate)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS SetFlowControl(ushort FlowControl, byte Xon, byte Xoff)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS SetTimeouts(uint ReadTimeout, uint WriteTimeout)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS SetLatency(byte Latency)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS SetEventNotification(uint eventmask, EventWaitHandle eventhandle)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS GetEventType(ref uint EventType)
        {
            EventType = 0;
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS GetLineStatus(ref byte LineStatus)
        {
            LineStatus = 0;
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint RxQueue)
        {
            RxQueue = 0;
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS Purge(uint purgemask)
        {
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            numBytesRead = 0;
            return FT_STATUS.FT_OTHER_ERROR;
        }

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            numBytesWritten = 0;
            return FT_STATUS.FT_OTHER_ERROR;
        }
    }
}
