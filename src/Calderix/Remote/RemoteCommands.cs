using System.Collections.Generic;

namespace Calderix.Remote
{
	/// <summary>
	/// Stores all commands that shold fired if remote sends a phisical button action
	/// </summary>
	public abstract class RemoteCommands
	{
		public string Name;
		private int id;
		public List<CmdFunctionData> CmdList;
		
		/// <summary>
		/// Only derived classes can set this. RemoteSwitch allows it only when its startup read
		/// feature is enabled.
		/// </summary>
		protected bool startUpRead;	// check status on power up
	
		public int Number
		{
			get {return this.id;}
		}
		
		public int RemoteSwitchId
		{
			get {return this.id;}
		}
		
		/// <summary>
		/// Read StartUp feature
		/// </summary>
		public bool StateCheckOnPowerUp
		{
			get {return this.startUpRead;}
		}
		
		/// <param name="id">Creates the remote switch with a specific id. This will be a output of the remote if not overritten by buttons command settings</param>
		/// <param name="name">Name of the switch</param>
		public RemoteCommands(int id, string name)
		{
			this.id=id;
			this.Name=name;
			
			this.CmdList= new List<CmdFunctionData>();
		}
	}
}
