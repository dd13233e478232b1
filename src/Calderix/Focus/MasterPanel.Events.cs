/*
 * Connects the panel's controls and a periodic timer to the device link. Text boxes, check boxes
 * and mouse drags write values into MyBox.setup and set LineDaten.sendenable. On each tick,
 * timer1_Tick recalculates flagged line data sets, applies refresh requests on the UI thread and
 * calls SendData, which sends every pending parameter to online devices and starts readbacks.
 * com_DataReceived loads parameter replies back into setup.dataList. It also fetches readback data
 * one chunk at a time until an empty chunk arrives, then parses the buffered stream into the
 * matching LineDataSet. initCom must run first, because it hooks the link events and starts the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Calderix.Communication;
using Calderix.Communication.Commands;
using Calderix.Communication.Types;
using Calderix.LineDataManager;
using Calderix.LineSetup;

namespace Calderix.Focus
{
	public partial class MasterPanel : Panel
	{
		/// <summary>
		/// Sends only items whose changed flag is set, and clears each flag only after its send. An
		/// item whose device has an idstatus other than 1 therefore stays pending and is tried
		/// again on the next tick. Device ids must lie between 1 and 255 to be sent directly.
		/// </summary>
		private void SendData()
		{
			if (com != null && com.StatusOk()) {
				foreach (Calderix.Communication.Types.DataType lfp in MyBox.setup.dataList) {
					if (lfp.DeviceAddr != 0 && lfp.Changed && idstatus[lfp.DeviceAddr] == 1 && lfp.FunctionIndex <= 10 && lfp.DeviceAddr < 256) {
						// The send id is registered with idList, so com_DataReceived can later
						// recognise the reply through idList.IsMyData.
						idList.AddSendId(com.Send(lfp, -1));
						lfp.Changed = false;
					}
				}
				// The overall changed flag is reset even when sendenable is false. The per-element
				// changed flags below stay set until a send actually happens.
				if (MyBox.myline.LineDaten.changed) {
					MyBox.myline.LineDaten.changed = false;
					if (MyBox.myline.LineDaten.sendenable) {
						// All element arrays are indexed from 1, so the loops run from 1 to count
						// inclusive, with count taken from the configured speaker count.
						MyBox.myline.LineDaten.count = MyBox.setup.spkcount;
						for (int i = 1; i <= (int)MyBox.myline.LineDaten.count; i++) {
							if (MyBox.myline.LineDaten.gain1[i].changed) {
								int dev_id = MyBox.myline.LineDaten.gain1[i].id;
								if (idstatus[dev_id] == 1 && dev_id > 0 && dev_id < 256) {
									com.Send(new Calderix.Communication.Commands.SetGainLine(dev_id, MyBox.myline.LineDaten.gain1[i].channel, MyBox.myline.LineDaten.gain1[i].index, MyBox.myline.LineDaten.gain1[i].gain, 3));
									MyBox.myline.LineDaten.gain1[i].changed = false;
								}
							}
						}
						// With devadr 4, k runs from 16 to 20, so five extra step-delay slots are
						// checked in each of the two rows.
						int devadr = 4;
						for (int j = 1; j <= 2; j++) {
							for (int k = 16; k <= 16 + devadr; k++) {
								if (MyBox.myline.LineDaten.stepdelay[j, k].changed) {
									int dev_id = MyBox.myline.LineDaten.stepdelay[j, k].id;
									if (idstatus[dev_id] == 1 && dev_id > 0 && dev_id < 256) {
										com.Send(new Calderix.Communication.Commands.SetStepDelay(dev_id, MyBox.myline.LineDaten.stepdelay[j, k].channel, MyBox.myline.LineDaten.stepdelay[j, k].index, MyBox.myline.LineDaten.stepdelay[j, k].delay, 3));
										MyBox.myline.LineDaten.stepdelay[j, k].changed = false;
									}
								}
							}
						}
						for (int j = 1; j <= 2; j++) {
							for (int k = 1; k <= (int)MyBox.myline.LineDaten.count; k++) {
								if (MyBox.myline.LineDaten.stepdelay[j, k].changed) {
									int dev_id = MyBox.myline.LineDaten.stepdelay[j, k].id;
									if (idstatus[dev_id] == 1 && dev_id > 0 && dev_id < 256) {
										com.Send(new Calderix.Communication.Commands.SetStepDelay(dev_id, MyBox.myline.LineDaten.stepdelay[j, k].channel, MyBox.myline.LineDaten.stepdelay[j, k].index, MyBox.myline.LineDaten.stepdelay[j, k].delay, 3));
										MyBox.myline.LineDaten.stepdelay[j, k].changed = false;
									}
								}
							}
						}
						for (int j = 1; j <= 2; j++) {
							for (int k = 1; k <= (int)MyBox.myline.LineDaten.count; k++) {
								if (MyBox.myline.LineDaten.focusdelay[j, k].changed) {
									int dev_id = MyBox.myline.LineDaten.focusdelay[j, k].id;
									if (idstatus[dev_id] == 1 && dev_id > 0 && dev_id < 256) {
										com.Send(new Calderix.Communication.Commands.SetFocusDelay(dev_id, MyBox.myline.LineDaten.focusdelay[j, k].channel, MyBox.myline.LineDaten.focusdelay[j, k].index, MyBox.myline.LineDaten.focusdelay[j, k].delay, 3));
										MyBox.myline.LineDaten.focusdelay[j, k].changed = false;
									}
								}
							}
						}
						for (int i = 1; i <= (int)MyBox.myline.LineDaten.count; i++) {
							if (MyBox.myline.LineDaten.gain2[i].changed) {
								int dev_id = MyBox.myline.LineDaten.gain2[i].id;
								if (idstatus[dev_id] == 1 && dev_id > 0 && dev_id < 256) {
									com.Send(new Calderix.Communication.Commands.SetGainLine(dev_id, MyBox.myline.LineDaten.gain2[i].channel, MyBox.myline.LineDaten.gain2[i].index, MyBox.myline.LineDaten.gain2[i].gain, 3));
									MyBox.myline.LineDaten.gain2[i].changed = false;
								}
							}
						}
						// Crossover ids from 1 to 255 are sent directly. For any other id, the
						// command goes to every SpkList entry whose idstack equals the id,
						// addressed to that entry's idspk. For example, id 300 with two SpkList
						// entries of idstack 300 gives two sends.
						if (MyBox.myline.LineDaten.xover1.changed) {
							int dev_id = MyBox.myline.LineDaten.xover1.id;
							if (idstatus[dev_id] == 1) {
								if (dev_id > 0 && dev_id < 256) {
									com.Send(new Calderix.Communication.Commands.SetXover(dev_id, MyBox.myline.LineDaten.xover1.channel, MyBox.myline.LineDaten.xover1.index, (int)MyBox.myline.LineDaten.xover1.freq, MyBox.myline.LineDaten.xover1.lhtype, MyBox.myline.LineDaten.xover1.flags, 3));
									MyBox.myline.LineDaten.xover1.changed = false;
								} else {
									foreach (MasterPanel.IdMap idMap in SpkList) {
										if (idMap.idstack == dev_id) {
											com.Send(new Calderix.Communication.Commands.SetXover(idMap.idspk, MyBox.myline.LineDaten.xover1.channel, MyBox.myline.LineDaten.xover1.index, (int)MyBox.myline.LineDaten.xover1.freq, MyBox.myline.LineDaten.xover1.lhtype, MyBox.myline.LineDaten.xover1.flags, 3));
											MyBox.myline.LineDaten.xover1.changed = false;
										}
									}
								}
							}
						}
						if (MyBox.myline.LineDaten.xover2.changed) {
							int dev_id = MyBox.myline.LineDaten.xover2.id;
							if (idstatus[dev_id] == 1) {
								if (dev_id > 0 && dev_id < 256) {
									com.Send(new Calderix.Communication.Commands.SetXover(dev_id, MyBox.myline.LineDaten.xover2.channel, MyBox.myline.LineDaten.xover2.index, (int)MyBox.myline.LineDaten.xover2.freq, MyBox.myline.LineDaten.xover2.lhtype, MyBox.myline.LineDaten.xover2.flags, 3));
									MyBox.myline.LineDaten.xover2.changed = false;
								} else {
									foreach (MasterPanel.IdMap idMap in SpkList) {
										if (idMap.idstack == dev_id) {
											com.Send(new Calderix.Communication.Commands.SetXover(idMap.idspk, MyBox.myline.LineDaten.xover2.channel, MyBox.myline.LineDaten.xover2.index, (int)MyBox.myline.LineDaten.xover2.freq, MyBox.myline.LineDaten.xover2.lhtype, MyBox.myline.LineDaten.xover2.flags, 3));
											MyBox.myline.LineDaten.xover2.changed = false;
										}
									}
								}
							}
						}
					}
				}
				// Starts a readback for each data set that requested one while its device is
				// online. The request flag is swapped for readbackactive, and a first package at
				// offset 0 is sent. The send id is stored in a Readback entry in the per-device
				// ReadbackList, where com_DataReceived looks it up.
				foreach (LineDataSet lineDataSet in LinedataList) {
					if (lineDataSet.global_adr > 0 && lineDataSet.readbackrequest && idstatus[lineDataSet.global_adr] == 1 && lineDataSet.global_adr < 256) {
						MasterPanel.Readback readback = new MasterPanel.Readback();
						readback.deviceadr = lineDataSet.global_adr;
						lineDataSet.readbackrequest = false;
						lineDataSet.readbackactive = true;
						lineDataSet.readback = false;
						MasterPanel.ReadbackDataPackage readbackDataPackage = new MasterPanel.ReadbackDataPackage(lineDataSet.global_adr, 0);
						readback.readbackbufferid = com.Send(readbackDataPackage);
						ReadbackList[(int)readbackDataPackage.DeviceAddr].Add(readback);
					}
				}
			}
		}
		
		/// <summary>
		/// The order matters: recalculations and pending UI refreshes are applied before SendData
		/// pushes whatever they and the user changed.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			foreach (LineDataSet lineDataSet in LinedataList) {
				if (lineDataSet.recalculate) {
					bool dopaint = true;
					recalculate_Line(lineDataSet.global_adr, dopaint);
				}
			}
			// refreshrequest is set by com_DataReceived when the readback for the box shown in the
			// panel finishes. Handling it here keeps the control update on the timer's thread.
			if (MyBox.setup.refreshrequest) {
				int selectedId = devicelist.GetSelectedDeviceId();
				this.update_ItemSelection(selectedId, true);
				MyBox.setup.refreshrequest = false;
			}
			this.SendData();
		}
		
		/// <summary>
		/// Without a link object the event handlers are not attached, but the timer still starts,
		/// and SendData then does nothing because com is null.
		/// </summary>
		private void initCom()
		{
			if (com != null) {
				com.DataReceived += com_DataReceived;
				com.DataCanceled += com_DataCanceled;
			}
			timer1.Enabled = true;
		}

		private void com_DataCanceled(object sender, DataCanceledEventArgs e)
		{
			// The cancelled send is only passed to idList; the returned value is not used.
			idList.IsMyData(e);
		}

		/// <summary>
		/// Handles two kinds of reply. Replies that idList recognises load parameter values.
		/// Replies whose send id matches a pending Readback entry for the device continue or finish
		/// that readback.
		/// </summary>
		private void com_DataReceived(object sender, DataReceivedEventArgs e)
		{
			if (idList.IsMyData(e)) {
				int deviceAddr = 0;
				int functionIndex = 0;
				int channel = 0;
				LineFocusParameters lfp = new LineFocusParameters(0, 0, 0, 0.0, 0);
				if (e.DecodedData.DataType != null) {
					// A matching parameter reply overwrites the stored element and clears Changed
					// and Readback, so SendData does not send it straight back. Setting sendenable
					// to false also keeps the line-data block in SendData idle until the user
					// edits again.
					foreach (Calderix.Communication.Types.DataType lfp2 in MyBox.setup.dataList) {
						if (lfp2.SameElement(e.DecodedData.DataType) && e.DecodedData.DataType is LineFocusParameters) {
							lfp2.Load(e.DecodedData.DataType);
							lfp2.Changed = false;
							lfp2.Readback = false;
							MyBox.myline.LineDaten.sendenable = false;
							ReadbackDataChanged();
							lfp.Load(lfp2);
							deviceAddr = lfp2.DeviceAddr;
							functionIndex = lfp2.FunctionIndex;
							channel = lfp2.Channel;
						}
					}
					// Entries at the same function and channel, offset by virtualoffset from the
					// replying device's address, receive the same decoded data.
					foreach (Calderix.Communication.Types.DataType lfp3 in MyBox.setup.dataList) {
						if (lfp3.DeviceAddr == deviceAddr + virtualoffset && lfp3.FunctionIndex == functionIndex && lfp3.Channel == channel) {
							lfp3.Load(e.DecodedData.DataType);
							lfp3.Changed = false;
							lfp3.Readback = false;
							MyBox.myline.LineDaten.sendenable = false;
							ReadbackDataChanged();
						}
					}
				}
			}
			MasterPanel.Readback finished = null;
			// ReadbackList is indexed by the reply's device address. Each reply is matched against
			// that device's entries by send id, whether or not idList recognised it.
			foreach (MasterPanel.Readback entry in ReadbackList[(int)e.Data.DeviceAddr]) {
				if (e.Data.SendId == entry.readbackbufferid) {
					// A non-empty chunk is appended to the entry's buffer, and the next chunk is
					// requested at ADR_LSB + 1; a reply for chunk 0 with data, for example, leads
					// to a request for chunk 1. The new send id replaces the old one so that the
					// next reply matches.
					if (e.Data.Data.Length != 0) {
						entry.rbwriter.Write(e.Data.Data);
						MasterPanel.ReadbackDataPackage readbackDataPackage = new MasterPanel.ReadbackDataPackage(e.Data.DeviceAddr, e.Data.ADR_LSB + 1);
						entry.readbackbufferid = com.Send(readbackDataPackage);
					} else {
						// An empty chunk marks the end of the data. The stream is rewound so that
						// ReadLineDataSet parses from the first byte.
						entry.rbstream.Position = 0L;
						ReadLine readLine = new ReadLine();
						foreach (LineDataSet lineDataSet in LinedataList) {
							if (lineDataSet.global_adr == entry.deviceadr) {
								lineDataSet.readbackactive = false;
								readLine.ReadLineDataSet(entry.rbstream, lineDataSet);
								lineDataSet.readback = true;
								finished = entry;
								// After parsing, a flagged data set is recalculated at once.
								// Otherwise, if it belongs to the selected box, only a refresh is
								// requested for the timer to carry out.
								if (lineDataSet.recalculate) {
									DoRecalculate(entry.deviceadr);
								} else {
									if (lineDataSet.global_adr == MyBox.setup.BoxId) {
										MyBox.setup.refreshrequest = true;
									}
								}
							}
						}
					}
				}
			}
			// The finished entry is removed after the loop, because changing the list while a
			// foreach enumerates it would throw. Any exception raised by the removal is discarded.
			try {
				if (finished != null) {
					ReadbackList[(int)e.Data.DeviceAddr].Remove(finished);
				}
			} catch {
			}
		}
		
		/// <summary>
		/// May be called from the link's receive path. When called off the UI thread, it re-enters
		/// itself through Invoke, which blocks until recalculate_Line has run on the UI thread.
		/// </summary>
		private void DoRecalculate(int adress)
		{
			if (InvokeRequired) {
				MasterPanel.SetRecalculateCallback method = DoRecalculate;
				base.Invoke(method, new object[] {
					adress
				});
				return;
			}
			bool dopaint = true;
			recalculate_Line(adress, dopaint);
		}
		
		private void itemplane_Click()
		{
			// Opens the window modelessly, so the panel stays usable while it is shown.
			new Plane {
				Text = "Setup"
			}.Show();
		}

		private void itemsave_Click()
		{
			// The configuration is stored only when the dialog returns OK; cancelling writes
			// nothing.
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Config File (*.ffc)|*.ffc";
			if (saveFileDialog.ShowDialog() == DialogResult.OK) {
				MyBox.StoreData(saveFileDialog.FileName);
			}
		}

		private void spkcount_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Convert.ToInt16 throws a FormatException if the text is not a whole number, and an
			// OverflowException if the number does not fit in 16 bits.
			MyBox.setup.SpkCount(Convert.ToInt16(spkcount.Text));
		}
		
		/// <summary>
		/// Position X and Y are always re-read from boxx and boxy. Then only the control that lost
		/// focus is parsed; frequency and high-pass use rangecheck mode 1, all others mode 0. Each
		/// setter's return value is written back into the text box, so the box shows the value the
		/// setup holds. sendenable is raised only when the text parsed as valid, although the
		/// setter runs either way.
		/// </summary>
		private void boxx_LostFocus(object sender, EventArgs e)
		{
			bool UpdateData = false;
			MyBox.setup.PositionX(rangecheck(boxx.Text, 0).value);
			MyBox.setup.PositionY(rangecheck(boxy.Text, 0).value);
			if (sender.Equals(tilt)) {
				MasterPanel.CheckTextToValue check = rangecheck(tilt.Text, 0);
				tilt.Text = Convert.ToString(MyBox.setup.Angle1(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(frequenz)) {
				MasterPanel.CheckTextToValue check = rangecheck(frequenz.Text, 1);
				frequenz.Text = Convert.ToString(MyBox.setup.Frequenz(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(beam)) {
				MasterPanel.CheckTextToValue check = rangecheck(beam.Text, 0);
				beam.Text = Convert.ToString(MyBox.setup.Beam1(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(gain)) {
				MasterPanel.CheckTextToValue check = rangecheck(gain.Text, 0);
				gain.Text = Convert.ToString(MyBox.setup.Gain1(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(hp)) {
				MasterPanel.CheckTextToValue check = rangecheck(hp.Text, 1);
				hp.Text = Convert.ToString(MyBox.setup.Hipass1(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(tilt2)) {
				MasterPanel.CheckTextToValue check = rangecheck(tilt2.Text, 0);
				tilt2.Text = Convert.ToString(MyBox.setup.Angle2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(beam2)) {
				MasterPanel.CheckTextToValue check = rangecheck(beam2.Text, 0);
				beam2.Text = Convert.ToString(MyBox.setup.Beam2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(gain2)) {
				MasterPanel.CheckTextToValue check = rangecheck(gain2.Text, 0);
				gain2.Text = Convert.ToString(MyBox.setup.Gain2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(hp2)) {
				MasterPanel.CheckTextToValue check = rangecheck(hp2.Text, 1);
				hp2.Text = Convert.ToString(MyBox.setup.Hipass2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(beamcenter1)) {
				MasterPanel.CheckTextToValue check = rangecheck(beamcenter1.Text, 0);
				beamcenter1.Text = Convert.ToString(MyBox.setup.Center1(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(beamcenter2)) {
				MasterPanel.CheckTextToValue check = rangecheck(beamcenter2.Text, 0);
				beamcenter2.Text = Convert.ToString(MyBox.setup.Center2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(beamcenter2)) {
				MasterPanel.CheckTextToValue check = rangecheck(beamcenter2.Text, 0);
				beamcenter2.Text = Convert.ToString(MyBox.setup.Center2(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (sender.Equals(delayoffset)) {
				MasterPanel.CheckTextToValue check = rangecheck(delayoffset.Text, 0);
				delayoffset.Text = Convert.ToString(MyBox.setup.Delayoffset(check.value), provider);
				if (check.valid) {
					UpdateData = true;
				}
			}
			if (UpdateData) {
				MyBox.myline.LineDaten.sendenable = true;
			}
		}

		/// <summary>
		/// Applies the same checks as boxx_LostFocus, but only when Enter ('\r') is pressed; any
		/// other key leaves the setup untouched.
		/// </summary>
		private void boxx_KeyPress(object sender, KeyPressEventArgs e)
		{
			bool UpdateData = false;
			if (e.KeyChar == '\r') {
				MyBox.setup.PositionX(rangecheck(boxx.Text, 0).value);
				MyBox.setup.PositionY(rangecheck(boxy.Text, 0).value);
				if (sender.Equals(tilt)) {
					MasterPanel.CheckTextToValue check = rangecheck(tilt.Text, 0);
					tilt.Text = Convert.ToString(MyBox.setup.Angle1(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(frequenz)) {
					MasterPanel.CheckTextToValue check = rangecheck(frequenz.Text, 1);
					frequenz.Text = Convert.ToString(MyBox.setup.Frequenz(check.value), provider);
				}
				if (sender.Equals(beam)) {
					MasterPanel.CheckTextToValue check = rangecheck(beam.Text, 0);
					beam.Text = Convert.ToString(MyBox.setup.Beam1(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(gain)) {
					MasterPanel.CheckTextToValue check = rangecheck(gain.Text, 0);
					gain.Text = Convert.ToString(MyBox.setup.Gain1(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(hp)) {
					MasterPanel.CheckTextToValue check = rangecheck(hp.Text, 1);
					hp.Text = Convert.ToString(MyBox.setup.Hipass1(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(tilt2)) {
					MasterPanel.CheckTextToValue check = rangecheck(tilt2.Text, 0);
					tilt2.Text = Convert.ToString(MyBox.setup.Angle2(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(beam2)) {
					MasterPanel.CheckTextToValue check = rangecheck(beam2.Text, 0);
					beam2.Text = Convert.ToString(MyBox.setup.Beam2(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(gain2)) {
					MasterPanel.CheckTextToValue check = rangecheck(gain2.Text, 0);
					gain2.Text = Convert.ToString(MyBox.setup.Gain2(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(hp2)) {
					MasterPanel.CheckTextToValue check = rangecheck(hp2.Text, 1);
					hp2.Text = Convert.ToString(MyBox.setup.Hipass2(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(beamcenter1)) {
					MasterPanel.CheckTextToValue check = rangecheck(beamcenter1.Text, 0);
					beamcenter1.Text = Convert.ToString(MyBox.setup.Center1(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(beamcenter2)) {
					MasterPanel.CheckTextToValue check = rangecheck(beamcenter2.Text, 0);
					beamcenter2.Text = Convert.ToString(MyBox.setup.Center2(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (sender.Equals(delayoffset)) {
					MasterPanel.CheckTextToValue check = rangecheck(delayoffset.Text, 0);
					delayoffset.Text = Convert.ToString(MyBox.setup.Delayoffset(check.value), provider);
					if (check.valid) {
						UpdateData = true;
					}
				}
				if (UpdateData) {
					MyBox.myline.LineDaten.sendenable = true;
				}
			}
		}

		/// <summary>
		/// Each recognised check box copies its Checked state into the matching setup flag. Any
		/// such click enables sending without further checks.
		/// </summary>
		private void gainon_Click(object sender, EventArgs e)
		{
			bool UpdateData = false;
			if (sender.Equals(beamon)) {
				MyBox.setup.BEAMON1(beamon.Checked);
				UpdateData = true;
			}
			if (sender.Equals(gainon)) {
				MyBox.setup.SLF1(gainon.Checked);
				UpdateData = true;
			}
			if (sender.Equals(hpon)) {
				MyBox.setup.HPON1(hpon.Checked);
				UpdateData = true;
			}
			if (sender.Equals(bhwon)) {
				MyBox.setup.BHW1(bhwon.Checked);
				UpdateData = true;
			}
			if (sender.Equals(beamon2)) {
				MyBox.setup.BEAMON2(beamon2.Checked);
				UpdateData = true;
			}
			if (sender.Equals(gainon2)) {
				MyBox.setup.SLF2(gainon2.Checked);
				UpdateData = true;
			}
			if (sender.Equals(hpon2)) {
				MyBox.setup.HPON2(hpon2.Checked);
				UpdateData = true;
			}
			if (sender.Equals(bhwon2)) {
				MyBox.setup.BHW2(bhwon2.Checked);
				UpdateData = true;
			}
			if (sender.Equals(bupsidedown)) {
				MyBox.setup.USD(bupsidedown.Checked);
				UpdateData = true;
			}
			if (UpdateData) {
				MyBox.myline.LineDaten.sendenable = true;
			}
		}

		/// <summary>
		/// Records the left-button press point. MousePosActual then tracks the last position seen,
		/// for step detection in EditField_MouseMove.
		/// </summary>
		private void EditField_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button.Equals(MouseButtons.Left)) {
				MousePos.X = e.X;
				MousePos.Y = e.Y;
				MousePosActual = MousePos;
			}
		}

		/// <summary>
		/// zdistance is the vertical travel since the press, and detax is the travel since the
		/// previous move event. Only the sign of detax is used, so each event moves a value by at
		/// most one step, however fast the mouse moves. For example, after a press at Y 100, a move
		/// from 88 to 85 gives zdistance 15, which is past the threshold, and detax 0.3, which is
		/// positive, so the value steps up. Dragging upward, with Y falling, raises values.
		/// </summary>
		private void EditField_MouseMove(object sender, MouseEventArgs e)
		{
			bool UpdateData = false;
			double zdistance = (double)(MousePos.Y - e.Y);
			double detax = (double)(MousePosActual.Y - e.Y);
			detax /= 10.0;
			MousePosActual.X = e.X;
			MousePosActual.Y = e.Y;
			// Nothing changes until the drag has moved more than 10 pixels vertically from the
			// press point.
			if (e.Button.Equals(MouseButtons.Left) && Math.Abs(zdistance) > 10.0) {
				MyBox.myline.LineDaten.sendenable = true;
				if (sender.Equals(tilt)) {
					MasterPanel.CheckTextToValue check = rangecheck(tilt.Text, 0);
					if (check.valid) {
						// Tilt is first truncated to a 0.1 grid, then stepped and clamped to ±40.
						// For example, 12.37 becomes (int)123.7 = 123, that is 12.3, and one
						// upward step gives 12.4.
						double ang = 0.1 * (double)((int)(10.0 * check.value));
						if (detax > 0.0) {
							ang += 0.1;
						}
						if (detax < 0.0) {
							ang -= 0.1;
						}
						if (ang > 40.0) {
							ang = 40.0;
						}
						if (ang < -40.0) {
							ang = -40.0;
						}
						tilt.Text = Convert.ToString(MyBox.setup.Angle1(ang), provider);
						UpdateData = true;
					}
				}
				if (sender.Equals(frequenz)) {
					// Frequency changes by 5 percent per step, clamped to 20 to 10000, and is
					// shown as an integer. For example, 1000 goes up to 1050 or down to 950.
					double frq = rangecheck(frequenz.Text, 1).value;
					if (detax < 0.0) {
						frq *= 0.95;
						if (frq < 20.0) {
							frq = 20.0;
						}
					}
					if (detax > 0.0) {
						frq *= 1.05;
						if (frq > 10000.0) {
							frq = 10000.0;
						}
					}
					frequenz.Text = Convert.ToString((int)MyBox.setup.Frequenz(frq), provider);
				}
				// Beam angle moves in 0.5 steps within ±90, with unparsable text treated as 0.
				// Afterwards the current tilt text is applied to Angle1 again, with 0 used if the
				// tilt text is invalid.
				if (sender.Equals(beam)) {
					MasterPanel.CheckTextToValue check = rangecheck(beam.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					double angle = check.value;
					if (detax > 0.0) {
						angle += 0.5;
					}
					if (detax < 0.0) {
						angle -= 0.5;
					}
					if (angle > 90.0) {
						angle = 90.0;
					}
					if (angle < -90.0) {
						angle = -90.0;
					}
					beam.Text = Convert.ToString(MyBox.setup.Beam1(angle), provider);
					double dt = 0.0;
					check = rangecheck(tilt.Text, 0);
					if (check.valid) {
						dt = check.value;
					}
					UpdateData = true;
					MyBox.setup.Angle1(dt);
				}
				// Gain moves in 0.1 steps and is kept between -90 and 0, so it can never go
				// positive.
				if (sender.Equals(gain)) {
					MasterPanel.CheckTextToValue check = rangecheck(gain.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					double g = check.value;
					if (detax > 0.0) {
						g += 0.1;
					}
					if (detax < 0.0) {
						g -= 0.1;
					}
					if (g > 0.0) {
						g = 0.0;
					}
					if (g < -90.0) {
						g = -90.0;
					}
					gain.Text = Convert.ToString(MyBox.setup.Gain1(g), provider);
					UpdateData = true;
				}
				// Unlike tilt, the second tilt is not snapped to the 0.1 grid before stepping.
				// Invalid text counts as 0, and the result is clamped to ±40.
				if (sender.Equals(tilt2)) {
					MasterPanel.CheckTextToValue check = rangecheck(tilt2.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					double ang2 = check.value;
					if (detax > 0.0) {
						ang2 += 0.1;
					}
					if (detax < 0.0) {
						ang2 -= 0.1;
					}
					if (ang2 > 40.0) {
						ang2 = 40.0;
					}
					if (ang2 < -40.0) {
						ang2 = -40.0;
					}
					tilt2.Text = Convert.ToString(MyBox.setup.Angle2(ang2), provider);
					UpdateData = true;
				}
				if (sender.Equals(beam2)) {
					MasterPanel.CheckTextToValue check = rangecheck(beam2.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					double ang3 = check.value;
					if (detax > 0.0) {
						ang3 += 0.5;
					}
					if (detax < 0.0) {
						ang3 -= 0.5;
					}
					if (ang3 > 90.0) {
						ang3 = 90.0;
					}
					if (ang3 < -90.0) {
						ang3 = -90.0;
					}
					beam2.Text = Convert.ToString(MyBox.setup.Beam2(ang3), provider);
					check = rangecheck(tilt2.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					MyBox.setup.Angle2(check.value);
					UpdateData = true;
				}
				if (sender.Equals(gain2)) {
					MasterPanel.CheckTextToValue check = rangecheck(gain2.Text, 0);
					if (!check.valid) {
						check.value = 0.0;
					}
					double g2 = check.value;
					if (detax > 0.0) {
						g2 += 0.1;
					}
					if (detax < 0.0) {
						g2 -= 0.1;
					}
					if (g2 > 0.0) {
						g2 = 0.0;
					}
					if (g2 < -90.0) {
						g2 = -90.0;
					}
					gain2.Text = Convert.ToString(MyBox.setup.Gain2(g2), provider);
					UpdateData = true;
				}
				// A downward drag scales by 0.95 with a floor of 10. Every other case, including a
				// move with no vertical change since the last event, scales by 1.05 and adds 0.5,
				// with a cap of 10000. The added 0.5 lets small values keep rising after the
				// integer cast: 10 becomes 11.0, shown as 11.
				if (sender.Equals(hp)) {
					double hpval = rangecheck(hp.Text, 0).value;
					if (detax < 0.0) {
						hpval *= 0.95;
						if (hpval < 10.0) {
							hpval = 10.0;
						}
					} else {
						hpval = hpval * 1.05 + 0.5;
						if (hpval > 10000.0) {
							hpval = 10000.0;
						}
					}
					hp.Text = Convert.ToString((int)MyBox.setup.Hipass1(hpval), provider);
					UpdateData = true;
				}
				if (sender.Equals(hp2)) {
					double hpval2 = rangecheck(hp2.Text, 0).value;
					if (detax < 0.0) {
						hpval2 *= 0.95;
						if (hpval2 < 10.0) {
							hpval2 = 10.0;
						}
					} else {
						hpval2 = hpval2 * 1.05 + 0.5;
						if (hpval2 > 10000.0) {
							hpval2 = 10000.0;
						}
					}
					hp2.Text = Convert.ToString((int)MyBox.setup.Hipass2(hpval2), provider);
					UpdateData = true;
				}
				// The delay offset steps by 0.1 between 0 and 100, and only while the text parses
				// as valid; an invalid value is left unchanged.
				if (sender.Equals(delayoffset)) {
					MasterPanel.CheckTextToValue check = rangecheck(delayoffset.Text, 0);
					if (check.valid) {
						double delay = check.value;
						if (detax > 0.0) {
							delay += 0.1;
						}
						if (detax < 0.0) {
							delay -= 0.1;
						}
						if (delay >= 100.0) {
							delay = 100.0;
						}
						if (delay < 0.0) {
							delay = 0.0;
						}
						delayoffset.Text = Convert.ToString(MyBox.setup.Delayoffset(delay), provider);
						UpdateData = true;
					}
				}
				if (UpdateData) {
					MyBox.myline.LineDaten.sendenable = true;
				}
				// The maximum value label is refreshed on every move event that passes the drag
				// threshold, whichever control is being dragged.
				lblmaxt.Text = Convert.ToString(MyBox.maxt, provider);
			}
		}
	}
}
