/*
 * Turns one package record into a high-priority bus message, either a write carrying the payload
 * or a read-back request for verification.
 */
using System;
using Calderix.Communication;

namespace Calderix.Firmware
{
    public class FwpakCommand : DataPackage
    {
        public FwpakCommand(int deviceAddr, FwpakBlock block, bool write, int retry)
            : base(deviceAddr, 0, retry, 0)
        {
            Priority = CalteZaPriority.High;
            // A write sends the first Length payload bytes; a verify sends only that count in
            // data[0] and expects the device to answer with the bytes read, which FwpakProcess
            // compares.
            if (write)
            {
                command = block.CommandWrite;
                data = new byte[block.Length];
                System.Array.Copy(block.Data, 0, data, 0, block.Length);
            }
            else
            {
                command = block.CommandVerify;
                data[0] = block.Length;
            }
            addr_msb = block.AddrMsb;
            addr_lsb = block.AddrLsb;
        }
    }
}
