/*
 * Holds the address, class, class-with-hardware code and version read from one DeviceInfo reply,
 * plus a display name. The name starts as the hex code and can be replaced with SetName. The
 * update form stores the tag in a grid cell, so ToString is what that cell shows.
 */
using Calderix.Communication;
using Calderix.Communication.Types;

namespace Calderix.FwUpdate
{
	public class DeviceTag
	{
		private int deviceAddr;
		public int DeviceAddr
		{
			get
			{
				return deviceAddr;
			}
		}

		private int deviceClass;
		public int DeviceClass
		{
			get
			{
				return deviceClass;
			}
		}

		private ushort deviceClassWithHw;
		public ushort DeviceClassWithHw
		{
			get
			{
				return deviceClassWithHw;
			}
		}

		private VersionInfo version;
		public VersionInfo Version
		{
			get
			{
				return version;
			}
		}


		private string name;

		public DeviceTag(DeviceInfo info)
		{
			deviceAddr = info.DeviceAddr;
			deviceClass = info.DeviceClass;
			version = new VersionInfo(info.VersionH, info.VersionL, info.VersionM);
			deviceClassWithHw = info.DeviceClassWithHw;
			// Four uppercase hex digits, zero-padded: a code of 298 gives "0x012A".
			name = "0x" + string.Format("{0:X4}", deviceClassWithHw);
		}

		public void SetName(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
