using System;

namespace Calderix.Remote
{
	/// <summary>
	/// represents a remote device command data structure
	/// </summary>
	public class RemoteCommand
	{
		/// <summary>
		/// Defaults are all zero except dataCount. The loader reads missing attributes back as zero
		/// as well.
		/// </summary>
		protected byte dataCount,flags,groupID, deviceAddr, command, adrMsb, adrLsb;
		protected byte[] data;
		protected RemoteCommandFunction function;
		public bool DecimalChannelAddressing=false;
		
		/// <summary>
		/// read flags
		/// </summary>
		public byte Flags
		{
			get {return flags;}		
		}
		
		/// <summary>
		/// read groupID (0 ... 64)
		/// </summary>
		public byte GroupID
		{
			get {return groupID;}	
		}
		
		/// <summary>
		/// read destination device address
		/// </summary>
		public byte DeviceAddr
		{
			get {return deviceAddr;}
		}
		
		/// <summary>
		/// read byte count for data byte array
		/// </summary>
		public byte DataCount
		{
			get {return dataCount;}
		}
		
		/// <summary>
		/// read command 0 ... 255
		/// </summary>
		public byte Command
		{
			get {return command;}
		}
		
		/// <summary>
		/// read MSB address used as item identifier
		/// </summary>
		public byte ADR_MSB
		{
			get {return adrMsb;}
		}
		
		/// <summary>
		///	read LSB address used as item identifier 
		/// </summary>
		public byte ADR_LSB
		{
			get {return adrLsb;}
		}
		
		/// <summary>
		/// read data byte array, maximum 8 bytes are used by protocol
		/// </summary>
		public byte[] Data
		{
			get {return data;}
		}
		
		/// <summary>
		/// read the function, dissolves the big numbers of commands to a few code symulations
		/// </summary>
		public RemoteCommandFunction Function
		{
			get {return function;}
		}
		
		/// <summary>
		/// constructor to initialize with defaults
		/// </summary>
		public RemoteCommand()
		{
			this.dataCount=1;
			this.data=new byte[8];
		}
	}
}
