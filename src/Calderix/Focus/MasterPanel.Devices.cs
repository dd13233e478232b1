using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.datatransfer;
using Calderix.LineDataManager;
using Calderix.SpeakerArray;

namespace Calderix.Focus
{
    /// <summary>
    /// The list handling and the handlers of the controls InitControls builds, and the link to the
    /// devices' own focus data that the focus-line panel (FocusLinePanel) hands over.
    /// </summary>
    public partial class MasterPanel : Panel
    {
        /// <summary>
        /// Focus speakers per device type, from the FocusDelay values of the devices added.
        /// </summary>
        Dictionary<string, int> preSpkCount = new Dictionary<string, int>();

        /// <summary>
        /// The devices' FocusGainLine, FocusDelay and Xover values that take what the line
        /// calculation sends; their devices' send loops send them.
        /// </summary>
        List<DataType> deviceData = new List<DataType>();

        Dictionary<int, ComDeviceStatus> deviceStatus = new Dictionary<int, ComDeviceStatus>();

        #region --- list handling

        /// <summary>
        /// Writes every value of lss into the parameters of lss.BoxId: those whose VirtualId is the
        /// id and those of the speakers stacked under it (Line.DataListUpdate). The values count as
        /// changed, so they are sent.
        /// </summary>
        public void StoreDataToList(Line lss)
        {
            storeLine(lss, lss.BoxId, false);
        }

        /// <summary>
        /// Writes every value of arraydata into the parameters whose DeviceAddr is id, the
        /// counterpart of RestoreDatafromList_withLocalID.
        /// </summary>
        public void StoreDataToListWithLocalID(Line arraydata, int id)
        {
            storeLine(arraydata, id, true);
        }

        /// <summary>
        /// Same functions and flags as RestoreDatafromList_withLocalID reads them.
        /// </summary>
        private void storeLine(Line l, int id, bool localId)
        {
            byte flags = 0;
            storeValue(id, localId, 1, 1, l.positionx, 0);
            storeValue(id, localId, 1, 2, l.positiony, 0);
            storeValue(id, localId, 1, 3, l.positionz, 0);
            storeValue(id, localId, 1, 4, l.angle1, 0);
            if (l.beamon1) flags |= 1;
            if (l.bhw1) flags |= 2;
            if (l.upsidedown) flags |= 4;
            storeValue(id, localId, 1, 5, l.beam1, flags);
            storeValue(id, localId, 1, 6, l.hipass1, (byte)(l.hpon1 ? 1 : 0));
            storeValue(id, localId, 1, 7, l.gain1, 0);
            storeValue(id, localId, 1, 8, l.center1, 1);
            storeValue(id, localId, 1, 9, l.delayoffset, 0);
            storeValue(id, localId, 1, 11, l.frequency, 0);
            storeValue(id, localId, 1, 12, l.arraydistance, 0);

            storeValue(id, localId, 2, 4, l.angle2, (byte)(l.beamspliton ? 1 : 0));
            flags = 0;
            if (l.beamon2) flags |= 1;
            if (l.bhw2) flags |= 2;
            storeValue(id, localId, 2, 5, l.beam2, flags);
            storeValue(id, localId, 2, 6, l.hipass2, (byte)(l.hpon2 ? 1 : 0));
            storeValue(id, localId, 2, 7, l.gain2, 0);
            storeValue(id, localId, 2, 8, l.center2, 1);
        }

        private void storeValue(int id, bool localId, int channel, int index, double value, byte flags)
        {
            if (!localId)
            {
                MyBox.setup.DataListUpdate(id, channel, index, value, flags, 0);
                return;
            }
            foreach (DataType d in MyBox.setup.dataList)
            {
                LineFocusParameters p = (LineFocusParameters)d;
                if (p.DeviceAddr == id && p.Channel == channel && p.FunctionIndex == index)
                {
                    p.Value = value;
                    p.Flags = flags;
                    // frequency and array distance (11, 12) stay in the panel
                    p.Changed = (index <= 10);
                }
            }
        }

        /// <summary>
        /// Shows the line id (device, stack or bass array): its values from the parameter list and
        /// its speakers from its line data. With recalculate the SPL map and the line's delays and
        /// gains are computed again; they are sent only after the next edit.
        /// </summary>
        public void update_ItemSelection(int id, bool recalculate)
        {
            foreach (LineDataSet lds in LinedataList)
            {
                if (lds.global_adr == id)
                {
                    MyBox.myline.LineDaten.sendenable = false;
                    RestoreDatafromList_withLocalID(MyBox.setup, id);
                    MyBox.setup.spkcount = lds.spkcount;
                    MyBox.setup.DeviceName = lds.devicetype;
                    MyBox.setup.firmwareversion = lds.fwversion;
                    MyBox.myline.fwversion = lds.fwversion;
                    MyBox.myline.load_new_box(lds);
                    // the speakers of a bass array take their delays and gains directly
                    for (int i = 1; i <= 64; i++)
                    {
                        MyBox.myline.LineDaten.Delay[i] = lds.spkarray[i].Delay;
                        MyBox.myline.LineDaten.Gain[i] = lds.spkarray[i].Gain;
                    }
                    ControlsUpdate(GetControlsEnable(id), recalculate);
                    break;
                }
            }
        }

        /// <summary>
        /// Computes the line's delays, gains and crossovers from its values and sends all of them
        /// and its values to its speakers. With dopaint the line stays shown, otherwise the line
        /// shown before is shown again.
        /// </summary>
        public void recalculate_Line(int global_adr, bool dopaint)
        {
            LineDataSet line = null;
            foreach (LineDataSet lds in LinedataList)
            {
                // a line whose line data is still being read back is computed once it is there
                if (lds.global_adr == global_adr && lds.readback)
                {
                    line = lds;
                    break;
                }
            }
            if (line == null)
            {
                return;
            }
            line.recalculate = false;

            int shown = MyBox.setup.BoxId;
            update_ItemSelection(global_adr, false);
            StoreDataToList(MyBox.setup);
            MyBox.setup.allchanged = true;
            MyBox.setup.SetValueChanged();
            MyBox.setup.allchanged = false;
            MyBox.myline.LineDaten.sendenable = true;
            // LineDaten holds one line only, so it goes out before another line is shown
            SendData();
            sendToDevices();
            if (!dopaint && shown != global_adr)
            {
                update_ItemSelection(shown, true);
            }
        }

        /// <summary>
        /// Speakers of a device type before its line data is read: the focus speakers its devices
        /// brought, else the 16 of a LineDataSet.
        /// </summary>
        public int GetPreSpkCount(string deviceType)
        {
            int count;
            if (deviceType != null && preSpkCount.TryGetValue(deviceType, out count))
            {
                return count;
            }
            return 16;
        }

        #endregion

        #region --- views and handlers

        /// <summary>
        /// With split on, the second column shows the second beam's controls in place of the
        /// delay offset. Also leaves the array view.
        /// </summary>
        public void SetSplitView(bool split)
        {
            tilt2.Visible = split;
            beamon2.Visible = split;
            beam2.Visible = split;
            hpon2.Visible = split;
            hp2.Visible = split;
            bhwon2.Visible = split;
            beamcenter2.Visible = split;
            gain2.Visible = split;
            delayoffset.Visible = !split;
            lbldelayoffset.Visible = !split;

            hpon.Visible = true;
            hp.Visible = true;
            bsplit.Visible = true;
            bupsidedown.Visible = true;
            lblarraydistance.Visible = false;
            tbarraydistance.Visible = false;
        }

        /// <summary>
        /// A bass array (id 2000 and above) has one beam without high-pass, split or upside down,
        /// and shows the distance of its speakers.
        /// </summary>
        public void SetArrayView(bool array)
        {
            if (!array)
            {
                SetSplitView(bsplit.Checked);
                return;
            }
            SetSplitView(false);
            hpon.Visible = false;
            hp.Visible = false;
            bsplit.Visible = false;
            bupsidedown.Visible = false;
            lblarraydistance.Visible = true;
            tbarraydistance.Visible = true;
        }

        /// <summary>
        /// Keeps the SPL map and the plot below it at half the height each.
        /// </summary>
        public void split_Resize(object sender, EventArgs e)
        {
            int distance = splitdraw.Height / 2;
            if (distance >= splitdraw.Panel1MinSize && splitdraw.Height - distance - splitdraw.SplitterWidth >= splitdraw.Panel2MinSize)
            {
                splitdraw.SplitterDistance = distance;
            }
        }

        public void bsplit_Click(object sender, EventArgs e)
        {
            MyBox.setup.BEAMSPLITON(bsplit.Checked);
            SetSplitView(bsplit.Checked);
            MyBox.myline.LineDaten.sendenable = true;
        }

        public void bMenu_Click(object sender, EventArgs e)
        {
            cMenu.Show(bMenu, new Point(0, bMenu.Height));
        }

        public void cMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            cMenu.Close();
            switch (e.ClickedItem.Text)
            {
                case "Load Configuration":
                    OpenOnClick();
                    break;
                case "Save Configuration":
                    itemsave_Click();
                    break;
                case "Load Line":
                    loadLine();
                    break;
            }
        }

        /// <summary>
        /// Takes the speakers of a .fln file for the shown line; it is computed and sent again.
        /// </summary>
        private void loadLine()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Focus Line Data|*.fln";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (LineDataSet lds in LinedataList)
                {
                    if (lds.global_adr == MyBox.setup.BoxId)
                    {
                        new ReadLine().ReadLineDataSet(dialog.FileName, lds);
                        lds.recalculate = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The legend's range sets the colours of the SPL map: both are drawn again.
        /// </summary>
        public void legende_MouseUp(object sender, MouseEventArgs e)
        {
            MyBox.calculate_legende();
            MyBox.legende.Invalidate();
            MyBox.startupdate();
        }

        #endregion

        #region --- devices' own focus data

        /// <summary>
        /// Called by the focus-line panel, which has no CalderixCom: the Setup menu and the maxt
        /// readout in dev mode, and the devices' data served on the panel's timer.
        /// </summary>
        protected void InitFocusLine(bool devmode)
        {
            bMenu.Visible = devmode;
            lblmaxt.Visible = devmode;
            timer1.Tick += new EventHandler(deviceTimer_Tick);
        }

        /// <summary>
        /// Adds a line-focus device with its focus data (MainWindow hands over LineFocusParameters,
        /// FocusGainLine, FocusDelay, the focus Xovers and more): its own LineFocusParameters take
        /// the place of the panel's, so what the panel sets is the device's data.
        /// </summary>
        public void AddDevice(ComDeviceStatus status, List<DataType> dataList)
        {
            int id = status.DeviceAddr;
            int focusSpeakers = 0;
            foreach (DataType d in dataList)
            {
                if (d is FocusDelay && d.Channel == 1)
                {
                    focusSpeakers++;
                }
            }
            if (focusSpeakers > 0 && status.DeviceName != null)
            {
                preSpkCount[status.DeviceName] = focusSpeakers;
            }

            byte[] version = { 2, 4, 0 };
            if (status.VersionIsSet)
            {
                version = new byte[] { (byte)status.Version[0], (byte)status.Version[1], (byte)status.Version[2] };
            }
            // a device that is not online is not read back: its values are computed and sent
            AddDevice(id, status.DeviceName, status.DeviceAlias, version, status.Online);

            deviceData.RemoveAll(delegate(DataType d) { return d.DeviceAddr == id; });
            foreach (DataType d in dataList)
            {
                LineFocusParameters p = d as LineFocusParameters;
                if (p == null)
                {
                    deviceData.Add(d);
                    continue;
                }
                p.VirtualId = p.DeviceAddr;
                int i = MyBox.setup.dataList.FindIndex(delegate(DataType x) { return x.DeviceAddr == id && x.Channel == p.Channel && x.FunctionIndex == p.FunctionIndex; });
                if (i >= 0)
                {
                    MyBox.setup.dataList[i] = p;
                }
                else
                {
                    MyBox.setup.dataList.Add(p);
                }
                p.NewData += new EventHandler(deviceParameter_NewData);
            }

            foreach (LineDataSet lds in LinedataList)
            {
                if (lds.global_adr == id)
                {
                    // the device's speakers are its own; its line data comes from the .fln file,
                    // the device itself is not asked for it
                    for (int i = 1; i <= 64; i++)
                    {
                        lds.spkarray[i].local_adr = id;
                    }
                    lds.readback = true;
                    lds.readbackrequest = false;
                }
            }

            deviceStatus[id] = status;
            SetDeviceStatus(id, status.Online ? 1 : 0);
        }

        /// <summary>
        /// Values the device reads back or a loaded project brings arrive off the interface
        /// thread; the panel's own edits come on it.
        /// </summary>
        private void deviceParameter_NewData(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                MasterPanel_ReadbackDataChanged();
            }
        }

        private void deviceTimer_Tick(object sender, EventArgs e)
        {
            sendToDevices();
            restoreStacks();

            List<int> removed = new List<int>();
            foreach (KeyValuePair<int, ComDeviceStatus> item in deviceStatus)
            {
                IdMap spk = SpkList.Find(delegate(IdMap m) { return m.idspk == item.Key; });
                if (spk == null)
                {
                    removed.Add(item.Key);
                    continue;
                }
                int online = item.Value.Online ? 1 : 0;
                if (idstatus[item.Key] != online)
                {
                    SetDeviceStatus(item.Key, online);
                }
                if (item.Value.DeviceAlias != null && item.Value.DeviceAlias != spk.deviceName)
                {
                    RenameDevice(item.Key, item.Value.DeviceAlias);
                }
            }
            foreach (int id in removed)
            {
                deviceStatus.Remove(id);
                deviceData.RemoveAll(delegate(DataType d) { return d.DeviceAddr == id; });
            }
        }

        /// <summary>
        /// What SendData sends with CalderixCom goes into the devices' data instead: the gains and
        /// focus delays of the shown line by speaker (its index in its own device), the crossovers
        /// to the line's device or to every speaker of its stack.
        /// </summary>
        private void sendToDevices()
        {
            LineData ld = MyBox.myline.LineDaten;
            if (!ld.changed)
            {
                return;
            }
            ld.changed = false;
            if (!ld.sendenable)
            {
                return;
            }

            LineDataSet line = LinedataList.Find(delegate(LineDataSet l) { return l.global_adr == MyBox.setup.BoxId; });
            if (line == null)
            {
                return;
            }
            int count = Math.Min(MyBox.setup.spkcount, 64);
            for (int i = 1; i <= count; i++)
            {
                int index = line.spkarray[i].spkindex;
                if (ld.gain1[i].changed && setFocusGain(ld.gain1[i].id, 1, index, ld.gain1[i].gain))
                {
                    ld.gain1[i].changed = false;
                }
                if (ld.gain2[i].changed && setFocusGain(ld.gain2[i].id, 2, index, ld.gain2[i].gain))
                {
                    ld.gain2[i].changed = false;
                }
                for (int j = 1; j <= 2; j++)
                {
                    FocusDelaycommand fd = ld.focusdelay[j, i];
                    // the line computes in seconds, FocusDelay holds ms
                    if (fd.changed && setFocusDelay(fd.id, j, index, 1000 * fd.delay))
                    {
                        fd.changed = false;
                    }
                }
            }
            sendXover(ld.xover1);
            sendXover(ld.xover2);
        }

        private bool setFocusGain(int deviceAddr, int channel, int index, double gain)
        {
            foreach (DataType d in deviceData)
            {
                FocusGainLine g = d as FocusGainLine;
                if (g != null && g.DeviceAddr == deviceAddr && g.Channel == channel && g.FunctionIndex == index)
                {
                    g.Gain = gain;
                    return true;
                }
            }
            return false;
        }

        private bool setFocusDelay(int deviceAddr, int channel, int index, double delay)
        {
            foreach (DataType d in deviceData)
            {
                FocusDelay f = d as FocusDelay;
                if (f != null && f.DeviceAddr == deviceAddr && f.Channel == channel && f.FunctionIndex == index)
                {
                    f.Delay = delay;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The crossover index (3 or 4) is the Xover's address LSB.
        /// </summary>
        private void sendXover(Xovercommand xover)
        {
            if (!xover.changed)
            {
                return;
            }
            List<int> devices = new List<int>();
            if (xover.id > 0 && xover.id < 256)
            {
                devices.Add(xover.id);
            }
            else
            {
                foreach (IdMap spk in SpkList)
                {
                    if (spk.idstack == xover.id)
                    {
                        devices.Add(spk.idspk);
                    }
                }
            }
            foreach (DataType d in deviceData)
            {
                Xover x = d as Xover;
                if (x != null && devices.Contains(x.DeviceAddr) && x.DspAddrLsb == xover.index)
                {
                    x.Frequency = (int)xover.freq;
                    x.On = (xover.flags & 1) == 1;
                    xover.changed = false;
                }
            }
        }

        #endregion

        #region --- stacks

        /// <summary>
        /// The stack (or bass array) id of a speaker; its own address while it stands alone.
        /// </summary>
        protected int GetStackId(int deviceAddr)
        {
            foreach (IdMap spk in SpkList)
            {
                if (spk.idspk == deviceAddr)
                {
                    return spk.idstack;
                }
            }
            return deviceAddr;
        }

        /// <summary>
        /// The devices of a stack, top to bottom, from the speakers of its line data.
        /// </summary>
        protected List<int> GetStackMembers(int stackId)
        {
            List<int> members = new List<int>();
            foreach (LineDataSet lds in LinedataList)
            {
                if (lds.global_adr == stackId)
                {
                    for (int i = 1; i <= lds.spkcount && i <= 64; i++)
                    {
                        int member = lds.spkarray[i].local_adr;
                        if (member != stackId && !members.Contains(member))
                        {
                            members.Add(member);
                        }
                    }
                }
            }
            return members;
        }

        /// <summary>
        /// Marks the line id to be computed and sent on the next timer tick (recalculate_Line), or
        /// clears the mark.
        /// </summary>
        protected void SetRecalculate(int id, bool recalculate)
        {
            foreach (LineDataSet lds in LinedataList)
            {
                if (lds.global_adr == id)
                {
                    lds.recalculate = recalculate;
                }
            }
        }

        /// <summary>
        /// Sets the devices' stack mates, each to the next speaker of stack and the last one to
        /// the first, so each device keeps its stack; with stacked false to none.
        /// </summary>
        protected void SetStackMates(List<CombinedSpeaker> stack, bool stacked)
        {
            for (int i = 0; i < stack.Count; i++)
            {
                StackMate mate = findStackMate(stack[i].Id);
                if (mate == null)
                {
                    continue;
                }
                CombinedSpeaker next = stack[(i + 1) % stack.Count];
                int mateAddr = stacked ? next.Id : 0;
                int mateChannel = stacked ? next.Channel : 0;
                if (mate.MateAddr != mateAddr)
                {
                    mate.MateAddr = mateAddr;
                }
                if (mate.MateChannel != mateChannel)
                {
                    mate.MateChannel = mateChannel;
                }
            }
        }

        private StackMate findStackMate(int deviceAddr)
        {
            return deviceData.Find(delegate(DataType d) { return d is StackMate && d.DeviceAddr == deviceAddr; }) as StackMate;
        }

        /// <summary>
        /// A stack the devices keep (their stack mates close a ring) whose speakers all stand
        /// alone here is handed to OnRestoreStack; the speaker view combines it again if its
        /// tiles allow.
        /// </summary>
        private void restoreStacks()
        {
            List<List<CombinedSpeaker>> stacks = new List<List<CombinedSpeaker>>();
            List<int> seen = new List<int>();
            foreach (DataType d in deviceData)
            {
                StackMate first = d as StackMate;
                if (first == null || first.MateAddr == 0 || seen.Contains(first.DeviceAddr))
                {
                    continue;
                }
                List<CombinedSpeaker> stack = new List<CombinedSpeaker>();
                StackMate mate = first;
                do
                {
                    if (mate.MateAddr == 0 || GetStackId(mate.DeviceAddr) != mate.DeviceAddr || seen.Contains(mate.DeviceAddr))
                    {
                        break;
                    }
                    seen.Add(mate.DeviceAddr);
                    stack.Add(new CombinedSpeaker(mate.MateAddr, mate.MateChannel));
                    mate = findStackMate(mate.MateAddr);
                }
                while (mate != null && mate != first);
                if (mate == first && stack.Count > 1)
                {
                    stacks.Add(stack);
                }
            }
            foreach (List<CombinedSpeaker> stack in stacks)
            {
                OnRestoreStack(stack);
            }
        }

        protected virtual void OnRestoreStack(List<CombinedSpeaker> stack)
        {
        }

        #endregion
    }
}
