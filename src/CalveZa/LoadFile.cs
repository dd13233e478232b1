/*
 * Reads preset and project XML files with one forward-only XmlTextReader and turns their elements
 * into DataType entries, device layouts, channel-view configs, groups and stacks kept in fields of
 * the base class. The constructor opens the file and passes the reader to readPreset or
 * readProject, which check the root element's version with checkVersion and then call
 * readDSPFunctions or readDevices. These switch on element names and hand each element to a small
 * read method. All readers share the one cursor, so a nested reader consumes nodes up to its own
 * closing tag and returns there for its caller to go on. The DSP readers write into the data
 * field, which readDSPFunctions points at the current list, and a failed version check or open
 * sets checkFailed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using Calderix.Communication.Types;
using Calderix.SpeakerArray;
using Calderix.GUI;


namespace CalveZa
{
	class LoadFile : LoadFileBase
	{

		/// <summary>
		/// Output channel numbers accepted by the per-channel readers. Both bounds are inclusive,
		/// so 1 to 8 pass and 0, the default when the attribute is absent, is rejected.
		/// </summary>
		private const int minChannel = 1;
		private const int maxChannel = 8;
		/// <summary>
		/// Inclusive range for input_channel attributes. A reader that finds neither this nor the
		/// output range valid adds nothing for the element.
		/// </summary>
		private const int minInputChannel = 1;
		private const int maxInputChannel = 8;

		/// <summary>
		/// Set only when a project holds an arraydata element. It is a separate reader over an
		/// in-memory copy of that element, so a consumer can parse it after the main file has been
		/// closed.
		/// </summary>
		public XmlTextReader ArrayXml = null;

		/// <summary>
		/// Highest file version accepted, combined in checkVersion as major * 256 + minor. Here
		/// that gives 1 * 256 + 0 = 256, so any "audio" file whose version works out to 256 or less
		/// passes.
		/// </summary>
		private const int fileHandleMajorVersion = 1;
		private const int fileHandleMinorVersion = 0;

		/// <summary>
		/// Set from the split attribute of a focus userdata element. readLineFocusParameters reads
		/// it when building flags. It keeps its value across userdata elements unless a later
		/// element carries the attribute again.
		/// </summary>
		private bool splitbeam;
		/// <summary>
		/// Set from the upsidedown attribute of a focus userdata element. readLineFocusParameters
		/// uses it to add a flag to beam entries of channel 1.
		/// </summary>
		private bool upsidedown;

		/// <summary>
		/// Link tables keyed by id, filled by readLinks. In project mode, readDevices points this
		/// at the current device's own dictionary before its preset is read, so the entries land in
		/// that device.
		/// </summary>
		public Dictionary<int, byte[]> Links = new Dictionary<int, byte[]>();

		public LoadFile(string filename, LoadFileMode mode)
			: base()
		{
			// Runs before any parse. The numeric parses below read the base member provider.
			initProvider();

			XmlTextReader xml = null;

			try
			{
				// Opening or reading the file can throw. The message is kept in lastException and
				// checkFailed is set, so callers learn of the failure without an exception
				// reaching them.
				xml = new XmlTextReader(filename);
				// With no resolver, external resources referenced from the file are not fetched.
				xml.XmlResolver = null;
				// Moves onto the first node, so the mode readers start from the top of the
				// document rather than before it.
				xml.Read();
			}
			catch (Exception e)
			{
				checkFailed = true;
				lastException = e.Message;
			}

			// xml is null only when the reader itself could not be created. A mode other than
			// Preset or Project reads nothing, and the reader is closed in every case.
			if (xml != null)
			{
				if (mode == LoadFileMode.Preset)
				{
					readPreset(xml);
				}
				else if (mode == LoadFileMode.Project)
				{
					readProject(xml);
				}

				xml.Close();
			}
		}

		/// <summary>
		/// Scans to the first element only. If that element is not named "project", or its version
		/// check fails, no devices are read and checkFailed is set.
		/// </summary>
		private void readProject(XmlTextReader xml)
		{
			bool passed = false;

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					if (xml.Name == "project")
					{
						// Passes null for the data list, so a project root never adds preset-name
						// entries; only its type and version matter here.
						passed = checkVersion(xml, null);
					}
					break;
				}
			}

			if (passed)
			{
				// A new list is made for each project load. readDevices adds to it only devices
				// whose data turned out non-empty.
				devices = new List<LoadedDeviceData>();

				readDevices(xml);
			}
			else
			{
				checkFailed = true;
			}
		}

		/// <summary>
		/// Walks the whole rest of the project and acts as a dispatcher. device holds the device
		/// whose element is open, and the nested elements layout, preset, standby, autopowersave
		/// and speakerpreset are applied to it. groups and stacks record whether the matching
		/// container element was seen, so stray group or stack elements outside it are ignored.
		/// </summary>
		private void readDevices(XmlTextReader xml)
		{
			LoadedDeviceData device = null;

			bool groups = false;
			bool stacks = false;

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					switch (xml.Name)
					{

						// A new device starts here. Attributes are read by moving the cursor
						// across them, which the following Read then leaves.
						case "device":

							int id = 0;
							int serialNumber = 0;
							string alias = "";

							while (xml.MoveToNextAttribute())
							{
								switch (xml.Name)
								{
									case "id":
										id = Convert.ToInt32(xml.Value);
										break;

									// Only a 6-character value is used. For example "0x1A2B"
									// becomes "1A2B" and parses as hex to 6699. Any other length
									// leaves serialNumber at 0, and the device is then skipped.
									case "class":

										string sn = xml.Value;

										if (sn.Length == 6)
										{
											sn = sn.Replace("0x", "");
											sn = sn.Trim();

											serialNumber = Int32.Parse(sn, NumberStyles.HexNumber);
										}

										break;

									case "alias":
										alias = xml.Value;
										break;
									case "version":
										break;
								}
							}

							// If id or serial is missing, device stays null, and every nested
							// element up to the next device element is ignored.
							if (id > 0 && serialNumber > 0)
							{
								device = new LoadedDeviceData(id, serialNumber, alias);
							}

							break;

						case "layout":

							if (device != null)
							{
								readLayout(xml, device.Layout, device.Data, device.DeviceAddr);
							}
							break;
						
						case "preset":

							// The preset's own version must also pass. checkVersion adds the
							// preset's name and number entries into device.Data as a side effect.
							if (device != null && checkVersion(xml, device.Data))
							{
								// Shares the device's dictionary so that readLinks, which writes
								// to Links, fills this device's table.
								Links = device.Links;

								readDSPFunctions(xml, device.Data, device.DeviceAddr);
							}
							break;

						case "groups":
							// Only the first groups container creates the list and opens the flag.
							// A repeated container leaves the flag as it was, so its children are
							// skipped once the first one has closed.
							if (groupData == null)
							{
								groups = true;
								groupData = new List<GroupData>();
							}
							break;

						case "channelconfig":

							// A later channelconfig element replaces the whole list instead of
							// adding to it.
							ChannelConfigList = new List<ChannelList.ChannelViewGroupConfig>();

							readChannelConfig(xml, ChannelConfigList, false);

							break;

						case "inputchannelconfig":

							InputChannelConfigList = new List<ChannelList.ChannelViewGroupConfig>();

							readChannelConfig(xml, InputChannelConfigList, true);							

							break;

						case "stacks":
							if (stackData == null)
							{
								stacks = true;
								stackData = new List<SpeakerCombineEventArgs>();
							}
							break;

						case "arraydata":

							// ReadOuterXml returns the element with all its children and moves the
							// main cursor past it, so none of its content reaches the switch.
							string ds = xml.ReadOuterXml();

							MemoryStream ms = new MemoryStream();

							StreamWriter sw = new StreamWriter(ms);

							sw.Write(ds);

							sw.Flush();

							// Rewinds the stream after writing so that the new reader starts at
							// the first byte of the copied XML.
							ms.Seek(0, SeekOrigin.Begin);

							ArrayXml = new XmlTextReader(ms);

							ArrayXml.ResetState();

							break;

						case "stack":
							// stacks is never cleared, so stack elements anywhere after the first
							// stacks container are read.
							if (stackData != null && stacks)
							{
								readStack(xml);
							}
							break;

						case "group":
							if (groupData != null && groups)
							{
								readCustomGroup(xml);
							}
							break;

						case "volumegroup":
							if (groupData != null && groups)
							{
								readVolumeGroup(xml);
							}
							break;

						case "standby":
							if (device != null)
							{
								readStandby(xml, device.Data, device.DeviceAddr);
							}
							break;

						case "autopowersave":
							if (device != null)
							{
								readAutoPowerSave(xml, device.Data, device.DeviceAddr);
							}
							break;

						// Accepted and skipped: no reader is called for this element here.
						case "switchconfiguration":
							break;

						case "speakerpreset":
							if (device != null)
							{
								readSpeakerPreset(xml, device.Data);
							}
							break;

					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					switch (xml.Name)
					{
						case "device":
							// A device is kept only if it got at least one data entry. A device
							// with only layout or links is dropped. device is then reset so that
							// elements outside any device are ignored.
							if (device != null && device.Data.Count > 0)
							{
								devices.Add(device);
							}
							device = null;
							break;

						case "groups":
							groups = false;
							break;

					}
				}

			}
		}

		/// <summary>
		/// Fills list with one entry per accepted channel element, tied to the most recent valid
		/// channelgroup. inputs chooses whether input_channel or channel supplies the channel
		/// number. The loop ends at the closing channelconfig or inputchannelconfig tag, and an
		/// empty config element is skipped entirely.
		/// </summary>
		private void readChannelConfig(XmlTextReader xml, List<ChannelList.ChannelViewGroupConfig> list, bool inputs)
		{
			ChannelList.ChannelViewGroup group = null;
			
			if (!xml.IsEmptyElement)
			{
				while (xml.Read())
				{
					if (xml.NodeType == XmlNodeType.Element)
					{
						switch (xml.Name)
						{
							case "channelgroup":
								
								string groupname = "";
								int colorValue = 0;

								while (xml.MoveToNextAttribute())
								{
									switch (xml.Name)
									{
										case "name":
											groupname = xml.Value.Trim();
											break;
										case "color":
											// Parsed as hex into a signed int, so "FF00FF00" gives
											// -16711936. Color.FromArgb then reads it as alpha FF,
											// red 00, green FF, blue 00.
											colorValue = Int32.Parse(xml.Value, NumberStyles.HexNumber);
											break;
									}
								}

								// A group without a name, or with a color of 0, is not created,
								// and group stays null. Its channels are then dropped until the
								// next valid channelgroup.
								if (groupname != "" && colorValue != 0)
								{
									group = new ChannelList.ChannelViewGroup(groupname, Color.FromArgb(colorValue));
								}

								break;

							case "channel":
								
								if (group != null)
								{
									int device = 0;
									int channel = 0;
									int input = 0;

									while (xml.MoveToNextAttribute())
									{
										switch (xml.Name)
										{
											case "device":
												device = Int32.Parse(xml.Value);
												break;
											case "channel":
												channel = Int32.Parse(xml.Value);
												break;

											case "input_channel":
												 input = Int32.Parse(xml.Value);
												break;
										}
									}

									// In input mode only device and input_channel count. In output
									// mode only device and channel count. Any value of 0 or below
									// drops the entry.
									if (inputs)
									{
										if (device > 0 && input > 0)
										{
											list.Add(new ChannelList.ChannelViewGroupConfig(device, input, group));
										}
									}
									else
									{

										if (device > 0 && channel > 0)
										{
											list.Add(new ChannelList.ChannelViewGroupConfig(device, channel, group));
										}
									}
								}
								break;


						}

					}
					else if (xml.NodeType == XmlNodeType.EndElement)
					{
						// Closing a group clears it, so channel elements between groups are not
						// attached to the last group.
						if (xml.Name == "channelgroup")
						{
							group = null;
						}
						else if (xml.Name == "channelconfig" || xml.Name == "inputchannelconfig")
						{
							break;
						}
					}

				}
			}

		}

		/// <summary>
		/// Reads widgets and speaker positions for the device with address id until the closing
		/// layout tag. Widgets go to layoutList. Speaker positions go to dataList when it is
		/// non-null. Every speaker element also adds a DeviceChannelGroup to speakerGroups.
		/// </summary>
		private void readLayout(XmlTextReader xml, List<DeviceLayout> layoutList, List<DataType> dataList, int id)
		{

			if (!xml.IsEmptyElement)
			{
				while (xml.Read())
				{
					if (xml.NodeType == XmlNodeType.Element)
					{
						switch (xml.Name)
						{
							case "widget":

								DeviceLayout layout = new DeviceLayout();

								while (xml.MoveToNextAttribute())
								{
									switch (xml.Name)
									{
										case "name":
											layout.Name = xml.Value;
											break;
										case "x":
											layout.X = Int32.Parse(xml.Value, provider);
											break;
										case "y":
											layout.Y = Int32.Parse(xml.Value, provider);
											break;
										case "visible":
											layout.Visible = Boolean.Parse(xml.Value);
											break;
										case "nopos":
											layout.NoPos = Boolean.Parse(xml.Value);
											break;
									}
								}

								

								if (layout.Name != "")
								{
									layoutList.Add(layout);
								}

								break;

							case "speaker":

								int x = 0;
								int y = 0;
								int z = 0;
								int channel = 0;

								bool grouped = true;
								// Must be checked before moving onto attributes, because
								// IsEmptyElement is false while the reader sits on an attribute. A
								// self-closing speaker has no child grouped elements and no end
								// tag to wait for.
								if (xml.IsEmptyElement)
								{
									grouped = false;
								}

								while (xml.MoveToNextAttribute())
								{
									switch (xml.Name)
									{
										case "channel":
											channel = Int32.Parse(xml.Value, provider);
											break;
										case "x":
											x = Int32.Parse(xml.Value, provider);
											break;
										case "y":
											y = Int32.Parse(xml.Value, provider);
											break;
										case "z":
											z = Int32.Parse(xml.Value, provider);
											break;
									}
								}

								// The position entry needs a channel in 1..8. The
								// DeviceChannelGroup below is added whatever the channel value is,
								// including 0.
								if (channel >= minChannel && channel <= maxChannel)
								{
									SpeakerPosition position = new SpeakerPosition(0, channel, x, y, z);
									if (dataList != null)
									{
										dataList.Add(position);
									}
								}

								DeviceChannelGroup group = new DeviceChannelGroup(id, channel);
								speakerGroups.Add(group);

								if (grouped)
								{
									// Collects grouped children up to the speaker's own end tag. A
									// grouped entry needs a positive device and channel.
									while (xml.Read())
									{
										if (xml.NodeType == XmlNodeType.Element)
										{
											if (xml.Name == "grouped")
											{
												int groupDevice = 0;
												int groupChannel = 0;

												while (xml.MoveToNextAttribute())
												{
													switch (xml.Name)
													{
														case "channel":
															groupChannel = Int32.Parse(xml.Value, provider);
															break;
														case "device":
															groupDevice = Int32.Parse(xml.Value, provider);
															break;
													}
												}

												
												if (groupChannel> 0 && groupDevice > 0)
												{
													group.GroupList.Add(new DeviceChannel(groupDevice, groupChannel));
												}
											}
										}
										else if (xml.NodeType == XmlNodeType.EndElement)
										{
											if (xml.Name == "speaker")
											{
												break;
											}
										}
									}
								}
								break;
						}


					}
					else if (xml.NodeType == XmlNodeType.EndElement)
					{
						if (xml.Name == "layout")
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The constructor's first Read has already placed the cursor. This scans forward to the
		/// first preset element, checks its version while adding its name entries to data, and only
		/// then reads its DSP children. If no preset element is found, or its version is rejected,
		/// checkFailed is set.
		/// </summary>
		private void readPreset(XmlTextReader xml)
		{
			bool passed = false;

			data = new List<DataType>();

			if (!xml.IsEmptyElement)
			{
				while (xml.Read())
				{
					if (xml.NodeType == XmlNodeType.Element)
					{
						if (xml.Name == "preset")
						{
							passed = checkVersion(xml, data);

							break;
						}
					}
				}
			}

			if (passed)
			{
				readDSPFunctions(xml, data, 0);
			}
			else
			{
    			checkFailed = true;
			}
		}

		/// <summary>
		/// Always adds two entries, even when the attribute is missing, in which case standby is
		/// false. The status entry gets the inverse of standby as its first flag and false for all
		/// the others.
		/// </summary>
		private void readStandby(XmlTextReader xml, List<DataType> data, int deviceAddr)
		{
			bool standby = false;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "standby":
						standby = Boolean.Parse(xml.Value);
						break;
				}
			}

			data.Add(new Standby(deviceAddr, standby));
			data.Add(new BittnerAmpStatus(deviceAddr, !standby, false, false, false, false, false, false, false, false));
		}

		/// <summary>
		/// Points the shared data field at the given list, because the per-element readers it calls
		/// all write to that field. It reads until the closing preset tag. deviceAddr is not used
		/// in the body, and the entries are created with address 0.
		/// </summary>
		private void readDSPFunctions(XmlTextReader xml, List<DataType> data, int deviceAddr)
		{

			this.data = data;

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					switch (xml.Name)
					{
						case "alias":
							readAlias(xml);
							break;

						case "volume":
							readVolume(xml);
							break;

						case "routing":
							readRouting(xml);
							break;

						case "filter":
							readFilter(xml);
							break;

						case "dynamic":
							readDynamic(xml);
							break;

						case "dynamictime":
							readDynamicTime(xml);
							break;

						case "dynamicgain":
							readDynamicGain(xml);
							break;

						case "delay":
							readDelay(xml);
							break;

						case "xover":
							readXover(xml);
							break;

						case "gate":
							readGate(xml);
							break;

						case "gatetime":
							readGateTime(xml);
							break;

						case "outputchannelname":
							readChannelName(xml);
							break;

						case "focus":
							readFocus(xml);
							break;

						case "link":
							readLink(xml);
							break;

						case "mono":
							readMono(xml);
							break;

						case "cardioid":
							readCardioidSwitch(xml);
							break;

						case "slavesub":
							readSlaveSub(xml);
							break;

						case "errorconfig":
							readErrorConfig(xml);
							break;

						case "links":
							readLinks(xml);
							break;
					}

				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "preset")
					{
						break;
					}
				}

			}
		}

		/// <summary>
		/// Builds one Volume entry. If both attributes are valid, the output entry wins because it
		/// is assigned second. For example, channel="3" input_channel="2" gives an Output volume on
		/// channel 3. Neither valid means nothing is added.
		/// </summary>
		private void readVolume(XmlTextReader xml)
		{
			int channel = 0;
			double volume = 0;
			bool on = false;
			bool invert = false;
			int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "input_channel":
					  input_channel = Int32.Parse(xml.Value, provider);
						break;

					case "gain":
						// Parsed with provider, so the decimal separator follows that format and
						// not the machine's culture.
						volume = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
					case "inv":
						invert = Boolean.Parse(xml.Value);
						break;
				}
			}

		  Volume v = null;


			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
			  v = new Volume(0, 0, input_channel, volume, on, invert, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        v = new Volume(0, 0, channel, volume, on, invert, ChannelType.Output);
      }

      if (v != null)
			{
				data.Add(v);
			}
		}

		/// <summary>
		/// Only output channels are accepted. input must lie in 1..255, so "0" or "256" drops the
		/// routing entry.
		/// </summary>
		private void readRouting(XmlTextReader xml)
		{
			int channel = 0;
			int input = 0;
			double volume = 0;
			bool on = false;
			bool invert = false;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "input":
						input = Int32.Parse(xml.Value, provider);
						break;
					case "gain":
						volume = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
					case "inv":
						invert = Boolean.Parse(xml.Value);
						break;
				}
			}

			if (input > 0 && input < 256 && channel >= minChannel && channel <= maxChannel)
			{
				Routing r = new Routing(0, 0, 0, channel, input, volume, on, invert);
				data.Add(r);
			}
		}

		/// <summary>
		/// Defaults apply for any missing attribute. For example, a filter with only index and
		/// channel gets frequency 1000 and gain 0. index must lie in 1..255 before any channel is
		/// considered, and an output channel overrides an input one when both are valid.
		/// </summary>
		private void readFilter(XmlTextReader xml)
		{
			int channel = 0;
		  int input_channel = 0;
			double gain = 0;
			double q = 0.1f;
			int frequency = 1000;
			bool on = false;
			int index = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "input_channel":
						input_channel = Int32.Parse(xml.Value, provider);
						break;

					case "index":
						index = Int32.Parse(xml.Value, provider);
						break;
					case "gain":
						gain = Double.Parse(xml.Value, provider);
						break;
					case "frequency":
						frequency = Int32.Parse(xml.Value, provider);
						break;
					case "q":
						q = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
				}
			}

			if (index > 0 && index < 256)
			{
        Filter f = null;

        if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
        {
          f = new Filter(0, 0, 0, input_channel, index, frequency, q, gain, on, ChannelType.Input);
        }

        if (channel >= minChannel && channel <= maxChannel)
        {
          f = new Filter(0, 0, 0, channel, index, frequency, q, gain, on, ChannelType.Output);
        }


        if (f != null)
        {
          data.Add(f);
        }
			}
		}

		/// <summary>
		/// Adds a preset entry and a matching name entry for one output channel. Both need company
		/// and speaker above 0 and a channel in 1..8.
		/// </summary>
		private void readSpeakerPreset(XmlTextReader xml, List<DataType> data)
		{
			int channel = 0;
			byte company = 0;
			ushort speaker = 0;
			ushort revision = 0;
			byte minor = 0;
			byte major = 0;

			string name = "?";

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;

				switch (attribute)
				{
					case "name":
						name = xml.Value;
						break;

					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;

					case "input_channel":
					  // The value is parsed but kept nowhere. A non-numeric value still throws.
					  Int32.Parse(xml.Value, provider);
						break;

					case "nr":
						Int32.Parse(xml.Value);
						break;

					case "company":
						company = Byte.Parse(xml.Value);
						break;

					case "speaker":
						speaker = UInt16.Parse(xml.Value);
						break;

					case "version":
						// Only a two-part version is used. For example "2.5" gives major 2, minor
						// 5 and revision 2 * 256 + 5 = 517. Any other form leaves all three at 0.
						string[] split = xml.Value.Trim().Split('.');
						if (split.Length == 2)
						{
							major = (byte)Int32.Parse(split[0]);
							minor = (byte)Int32.Parse(split[1]);
							revision = (ushort)((major * 256) + minor);
						}
						break;
				}
			}

			if (company > 0 && speaker > 0)
			{
				if (channel >= minChannel && channel <= maxChannel)
				{
					CurrentSpeakerPreset sp = new CurrentSpeakerPreset(0, 0, channel);
					sp.LoadSpeaker(company, speaker, revision);

					data.Add(sp);

					CurrentSpeakerPresetName spn = new CurrentSpeakerPresetName(0, 0, channel, 0, name, company, speaker, major, minor, 0);

					data.Add(spn);
				}
			}
		}

		private void readDynamic(XmlTextReader xml)
		{
			int channel = 0;
      int input_channel = 0;
			// Default values used when the attribute is absent. As in the other channel readers,
			// an output channel overrides an input channel when both are valid.
			double limit = 24;
			double compress = 24;
			double ratio = 2;
			bool on = false;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "input_channel":
					  input_channel = Int32.Parse(xml.Value, provider);
						break;

					case "limit":
						limit = Double.Parse(xml.Value, provider);
						break;
					case "compress":
						compress = Double.Parse(xml.Value, provider);
						break;
					case "ratio":
						ratio = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
				}
			}

			Dynamic d = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				d = new Dynamic(0, 0, input_channel, limit, compress, ratio, on, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        d = new Dynamic(0, 0, channel, limit, compress, ratio, on, ChannelType.Output);
      }

      if (d != null)
			{
				data.Add(d);
			}
		}

		/// <summary>
		/// Defaults are an attack of 20 and a release of 200 when the attributes are missing. The
		/// entry is built for whichever channel range is valid, with output taking precedence.
		/// </summary>
		private void readDynamicTime(XmlTextReader xml)
		{
			int channel = 0;
			double attack = 20;
			double release = 200;
      int input_channel = 0;


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "attack":
						attack = Double.Parse(xml.Value, provider);
						break;
					case "release":
						release = Double.Parse(xml.Value, provider);
						break;
				}
			}

			DynamicTime dt = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				dt = new DynamicTime(0, 0, input_channel, attack, release,ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        dt = new DynamicTime(0, 0, channel, attack, release,ChannelType.Output);
      }

      if (dt != null)
			{
				data.Add(dt);
			}
		}

		/// <summary>
		/// The gain defaults to 0. An element with no valid channel of either kind adds nothing.
		/// </summary>
		private void readDynamicGain(XmlTextReader xml)
		{
			int channel = 0;
			double gain = 0;
      int input_channel = 0;


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "gain":
						gain = Double.Parse(xml.Value, provider);
						break;
				}
			}

			DynamicGain dg = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				dg = new DynamicGain(0, 0, input_channel, gain, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        dg = new DynamicGain(0, 0, channel, gain, ChannelType.Output);
      }

      if (dg != null)
			{
				data.Add(dg);
			}
		}

		/// <summary>
		/// One SystemDelay per element. The on flag defaults to false, so a delay without "on" is
		/// stored switched off.
		/// </summary>
		private void readDelay(XmlTextReader xml)
		{

			int channel = 0;
			double delay = 0;
			bool on = false;
		  int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "delay":
						delay = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
				}
			}

			SystemDelay sd = null;


			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				sd = new SystemDelay(0, 0, input_channel, delay, on, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        sd = new SystemDelay(0, 0, channel, delay, on, ChannelType.Output);
      }

      if (sd != null)
			{
				data.Add(sd);
			}
		}

		/// <summary>
		/// type 1 maps to HighPass and type 2 to LowPass. Any other type, including a missing one,
		/// adds nothing even when the channel is valid.
		/// </summary>
		private void readXover(XmlTextReader xml)
		{

			int channel = 0;
			int crossover = 0;
			int type = 0;
			bool on = false;
		  int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "type":
						type = Int32.Parse(xml.Value, provider);
						break;
					case "frequency":
						crossover = Int32.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
				}
			}

			Xover xo = null;


			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				if (type == 1)
				{
					xo = new Xover(0, 0, 0, input_channel, crossover, XoverType.HighPass, on, ChannelType.Input);
				}
				else if (type == 2)
				{
					xo = new Xover(0, 0, 0, input_channel, crossover, XoverType.LowPass, on, ChannelType.Input);
				}
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        if (type == 1)
        {
          xo = new Xover(0, 0, 0, channel, crossover, XoverType.HighPass, on, ChannelType.Output);
        }
        else if (type == 2)
        {
          xo = new Xover(0, 0, 0, channel, crossover, XoverType.LowPass, on, ChannelType.Output);
        }
      }

      if (xo != null)
			{
				data.Add(xo);
			}
		}

		/// <summary>
		/// The threshold defaults to -80 when absent. Output wins over input if both channel
		/// attributes are valid.
		/// </summary>
		private void readGate(XmlTextReader xml)
		{

			int channel = 0;
			double threshold = -80;
			bool on = false;
		  int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "threshold":
						threshold = Double.Parse(xml.Value, provider);
						break;
					case "on":
						on = Boolean.Parse(xml.Value);
						break;
				}
			}

			Gate g = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				g = new Gate(0, 0, input_channel, threshold, on, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        g = new Gate(0, 0, channel, threshold, on, ChannelType.Output);
      }

      if (g != null)
			{
				data.Add(g);
			}
		}

		/// <summary>
		/// The release is parsed as an int and defaults to 5.
		/// </summary>
		private void readGateTime(XmlTextReader xml)
		{
			int channel = 0;
			int release = 5;
		  int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
          case "input_channel":
            input_channel = Int32.Parse(xml.Value, provider);
            break;

          case "release":
						release = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			GateTime gt = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				gt = new GateTime(0, 0, input_channel, release, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        gt = new GateTime(0, 0, channel, release, ChannelType.Output);
      }

      if (gt != null)
			{
				data.Add(gt);
			}
		}

		/// <summary>
		/// Descends focus, then parameters, then positions or userdata. Each level reads until its
		/// own closing tag, so the cursor returns to readDSPFunctions just after the closing focus
		/// tag.
		/// </summary>
		private void readFocus(XmlTextReader xml)
		{

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					if (xml.Name == "parameters")
					{
						readFocusParameters(xml);
					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "focus")
					{
						break;
					}
				}
			}
		}

		private void readFocusParameters(XmlTextReader xml)
		{
			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					if (xml.Name == "positions")
					{
						readFocusPositions(xml);
					}
					else if (xml.Name == "userdata")
					{
						readFocusUserData(xml);
					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "parameters")
					{
						break;
					}
				}
			}
		}

		private void readFocusPositions(XmlTextReader xml)
		{
			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					if (xml.Name == "position")
					{
						string axis = "";
						double value = 0;

						while (xml.MoveToNextAttribute())
						{
							switch (xml.Name)
							{
								case "axis":
									axis = xml.Value.Trim();
									break;

								case "value":
									value = Double.Parse(xml.Value, provider);
									break;
							}
						}

						// Axis x, y and z become entries for channel 1 with function numbers 1, 2
						// and 3. Any other axis, or a missing one, is dropped.
						switch (axis)
						{
							case "x":
								data.Add(new LineFocusParameters(0, 1, 1, value, 0));
								break;
							case "y":
								data.Add(new LineFocusParameters(0, 1, 2, value, 0));
								break;
							case "z":
								data.Add(new LineFocusParameters(0, 1, 3, value, 0));
								break;
						}
					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "positions")
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// The attributes of userdata itself set splitbeam and upsidedown before any child is read,
		/// and readLineFocusParameters depends on them. The beam dictionary lives for one userdata
		/// element, so window elements can only change beam entries from the same element.
		/// </summary>
		private void readFocusUserData(XmlTextReader xml)
		{

			// channel, value

			Dictionary<int, LineFocusParameters> lineFocusParametersBeam = new Dictionary<int, LineFocusParameters>();


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "split":
						splitbeam = Boolean.Parse(xml.Value);
						break;
					case "upsidedown":
						upsidedown = Boolean.Parse(xml.Value);
						break;
				}
			}

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					switch (xml.Name)
					{
						case "pre_angle":

							// The number passed becomes the function index of the entry.
							// readLineFocusParameters special-cases 4, 5 and 8 when building
							// flags.
							readLineFocusParameters(xml, 10, null);

							break;

						case "angle":

							readLineFocusParameters(xml, 4, null);

							break;

						case "beam":

							readLineFocusParameters(xml, 5, lineFocusParametersBeam);

							break;

						case "hipass":

							readLineFocusParameters(xml, 6, null);

							break;

						case "window":

							// Must come after the beam element of the same channel, because it
							// changes the entry that beam stored in the dictionary.
							readLineFocusParameterWindow(xml, lineFocusParametersBeam);

							break;

						case "center":

							readLineFocusParameters(xml, 8, null);

							break;

						case "gain":

							readLineFocusParameters(xml, 7, null);

							break;
						case "delayoffset":

							readLineFocusParameters(xml, 9, null);

							break;
					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "userdata")
					{
						break;
					}
				}
			}

		}

		private void readLineFocusParameterWindow(XmlTextReader xml, Dictionary<int, LineFocusParameters> lineFocusParametersBeam)
		{
			int channel = 0;
			int flags = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "flags":
						flags = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			// Only flags="1" has an effect. It ORs 0x0002 into the beam entry for that channel.
			// Since the entry is the same object already added to data, the stored entry changes
			// too. With no beam for that channel, nothing happens.
			if (flags == 1)
			{
				if (lineFocusParametersBeam.ContainsKey(channel))
				{
					lineFocusParametersBeam[channel].Flags |= 0x0002;
				}
			}
		}

		/// <summary>
		/// Adds one LineFocusParameters entry for a positive channel. The attribute flags is added
		/// to per case: 0x0001 for index 4 on channel 2 when splitbeam is set, 0x0004 for index 5
		/// on channel 1 when upsidedown is set, and 0x0001 for every index 8. For example, a beam
		/// on channel 1 with flags="0" and upsidedown set stores flags 4.
		/// </summary>
		private void readLineFocusParameters(XmlTextReader xml, int functionIndex, Dictionary<int, LineFocusParameters> lineFocusParametersBeam)
		{
			int channel = 0;
			double value = 0;
			int flags = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
					case "value":
						value = Double.Parse(xml.Value, provider);
						break;
					case "flags":
						flags = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			if (channel > 0)
			{

				if (splitbeam && channel == 2 && functionIndex == 4)
				{
					// Added, not ORed, so a flags attribute that already holds the bit carries
					// into the next bit. For example, 1 + 1 gives 2.
					flags += 0x0001;
				}

				if (upsidedown && channel == 1 && functionIndex == 5)
				{
					flags += 0x0004;
				}

				if (functionIndex == 8)
				{
					flags += 0x0001;
				}


				LineFocusParameters lfp = new LineFocusParameters(0, channel, functionIndex, value, flags);
				data.Add (lfp);


				// Beam entries are indexed by channel for later window elements. A second beam for
				// the same channel in one userdata makes Dictionary.Add throw.
				if (functionIndex == 5)
				{
					lineFocusParametersBeam.Add(channel, lfp);
				}

			}


		}

		private void readLink(XmlTextReader xml)
		{
			// 255 is used when the element has no value attribute. Byte.Parse throws for values
			// outside 0..255.
			byte channel = 255;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "value":
						channel = Byte.Parse(xml.Value, provider);
						break;
				}
			}

			// Always adds an entry, even when the attribute is missing.
			data.Add(new Link(0, channel));
		}

		private void readMono(XmlTextReader xml)
		{
			bool mono = false;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "value":
						mono = Boolean.Parse(xml.Value);
						break;
				}
			}

			// Always adds an entry. A missing value attribute gives false.
			data.Add(new Mono(0, mono));
		}

		private void readCardioidSwitch(XmlTextReader xml)
		{
			bool cardioid = false;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "value":
						cardioid = Boolean.Parse(xml.Value);
						break;
				}
			}

			// Like readMono, a missing value attribute still adds an entry with false.
			data.Add(new CardioidSwitch(0, cardioid));
		}

		private void readAlias(XmlTextReader xml)
		{
			string alias = null;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "name":

						alias = xml.Value.Trim();

						break;
				}
			}


			// Added only when a name attribute exists. A name that is blank after trimming is
			// still added as an empty alias.
			if (alias != null)
			{
				data.Add(new DeviceAlias(0, alias));
			}

		}

		private void readSlaveSub(XmlTextReader xml)
		{
			bool sub = false;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "value":
						sub = Boolean.Parse(xml.Value);
						break;
				}
			}

			// Always adds an entry. A missing value attribute gives false.
			data.Add(new SlaveSub(0, sub));
		}

		private void readErrorConfig(XmlTextReader xml)
		{
			bool value = false;
			int index = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "value":
						value = Boolean.Parse(xml.Value);
						break;
					case "index":
						index = Int32.Parse(xml.Value);
						break;
				}
			}

			// Entries need a positive index. value defaults to false when absent.
			if (index > 0)
			{
				data.Add(new ErrorConfig(0, index, value));
			}
		}

		/// <summary>
		/// time starts at -1 so that a missing attribute can be told apart from 0. Any time of 0 or
		/// more is added for deviceAddr.
		/// </summary>
		private void readAutoPowerSave(XmlTextReader xml, List<DataType> data, int deviceAddr)
		{
			int time = -1;

			while (xml.MoveToNextAttribute())
			{
				string attribute = xml.Name;
				switch (attribute)
				{
					case "time":
						time = Int32.Parse(xml.Value);
						break;
				}
			}

			if (time >= 0)
			{
				data.Add(new AutoPowerSave(deviceAddr, time));
			}
		}

		/// <summary>
		/// Adds a switch entry only when switch_number is 1 to 255. Each byte field throws on
		/// values outside 0..255.
		/// </summary>
		private void readSwitchConfiguration(XmlTextReader xml, List<DataType> data, int deviceAddr)
		{
			byte num = 0;
			byte closeCommand = 0;
			byte closeValue = 0;
			byte openCommand = 0;
			byte openValue = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
				  case "switch_number":
					num = Byte.Parse(xml.Value);
					break;
				  case "close_command":
					closeCommand = Byte.Parse(xml.Value);
					break;
				  case "close_value":
					closeValue = Byte.Parse(xml.Value);
					break;
				  case "open_command":
					openCommand = Byte.Parse(xml.Value);
					break;
				  case "open_value":
					openValue = Byte.Parse(xml.Value);
					break;
				}
			}

			if (num > 0)
			{
				data.Add(new SwitchConfiguration(deviceAddr, num, closeCommand, closeValue, openCommand, openValue));
			}
		}

		/// <summary>
		/// The value attribute is hex decoded into an 8-byte buffer, and shorter data leaves the
		/// remaining bytes 0. The entry is kept only for an id of 0 or more not already present, so
		/// the first occurrence of an id wins.
		/// </summary>
		private void readLinks(XmlTextReader xml)
		{
			byte[] links = new byte[8];
			int id = -1;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "id":
						id = Convert.ToInt32(xml.Value);
						break;
					case "value":
						xml.ReadContentAsBinHex(links, 0, 8);
						break;
				}
			}

			if (id >= 0 && !Links.ContainsKey(id))
			{
				Links.Add(id, links);
			}
		}

		/// <summary>
		/// The name defaults to empty when absent. An output channel overrides an input channel
		/// when both are in range.
		/// </summary>
		private void readChannelName(XmlTextReader xml)
		{
			int channel = 0;
			string name = "";
		  int input_channel = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "channel":
						channel = Int32.Parse(xml.Value, provider);
						break;
				  case "input_channel":
				    input_channel = Int32.Parse(xml.Value, provider);
				    break;
					case "name":
						name = xml.Value;
						break;
				}
			}

			ChannelName cn = null;

			if (input_channel >= minInputChannel && input_channel <= maxInputChannel)
			{
				cn = new ChannelName(0, 0, input_channel, name, ChannelType.Input);
			}
      if (channel >= minChannel && channel <= maxChannel)
      {
        cn = new ChannelName(0, 0, channel, name, ChannelType.Output);
      }

      if (cn != null)
			{
				data.Add(cn);
			}
		}

		/// <summary>
		/// A group needs a positive width and height. Its mute and presets children are read until
		/// the closing group tag, and then the group is added to groupData. An undersized group is
		/// discarded and its children are left for readDevices to meet.
		/// </summary>
		private void readCustomGroup(XmlTextReader xml)
		{
			string groupname = "";
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;

			// Captured before moving onto attributes, since IsEmptyElement reads false on an
			// attribute node.
			bool empty = xml.IsEmptyElement;


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "name":
						groupname = xml.Value;
						break;
					case "x":
						x = Int32.Parse(xml.Value, provider);
						break;
					case "y":
						y = Int32.Parse(xml.Value, provider);
						break;
					case "width":
						width = Int32.Parse(xml.Value, provider);
						break;
					case "height":
						height = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			if (width > 0 && height > 0)
			{
				CustomGroupData cgd = new CustomGroupData(groupname, x, y, width, height);

				if (!empty)
				{
					while (xml.Read())
					{
						if (xml.NodeType == XmlNodeType.Element)
						{
							if (xml.Name == "mute")
							{
								readMuteGroup(xml, cgd);
							}
							else if (xml.Name == "presets")
							{
								readPresetGroup(xml, cgd);
							}
						}
						else if (xml.NodeType == XmlNodeType.EndElement)
						{
							if (xml.Name == "group")
							{
								break;
							}
						}
					}
				}

				groupData.Add(cgd);
			}
		}

		/// <summary>
		/// Collects speaker ids and channels after reading the distance attribute. The first end
		/// tag of any name stops the scan, and the stack is stored only when that tag is the
		/// closing stack tag. So speaker children must be self-closing for the stack to be kept.
		/// </summary>
		private void readStack(XmlTextReader xml)
		{
			double distance = 0.0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "distance":
						distance = Double.Parse(xml.Value, provider);
						break;
				}
			}
			
			int device;
			int channel;

			List<CombinedSpeaker> speakerList = new List<CombinedSpeaker>();

			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					switch (xml.Name)
					{
						case "speaker":

							device = 0;
							channel = 0;

							while (xml.MoveToNextAttribute())
							{
								switch (xml.Name)
								{
									case "id":
										device = Int32.Parse(xml.Value, provider);
										break;
									case "channel":
										channel = Int32.Parse(xml.Value, provider);
										break;

								}
							}

							// Speakers need a positive id and channel. Any others are skipped
							// without ending the stack.
							if (device > 0 && channel > 0)
							{
								speakerList.Add(new CombinedSpeaker(device, channel));
							}

							break;
					}
				}
				else if (xml.NodeType == XmlNodeType.EndElement)
				{
					if (xml.Name == "stack")
					{
						stackData.Add(new SpeakerCombineEventArgs(speakerList, distance));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Builds a preset group of the given size from its preset children, each of which needs a
		/// positive device and nr. It is attached only when parent is a CustomGroupData, and a
		/// group with no size is dropped.
		/// </summary>
		private void readPresetGroup(XmlTextReader xml, GroupData parent)
		{
			string groupname = "";
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;

			bool empty = xml.IsEmptyElement;


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "name":
						groupname = xml.Value;
						break;
					case "x":
						x = Int32.Parse(xml.Value, provider);
						break;
					case "y":
						y = Int32.Parse(xml.Value, provider);
						break;
					case "width":
						width = Int32.Parse(xml.Value, provider);
						break;
					case "height":
						height = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			if (width > 0 && height > 0)
			{
				PresetGroupData pgd = new PresetGroupData(groupname, x, y, width, height);

				if (!empty)
				{
					while (xml.Read())
					{
						if (xml.NodeType == XmlNodeType.Element)
						{
							switch (xml.Name)
							{
								case "preset":

									int device = 0;
									int nr = 0;


									while (xml.MoveToNextAttribute())
									{
										switch (xml.Name)
										{
											case "device":
												device = Int32.Parse(xml.Value, provider);
												break;
											case "nr":
												nr = Int32.Parse(xml.Value, provider);
												break;

										}
									}

									if (device > 0 && nr > 0)
									{
										pgd.AddFunction(new PresetFunctionData(device, nr));
									}

									break;
							}
						}
						else if (xml.NodeType == XmlNodeType.EndElement)
						{
							if (xml.Name == "presets")
							{
								break;
							}
						}
					}
				}

				if (parent is CustomGroupData)
				{
					((CustomGroupData)parent).Add(pgd);
				}
			}
		}

		/// <summary>
		/// Builds a mute group with an exclusive value, which defaults to 0. Its volume children
		/// prefer an output channel over input_channel. Its routing children need positive device,
		/// channel and input.
		/// </summary>
		private void readMuteGroup(XmlTextReader xml, GroupData parent)
		{
			string groupname = "";
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;
			int exclusive =0;

			bool empty = xml.IsEmptyElement;


			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "name":
						groupname = xml.Value;
						break;
					case "x":
						x = Int32.Parse(xml.Value, provider);
						break;
					case "y":
						y = Int32.Parse(xml.Value, provider);
						break;
					case "width":
						width = Int32.Parse(xml.Value, provider);
						break;
					case "height":
						height = Int32.Parse(xml.Value, provider);
						break;
					case "exclusive":
						exclusive = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			if (width > 0 && height > 0)
			{
				MuteGroupData mgd = new MuteGroupData(groupname, x, y, width, height, exclusive);

				if (!empty)
				{
					while (xml.Read())
					{
						if (xml.NodeType == XmlNodeType.Element)
						{
							switch (xml.Name)
							{
								case "volume":

									int device = 0;
									int channel = 0;
					              	int input = 0;

									while (xml.MoveToNextAttribute())
									{
										switch (xml.Name)
										{
											case "device":
												device = Int32.Parse(xml.Value, provider);
												break;
											case "channel":
												channel = Int32.Parse(xml.Value, provider);
												break;
											  case "input_channel":
											    input = Int32.Parse(xml.Value, provider);
											    break;
										}
									}

									// When both channel and input_channel are positive, only the
									// output entry is added.
									if (device > 0)
									{
										if (channel > 0)
										{
											mgd.AddFunction(new VolumeFunctionData(device, channel, ChannelType.Output));
										}
									  else if (input > 0)
										{
											mgd.AddFunction(new VolumeFunctionData(device, input, ChannelType.Input));
										}
									}

									break;

								case "routing":

									int routingDevice = 0;
									int routingChannel = 0;
									int routingInput = 0;

									while (xml.MoveToNextAttribute())
									{
										switch (xml.Name)
										{
											case "device":
												routingDevice = Int32.Parse(xml.Value, provider);
												break;
											case "channel":
												routingChannel = Int32.Parse(xml.Value, provider);
												break;
											case "input":
												routingInput = Int32.Parse(xml.Value, provider);
												break;

										}
									}

									if (routingDevice > 0 && routingChannel > 0 && routingInput > 0)
									{
										mgd.AddFunction(new RoutingFunctionData(routingDevice, routingChannel, routingInput));
									}

									break;
							}
						}
						else if (xml.NodeType == XmlNodeType.EndElement)
						{
							if (xml.Name == "mute")
							{
								break;
							}
						}
					}
				}

				if (parent is CustomGroupData)
				{
					((CustomGroupData)parent).Add(mgd);
				}
			}
		}

		/// <summary>
		/// Unlike the custom, preset and mute groups, a volume group has no size check and is
		/// always added, even when it has no name or children.
		/// </summary>
		private void readVolumeGroup(XmlTextReader xml)
		{
			string groupname = "";
			int x = 0;
			int y = 0;

			bool empty = xml.IsEmptyElement;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "name":
						groupname = xml.Value;
						break;
					case "x":
						x = Int32.Parse(xml.Value, provider);
						break;
					case "y":
						y = Int32.Parse(xml.Value, provider);
						break;
				}
			}

			VolumeGroupData vgd = new VolumeGroupData(groupname, x, y);

			if (!empty)
			{
				while (xml.Read())
				{
					if (xml.NodeType == XmlNodeType.Element)
					{
						switch (xml.Name)
						{
							case "volume":

								int device = 0;
								int channel = 0;
              int input = 0;


								while (xml.MoveToNextAttribute())
								{
									switch (xml.Name)
									{
										case "device":
											device = Int32.Parse(xml.Value, provider);
											break;
										case "channel":
											channel = Int32.Parse(xml.Value, provider);
											break;
                            case "input_channel":
                    input = Int32.Parse(xml.Value, provider);
                    break;

                  }
                }

                // channel takes precedence over input_channel. An entry with device 0, or with
                // neither channel set, is skipped.
                if (device > 0)
                {
                  if (channel > 0)
                  {
                    vgd.AddFunction(new VolumeFunctionData(device, channel, ChannelType.Output));
                  }
                  else if (input > 0)
                  {
                    vgd.AddFunction(new VolumeFunctionData(device, input, ChannelType.Input));
                  }

                }
                break;
						}
					}
					else if (xml.NodeType == XmlNodeType.EndElement)
					{
						if (xml.Name == "volumegroup")
						{
							break;
						}
					}
				}
			}

			groupData.Add(vgd);

		}

		/// <summary>
		/// Reads type, version, name and nr from the current element's attributes. When data is
		/// non-null with nr above 0 and a name, it adds the preset name and number entries before
		/// checking the version, so they are added even if the check then fails. It returns true
		/// only for type "audio" with a two-part version at or below the supported one. A version
		/// that fails to convert returns false.
		/// </summary>
		private bool checkVersion(XmlTextReader xml, List<DataType> data)
		{
			string type = "";
			string version = "";
			string name = "";
			int nr = 0;

			while (xml.MoveToNextAttribute())
			{
				switch (xml.Name)
				{
					case "type":
						type = xml.Value;
						break;

					case "version":
						version = xml.Value;
						break;

					case "name":
						name = xml.Value;
						break;

					case "nr":
						nr = Convert.ToInt32(xml.Value);
						break;
				}
			}

			if (data != null && nr > 0 && name != "")
			{
				data.Add(new CurrentPresetName(0, nr, name));
				data.Add(new CurrentPreset(0, nr, name));
			}

			int versionMajorConverted = 0;

			if (type == "audio")
			{
				try
				{
					string[] split = version.Split('.');
					if (split.Length == 2)
					{
						int versionMajor = Convert.ToInt32(split[0]);
						versionMajorConverted = Convert.ToInt32(split[1]);

						// The version is combined as first part * 256 + second part. "1.0" gives
						// 256 and passes, "0.9" gives 9 and passes, and "1.1" gives 257 and fails.
						int versionConverted = (versionMajor * 256) + versionMajorConverted;

    					int validConverted = (fileHandleMajorVersion * 256) + fileHandleMinorVersion;

						if (versionConverted <= validConverted)
						{
							return true;
						}
					}
				}
				catch
				{
					return false;
				}
			}

			return false;
		}
	}

}
