using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;

namespace Calderix.Remote
{
	/// <summary>
	/// Loads a Calderix Remote Project
	/// </summary>
	public class ProjectLoadFile
	{
		private string deviceName="";		// finally the device name is Calderix DX0-Remote
		private string required_version="1.0";	// required_version is used to detect incompatible files 
		private string type="remote";		// type is used to detect incompatible files 
		private string version="";		// version is used to detect incompatible files 
		
		private XmlTextReader xml;
		private List<LoadedRemoteSwitch> buttons;
		
		private bool groupsTag;
		
		// get's set to true when a relais command is loaded from the project file
		public bool ContainsNotSupportedFunctionsRelais=false;
		// get's set to true when a group command is loaded from the project file
		public bool ContainsNotSupportedFunctionsVolGroups=false;
		
		private class loadedRemoteCmd
		{
			public byte Flags, GroupID, DeviceAddr, DataCount, Command, ADR_MSB, ADR_LSB;
			public byte[] Data;
			public RemoteCommandFunction Function;
			public bool DecimalChannelAddressing;
			
			public loadedRemoteCmd()
			{
				DataCount=1;
				Data=new byte[8];
			}
		}
		
		/// <summary>
		/// return a list with the loaded buttons
		/// </summary>
		public List<LoadedRemoteSwitch> Buttons
		{
			get {return this.buttons;}
		}
		
		/// <summary>
		/// read the name of the stored remote device 
		/// </summary>
		public string DeviceName
		{
			get {return this.deviceName;}
		}
		
		/// <summary>
		/// read the version of the stored remote device project file
		/// </summary>
		public string DeviceVersion
		{
			get {return this.version;}
		}
		
		/// <summary>
		/// read the stored project type
		/// </summary>
		public string ProjectType
		{
			get {return this.type;}
		}
		
		/// <summary>
		/// read the required version used to distinguish incompatible project files
		/// </summary>
		public string RequiredVersion
		{
			get {return this.required_version;}
		}
		
		
		/// <summary>
		/// Load the project file frome file system
		/// </summary>
		/// <param name="filename">filename of the project file</param>
		public void LoadFile(string filename)
		{
			this.xml= new XmlTextReader(filename);
			this.loadFile();
		}
		
		/// <summary>
		/// Load corressponding project aasemloy from a file memory stream
		/// </summary>
		/// <param name="compressedStream">MemoryStream object containing the compressed XML project file</param>
		public void LoadFile(MemoryStream compressedStream)
		{
			MemoryStream decompresedStream= new MemoryStream();
			BinaryWriter bwriter= new BinaryWriter(decompresedStream);
			
			byte[] buffer=new byte[128];
			int read;
			
			compressedStream.Seek(0,SeekOrigin.Begin);		// reset stream position to begin before reading it frome file
			GZipStream gzips=new GZipStream(compressedStream,CompressionMode.Decompress);
			
			while(true)
			{
				// Each read refills the buffer from offset 0, and only the returned byte count is
				// written on. A final partial block is copied exactly, and stale bytes from
				// earlier reads are never written.
				read=gzips.Read(buffer,0,128);		// Must use 0, must not use stream_decomp.Read(buffer,0,read) because last bytes could remain. 
				if(read==0)
					break;
				bwriter.Write(buffer,0,read);
			}
			
			// Closing the GZipStream also closes compressedStream, because it was opened without
			// leaveOpen.
			gzips.Close();
			
			// BinaryWriter leaves the position at the end, so without this reset the XML reader
			// would see no data.
			decompresedStream.Position=0;		// reset the postion to 0 pos otherwise there will be only two bytes remainig
			this.xml=new XmlTextReader(decompresedStream);
			this.loadFile();
		}
		
		/// <summary>
		/// common function to load the xml structure
		/// </summary>
		private void loadFile()
		{
			// With no resolver, external DTDs and entities named in the file are never fetched.
			this.xml.XmlResolver=null;
			
			// Both flags are cleared on every load, so they describe only the most recent file.
			this.ContainsNotSupportedFunctionsRelais=false;
			this.ContainsNotSupportedFunctionsVolGroups=false;
			
			LoadedRemoteSwitch tmpRmtSw=null;
			loadedRemoteCmd tmpCmd=null;
			
			string currentNode="";
			
			// This is a single forward pass. Element order matters: commands attach to the button
			// most recently opened, and buttons are kept only after a buttons element has been
			// seen.
			while(this.xml.Read())
			{
				if(this.xml.NodeType==XmlNodeType.Element)
				{
					currentNode=this.xml.Name;
					
					switch(this.xml.Name)
					{
						case "project":
							while(this.xml.MoveToNextAttribute())
							{
								if(this.xml.Name=="required_version")
									this.required_version=this.xml.Value;
								if(this.xml.Name=="type")
									this.type=this.xml.Value;
							}
							break;
						case "remote":
							while(this.xml.MoveToNextAttribute())
							{
								if(this.xml.Name=="name")
									this.deviceName=this.xml.Value;
								if(this.xml.Name=="version")
									this.version=this.xml.Value;
							}
							break;
							
						case "groups":
							this.groupsTag=true;
							break;
						case "buttons":
							// A second buttons element replaces the list and drops any buttons
							// read before it.
							this.buttons=new List<LoadedRemoteSwitch>();
							break;
						case "button":
							int nr=0;
							bool havestartUpRead=false;
							string name="";
							while(this.xml.MoveToNextAttribute())
							{
								if(this.xml.Name=="nr")
									nr=int.Parse(this.xml.Value, System.Globalization.NumberStyles.Integer);
								if(this.xml.Name=="name")
								{
									// Names longer than 16 characters are cut. For example, a 20
									// character name keeps only its first 16.
									if(this.xml.Value.Length > 16)		// protect buffer from string size > 16 chars
										name=this.xml.Value.Substring(0,16);
									else
										name=this.xml.Value;
								}
								if(this.xml.Name=="chk")
									havestartUpRead=bool.Parse(this.xml.Value);
							}
							// Buttons numbered outside 1 to 32, or found before a buttons element,
							// are skipped. tmpRmtSw then stays null, so their cmd elements are
							// ignored too.
							if(this.buttons!=null && nr>=1 && nr <= 32)
							{
								tmpRmtSw=new LoadedRemoteSwitch(nr, "Button");
								tmpRmtSw.Name= name;
								tmpRmtSw.StartUpRead=havestartUpRead;
								this.buttons.Add(tmpRmtSw);
							}
							break;
						case "cmd":
							// tmpRmtSw is null outside a kept button, because it is cleared at
							// each button end tag.
							if(tmpRmtSw==null)		// ignore if no remote switch exists
								break;
							tmpCmd=new loadedRemoteCmd();
							while(this.xml.MoveToNextAttribute())
							{
								// assume every attribute as byte
								byte tmpByte=0;
								if(this.xml.Name!="function" && this.xml.Name!="mode")		// ignore function and mode because we want a number
									tmpByte=byte.Parse(this.xml.Value, System.Globalization.NumberStyles.Integer);
								
								switch(this.xml.Name)
								{
									case "function":
										if(this.xml.Value=="Volume")
											tmpCmd.Function=RemoteCommandFunction.Volume;
										if(this.xml.Value=="Mute")
											tmpCmd.Function=RemoteCommandFunction.Mute;
										break;
									case "cmd_flags":
										tmpCmd.Flags=tmpByte;
										break;
									case "mode":
										if(this.xml.Value=="dec")
											tmpCmd.DecimalChannelAddressing=true;
										break;
									case "group_id":
										tmpCmd.GroupID=tmpByte;
										if(tmpByte>0)
											this.ContainsNotSupportedFunctionsVolGroups=true;
										break;
									case "command":
										tmpCmd.Command=tmpByte;
										// Command 154 is still stored in tmpCmd, but the
										// conversion below drops it. Only the relais flag records
										// that it was present.
										if(tmpByte==154)
											this.ContainsNotSupportedFunctionsRelais=true;
										break;
									case "device":
										tmpCmd.DeviceAddr=tmpByte;
										break;
									case "adr_msb":
										tmpCmd.ADR_MSB=tmpByte;
										break;
									case "adr_lsb":
										tmpCmd.ADR_LSB=tmpByte;
										break;
								}
							}
							break;
					}
				}
				else if(this.xml.NodeType==XmlNodeType.EndElement)
				{
					switch(this.xml.Name)
					{
						case "button":
							tmpRmtSw=null;
							break;
					}
					currentNode="";
				}
				else if(this.xml.NodeType==XmlNodeType.Text)
				{
					if(currentNode=="cmd" && tmpRmtSw!=null && tmpCmd!=null)
					{
						// Reads at most 8 bytes of hex text, and DataCount becomes the number of
						// bytes decoded. For example, "FF9C01" gives DataCount 3 with Data = FF,
						// 9C, 01. Bytes beyond 8 are not read here.
						tmpCmd.DataCount=(byte)this.xml.ReadContentAsBinHex(tmpCmd.Data,0,8);		// get the current node content into data whit max. 8 bytes
						// A command is converted only when it has text content. An empty cmd
						// element adds nothing.
						this.convertRemoteCommandToCmdFunctionData(tmpRmtSw,tmpCmd);
						
					}
				}
			}
			this.xml.Close();
		}
		
		/// <summary>
		/// Common function used to convert a remote command to a cmdFunctionData command
		/// </summary>
		private void convertRemoteCommandToCmdFunctionData(LoadedRemoteSwitch remoteSwitch, loadedRemoteCmd cmd)
		{
			CmdFunctionData tmpCmd=null;

			// translate raw function commands to corressponding function type objects
			if(cmd.Command==150 && cmd.Function==RemoteCommandFunction.Mute && cmd.DataCount==3)
			{
				tmpCmd=new CmdMuteFunctionData(cmd.DeviceAddr, cmd.ADR_MSB);
				// Only bit 0 of the third data byte sets the on state, so both 0x01 and 0x03 mean
				// on.
				if((cmd.Data[2] & 0x1) == 0x1)
					((CmdMuteFunctionData)tmpCmd).On=true;
				else
					((CmdMuteFunctionData)tmpCmd).On=false;
			}
			else if(cmd.Command==5)
				tmpCmd=new CmdPresetFunctionData(cmd.DeviceAddr, cmd.ADR_LSB);
			else if(cmd.Command==129 && cmd.DataCount==3)
			{
				tmpCmd=new CmdRoutingFunctionData(cmd.DeviceAddr, cmd.ADR_MSB, cmd.ADR_LSB);
				SIGNED_WORD sw=new SIGNED_WORD();	// use for ULONG2 to WORD conversions
				// Gain is the word built from Data[0] as H and Data[1] as L, divided by 10. A word
				// of 125 gives a gain of 12.5.
				sw.H=cmd.Data[0];
				sw.L=cmd.Data[1];
				((CmdRoutingFunctionData)tmpCmd).Gain=(double)sw.Word/10.0;
				if((cmd.Data[2] & 0x1) == 0x1)
					((CmdRoutingFunctionData)tmpCmd).On=true;
				else
					((CmdRoutingFunctionData)tmpCmd).On=false;
			}
			else if(cmd.Command==150 && cmd.Function==RemoteCommandFunction.Volume && cmd.DataCount==3)
			{
				tmpCmd=new CmdVolumeFunctionData(cmd.DeviceAddr, cmd.ADR_MSB);
				SIGNED_WORD sw=new SIGNED_WORD();	// use for ULONG2 to WORD conversions
				sw.H=cmd.Data[0];
				sw.L=cmd.Data[1];
				((CmdVolumeFunctionData)tmpCmd).Gain=(double)sw.Word/10.0;
			}
			else if(cmd.Command==12 && cmd.DataCount==1)
			{
				bool on=false;
				// Standby needs exactly one data byte, and bit 0 of that byte selects on.
				if((cmd.Data[0] & 0x1) == 0x1)
					on=true;
				tmpCmd=new CmdStandbyFunctionData(cmd.DeviceAddr, on);
			}
			
			// just add if command was parsed correctly
			if(tmpCmd!=null)
			{
				tmpCmd.DecimalChannelAddressing=cmd.DecimalChannelAddressing;
				remoteSwitch.CmdList.Add(tmpCmd);
			}
		}
	}
}
