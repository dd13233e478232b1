using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;

namespace Calderix.Remote
{
	/// <summary>
	/// Builds the project XML in memory. Use it in this order: constructor, WriteRemoteDevice, then
	/// WriteButtons or WriteMenu followed by their buttons, then exactly one of SaveToFile or
	/// GetCompressedStream. Both of those close the writer, so only one can be called.
	/// </summary>
	public class ProjectSaveFile
	{
		private XmlTextWriter xml;
		private MemoryStream stream;
		
		/// <summary>
		/// Acts as a 0/1 counter: each new buttons or menu section first closes the previous one,
		/// so sections never nest.
		/// </summary>
		private int openElement=0;				// used to store if close elements are missing
		private int openDeviceElement=0;		// used to store if close elements are missing
		
		
		public ProjectSaveFile(string required_version)
		{
			this.stream=new System.IO.MemoryStream();			// project file is stored in this memory block
			// The file is ASCII, so characters outside ASCII in names are not kept as written.
			this.xml= new System.Xml.XmlTextWriter(this.stream, System.Text.Encoding.ASCII);
			
            this.xml.Formatting=Formatting.Indented;
			
			this.xml.WriteStartDocument();
			this.xml.WriteComment(String.Format("Calderix Audio Soft {0}",Application.ProductVersion));
			this.xml.WriteStartElement("project");
			this.xml.WriteStartAttribute("type");
			this.xml.WriteValue("remote");
			this.xml.WriteStartAttribute("required_version");
			this.xml.WriteValue(required_version);
		}
		
		/// <summary>
		/// save file to file system
		/// </summary>
		/// <param name="filename"></param>
		public void SaveToFile(string filename)
		{
			// Closes the innermost open element first (section, then remote) before closing
			// project. Reversing this order would end the wrong element.
			this.writeEndElementIfRequired();
			this.writeDeviceEndElementIfRequired();
			this.xml.WriteEndElement();
			this.xml.Flush();
			FileStream fstream=new System.IO.FileStream(filename,FileMode.Create);
			this.stream.WriteTo(fstream);
			fstream.Close();
			this.xml.Close();
		}
		
		/// <summary>
		/// Get the project file as a stored memory stream pointer
		/// </summary>
		/// <returns></returns>
		public MemoryStream GetCompressedStream()
		{
			this.writeEndElementIfRequired();
			this.writeDeviceEndElementIfRequired();
			this.xml.WriteEndElement();
			this.xml.Flush();
			MemoryStream gzip= new System.IO.MemoryStream();
			// leaveOpen is true so the returned stream stays usable after gzips is closed. Its
			// position is left at the end, and the loader seeks to 0 itself.
			GZipStream gzips=new GZipStream(gzip,CompressionMode.Compress,true);
			this.stream.Position=0;		// reset stream pointer to read memoey block correctly
			// GetBuffer can be longer than the data, so only Length bytes are compressed.
			gzips.Write(this.stream.GetBuffer(),0,(int)this.stream.Length);
			gzips.Close();
			this.xml.Close();
			return gzip;
		}
		
		/// <summary>
		/// Close element for xml tag buttons or menu if last element was not	closed
		/// </summary>
		private void writeEndElementIfRequired()
		{
			if(this.openElement>0)
			{
				
				this.xml.WriteEndElement();
				this.openElement--;
			}
		}
		
		/// <summary>
		/// Close element for xml tag remote if last element was not closed
		/// </summary>
		private void writeDeviceEndElementIfRequired()
		{
			if(this.openDeviceElement>0)
			{
				this.xml.WriteEndElement();
				this.openDeviceElement--;
			}
		}
		
		/// <summary>
		/// Write remote section
		/// </summary>
		/// <param name="name"></param>
		/// <param name="deviceClass"></param>
		/// <param name="version"></param>
		public void WriteRemoteDevice(string name, int deviceClass, string version)
		{
			this.writeDeviceEndElementIfRequired();
			this.openDeviceElement++;
			this.xml.WriteStartElement("remote");
			
			this.xml.WriteStartAttribute("name");
			this.xml.WriteValue(name);
			this.xml.WriteEndAttribute();
			
			this.xml.WriteStartAttribute("class");
			this.xml.WriteValue("0x"+String.Format("{0:X4}",deviceClass));
			this.xml.WriteEndAttribute();
		
			this.xml.WriteStartAttribute("version");
			this.xml.WriteValue(version);
			this.xml.WriteEndAttribute();
		}
		
		/// <summary>
		/// Write buttons section
		/// </summary>
		public void WriteButtons()
		{
			this.writeEndElementIfRequired();
			this.openElement++;
			this.xml.WriteStartElement("buttons");
		}
		
		/// <summary>
		/// Write menu section
		/// </summary>
		public void WriteMenu()
		{
			this.writeEndElementIfRequired();
			this.openElement++;
			this.xml.WriteStartElement("menu");
		}
		
		/// <summary>
		/// Write individual button
		/// </summary>
		/// <param name="btn"></param>
		public void WriteButton(RemoteCommands btn)
		{
			this.xml.WriteStartElement("button");
			
			this.xml.WriteStartAttribute("nr");
			this.xml.WriteValue(btn.Number);
			this.xml.WriteEndAttribute();
			
			this.xml.WriteStartAttribute("name");
			this.xml.WriteValue(btn.Name);
			this.xml.WriteEndAttribute();
			
			// chk is written only for RemoteSwitch buttons with the startup read feature. The
			// loader's StartUpRead setter also forces false when that feature is off.
			if((btn as RemoteSwitch) !=null && ((RemoteSwitch) btn).StartUpReadFeature)	// only save "chk" if it's enabled, save space
			{
				this.xml.WriteStartAttribute("chk");
				this.xml.WriteValue(btn.StateCheckOnPowerUp);
				this.xml.WriteEndAttribute();
			}
			
			foreach(RemoteCommand cmd in btn.CmdList)
			{
				this.xml.WriteStartElement("cmd");
				if (cmd.Function!=RemoteCommandFunction.Default)
				{
					this.xml.WriteStartAttribute("function");
					switch(cmd.Function)
					{
					case RemoteCommandFunction.Volume:
						this.xml.WriteValue("Volume");
						break;
					case RemoteCommandFunction.Mute:
						this.xml.WriteValue("Mute");
						break;
					}
				}
				this.xml.WriteStartAttribute("command");
				this.xml.WriteValue(cmd.Command);
				
				this.xml.WriteStartAttribute("device");
				this.xml.WriteValue(cmd.DeviceAddr);
				
				if(cmd.DecimalChannelAddressing)
				{
					this.xml.WriteStartAttribute("mode");
					this.xml.WriteValue("dec");
				}
				
				this.xml.WriteStartAttribute("adr_msb");
				this.xml.WriteValue(cmd.ADR_MSB);
				
				this.xml.WriteStartAttribute("adr_lsb");
				this.xml.WriteValue(cmd.ADR_LSB);
				
				// Closes the last open attribute. Starting each new attribute closes the previous
				// one on its own.
				this.xml.WriteEndAttribute();
				
				// Only DataCount bytes are written as hex text. The loader later reads this text
				// back as BinHex, at most 8 bytes.
				this.xml.WriteBinHex(cmd.Data,0,cmd.DataCount);		// 0 means start index, count is the number of bytes
				this.xml.WriteEndElement();
			}
			
			this.xml.WriteEndElement();
		}
	}
}
