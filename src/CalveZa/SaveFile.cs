/*
 * Builds an XML description of one or more devices' settings in memory and writes it to disk in
 * one step. The constructor starts the document and, for a project, opens a project root.
 * FeedDevice, FeedGroups, FeedSpeakerStacks and the channel-config methods then append child
 * elements through the one shared XmlTextWriter, and SaveToFile closes the root, flushes and
 * copies the buffered bytes to the file. For each device, FeedDevice writes the project-only
 * layout, standby, power-save, switch and preset-name elements, then savePreset walks the device's
 * data list and hands each entry, by its runtime type, to a small writer method. In any other mode
 * only the preset element is written for a device, and savePreset also derives the name that
 * Filename later cleans.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.GUI;
using Calderix.Focus;
using Calderix.SpeakerArray;
using CalveZa.ChannelList;

namespace CalveZa
{
	/// <summary>
	/// Writes one document per instance: the constructor's start calls and SaveToFile's closing
	/// calls frame everything fed in between, so Feed calls must come after construction and before
	/// SaveToFile, which closes the writer.
	/// </summary>
	class SaveFile
	{
		/// <summary>
		/// Written on the project root, the groups element and each preset element; StackVersion is
		/// used only on the stacks element.
		/// </summary>
		public const string Version = "1.0";

		public const string StackVersion = "1.0";

		/// <summary>
		/// Only Project adds the root, the device wrapper and the project-only parts of each device
		/// and preset; any other value skips them.
		/// </summary>
		private SaveFileType type;

		private XmlTextWriter xml;

		/// <summary>
		/// Holds the whole document until SaveToFile copies it to disk, so nothing touches the file
		/// system while content is being fed.
		/// </summary>
		private MemoryStream stream;

		/// <summary>
		/// Set by savePreset from the current preset number and name; stays empty when no device
		/// has a CurrentPresetName entry. Read only through the Filename property.
		/// </summary>
		private String filename = "";

		/// <summary>
		/// Receives the exception message when SaveToFile fails; otherwise it keeps its last value.
		/// </summary>
		public string Message = "";

		private FocusLinePanel focusLine;

		public SaveFile(SaveFileType type)
		{
			this.type = type;

			stream = new MemoryStream();
			// The writer targets the memory stream with UTF-8 encoding; indented formatting only
			// affects layout.
			xml = new XmlTextWriter(stream, Encoding.UTF8);
			xml.Formatting = Formatting.Indented;
			xml.WriteStartDocument();
			// The comment carries the running application's product version, so a saved file
			// records which build produced it.
			xml.WriteComment(String.Format("CalveZa {0}", Application.ProductVersion));
			// Only a project gets a root element here; it is left open and closed in SaveToFile.
			if (type == SaveFileType.Project)
			{
				xml.WriteStartElement("project");
				// Attributes are opened with WriteStartAttribute and filled with WriteValue; the
				// writer closes each one when the next attribute or element call arrives, which is
				// why no WriteEndAttribute appears anywhere.
				xml.WriteStartAttribute("type");
				xml.WriteValue("audio");
				xml.WriteStartAttribute("version");
				xml.WriteValue(Version);
			}
		}

		public void SetFocusLine(FocusLinePanel focusLine)
		{
			this.focusLine = focusLine;
		}

		/// <summary>
		/// In project mode this opens a device element, writes identity attributes, layout,
		/// standby, power-save, switch settings and speaker and amplifier preset names, then the
		/// preset; in any other mode only the preset element is written, unwrapped.
		/// </summary>
		public void FeedDevice(CalderixDevice device)
		{
			if (type == SaveFileType.Project)
			{
				xml.WriteStartElement("device");
				xml.WriteStartAttribute("id");
				xml.WriteValue(device.Status.DeviceAddr);
				xml.WriteStartAttribute("class");
				// The class is written as 0x plus at least four upper-case hex digits, e.g. 418
				// becomes "0x01A2".
				xml.WriteValue("0x" + String.Format("{0:X4}", device.Status.DeviceClassWithHw));
				xml.WriteStartAttribute("name");
				xml.WriteValue(device.Status.DeviceName);
				xml.WriteStartAttribute("alias");
				xml.WriteValue(device.Alias.Name);
				xml.WriteStartAttribute("version");
				xml.WriteValue(device.Status.VersionString);

				// layout of gui elements
				this.saveLayout(device);

				// save standby status
				this.saveStandby(device);

				// save auto powersave
				this.saveAutoPowerSave(device);

				this.saveSwitchConfiguration(device);

				// Every CurrentSpeakerPresetName and CurrentAmplifierPreset entry in the data list
				// produces its own element, so several channels give several elements.
				foreach (Calderix.Communication.Types.DataType d in device.Data)
				{
					//save the speaker preset to the project file
					if (d is CurrentSpeakerPresetName)
					{
						this.saveSpeakerPreset((CurrentSpeakerPresetName)d);
					}

					//save the amp preset to the project file
					if (d is CurrentAmplifierPreset)
					{
						this.saveAmplifierPreset((CurrentAmplifierPreset)d);
					}
				}
			}

			// save device presets
			this.savePreset(device);

			if (type == SaveFileType.Project)
			{
                // Closes the device element; it must follow savePreset so that the preset ends up
                // inside it.
                xml.WriteEndElement(); // device
			}
		}

		/// <summary>
		/// Writes a groups element even when the list is empty; only volume-group widgets and
		/// custom widgets contribute children, and other element kinds are passed over.
		/// </summary>
		public void FeedGroups(List<GuiElementBase> elements)
		{
            
            xml.WriteStartElement("groups");
            xml.WriteStartAttribute("version");
            xml.WriteValue(Version);
            

			foreach( GuiElementBase e in elements)
			{
				
				if(e is GuiVolumeGroupWidget)
				{
					this.saveVolumeGroup((GuiVolumeGroupWidget)e);
				}
				else if(e is GuiCustomWidget)
				{
					this.saveCustomWidget((GuiCustomWidget)e);
				}
			}
            xml.WriteEndElement(); // groups
		}


		public void FeedSpeakerStacks(List<SpeakerCombineEventArgs> stacks)
		{

			// An empty list writes nothing at all, so a file without stacks has no stacks element.
			if (stacks.Count > 0)
			{
				xml.WriteStartElement("stacks");
				xml.WriteStartAttribute("version");
				xml.WriteValue(StackVersion);

				foreach (SpeakerCombineEventArgs s in stacks)
				{
					xml.WriteStartElement("stack");
					// Distance is written only when positive; zero or a negative value leaves the
					// attribute out.
					if (s.Distance > 0)
					{
						xml.WriteStartAttribute("distance");
						xml.WriteValue(s.Distance);
					}
					foreach (CombinedSpeaker sp in s.List)
					{
						xml.WriteStartElement("speaker");
						xml.WriteStartAttribute("id");
						xml.WriteValue(sp.Id);
						xml.WriteStartAttribute("channel");
						xml.WriteValue(sp.Channel);
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Output and input configurations share writeChannelConfig and differ only in the wrapper
		/// element and the channel attribute name.
		/// </summary>
		public void FeedChannelConfig(List<ChannelViewGroup> groups, List<ChannelViewGroupConfig> config)
		{
			xml.WriteStartElement("channelconfig");
			this.writeChannelConfig(groups, config, false);
			xml.WriteEndElement();
		}

		public void FeedInputChannelConfig(List<ChannelViewGroup> groups, List<ChannelViewGroupConfig> config)
		{
			xml.WriteStartElement("inputchannelconfig");
			this.writeChannelConfig(groups, config, true);
			xml.WriteEndElement();
		}

		/// <summary>
		/// For each group this scans the whole config list and writes the entries that belong to
		/// it, so entries follow the order of the groups list and, within a group, config-list
		/// order. Entries whose group is not in the list are not written, and the cost is groups
		/// times configs.
		/// </summary>
		private void writeChannelConfig(List<ChannelViewGroup> groups, List<ChannelViewGroupConfig> config, bool inputs)
		{

			foreach (ChannelViewGroup g in groups)
			{
				xml.WriteStartElement("channelgroup");
				xml.WriteStartAttribute("name"); xml.WriteValue(g.Name);
				// The colour is the ARGB value as eight upper-case hex digits, e.g. opaque red is
				// written FFFF0000.
				xml.WriteStartAttribute("color"); xml.WriteValue(String.Format("{0:X8}", g.Color.ToArgb()));

				foreach (ChannelViewGroupConfig c in config)
				{
					if (c.Group == g)
					{
						xml.WriteStartElement("channel");
						xml.WriteStartAttribute("device"); xml.WriteValue(c.DeviceAddr);
						if (inputs)
						{
							xml.WriteStartAttribute("input_channel");
						}
						else
						{
							xml.WriteStartAttribute("channel");
						}
						xml.WriteValue(c.Channel);
						xml.WriteEndElement();
					}
				}
				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a widget element for each of the device's widgets, then a speaker element for
		/// each SpeakerPosition entry in the data list.
		/// </summary>
		private void saveLayout(CalderixDevice device)
		{
            xml.WriteStartElement("layout");

			foreach (GuiWidget wdg in device.Widgets)
			{
                xml.WriteStartElement("widget");//<widget  name="Controls" x="0" y="128" visible="True" 
				xml.WriteStartAttribute("name");
				xml.WriteValue(wdg.Name);
				xml.WriteStartAttribute("x");
				xml.WriteValue(wdg.X);
				xml.WriteStartAttribute("y");
				xml.WriteValue(wdg.Y);
				xml.WriteStartAttribute("visible");
				xml.WriteValue(wdg.Visible);
				xml.WriteStartAttribute("nopos");
				xml.WriteValue(wdg.NoPos);
				xml.WriteEndElement();
			}

			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is SpeakerPosition)
				{
					SpeakerPosition sp = (SpeakerPosition)d;

					xml.WriteStartElement("speaker");
					xml.WriteStartAttribute("channel");
					xml.WriteValue(sp.Channel);
					xml.WriteStartAttribute("x");
					xml.WriteValue(sp.X);
					xml.WriteStartAttribute("y");
					xml.WriteValue(sp.Y);
					xml.WriteStartAttribute("z");
					xml.WriteValue(sp.Z);

					// For the widget whose channel matches the speaker position, every member of
					// its group list becomes a grouped child naming that member's device and
					// channel; a null list adds nothing.
					foreach (GuiSpeakerWidget sw in device.SpeakerWidgets)
					{
						if (sp.Channel == sw.Channel)
						{
							if (sw.SpkGroupList != null)
							{
								foreach (GuiSpeakerWidget w in sw.SpkGroupList)
								{
									xml.WriteStartElement("grouped");
									xml.WriteStartAttribute("device");
									xml.WriteValue(w.DeviceAddr);
									xml.WriteStartAttribute("channel");
									xml.WriteValue(w.Channel);
									xml.WriteEndElement();
								}
							}
						}
					}

					xml.WriteEndElement();
				}
			}

            xml.WriteEndElement();//layout
		}

		/// <summary>
		/// The standby element is always written. Its value starts false and is replaced by each
		/// Standby or BittnerStandby entry, so the last matching entry in the list decides.
		/// </summary>
		private void saveStandby(CalderixDevice device)
		{
            xml.WriteStartElement("standby");
            xml.WriteStartAttribute("standby");
			bool stdby = false;
			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is Standby)
				{
					stdby = ((Standby)d).IsStandby;
				}
				if (d is BittnerStandby)
				{
					stdby = ((BittnerStandby)d).Standby;
				}
			}
			xml.WriteValue(stdby);
			xml.WriteEndElement();
		}

		private void saveAutoPowerSave(CalderixDevice device)
		{
			
			// -1 marks "not found": the element is written only if an AutoPowerSave entry exists
			// and its time is zero or more. With several entries the last one wins.
			int time = -1;
			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is AutoPowerSave)
				{
					time = ((AutoPowerSave)d).Time;
				}
			}

			if (time >= 0)
			{
				xml.WriteStartElement("autopowersave");
				xml.WriteStartAttribute("time");
				xml.WriteValue(time);
				xml.WriteEndElement();
			}
			

		}

		/// <summary>
		/// One switchconfiguration element is written per SwitchConfiguration entry; its
		/// switch_number attribute takes the entry's DspAddrMsb.
		/// </summary>
		private void saveSwitchConfiguration(CalderixDevice device)
		{
			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is SwitchConfiguration)
				{
					SwitchConfiguration sc = d as SwitchConfiguration;

					xml.WriteStartElement("switchconfiguration");
					xml.WriteStartAttribute("switch_number");
					xml.WriteValue(sc.DspAddrMsb);
					xml.WriteStartAttribute("close_command");
					xml.WriteValue(sc.CloseCommand);
					xml.WriteStartAttribute("close_value");
					xml.WriteValue(sc.CloseValue);
					xml.WriteStartAttribute("open_command");
					xml.WriteValue(sc.OpenCommand);
					xml.WriteStartAttribute("open_value");
					xml.WriteValue(sc.OpenValue);
					xml.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Returns the name built by savePreset with every character outside the allowed set
		/// replaced by a space, so the length stays the same, e.g. "007 Live/Set" becomes "007 Live
		/// Set".
		/// </summary>
		public String Filename
		{
			get
			{
				// remove bad charaters from name
				StringBuilder out_ = new StringBuilder();
				// The character class admits ASCII letters, digits, period, comma, space and the
				// vertical bar; hyphen and underscore are let through by the explicit checks in
				// the loop.
				Regex regex = new Regex("[A-Z|a-z|0-9|.|,| ]");

				for (int i = 0; i < this.filename.Length; i++)
				{
					// Each character is tested on its own, so the regex only ever has to match a
					// one-character string.
					if (regex.IsMatch(new string(this.filename[i], 1)) || this.filename[i]=='-'||this.filename[i]=='_')
					{
						out_.Append(this.filename[i]);
					}
					else
					{
						out_.Append(' ');
					}
				}
				return out_.ToString();
			}
		}

		/// <summary>
		/// Opens a preset element and adds the name and number from the last CurrentPresetName
		/// entry, plus class and id in project mode. It then writes one element per recognised data
		/// entry in list order, focus data if the device has a line focus, and link buffers unless
		/// classic two-channel link mode is on.
		/// </summary>
		private void savePreset(CalderixDevice device)
		{


			xml.WriteStartElement("preset");
			xml.WriteStartAttribute("type");
			xml.WriteValue("audio");
			xml.WriteStartAttribute("version");
			xml.WriteValue(Version);

			CurrentPresetName cpn = null;
			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is CurrentPresetName)
				{
					cpn = (CurrentPresetName)d;
				}
			}
			if (cpn != null)
			{
				xml.WriteStartAttribute("name");
				xml.WriteValue(cpn.Name);
				xml.WriteStartAttribute("nr");
				xml.WriteValue(cpn.Nr);
				// The number is padded to three digits plus a space, then the name or "Untitled"
				// follows: number 7 with name "Live" gives "007 Live", and with an empty name "007
				// Untitled". Each device with a preset name overwrites the previous value, so the
				// last device fed decides.
				this.filename = cpn.Nr.ToString("000") + " ";
				if (cpn.Name != "")
				{
					this.filename += cpn.Name;
				}
				else
				{
					this.filename += "Untitled";
				}
			}

			// These attributes must be written before the first child element below, while the
			// preset start tag is still open.
			if (type == SaveFileType.Project)
			{
				xml.WriteStartAttribute("class");
				xml.WriteValue("0x" + String.Format("{0:X4}", device.Status.GetDeviceClassWithHw()));
				xml.WriteStartAttribute("id");
				xml.WriteValue(device.Status.DeviceAddr);
			}
			// Dispatch is by runtime type, and the first matching test wins, so the order matters
			// only if one data type derives from another. Entries of any other type are skipped.
			foreach (Calderix.Communication.Types.DataType d in device.Data)
			{
				if (d is Volume)
				{
					this.saveVolume((Volume)d);
				}
				else if (d is Routing)
				{
					this.saveRouting((Routing)d);
				}
				else if (d is Filter)
				{
					this.saveFilter((Filter)d);
				}
				else if (d is Dynamic)
				{
					this.saveDynamic((Dynamic)d);
				}
				else if (d is DynamicTime)
				{
					this.saveDynamicTime((DynamicTime)d);
				}
				else if (d is DynamicGain)
				{
					this.saveDynamicGain((DynamicGain)d);
				}
				else if (d is SystemDelay)
				{
					this.saveDelay((SystemDelay)d);
				}
				else if (d is Xover)
				{
					// Crossover entries are written only when DspAddrLsb is 2 or less; the others
					// are dropped.
					if (d.DspAddrLsb <= 2)
					{
						saveXover((Xover)d);
					}
				}
				else if (d is Gate)
				{
					this.saveGate((Gate)d);
				}
				else if (d is GateTime)
				{
					this.saveGateTime((GateTime)d);
				}
				else if (d is ChannelName)
				{
					this.saveOutputChannelName((ChannelName)d);
				}
				else if (d is Link)
				{
					this.saveLink((Link)d);
				}
				else if (d is DeviceAlias)
				{
					this.saveAlias((DeviceAlias)d);
				}
				else if (d is Mono)
				{
					this.saveMono((Mono)d);
				}
				else if (d is CardioidSwitch)
				{
					this.saveCardioidSwitch((CardioidSwitch)d);
				}
				else if (d is SlaveSub)
				{
					this.saveSlaveSub((SlaveSub)d);
				}
				else if (d is ErrorConfig)
				{
					this.saveErrorConfig((ErrorConfig)d);
				}
			}

			// if a focus line is connected to this device, save Compatibility data
			if (device.IsLineFocusDevice)
			{
				saveFocus1xCompatible(device.Data);
			}

			// Save link data
			if (!device.Classic2ChannelLinkMode)
			{
				// The widget named "Controls" writes the device-wide link buffer with id 0; every
				// other widget writes its own buffer under its LinkId.
				foreach (GuiWidget wdg in device.Widgets)
				{
					if (wdg.Name == "Controls")
					{
						saveLinks(device);
					}
					else
					{
						saveLinks(wdg);
					}
				}
			}

			// Closes the preset element; in project mode the device element stays open for
			// FeedDevice to close.
			xml.WriteEndElement(); // preset
		}

		/// <summary>
		/// Closes the project root, flushes the writer into the memory stream and copies the whole
		/// buffer to the named file, which is created or overwritten. Any exception is caught, its
		/// message is stored in Message and false is returned; true means the file was written.
		/// </summary>
		public Boolean SaveToFile(String filename)
		{

			try
			{
				if (type == SaveFileType.Project)
				{
                    xml.WriteEndElement(); // project
				}
				// The flush must come before WriteTo, or text still buffered in the writer would
				// be missing from the copied bytes.
				xml.Flush();

				FileStream fs = new FileStream(filename, FileMode.Create);
				stream.WriteTo(fs);
				fs.Close();
				// Closing the writer ends the document, so no further Feed call can be made on
				// this instance afterwards.
				xml.Close();
				return true;
			}
			catch (Exception e)
			{
				Message = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Maps input data to the "input_channel" attribute name and every other channel type to
		/// "channel", so one element name serves both.
		/// </summary>
		private string getChannelAttributeString(Calderix.Communication.Types.DataType d)
		{
			if (d.ChannelType == ChannelType.Input)
			{
				return "input_channel";
			}
			else
			{
				return "channel";
			}
		}

		private void saveVolume(Volume volume)
		{
			xml.WriteStartElement("volume");
			xml.WriteStartAttribute(this.getChannelAttributeString(volume));  xml.WriteValue(volume.Channel);
			// Gains are rounded to one decimal place before writing, e.g. -3.27 becomes -3.3.
			xml.WriteStartAttribute("gain");    xml.WriteValue(Math.Round(volume.Gain, 1));
			xml.WriteStartAttribute("on");      xml.WriteValue(volume.On);
			xml.WriteStartAttribute("inv");     xml.WriteValue(volume.Inv);
			xml.WriteEndElement();
		}

		private void saveRouting(Routing routing)
		{
			xml.WriteStartElement("routing");
			// Routing always uses the plain channel attribute, and its FunctionIndex is written
			// under the input attribute.
			xml.WriteStartAttribute("channel"); xml.WriteValue(routing.Channel);
			xml.WriteStartAttribute("input");   xml.WriteValue(routing.FunctionIndex);
			xml.WriteStartAttribute("gain");    xml.WriteValue(Math.Round(routing.Gain, 1));
			xml.WriteStartAttribute("on");      xml.WriteValue(routing.On);
			xml.WriteStartAttribute("inv");     xml.WriteValue(routing.Inv);
			xml.WriteEndElement();
		}

		private void saveFilter(Filter equalizer)
		{
			
			xml.WriteStartElement("filter");
			xml.WriteStartAttribute(this.getChannelAttributeString(equalizer));    xml.WriteValue(equalizer.Channel);
			xml.WriteStartAttribute("index");      xml.WriteValue(equalizer.FunctionIndex);
			xml.WriteStartAttribute("gain");       xml.WriteValue(Math.Round(equalizer.Gain,1));
			xml.WriteStartAttribute("frequency");  xml.WriteValue(equalizer.Freq);
			xml.WriteStartAttribute("q");          xml.WriteValue(Math.Round(equalizer.Q,1));
			xml.WriteStartAttribute("on");         xml.WriteValue(equalizer.On);
			xml.WriteEndElement();
		}

		private void saveDynamic(Dynamic dynamic)
		{
			
			xml.WriteStartElement("dynamic");
			xml.WriteStartAttribute(this.getChannelAttributeString(dynamic));    xml.WriteValue(dynamic.Channel);
			xml.WriteStartAttribute("limit");       xml.WriteValue(Math.Round(dynamic.Limit,1));
			xml.WriteStartAttribute("compress");     xml.WriteValue(Math.Round(dynamic.Compress,1));
			xml.WriteStartAttribute("ratio");      xml.WriteValue(Math.Round(dynamic.Ratio,1));
			xml.WriteStartAttribute("on");         xml.WriteValue(dynamic.On);
			xml.WriteEndElement();
		}

		private void saveDynamicTime(DynamicTime dynamicTime)
		{
			
			xml.WriteStartElement("dynamictime");
			xml.WriteStartAttribute(this.getChannelAttributeString(dynamicTime));    xml.WriteValue(dynamicTime.Channel);
			xml.WriteStartAttribute("attack");         xml.WriteValue(Math.Round(dynamicTime.Attack,1));
			xml.WriteStartAttribute("release");        xml.WriteValue(Math.Round(dynamicTime.Release,1));
			xml.WriteEndElement();
		}

		private void saveDynamicGain(DynamicGain dynamicGain)
		{
			
			xml.WriteStartElement("dynamicgain");
			xml.WriteStartAttribute(this.getChannelAttributeString(dynamicGain));    xml.WriteValue(dynamicGain.Channel);
			xml.WriteStartAttribute("gain");         xml.WriteValue(Math.Round(dynamicGain.Gain,1));
			xml.WriteEndElement();
		}

		private void saveXover(Xover xover)
		{
			xml.WriteStartElement("xover");
			xml.WriteStartAttribute(this.getChannelAttributeString(xover));    xml.WriteValue(xover.Channel);
			// The crossover type is written in its integer form.
			xml.WriteStartAttribute("type");        xml.WriteValue(xover.TypeInt);
			xml.WriteStartAttribute("frequency");   xml.WriteValue(xover.Frequency);
			xml.WriteStartAttribute("on");          xml.WriteValue(xover.On);
			xml.WriteEndElement();
		}

		private void saveDelay(SystemDelay delay)
		{
			
			xml.WriteStartElement("delay");
			xml.WriteStartAttribute(this.getChannelAttributeString(delay));    xml.WriteValue(delay.Channel);
			// The delay keeps two decimals, e.g. 1.234 becomes 1.23.
			xml.WriteStartAttribute("delay");   xml.WriteValue(Math.Round(delay.Delay,2));
			xml.WriteStartAttribute("on");      xml.WriteValue(delay.On);
			xml.WriteEndElement();
		}

		private void saveGate(Gate gate)
		{
			
			xml.WriteStartElement("gate");
			xml.WriteStartAttribute(this.getChannelAttributeString(gate));    xml.WriteValue(gate.Channel);
			xml.WriteStartAttribute("threshold");        xml.WriteValue(Math.Round(gate.Threshold,1));
			xml.WriteStartAttribute("on");         xml.WriteValue(gate.On);
			xml.WriteEndElement();
		}

		private void saveGateTime(GateTime gateTime)
		{
			
			xml.WriteStartElement("gatetime");
			xml.WriteStartAttribute(this.getChannelAttributeString(gateTime));    xml.WriteValue(gateTime.Channel);
			xml.WriteStartAttribute("release");      xml.WriteValue(gateTime.Release);
			xml.WriteEndElement();
		}

		private void saveOutputChannelName(ChannelName channelName)
		{
			xml.WriteStartElement("outputchannelname");
			xml.WriteStartAttribute(this.getChannelAttributeString(channelName));    xml.WriteValue(channelName.Channel);
			xml.WriteStartAttribute("name");         xml.WriteValue(channelName.Name);
			xml.WriteEndElement();
		}

		private void saveSpeakerPreset(CurrentSpeakerPresetName spk)
		{
			xml.WriteStartElement("speakerpreset");
			xml.WriteStartAttribute("channel"); xml.WriteValue(spk.Channel);
			xml.WriteStartAttribute("name");
			xml.WriteValue(spk.Name);
			xml.WriteStartAttribute("nr");  xml.WriteValue(spk.Nr);
			// Company and speaker identifiers are cast to int, so the file holds numbers rather
			// than names.
			xml.WriteStartAttribute("company"); xml.WriteValue((int)spk.CompanyId);
			xml.WriteStartAttribute("speaker"); xml.WriteValue((int)spk.SpeakerId);
			xml.WriteStartAttribute("version"); xml.WriteValue(spk.VersionString);
			xml.WriteEndElement();
		}

		private void saveAmplifierPreset(CurrentAmplifierPreset amp)
		{
			xml.WriteStartElement("amplifierpreset");

			xml.WriteStartAttribute("channel"); xml.WriteValue(amp.Channel);
			xml.WriteStartAttribute("name");
			xml.WriteValue(amp.Name);
			xml.WriteStartAttribute("nr");  xml.WriteValue(amp.Nr);
			// Gain and peak power are added only when IsAmpDataValid reports valid data; otherwise
			// only channel, name and number appear.
			if (amp.IsAmpDataValid())
			{
				xml.WriteStartAttribute("gain");    xml.WriteValue(amp.Gain);
				xml.WriteStartAttribute("pwrpeak"); xml.WriteValue(amp.PwrPeak);
			}
			xml.WriteEndElement();
		}

		private void saveLink(Link link)
		{
			xml.WriteStartElement("link");
			// The link flags are stored as their integer value.
			xml.WriteStartAttribute("value"); xml.WriteValue((int)link.LinkFlags);
			xml.WriteEndElement();
		}

		private void saveMono(Mono mono)
		{
			xml.WriteStartElement("mono");
			xml.WriteStartAttribute("value"); xml.WriteValue(mono.On);
			xml.WriteEndElement();
		}
		private void saveCardioidSwitch(CardioidSwitch cardioidSwitch)
		{
			xml.WriteStartElement("cardioid");
			xml.WriteStartAttribute("value"); xml.WriteValue(cardioidSwitch.On);
			xml.WriteEndElement();
		}
		private void saveSlaveSub(SlaveSub slaveSub)
		{
			xml.WriteStartElement("slavesub");
			xml.WriteStartAttribute("value"); xml.WriteValue(slaveSub.On);
			xml.WriteEndElement();
		}
		private void saveErrorConfig(ErrorConfig errorConfig)
		{
			
			xml.WriteStartElement("errorconfig");
			xml.WriteStartAttribute("index"); xml.WriteValue(errorConfig.FunctionIndex);
			xml.WriteStartAttribute("value"); xml.WriteValue(errorConfig.On);
			xml.WriteEndElement();
		}

		/// <summary>
		/// Writes the device-wide link buffer as hex text, and only when the device has a link
		/// group.
		/// </summary>
		private void saveLinks(CalderixDevice device)
		{
			if (device.LinkGroup != null)
			{
				byte[] data = device.LinkGroup.GetLinkBuf();

				xml.WriteStartElement("links");
				xml.WriteStartAttribute("id"); xml.WriteValue((Int32)0);
				xml.WriteStartAttribute("value"); xml.WriteBinHex(data, 0, data.Length);
				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the per-widget link buffer; it is skipped when the widget returns no buffer or
		/// its LinkId is negative.
		/// </summary>
		private void saveLinks(GuiWidget wdg)
		{
			byte[] data = wdg.GetLinkBuf();
			if (data != null)
			{
				if (wdg.LinkId >= 0)
				{
					xml.WriteStartElement("links");
					xml.WriteStartAttribute("id"); xml.WriteValue(wdg.LinkId);
					xml.WriteStartAttribute("value"); xml.WriteBinHex(data, 0, data.Length);
					xml.WriteEndElement();
				}
			}
		}

		private void saveAlias(DeviceAlias alias)
		{
			xml.WriteStartElement("alias");
			xml.WriteStartAttribute("name"); xml.WriteValue(alias.Name);
			xml.WriteEndElement();
		}

		/// <summary>
		/// Writes a volumegroup element with name and position and a volume child for each Volume
		/// in the connected list; other data kinds are not written, and the channel attribute name
		/// follows the channel type.
		/// </summary>
		private void saveVolumeGroup(GuiVolumeGroupWidget volumeGroup)
		{
			xml.WriteStartElement("volumegroup");
			xml.WriteStartAttribute("name"); xml.WriteValue(((GuiWidget)volumeGroup).Text);
			xml.WriteStartAttribute("x"); xml.WriteValue(volumeGroup.X);
			xml.WriteStartAttribute("y"); xml.WriteValue(volumeGroup.Y);
			foreach (Calderix.Communication.Types.DataType d in volumeGroup.ConnectedDataList)
			{
				if (d is Volume)
				{
					Volume vol = (Volume)d;
					xml.WriteStartElement("volume");
					xml.WriteStartAttribute("device"); xml.WriteValue(vol.DeviceAddr);
					if (vol.ChannelType == ChannelType.Output)
					{
						xml.WriteStartAttribute("channel");
					}
					if (vol.ChannelType == ChannelType.Input)
					{
						xml.WriteStartAttribute("input_channel");
					}
					xml.WriteValue(vol.Channel);
					xml.WriteEndElement();
				}
			}
			xml.WriteEndElement();
		}

		/// <summary>
		/// Writes a group element with its geometry; only group toggle buttons inside it are
		/// written, preset buttons as presets and all others as mute.
		/// </summary>
		private void saveCustomWidget(GuiCustomWidget wdg)
		{
			xml.WriteStartElement("group");
			xml.WriteStartAttribute("name"); xml.WriteValue(((GuiWidget)wdg).Text);
			xml.WriteStartAttribute("x"); xml.WriteValue(((GuiElementBase)wdg).X);
			xml.WriteStartAttribute("y"); xml.WriteValue(((GuiElementBase)wdg).Y);
			xml.WriteStartAttribute("width"); xml.WriteValue(((GuiElementBase)wdg).Width);
			xml.WriteStartAttribute("height"); xml.WriteValue(((GuiElementBase)wdg).Height);
			foreach (GuiElementBase el in wdg.Elements)
			{
				if (el is GuiGroupToggleButton)
				{
					GuiGroupToggleButton btn = (GuiGroupToggleButton)el;
					if (btn.IsPresetButton)
					{
						xml.WriteStartElement("presets");
						xml.WriteStartAttribute("name"); xml.WriteValue(((GuiToggleButton)btn).Text);
						xml.WriteStartAttribute("x"); xml.WriteValue(((GuiElementBase)btn).X);
						xml.WriteStartAttribute("y"); xml.WriteValue(((GuiElementBase)btn).Y);
						xml.WriteStartAttribute("width"); xml.WriteValue(((GuiElementBase)btn).Width);
						xml.WriteStartAttribute("height"); xml.WriteValue(((GuiElementBase)btn).Height);
						if (btn.PresetList != null)
						{
							// Each key of the preset list is written as the device attribute, with
							// its mapped value as the preset number.
							foreach (int key in btn.PresetList.Keys)
							{
								xml.WriteStartElement("preset");
								xml.WriteStartAttribute("device"); xml.WriteValue(key);
								xml.WriteStartAttribute("nr"); xml.WriteValue(btn.PresetList[key]);
								xml.WriteEndElement();
							}
						}
						xml.WriteEndElement();
					}
					else
					{
						xml.WriteStartElement("mute");
						xml.WriteStartAttribute("name"); xml.WriteValue(((GuiToggleButton)btn).Text);
						xml.WriteStartAttribute("x"); xml.WriteValue(((GuiElementBase)btn).X);
						xml.WriteStartAttribute("y"); xml.WriteValue(((GuiElementBase)btn).Y);
						xml.WriteStartAttribute("width"); xml.WriteValue(((GuiElementBase)btn).Width);
						xml.WriteStartAttribute("height"); xml.WriteValue(((GuiElementBase)btn).Height);
						xml.WriteStartAttribute("exclusive"); xml.WriteValue(((GuiToggleButton)btn).Exclusive);
						// A mute button records the Volume and Routing entries it controls; a
						// routing child carries device, channel and input but no gain.
						foreach (Calderix.Communication.Types.DataType d in btn.ConnectedDataList)
						{
							if (d is Volume)
							{
								Volume vol = (Volume)d;
								xml.WriteStartElement("volume");
								xml.WriteStartAttribute("device"); xml.WriteValue(vol.DeviceAddr);

								if (vol.ChannelType == ChannelType.Output)
								{
									xml.WriteStartAttribute("channel");
								}
								if (vol.ChannelType == ChannelType.Input)
								{
									xml.WriteStartAttribute("input_channel");
								}
								xml.WriteValue(vol.Channel);
								xml.WriteEndElement();
							}
							if (d is Routing)
							{
								Routing routing = (Routing)d;
								xml.WriteStartElement("routing");
								xml.WriteStartAttribute("device"); xml.WriteValue(routing.DeviceAddr);
								xml.WriteStartAttribute("channel"); xml.WriteValue(routing.Channel);
								xml.WriteStartAttribute("input"); xml.WriteValue(routing.FunctionIndex);
								xml.WriteEndElement();
							}
						}
						xml.WriteEndElement();
					}
				}
			}
			xml.WriteEndElement();
		}

		/// <summary>
		/// Splits LineFocusParameters entries into positions (function index 1 to 3) and user data
		/// (every other index), reads the split and upside-down switches from flag bits, and writes
		/// them as focus, then parameters, then positions and userdata.
		/// </summary>
		private void saveFocus1xCompatible(List<Calderix.Communication.Types.DataType> deviceData)
		{
			List<LineFocusParameters> positions = new List<LineFocusParameters>();
			List<LineFocusParameters> userdata = new List<LineFocusParameters>();
			Boolean split = false;
			Boolean upsidedwn = false;

			foreach (Calderix.Communication.Types.DataType d in deviceData)
			{
				if (d is LineFocusParameters)
				{
					LineFocusParameters l = (LineFocusParameters)d;
					if (d.FunctionIndex == 1 || d.FunctionIndex == 2 || d.FunctionIndex == 3)
					{
						positions.Add(l);
					}
					else
					{
						userdata.Add(l);
					}

					// Split is bit 0 of the channel 2, index 4 entry, and upside-down is bit 2
					// (value 4) of the channel 1, index 5 entry. Both stay false if that entry is
					// missing, and a later matching entry overrides an earlier one.
					if (d.Channel == 2 && d.FunctionIndex == 4)
					{
						split = ((((LineFocusParameters)d).Flags & 1) == 1);
					}
					if (d.Channel == 1 && d.FunctionIndex == 5)
					{
						upsidedwn = ((((LineFocusParameters)d).Flags & 4) == 4);
					}
				}
			}

			xml.WriteStartElement("focus");

			xml.WriteStartElement("parameters");

			xml.WriteStartElement("positions");
			foreach (LineFocusParameters p in positions)
			{
				String type = "";
				// Index 1 maps to axis x, 2 to y and 3 to z; the positions list only holds these
				// indexes, so type is never left empty.
				switch(p.FunctionIndex)
				{
					case 1: type = "x"; break;
					case 2: type = "y"; break;
					case 3: type = "z"; break;
				}

				xml.WriteStartElement("position");
				xml.WriteStartAttribute("axis"); xml.WriteValue(type);
				xml.WriteStartAttribute("value"); xml.WriteValue(p.Value);
				xml.WriteEndElement();
			}
			xml.WriteEndElement();

			xml.WriteStartElement("userdata");
			xml.WriteStartAttribute("split"); xml.WriteValue(split);
			xml.WriteStartAttribute("upsidedown"); xml.WriteValue(upsidedwn);
			foreach(LineFocusParameters p in userdata)
			{
				// Indexes without a case here are collected into userdata but produce no element.
				switch(p.FunctionIndex)
				{
					case 10:
						xml.WriteStartElement("pre_angle");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,1));
						xml.WriteEndElement();
						break;

					case 4:
						xml.WriteStartElement("angle");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,1));
						xml.WriteEndElement();
						break;

					// One index 5 entry yields two elements: beam takes bit 0 of Flags and window
					// takes bit 1, e.g. Flags 2 gives beam flags "0" and window flags "1".
					case 5:
						xml.WriteStartElement("beam");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						// Beam, hipass and center values are rounded to whole numbers; pre-angle,
						// angle and gain keep one decimal.
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,0));
						xml.WriteStartAttribute("flags");
						if ((p.Flags & 1)==1)
						{
							xml.WriteValue("1");
						}
						else
						{
							xml.WriteValue("0");
						}
						xml.WriteEndElement();

						xml.WriteStartElement("window");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("flags");
						if ((p.Flags & 2)==2)
						{
							xml.WriteValue("1");
						}
						else
						{
							xml.WriteValue("0");
						}
						xml.WriteEndElement();
						break;

					case 6:
						xml.WriteStartElement("hipass");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,0));
						xml.WriteStartAttribute("flags");
						if ((p.Flags & 1)==1)
						{
							xml.WriteValue("1");
						}
						else
						{
							xml.WriteValue("0");
						}
						xml.WriteEndElement();
						break;

					case 8:
						xml.WriteStartElement("center");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,0));
						xml.WriteEndElement();
						break;

					case 7:
						xml.WriteStartElement("gain");
						xml.WriteStartAttribute("channel"); xml.WriteValue(p.Channel);
						xml.WriteStartAttribute("value"); xml.WriteValue(Math.Round(p.Value,1));
						xml.WriteEndElement();
						break;
				}
			}
			xml.WriteEndElement();

			xml.WriteEndElement();

			xml.WriteEndElement(); // focus
		}
	}
}
