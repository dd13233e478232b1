/*
 * Keeps the focus settings of speaker lines, stacks and subwoofer arrays in step between the
 * panel's lists, the live device data and XML. Parameter entries in MyBox.setup.dataList are
 * copied into a Line by function index and channel, and GetXml writes that Line as one "focus"
 * element. The load methods go the other way: they read a Line, then store it under every member
 * of the matching stack and mark that stack's LineDataSet for recalculation. BassArray_NewData_alt
 * rebuilds a subwoofer array's settings once all its delay and gain readbacks are done.
 * DeleteStackOrArray breaks stacks back into single speakers and rebuilds the device list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Calderix;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.LineDataManager;
using Calderix.SpeakerArray;

namespace Calderix.Focus
{
    #region Calderix Focus Application
    public partial class MasterPanel : Panel
    {
        #region --- data refreshing

        /// <summary>
        /// Runs when a delay value reports new data. It finds the subwoofer array that owns the
        /// sender's delay pin and rebuilds that array's settings, but only after every speaker in
        /// it has finished its readback.
        /// </summary>
        private void BassArray_NewData_alt(object sender, EventArgs e)
        {
            // While the refresh lock is set, incoming data is ignored and nothing is rebuilt.
            if (!MyBox.datarefreshlock)
            {
                // The sender's address and channel together identify the delay pin that reported,
                // so both must match below.
                int addr = ((DataType)sender).DeviceAddr;
                int channel = ((DataType)sender).Channel;
                bool found = false;
                // If no array matches, this empty placeholder is what the rest of the method works
                // on.
                LineDataSet findsubwoofer = new LineDataSet();
                foreach (LineDataSet findline in LinedataList)
                {
                    // The flag is reset for each line, so it only tells whether the line just
                    // searched holds the pin.
                    found = false;
                    // Only line data sets with a global address of 2000 or more are searched,
                    // because those are treated as subwoofer arrays.
                    if(findline.global_adr >= 2000)     //findline is a subwoofer array
                    {
                        // Speaker slots start at index 1. The scan runs until the first slot with
                        // no Delay, so the array must end with such a slot or the index runs past
                        // its end.
                        for (int p = 1; findline.spkarray[p].Delay != null; p++)        // iterates through delaypin of findline
                        {
                            if (findline.spkarray[p].Delay.DeviceAddr == addr && findline.spkarray[p].Delay.Channel == channel)     //update came from this line
                            {
                                found = true;
                                findsubwoofer = findline;
                                break;
                            }
                        }
                        // The inner break only leaves the slot loop, so this second break is
                        // needed to stop at the first matching array.
                        if (found) break;
                    }
                }

                // A refresh is allowed only when no speaker in the array still has a Delay or Gain
                // readback pending. For example, with three speakers where speaker 2's gain is
                // still reading back, refreshstack becomes false and nothing is rebuilt yet.
                bool refreshstack = true;
                for (int i = 1; i <= findsubwoofer.spkcount; i++)		// check if we need a refresh
                {
                    if (findsubwoofer.spkarray[i].Delay.Readback) refreshstack = false;
                    if (findsubwoofer.spkarray[i].Gain.Readback) refreshstack = false;
                }
                if (refreshstack) 
                {
                    for (int i = 1; i <= findsubwoofer.spkcount; i++)
                    {
                        // Clearing readbackfinished on each speaker marks the whole array as
                        // needing a new readback cycle.
                        findsubwoofer.spkarray[i].readbackfinished = false;       // trigger a refresh of the subarray
                    }

                    // If the array is the one currently shown in the editor, the rebuilt values
                    // are copied into MyBox.setup and the controls are redrawn. Otherwise only the
                    // stored parameter list is refreshed.
                    if (MyBox.setup.BoxId == findsubwoofer.global_adr)
                    {
                        // The temporary line takes the editor's current distance, because the
                        // shown setup already holds the array's distance.
                        Line newemptyline = new Line(SpkList);        // create new dummy line
                        newemptyline.BoxId = findsubwoofer.global_adr;
                        newemptyline.arraydistance = MyBox.setup.arraydistance;
                        // FindArrayParameters fills the line from the array. When it returns
                        // false, nothing in the setup or the list is changed.
                        if (FindArrayParameters(newemptyline, findsubwoofer))
                        {
                            MyBox.setup.DataListRefreshBassArray(newemptyline, 1);		//get delays, gains 
                            MyBox.setup.angle1 = newemptyline.angle1;
                            MyBox.setup.beam1 = newemptyline.beam1;
                            MyBox.setup.beamon1 = newemptyline.beamon1;
                            MyBox.setup.gain1 = newemptyline.gain1;
                            MyBox.setup.center1 = newemptyline.center1;
                            MyBox.setup.delayoffset = newemptyline.delayoffset;
                            MyBox.setup.bhw1 = newemptyline.bhw1;
                            // The controls are updated only after all channel 1 fields have been
                            // copied, so they show one consistent state.
                            UpdateControlsInvoke(true, true);
                        }
                    }
                    else
                    {
                        // first find distance setting in dataList
                        double dataListDistance = 0;
                        // Every entry is cast to LineFocusParameters, so the list must hold only
                        // that type. Function index 12 on channel 1 is the distance entry, as the
                        // restore methods below also decode it.
                        foreach (DataType myline in MyBox.setup.dataList)
                        {
                            if (((LineFocusParameters)myline).VirtualId == findsubwoofer.global_adr && myline.Channel == 1 && myline.FunctionIndex == 12)
                            {
                                // The first matching entry wins. If none matches, the distance
                                // stays 0.
                                if ((LineFocusParameters)myline != null) dataListDistance = ((LineFocusParameters)myline).Value;
                                break;
                            }
                        }

                        // now create new line and copy it to dataList
                        Line newemptyline = new Line(SpkList);										//create new dummy line
                        // The array is not the one being edited, so its distance comes from the
                        // stored parameter list and not from the editor.
                        newemptyline.BoxId = findsubwoofer.global_adr;
                        newemptyline.arraydistance = dataListDistance;
                        if (FindArrayParameters(newemptyline, findsubwoofer))
                        {
                            // Only the parameter list is refreshed here. The editor's setup and
                            // controls stay untouched because they show a different box.
                            MyBox.setup.DataListRefreshBassArray(newemptyline, 1);		//get delays, gains 
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Breaks up the stack or array that the given speakers belong to. It unhooks the array's
        /// data handlers, turns each listed speaker back into a single visible device, removes the
        /// stack's line data and parameters, and rebuilds the device list. The list must not be
        /// empty, because its first element is read directly.
        /// </summary>
        public void DeleteStackOrArray(List<CombinedSpeaker> list)
        {
            int findid = 0;
            // Subwoofer entries cannot be removed from SpkList while it is being looped over, so
            // they are gathered here and removed after the loops.
            List<IdMap> clearBassStack = new List<IdMap>();    //create temp list 

            foreach (IdMap findspk in SpkList)    // find PA array
            {
                // A speaker whose idspk differs from its idstack belongs to a stack. Only the
                // first speaker in the list is used to find which stack's handlers to unhook.
                if (findspk.idspk == list[0].Id && findspk.channel == list[0].Channel && findspk.idspk != findspk.idstack)
                {
                    findid = findspk.idstack;
                    foreach (LineDataSet findline in LinedataList)
                    {
                        if (findline.global_adr == findid)
                        {
                            //destroy event handler

                            for (int j = 1; j <= findline.spkcount; j++)
                            {
                                if (findline.spkarray[j].Gain != null)
                                {
                                    findline.spkarray[j].Gain.NewData -= new EventHandler(BassArray_NewData);
                                }
                                if (findline.spkarray[j].Delay != null)
                                {
                                    findline.spkarray[j].Delay.NewData -= new EventHandler(BassArray_NewData);
                                }
                            }
                        }
                    }
                }
            }

            // findid is reset only here, so inside the loops below it keeps the last stack id that
            // was matched.
            findid = 0;
            foreach (CombinedSpeaker di in list)
            {
                foreach (IdMap findspk in SpkList)    // find PA array
                {
                    if (findspk.idspk == di.Id && findspk.channel == di.Channel && findspk.idspk != findspk.idstack)
                    {
                        findid = findspk.idstack;
                        // Setting idstack equal to idspk is how a speaker is marked as standalone.
                        // Its status is taken back from idstatus for its own id.
                        findspk.idstack = findspk.idspk;
                        findspk.stackmaster = false;
                        findspk.stackstatus = 0;
                        findspk.status = idstatus[findspk.idspk];
                        findspk.visible = true;

                        if (findspk.bassstack)     // remove the sub arrays
                        {
                            clearBassStack.Add(findspk);
                        }

                        // All line data sets and focus parameters that the predicates match for
                        // the old stack id are removed, so the stack leaves no data behind.
                        IsLineDataSetFromDeviceAddr sameadress = new IsLineDataSetFromDeviceAddr(findid);
                        LinedataList.RemoveAll(sameadress.Match);
                        IsLineFocusParameterFromDeviceAddr paramsameadress = new IsLineFocusParameterFromDeviceAddr(findid);
                        MyBox.setup.dataList.RemoveAll(paramsameadress.Match);
                        // Parameters of other boxes that were still linked to the removed stack
                        // through VirtualId are pointed back at their own device address.
                        foreach (LineFocusParameters findLineParam in MyBox.setup.dataList)   // try to repair any linked dependencies to 2-way boxes
                        {
                            if(findLineParam.VirtualId == findid)
                            {
                                findLineParam.VirtualId = findLineParam.DeviceAddr;
                            }
                        }
                    }
                    // This check runs for every SpkList entry, using findid from the latest match.
                    // For a stack id above 256, every speaker still linked to that stack is also
                    // reset to standalone, even if it was not in the list.
                    if (findid > 256)
                    {
                        foreach (IdMap findarray2nd in SpkList)    // find PA array 256-512
                        {
                            if (findarray2nd.idstack == findid)
                            {
                                findarray2nd.idstack = findarray2nd.idspk;
                                findarray2nd.stackmaster = false;
                                findarray2nd.stackstatus = 0;
                                findarray2nd.status = idstatus[findarray2nd.idspk];
                                findarray2nd.visible = true;
                            }
                        }
                    }
                }
            }


            // Safe to change SpkList now, because no loop over it is running.
            foreach (IdMap rembassstack in clearBassStack)    // remove the sub arrays
            {
                SpkList.Remove(rembassstack);
            }

            // update list
            devicelist.Clear();
            // The device list is rebuilt from scratch, and only speakers marked visible are shown.
            // Stack members that were just freed appear again.
            foreach (IdMap findspk in SpkList)
            {
                if (findspk.visible)
                {
                    devicelist.AddDevice(findspk);
                }
            }
            devicelist.Refresh();

        }



        #region --- XML handling

        /// <summary>
        /// save actual FOCUS data into xml
        /// </summary>
        public void SaveXml(XmlTextWriter xml, int deviceAddr)
        {

            // One temporary line is reused for each match and refilled from the parameter list
            // before each write.
            Line tmpline = new Line(SpkList);

            foreach (LineDataSet findline in LinedataList)
            {
                // One focus element is written for each line data set with this address. If there
                // is none, nothing is written.
                if (findline.global_adr == deviceAddr)
                {
                    // Besides filling tmpline, this call sets MyBox.setup.BoxId to deviceAddr.
                    RestoreDatafromList_withLocalID(tmpline, deviceAddr);
                    GetXml(xml, tmpline, deviceAddr);
                }
            }
        }

        /// <summary>
        /// Writes one "focus" element: a "parameters" element with the id, frequency and distance,
        /// then "positions" with the x, y and z values, and "userdata" with the per-channel values.
        /// Each boolean is written as a flags value of 1 or 0. For example, beamon1 true gives
        /// flags="1" on channel 1's beam.
        /// </summary>
        void GetXml(XmlTextWriter xml, Line ldsetup, int deviceAddr)
        {
            System.Globalization.NumberFormatInfo drNumberFormat = new System.Globalization.NumberFormatInfo();
            drNumberFormat.NumberDecimalSeparator = ".";
            drNumberFormat.PositiveSign = "+";
            drNumberFormat.NegativeSign = "-";
            int h = 0;

            // An attribute started with WriteStartAttribute is closed by the writer when the next
            // attribute or element starts, so no explicit attribute end calls are needed.
            xml.Formatting = Formatting.Indented;
            xml.WriteStartElement("focus");
            xml.WriteStartAttribute("version");
            xml.WriteValue("0.9");

            xml.WriteStartElement("parameters");
            xml.WriteStartAttribute("id");
            xml.WriteValue(deviceAddr);
            xml.WriteStartAttribute("freq");
            xml.WriteValue(ldsetup.frequency);
            xml.WriteStartAttribute("distance");
            xml.WriteValue(ldsetup.arraydistance);

            xml.WriteStartElement("positions");

            xml.WriteStartElement("position");
            xml.WriteStartAttribute("axis");
            xml.WriteValue("x");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.positionx);
            xml.WriteEndElement();

            xml.WriteStartElement("position");
            xml.WriteStartAttribute("axis");
            xml.WriteValue("y");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.positiony);
            xml.WriteEndElement();

            xml.WriteStartElement("position");
            xml.WriteStartAttribute("axis");
            xml.WriteValue("z");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.positionz);
            xml.WriteEndElement();

            // This closes "positions", so "userdata" becomes its sibling inside "parameters".
            xml.WriteEndElement();

            xml.WriteStartElement("userdata");
            xml.WriteStartAttribute("split");
            xml.WriteValue(ldsetup.beamspliton);
            xml.WriteStartAttribute("upsidedown");
            xml.WriteValue(ldsetup.upsidedown);

            xml.WriteStartElement("angle");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.angle1);
            xml.WriteEndElement();

            xml.WriteStartElement("angle");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.angle2);
            xml.WriteEndElement();

            xml.WriteStartElement("beam");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.beam1);
            xml.WriteStartAttribute("flags");
            // Only the on/off state goes into the beam flags. The window state is written
            // separately in its own "window" element below.
            if (ldsetup.beamon1) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();  

            xml.WriteStartElement("beam");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.beam2);
            xml.WriteStartAttribute("flags");
            if (ldsetup.beamon2) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();

            xml.WriteStartElement("hipass");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.hipass1);
            xml.WriteStartAttribute("flags");
            if (ldsetup.hpon1) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();

            xml.WriteStartElement("hipass"); 
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.hipass2);
            xml.WriteStartAttribute("flags");
            if (ldsetup.hpon2) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();

            xml.WriteStartElement("window");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("flags");
            if (ldsetup.bhw1) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();

            xml.WriteStartElement("window");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("flags");
            if (ldsetup.bhw2) h = 1; else h = 0;
            xml.WriteValue(h);
            xml.WriteEndElement();

            xml.WriteStartElement("center");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.center1);
            xml.WriteEndElement();

            xml.WriteStartElement("center");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.center2);
            xml.WriteEndElement();

            xml.WriteStartElement("gain");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.gain1);
            xml.WriteEndElement();

            xml.WriteStartElement("gain");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("2");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.gain2);
            xml.WriteEndElement();

            xml.WriteStartElement("delayoffset");
            xml.WriteStartAttribute("channel");
            xml.WriteValue("1");
            xml.WriteStartAttribute("value");
            xml.WriteValue(ldsetup.delayoffset);
            xml.WriteEndElement();


            // The three closing calls end "userdata", "parameters" and "focus", in that order.
            // They must match the nesting opened above.
            xml.WriteEndElement();

            xml.WriteEndElement();

            xml.WriteEndElement();

        }

        /// <summary>
        /// Reads one focus setup from XML and stores it for every member of the stack that the
        /// given device belongs to. If anything throws, the exception is caught and the load stops,
        /// but any values already stored stay in the list.
        /// </summary>
        public void LoadXml(XmlReader xml, int deviceAdr)
        {
            Line lss = new Line(SpkList);

            try
            {
                MyBox.ReadXmlData(xml, lss);
                lss.BoxId = deviceAdr;
                lss.controls_enabled = false;
                
                
                // If no speaker has this device id, the device is treated as its own stack.
                int findstackid = deviceAdr;
                // If more than one entry has this idspk, the last one decides the stack id.
                foreach (IdMap findspk in SpkList)    // find PA array
                {
                    if (findspk.idspk == deviceAdr)
                    {
                        findstackid = findspk.idstack;
                    }
                }
                foreach (IdMap findspk in SpkList)    // find all stack items
                {
                    if (findspk.idstack == findstackid)
                    {
                        // Each stack member gets the loaded settings under its own id.
                        lss.BoxId = findspk.idspk;
                        StoreDataToList(lss);
                        // The stack master's settings are also stored under the stack id, so the
                        // stack as a whole gets the same values. For example, with members 5 and 6
                        // in stack 300 and 6 as master, the line is stored under 5, 6 and 300.
                        if (findspk.stackmaster)
                        {
                            findstackid = findspk.idstack;
                            deviceAdr = findspk.idspk;
                            lss.BoxId = findstackid;
                            StoreDataToList(lss);
                        }
                    }
                }

                // Setting recalculate on the stack's line data lets it be computed again from the
                // new values.
                foreach (LineDataSet findline in LinedataList)
                {
                    if (findline.global_adr == findstackid)
                    {
                        findline.recalculate = true;
                    }
                }

               
            }
            catch
            {
            }

        }

        /// <summary>
        /// Wraps the focus data of every subwoofer array in one "arraydata" element. Arrays are
        /// picked by a global address of 2000 or more, and their parameters are looked up by
        /// virtual id.
        /// </summary>
        public void SaveArrayDataXml(XmlTextWriter xml)
        {
            xml.WriteStartElement("arraydata");

            Line tmpline = new Line(SpkList);

            foreach (LineDataSet findline in LinedataList)
            {
                    if(findline.global_adr >= 2000)
                    {
                        // Arrays keep their parameters under a virtual id, so the virtual-id
                        // lookup is used and not the local-id one.
                        RestoreDatafromList_withVirtualID(tmpline, (int)(findline.global_adr));
                        GetXml(xml, tmpline, findline.global_adr);
                    }
            }

            xml.WriteEndElement(); //arraydata

        }

        /// <summary>
        /// Reads every "arraydata" element in the stream, and each "focus" element inside it. Each
        /// one is stored under its stack and marked for recalculation, just as LoadXml does.
        /// </summary>
        public void LoadArrayDataXml(XmlReader xml)
        {
            Line lss = new Line(SpkList);

            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    switch (xml.Name)
                    {
                        case "arraydata":
                            // This inner loop goes over the children of "arraydata" and ends at
                            // its closing tag. Other elements are passed over.
                            while (xml.Read())
                            {
                                if (xml.NodeType == XmlNodeType.Element)
                                {
                                    switch (xml.Name)
                                    {
                                        case "focus":
                                            // ReadXmlFocus fills lss, including the BoxId that is
                                            // used below to find the stack.
                                            MyBox.ReadXmlFocus(xml, lss);
                                            lss.controls_enabled = false;
                                            int findstackid = lss.BoxId;
                                            foreach (IdMap findspk in SpkList)    // find PA array
                                            {
                                                if (findspk.idspk == findstackid)
                                                {
                                                    findstackid = findspk.idstack;
                                                }
                                            }
                                            foreach (IdMap findspk in SpkList)    // find all stack items
                                            {
                                                if (findspk.idstack == findstackid)
                                                {
                                                    // Here the loaded settings are stored under the
                                                    // stack id for each matching member, not under each
                                                    // member's own id.
                                                    lss.BoxId = findstackid;
                                                    StoreDataToList(lss);
                                                    if (findspk.stackmaster)
                                                    {
                                                        findstackid = findspk.idstack;
                                                        lss.BoxId = findstackid;
                                                        StoreDataToList(lss);
                                                    }
                                                }
                                            }

                                            foreach (LineDataSet findline in LinedataList)
                                            {
                                                if (findline.global_adr == findstackid)
                                                {
                                                    findline.recalculate = true;
                                                }
                                            }
                                            // This break only leaves the inner switch, so reading
                                            // goes on with the next child element.
                                            break;
                                    }
                                }
                                else if (xml.NodeType == XmlNodeType.EndElement)
                                {
                                    // Leaving the inner loop at the end of "arraydata" hands
                                    // control back to the outer loop, which keeps reading to the
                                    // end of the stream.
                                    if (xml.Name == "arraydata")
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
        }

        #endregion

        #region --- handling EDIT FOCUS PICKER

        /// <summary>
        /// Remembers the picked id and updates the selection for it.
        /// </summary>
        private void devicelist_Selected(object sender, MasterPanel.IdSelectEventArgs e)
        {
            lastid = e.Id;
            update_ItemSelection(e.Id, true);
        }

        #endregion

        #region --- handling Readback values

        /// <summary>
        /// A readback change asks the setup to refresh and turns off sending on the current line,
        /// so values are not sent while they are being read back.
        /// </summary>
        private void MasterPanel_ReadbackDataChanged()
        {
            MyBox.setup.refreshrequest = true;
            MyBox.myline.LineDaten.sendenable = false;
        }

        /// <summary>
        /// Fills stsetup from every parameter entry whose DeviceAddr equals itemid, decoding each
        /// entry by channel and function index. Fields with no matching entry keep their old
        /// values. If an entry appears twice, the later one wins. This call also sets
        /// MyBox.setup.BoxId.
        /// </summary>
        private void RestoreDatafromList_withLocalID(Line stsetup, int itemid)
        {
            MyBox.setup.BoxId = itemid;

            foreach (DataType dl in MyBox.setup.dataList)
            {

                // Each entry is cast directly, so an entry of any other type throws here.
                if (((LineFocusParameters)dl).DeviceAddr == itemid)
                {
                    if (((LineFocusParameters)dl).Channel == 1)
                    {
                        switch (((LineFocusParameters)dl).FunctionIndex)
                        {
                            case 1: //position x
                                stsetup.positionx = ((LineFocusParameters)dl).Value; break;
                            case 2: //position y
                                stsetup.positiony = ((LineFocusParameters)dl).Value; break;
                            case 3: //position z
                                stsetup.positionz = ((LineFocusParameters)dl).Value; break;
                            case 4: //angle
                                stsetup.angle1 = ((LineFocusParameters)dl).Value; break;
                            case 5: //beam
                                stsetup.beam1 = ((LineFocusParameters)dl).Value;
                                // In the beam flags, bit 0 is beam on, bit 1 is window and bit 2
                                // is upside down. For example, Flags = 5 gives beamon1 true, bhw1
                                // false and upsidedown true.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.beamon1 = true; else stsetup.beamon1 = false;
                                if ((((LineFocusParameters)dl).Flags & 2) != 0) stsetup.bhw1 = true; else stsetup.bhw1 = false;
                                if ((((LineFocusParameters)dl).Flags & 0x04) != 0) { stsetup.upsidedown = true; }
                                else stsetup.upsidedown = false;
                                break;
                            case 6: //hipass
                                stsetup.hipass1 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.hpon1 = true; else stsetup.hpon1 = false;
                                break;
                            case 7: //gain
                                stsetup.gain1 = ((LineFocusParameters)dl).Value; break;
                            case 8: //center
                                // When flag bit 0 is set, the stored value is used after
                                // truncating it to int, so 37.9 becomes 37. When the bit is clear,
                                // the center falls back to 50.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.center1 = (int)((LineFocusParameters)dl).Value;
                                else stsetup.center1 = 50;
                                break;
                            case 9: //delayoffset
                                stsetup.delayoffset = ((LineFocusParameters)dl).Value; break;
                            case 11: //frequency
                                stsetup.frequency = ((LineFocusParameters)dl).Value; break;
                            case 12: //distance
                                stsetup.arraydistance = ((LineFocusParameters)dl).Value; break;

                        }
                    }
                    // Channel 2 decodes only angle, beam, hipass, gain and center. Positions,
                    // offset, frequency and distance come only from channel 1.
                    if (((LineFocusParameters)dl).Channel == 2)
                    {
                        switch (((LineFocusParameters)dl).FunctionIndex)
                        {
                            case 4: //angle
                                stsetup.angle2 = ((LineFocusParameters)dl).Value;
                                // On channel 2, bit 0 of the angle flags carries the beam split
                                // setting.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) { stsetup.beamspliton = true; }
                                else stsetup.beamspliton = false;
                                break;
                            case 5: //beam
                                stsetup.beam2 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.beamon2 = true; else stsetup.beamon2 = false;
                                if ((((LineFocusParameters)dl).Flags & 2) != 0) stsetup.bhw2 = true; else stsetup.bhw2 = false;
                                break;
                            case 6: //hipass
                                stsetup.hipass2 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.hpon2 = true; else stsetup.hpon2 = false;
                                break;
                            case 7: //gain
                                stsetup.gain2 = ((LineFocusParameters)dl).Value; break;
                            case 8: //center
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.center2 = (int)((LineFocusParameters)dl).Value;
                                else stsetup.center2 = 50;
                                break;

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Decodes entries the same way as RestoreDatafromList_withLocalID, but selects them by
        /// VirtualId. This way the parameters that an array holds under its virtual id can be
        /// collected.
        /// </summary>
        private void RestoreDatafromList_withVirtualID(Line stsetup, int itemid)
        {
            MyBox.setup.BoxId = itemid;

            foreach (DataType dl in MyBox.setup.dataList)
            {

                // Entries are matched on VirtualId and not on DeviceAddr, so the values of all
                // boxes linked to this array are gathered. A later match overwrites an earlier
                // one.
                if (((LineFocusParameters)dl).VirtualId == itemid)
                {
                    if (((LineFocusParameters)dl).Channel == 1)
                    {
                        switch (((LineFocusParameters)dl).FunctionIndex)
                        {
                            case 1: //position x
                                stsetup.positionx = ((LineFocusParameters)dl).Value; break;
                            case 2: //position y
                                stsetup.positiony = ((LineFocusParameters)dl).Value; break;
                            case 3: //position z
                                stsetup.positionz = ((LineFocusParameters)dl).Value; break;
                            case 4: //angle
                                stsetup.angle1 = ((LineFocusParameters)dl).Value; break;
                            case 5: //beam
                                stsetup.beam1 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.beamon1 = true; else stsetup.beamon1 = false;
                                if ((((LineFocusParameters)dl).Flags & 2) != 0) stsetup.bhw1 = true; else stsetup.bhw1 = false;
                                // Bit 2 of the channel 1 beam flags sets the upside-down setting
                                // for the whole line.
                                if ((((LineFocusParameters)dl).Flags & 0x04) != 0) { stsetup.upsidedown = true; }
                                else stsetup.upsidedown = false;
                                break;
                            case 6: //hipass
                                stsetup.hipass1 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.hpon1 = true; else stsetup.hpon1 = false;
                                break;
                            case 7: //gain
                                stsetup.gain1 = ((LineFocusParameters)dl).Value; break;
                            case 8: //center
                                // Without flag bit 0, the center is set to 50 and the stored value
                                // is ignored.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.center1 = (int)((LineFocusParameters)dl).Value;
                                else stsetup.center1 = 50;
                                break;
                            case 9: //delayoffset
                                stsetup.delayoffset = ((LineFocusParameters)dl).Value; break;
                            case 11: //frequency
                                stsetup.frequency = ((LineFocusParameters)dl).Value; break;
                            case 12: //distance
                                stsetup.arraydistance = ((LineFocusParameters)dl).Value; break;

                        }
                    }
                    if (((LineFocusParameters)dl).Channel == 2)
                    {
                        switch (((LineFocusParameters)dl).FunctionIndex)
                        {
                            case 4: //angle
                                stsetup.angle2 = ((LineFocusParameters)dl).Value;
                                // The beam split setting comes from bit 0 of the channel 2 angle
                                // flags, as in the local-id version.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) { stsetup.beamspliton = true; }
                                else stsetup.beamspliton = false;
                                break;
                            case 5: //beam
                                stsetup.beam2 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.beamon2 = true; else stsetup.beamon2 = false;
                                if ((((LineFocusParameters)dl).Flags & 2) != 0) stsetup.bhw2 = true; else stsetup.bhw2 = false;
                                break;
                            case 6: //hipass
                                stsetup.hipass2 = ((LineFocusParameters)dl).Value;
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.hpon2 = true; else stsetup.hpon2 = false;
                                break;
                            case 7: //gain
                                stsetup.gain2 = ((LineFocusParameters)dl).Value; break;
                            case 8: //center
                                // The channel 2 center follows the same rule: the value truncated
                                // to int when flag bit 0 is set, otherwise 50.
                                if ((((LineFocusParameters)dl).Flags & 1) != 0) stsetup.center2 = (int)((LineFocusParameters)dl).Value;
                                else stsetup.center2 = 50;
                                break;

                        }
                    }

                }
            }
        }
        #endregion
    }
    #endregion
}
