/*
 * Holds the data items loaded for one array. The id is stored with a fixed offset of 2000 above
 * the device address.
 */
using System.Collections.Generic;

using Calderix.Communication.Types;

namespace CalveZa
{
    public class LoadedArrayData
    {
        int id;
        const int SUB_ARRAY_OFFSET = 2000;
        public List<DataType> Data = new List<DataType>();

        public LoadedArrayData(int id)
        {
            this.id = id;
        }
        public void SetNewDeviceAddr(int deviceAddr)
        {
            // Device address 5 is stored as 2005, and DeviceAddr subtracts the offset again to
            // give 5.
            this.id = deviceAddr + SUB_ARRAY_OFFSET;
        }
        public int DeviceAddr { get { return this.id - SUB_ARRAY_OFFSET; } }
        public int ArrayId { get { return this.id; } }

        public override string ToString()
        {
            return id.ToString();
        }
    }
}
