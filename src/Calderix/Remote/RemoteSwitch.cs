namespace Calderix.Remote
{
	public class RemoteSwitch : RemoteCommands
	{
		private string defaultName;
		private readonly string signal;					// name of the signal A,B,DL,DR , used by hardware to determine which switch should be handled
		private readonly int contact;					// the contact number of the signal
		private bool startupReadFeature;				// if the remote determines on powerup/reset initial states of the connected wipers
		private bool selfControlFeature;				// if remot receives a button action, the leds will be auto switched
		
		/// <summary>
		/// Read or Write this feature. On write it just assignes the value to startUpRead if this feature is enabled.
		/// </summary>
		public bool StartUpRead
		{
			get {return this.startUpRead;}
			set
			{
				if(this.startupReadFeature)
					this.startUpRead=value;
				else
					this.startUpRead=false;
			}
		}
		
		/// <summary>
		/// Read inofmration if the self controll feature is enabled
		/// </summary>
		public bool SelfControlFeature
		{
			get {return this.selfControlFeature;}
		}
		
		/// <summary>
		/// Read informatoin if the startup read feature is enabled
		/// </summary>
		public bool StartUpReadFeature
		{
			get {return this.startupReadFeature;}
		}
		
		/// <summary>
		/// Read the contact number of the switch set in Constructor
		/// </summary>
		public int ContactNumber
		{
			get {return this.contact;}
		}
		
		/// <param name="signal">Unique signal name of the remote switch used in protocol orientated relationship command between remote IO and PC Software</param>
		/// <param name="id">Unique switch ID within the remote device range 1 ... max. remote switchs; used for RemoteSwitch.ID == cmdData.GroupID</param>
		/// <param name="contact">Real port of the remote hardware used to detect switch state; used for RemoteHardwareOperation.StateChangeOccured( sender, EventArgsFireCommand where EventArgsFireCommand.Name=Button.Signal)</param>
		/// <param name="name">initial name of the remote switch</param>
		/// <param name="startupReadFeature">determines if this switch feature is enabled or disabled</param>
		/// <param name="selfControlFeature">determines if this switch feature is enabled or disabled</param>
		public RemoteSwitch(string signal, int id, int contact, string name, bool startupReadFeature, bool selfControlFeature) : base(id, name)
		{
			this.signal=signal;
			this.contact=contact;
			defaultName=name;
			Name=name;
			this.selfControlFeature=selfControlFeature;
			this.startupReadFeature=startupReadFeature;
		}
		
		/// <summary>
		/// Reset the name to the default name given in constructor
		/// </summary>
		public void Reset()
		{
			if(Name!=defaultName)
				Name=defaultName;
			if(this.startUpRead)
				this.startUpRead=false;
			this.CmdList.Clear();
		}
		
		/// <summary>
		/// Cast the signal name to string representation
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.signal;
		}
		
		/// <summary>
		/// Get the number of commands to be executed
		/// </summary>
		/// <returns></returns>
		public int GetCount()
		{
			return this.CmdList.Count;
		}
	}
}
