/*
 * Keeps track of connected line-array speakers in three collections: their SpkList/device-list
 * entries, their LineDataSet entries and their parameter list. It also works out array settings
 * for virtual bass stacks from the stored per-speaker delays and gains. AddDevice adds a device to
 * all three collections, keyed by id. RemoveDevice, RenameDevice and the status methods then keep
 * those collections in step by that id. CreateFmStack merges speakers into one dataset at id plus
 * virtualoffset, and CreateSubArray builds a bass stack whose Delay and Gain objects raise
 * BassArray_NewData. That handler starts a worker running reconstruct_bassarray, which refits the
 * stack with FindArrayParameters and passes UI updates back through UpdateControlsInvoke, sharing
 * its hand-off flags under bassarray_lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Calderix.datatransfer;
using Calderix.LineDataManager;
using Calderix;
using Calderix.Communication;
using Calderix.Communication.Types;
using Calderix.SpeakerArray;

namespace Calderix.Focus
{
    public partial class MasterPanel : Panel
    {
        /// <summary>
        /// Address and channel of the last Delay or Gain parameter reported by BassArray_NewData;
        /// the worker reads them under bassarray_lock to find which bass stack to refit. Only the
        /// latest pair is held, so several changes made before the worker takes them are folded
        /// into one lookup.
        /// </summary>
        private int bassarray_spk_adr;
        private int bassarray_spk_chn;
        /// <summary>
        /// Set when a bass array change is waiting. The worker clears it when it takes the address,
        /// and checks it under the lock before exiting, so a change arriving during the worker's
        /// pause causes another pass.
        /// </summary>
        private bool bassarray_newdata = false;
        /// <summary>
        /// True while a reconstruct_bassarray thread is running; BassArray_NewData starts a new
        /// thread only when this is false.
        /// </summary>
        private bool reconstruct_bassarray_active = false;
        /// <summary>
        /// Guards the flags and address fields above, which are shared between the event handler
        /// and the worker thread.
        /// </summary>
        private readonly object bassarray_lock = new object();

        Calderix.Communication.CalderixCom com;
        /// <summary>
        /// Box editor whose setup Line holds the values of the box currently shown and whose
        /// setup.dataList holds every LineFocusParameters entry; most methods here write into it.
        /// </summary>
        BoxArray MyBox;
        Timer timer1;
        int lastid = 0;

        private Button bMenu;
        private Point MousePos = new Point();
        private Point MousePosActual = new Point();

        /// <summary>
        /// Fits array settings to a dataset's stored per-speaker delays and gains by brute-force
        /// grid search and writes angle1, beam1, delayoffset, beamon1, center1, gain1 and bhw1 into
        /// arraydata. Arrays are 1-based with index 0 unused and N = lds.spkcount entries. The
        /// delay search tries 161 tilts by 361 beams and the gain search 91 gains by 101 centers,
        /// each step O(N), so a call is slow. Returns false when the last fit performed misses its
        /// tolerance.
        /// </summary>
        private Boolean FindArrayParameters(Line arraydata, LineDataSet lds)
        {
            //******************************************************************************
            double winkel = 0;
            double beam = 0;
            double bhw_wert = 0;
            double gain_wert = 0;

            // Input
            int N = lds.spkcount;
            // Speaker spacing; its sign is kept for the tilt term but its absolute value is used
            // for the curvature term.
            double d = arraydata.arraydistance;
            double[] t = new double[N + 1];
            double[] g = new double[N + 1];
            double PI = 0;
            double PR = 0;
            double[] tw = new double[N + 1];
            double[] gw = new double[N + 1];
            double l;
            double e;
            double b;
            double c;
            double m;
            double u;
            double w;
            bool error;
            double maximum_cor;
            double maximum_cor_ph;

            //Array
            //Zeitliche Staffelung  (in ms) Ziel
            //******************************************************************************
            for (int adr_lds = 1; adr_lds <= N; adr_lds++)
            {
                // Delays are divided by 1000 and gains in dB become power ratios: a Gain of -3 dB
                // gives 10^-0.3, about 0.501.
                t[adr_lds] = lds.spkarray[adr_lds].Delay.Delay / 1000;
                g[adr_lds] = Math.Pow(10, lds.spkarray[adr_lds].Gain.Gain / 10);
            }


            //Abschätzung Verdrehwinkel und Delay Berechnung
            //******************************************************************************

            PI = 0;
            PR = 0;

            // Half-sine step for the curvature model: speaker k uses sin(l*(k-0.5)), which peaks
            // in the middle of the array.
            l = Math.PI / N;

            e = 0;
            b = 0;
            c = 0;
            // m starts far above any expected delay so the loop below finds the smallest measured
            // delay; u starts at 10^6 as the best error so far.
            m = 1000;
            u = Math.Pow(10, 6);

            for (int adr_lds = 1; adr_lds <= N; adr_lds++)
            {
                if (t[adr_lds] < m)
                {
                    m = t[adr_lds];
                }
            }

            // Offset at 0.1 resolution after multiplying by 10000: for a smallest delay of 0.0025,
            // 10000*(0.0025-0.00001) = 24.9, which rounds to 25, so b becomes 2.5.
            b = 0.1 * Math.Round(10000 * (m - 0.00001));

            // Measured delays are made relative to the earliest speaker, so only their shape is
            // compared with the model, which is shifted the same way below.
            for (int adr_lds = 1; adr_lds <= N; adr_lds++)
            {
                t[adr_lds] = t[adr_lds] - m;
                if (t[adr_lds] < 0)
                {
                    t[adr_lds] = 0;
                }
            }

            // Tilt PI runs from -40 to 40 and beam PR from -90 to 90, both in 0.5 steps; the pair
            // with the smallest squared error wins, and on ties the first pair found is kept.
            for (PI = -40; PI <= 40; PI = PI + 0.5)
            {
                for (PR = -90; PR <= 90; PR = PR + 0.5)
                {
                    e = 0;
                    m = 1000;
                    tw[1] = 0;
                    c = 0;

                    for (int adr_spk = 1; adr_spk <= N; adr_spk++)
                    {
                        // Tilt term: each speaker after the first adds d*sin(PI) divided by 340 to
                        // the running delay, with 0.0174... converting degrees to radians, so the
                        // model delays grow linearly down the array while tw[1] stays 0.
                        if (adr_spk > 1)
                        {
                            c = d;
                            e = e + (c * (Math.Sin(0.017453292519943295 * PI)) / 340);
                            tw[adr_spk] = e;
                        }
                    }

                    // Curvature term scaled by -PR/2 * N * |d| and the half-sine weight; for a
                    // positive PR the middle speakers get smaller delays than the ends.
                    c = Math.Abs(d);

                    for (int adr_spk = 1; adr_spk <= N; adr_spk++)
                    {
                        w = (Math.Sin(l * (adr_spk - 0.5))) / 100000;
                        tw[adr_spk] = tw[adr_spk] + ((0 - PR) / 2) * N * c * w;

                        if (m > tw[adr_spk])
                        {
                            m = tw[adr_spk];
                        }
                    }

                    // Shifts the model so its earliest speaker is at 0, matching the normalisation
                    // of t.
                    for (int adr_spk = 1; adr_spk <= N; adr_spk++)
                    {
                        tw[adr_spk] = tw[adr_spk] - m;
                    }

                    // correlation returns a sum of squared differences, so a smaller value is a
                    // better match.
                    maximum_cor = correlation(t, tw);
                    if (maximum_cor < u)
                    {
                        u = maximum_cor;
                        winkel = PI;
                        beam = PR;
                    }
                }
            }

            error = false;
            // The delay fit is accepted only if its summed squared error is at most 1e-9 per
            // speaker.
            maximum_cor_ph = 0.000000001 * N;

            if (u > maximum_cor_ph)
            {
                error = true;
            }

            if (error == false)
            {
                if (winkel <= 90 && winkel >= -90)
                {
                    arraydata.angle1 = winkel;
                }
                else
                {
                    error = true;
                }
                if (beam <= 90 && beam >= -90)
                {
                    arraydata.beam1 = beam;
                }
                else
                {
                    error = true;
                }
                // The offset must lie in 0..90 and is stored rounded to two decimals.
                if (b <= 90 && b >= 0)
                {
                    arraydata.delayoffset = 0.01 * Math.Round(100 * b);
                }
                else
                {
                    error = true;
                }
                if (beam != 0)
                {
                    arraydata.beamon1 = true;
                }
                else
                {
                    arraydata.beamon1 = false;
                }
            }
            else
            {
                // On a failed fit the error block below always runs, so angle, beam and offset
                // fall back to 0 and beamon1 ends false whatever beam was found.
                if (beam != 0)
                {
                    arraydata.beamon1 = true;
                }
                if (error == true)
                {
                    arraydata.angle1 = 0;
                    arraydata.beam1 = 0;
                    arraydata.delayoffset = 0;
                    arraydata.beamon1 = false;
                }
            }



            //Pegel

            //*****************************************************************************
            //Schrittweite: 0...100%, 1%
            //*****************************************************************************
            PR = 50;
            u = Math.Pow(10, 6);

            bool diff = false;
            double gain_first;

            gain_first = g[1];
            for (int z = 1; z <= N; z++)
            {
                if (g[z] != gain_first)
                {
                    diff = true;
                }
            }

            // With all gains equal no taper is fitted: center1 becomes 50 and gain1 the common
            // gain back in dB at 0.1 resolution. For example, a ratio of 10^-0.304 gives log10
            // -0.304, times 100 is -30.4, which rounds to -30, so gain1 is -3.0.
            if (diff == false)
            {
                winkel = 50;
                beam = gain_first;
                arraydata.center1 = (int)winkel;
                arraydata.gain1 = 0.1 * Math.Round(100 * Math.Log10(beam));
                arraydata.bhw1 = false;
            }
            else
            {
                //GAIN
                //******************************************************************************
                //Schrittweite: -90...0dB, 1dB
                //******************************************************************************

                int beam_mex;

                // Otherwise the overall gain z is tried from -90 to 0 dB in 1 dB steps against
                // taper centers PR from 0 to 100 percent in 1 percent steps. A model gain gw is
                // built per speaker, and the pair with the smallest log-ratio error from
                // correlation_mult is kept.
                for (int z = -90; z <= 0; z++)
                {
                    PR = 0;
                    for (; PR <= 100; PR = PR + 1)
                    {
                        beam_mex = 1;
                        for (; beam_mex <= N; beam_mex++)
                        {
                            // h is the speaker position of the taper peak. Speakers at or below h
                            // use the rising half scaled to Am2 speakers; the rest use the falling
                            // half, counted from the far end and scaled to Am1 speakers. Both
                            // counts are held at least 1 so the divisions stay finite.
                            double h = N * PR / 100;
                            int Am1 = (int)(N - Math.Round(h));
                            if (Am1 == 0)
                            {
                                Am1 = 1;
                            }
                            int Am2 = N - Am1;
                            int Am3 = 0;
                            l = Math.PI / N;
                            if (beam_mex <= h)
                            {
                                Am3 = beam_mex;
                                if (Am2 == 0)
                                {
                                    Am2 = 1;
                                }
                                l = Math.PI / Am2 / 2;
                                Am3 = beam_mex;
                            }
                            else
                            {
                                Am3 = Am1;
                                l = Math.PI / Am1 / 2;
                                Am3 = N - beam_mex + 1;
                            }
                            // Three-term cosine taper whose argument l*(2*Am3-1) nears pi at the
                            // peak, where the terms add up to 1.0. With N=4 and PR=50: h=2,
                            // Am1=Am2=2 and l=pi/4. Speakers 1 and 4 get argument pi/4 and weight
                            // about 0.071, and speakers 2 and 3 get 3pi/4 and about 0.775, each
                            // times 10^(z/10).
                            gw[beam_mex] = 1 * (Math.Pow(10, z / 10.0) * 1 * (0.42323 - 0.49755 * Math.Cos(2 * l * (2 * Am3 - 1) / 2) + 0.07922 * Math.Cos(4 * l * (2 * Am3 - 1) / 2)));

                        }

                        maximum_cor_ph = correlation_mult(g, gw);
                        if (maximum_cor_ph < u)
                        {
                            u = maximum_cor_ph;
                            bhw_wert = PR;
                            gain_wert = z;
                        }
                    }
                }

                // error is reset here, so on this path the return value reflects only the gain
                // fit; on the equal-gain path it reflects the delay fit. The tolerance is 0.001
                // per speaker.
                error = false;
                maximum_cor_ph = 0.001 * N;

                if (u > maximum_cor_ph)
                {
                    error = true;
                }

                if (error == false)
                {
                    if (bhw_wert <= 100 && bhw_wert >= 0)
                    {
                        arraydata.center1 = (int)bhw_wert;
                    }
                    else
                    {
                        error = true;
                    }
                    if (gain_wert <= 0 && gain_wert >= -90)
                    {
                        arraydata.gain1 = gain_wert;
                    }
                    else
                    {
                        error = true;
                    }
                    // gain1 is assigned again after the range check, so on this path it holds the
                    // fitted z whether or not the check passed.
                    arraydata.gain1 = gain_wert;

                    if (diff)
                    {
                        arraydata.bhw1 = true;
                    }
                    else
                    {
                        arraydata.bhw1 = false;
                    }
                }
                else
                {
                    // On a failed gain fit the taper is turned off and fixed fallback values are
                    // written.
                    arraydata.bhw1 = false;
                    arraydata.gain1 = -1.2;
                    arraydata.center1 = 49;
                }
            }

            return !error;
        }


        /// <summary>
        /// Sums squared differences over indices 1..dref.Length-1, so dcomp must be at least as
        /// long as dref; 0 means a perfect match.
        /// </summary>
        private double correlation(double[] dref, double[] dcomp)
        {
            int DLvl = dref.Length - 1;

            double buf = 0;
            for (int DChn = 1; DChn <= DLvl; DChn++)
            {
                buf = buf + (dref[DChn] - dcomp[DChn]) * (dref[DChn] - dcomp[DChn]);
            }
            return buf;
        }

        /// <summary>
        /// Sums (log10(dref/dcomp))^2, so a tenfold mismatch costs 1 at any level; a zero model
        /// value adds a flat 1 instead of dividing by zero. dref comes from 10^(gain/10) in
        /// FindArrayParameters, so it is positive and the logarithm is finite.
        /// </summary>
        private double correlation_mult(double[] dref, double[] dcomp)
        {
            int DLvl = dref.Length - 1;

            double buf = 0;


            for (int DChn = 1; DChn <= DLvl; DChn++)
            {
                if (dcomp[DChn] != 0)
                {
                    buf = buf + Math.Pow(Math.Log10(dref[DChn] / dcomp[DChn]), 2);
                }
                else
                {
                    buf++;
                }
            }
            return buf;
        }


        #region "KontextMenue"
        /// <summary>
        /// Adds Copy and Paste entries to the mnu context menu; each call adds another pair of
        /// items with their handlers.
        /// </summary>
        private void initContextMenu()
        {
            ToolStripMenuItem copy = new ToolStripMenuItem("Copy");
            ToolStripMenuItem paste = new ToolStripMenuItem("Paste");

            copy.Click += new System.EventHandler(this.mnuCopy_Click);
            paste.Click += new System.EventHandler(this.mnuPaste_Click);

            mnu.Items.Add(copy);
            mnu.Items.Add(paste);
        }

        /// <summary>
        /// Applies the setup last copied into strmbuffer; nothing happens until Copy has filled it
        /// with a non-empty stream.
        /// </summary>
        private void mnuPaste_Click(object sender, System.EventArgs e)
        {
            devicelist.GetSelectedDeviceId();
            if (strmbuffer != null)
            {
                if (strmbuffer.Length != 0)
                {
                    ReadSetupFromStream(strmbuffer);
                }

            }
        }

        /// <summary>
        /// Takes a snapshot of the current box setup as a stream in strmbuffer, for a later Paste.
        /// </summary>
        private void mnuCopy_Click(object sender, System.EventArgs e)
        {
            devicelist.GetSelectedDeviceId();
            strmbuffer = MyBox.StoreDataToStream();
        }
        #endregion


        /// <summary>
        /// Registers a device under its id in three places: an IdMap in SpkList and the device
        /// list, a LineDataSet in LinedataList, and 2 channels by 12 functions of parameters in
        /// MyBox.setup.dataList. The device starts with status 0 until SetDeviceStatus reports
        /// otherwise.
        /// </summary>
        public void AddDevice(int id, string deviceType, string deviceName, Byte[] version, bool readback)
        {
            LineDevice dev = new LineDevice();
            dev.id = id;
            dev.deviceType = deviceType;
            dev.deviceName = deviceName;
            dev.status = "offline";
            idstatus[id] = 0;

            //Add Speaker in SpeakerList
            IdMap Spk = new IdMap();
            Spk.deviceName = deviceName;
            Spk.deviceType = deviceType;
            Spk.idspk = id;
            Spk.idstack = id;
            Spk.status = 0;
            SpkList.Add(Spk);
            devicelist.AddDevice(Spk);


            LineDataSet tempset = new LineDataSet();
            LinedataList.Add(tempset);

            // global_adr is the key every other method here uses to find this dataset; spkcount is
            // set from the device type before PreReadLineData runs.
            tempset.global_adr = id;                    //unique address for later look up referencing
            tempset.onlinestatus = 0;
            tempset.name = deviceName;
            tempset.spkcount = GetPreSpkCount(deviceType);
            tempset.devicetype = deviceType;
            tempset.fwversion = version;
            tempset.PreReadLineData(tempset.global_adr);
            tempset.readback = false;
            tempset.readbackactive = false;
            // Without readback the dataset is flagged for recalculation; readbackrequest is set in
            // both cases.
            if (!readback)
            {
                tempset.recalculate = true;
            }
            tempset.readbackrequest = true;
            SendData();

            // Box controls and sending are turned off while the new device is being set up.
            MyBox.setup.controls_enabled = false;
            MyBox.myline.LineDaten.sendenable = false;
            MyBox.setup.DeviceName = deviceName;
            MyBox.setup.firmwareversion = version;
            MyBox.myline.fwversion = version;
            MyBox.setup.frequency = 1800;
            //add Readbackparameter from anyone Speaker to datalist for box
            for (int ch = 1; ch <= 2; ch++)
            {
                for (int fkt = 1; fkt <= 12; fkt++)
                {
                    LineFocusParameters par = new LineFocusParameters(dev.id, ch, fkt, 0, 0);
                    par.Changed = true;
                    par.Readback = readback;
                    par.VirtualId = par.DeviceAddr;
                    par.NewData += new EventHandler(param_NewData);
                    // Function 11 starts at 1800, the same value written to MyBox.setup.frequency
                    // above.
                    if (par.FunctionIndex == 11)
                    {
                        par.Value = 1800;
                    }


                    MyBox.setup.dataList.Add(par);
                }
            }
            // Id 0 creates a single device locally: readback is treated as done, the box gets 16
            // speakers at PosZ 1.6, and the values are stored and marked changed at once.
            if (id == 0) //for creating a single device
            {
                tempset.readback = true;
                tempset.readbackrequest = false;
                MyBox.setup.SpkCount(16);
                tempset.graficbox.PosZ = 1.6;
                spkcount.Text = "16";
                StoreDataToList(MyBox.setup);
                MyBox.setup.SetValueChanged();

            }
        }

        private void param_NewData(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Updates the firmware version of the dataset with this id, and also of the box when that
        /// id is the one shown (BoxId).
        /// </summary>
        public void SetDeviceVersion(int id, Byte[] version)
        {
            foreach (LineDataSet item in LinedataList)
            {
                if (item.global_adr == id)
                {
                    item.fwversion = version;
                }
                if (item.global_adr == id && id == MyBox.setup.BoxId)
                {
                    MyBox.myline.fwversion = item.fwversion;
                    MyBox.setup.firmwareversion = item.fwversion;
                }
            }
        }

        /// <summary>
        /// Removes a device and everything keyed by its id: parameters, datasets and its IdMap. Any
        /// other speaker sharing its stack id becomes a standalone speaker again, with idstack set
        /// back to its own id, not master, and stackstatus 0.
        /// </summary>
        public void RemoveDevice(int id)
        {
            idstatus[id] = 0;
            devicelist.RemoveDevice(id);
            devicelist.Refresh();

            IsDataTypeFromDeviceAddr RemoveParameters = new IsDataTypeFromDeviceAddr(id);
            MyBox.setup.dataList.RemoveAll(RemoveParameters.Match);

            IsLineDataSetFromDeviceAddr RemoveLds = new IsLineDataSetFromDeviceAddr(id);
            LinedataList.RemoveAll(RemoveLds.Match);

            int stack_id = 0;
            IdMap RemoveSpk = new IdMap();
            RemoveSpk = null;
            foreach (IdMap item in SpkList)
            {
                if (item.idspk == id)
                {
                    stack_id = item.idstack;
                    RemoveSpk = item;
                }
            }
            // When no IdMap matches the id, SpkList is left unchanged.
            if (RemoveSpk != null)
            {
                SpkList.Remove(RemoveSpk);
                foreach (IdMap item in SpkList)
                {
                    if (item.idstack == stack_id)
                    {
                        item.idstack = item.idspk;
                        item.stackmaster = false;
                        item.stackstatus = 0;
                    }
                }
            }
            devicelist.Refresh();
        }

        /// <summary>
        /// Renames the IdMap, the device's dataset and the stack dataset at id + virtualoffset, so
        /// a stack built by CreateFmStack follows the name of its first speaker.
        /// </summary>
        public void RenameDevice(int id, string deviceName)
        {

            foreach (IdMap item in SpkList)
            {
                if (item.idspk == id)
                {
                    item.deviceName = deviceName;
                }
            }

            foreach (LineDataSet item in LinedataList)
            {
                if (item.global_adr == id)
                {
                    item.name = deviceName;
                }
            }

            foreach (LineDataSet item in LinedataList)
            {
                if (item.global_adr == (id + virtualoffset))
                {
                    item.name = deviceName;
                }
            }
            devicelist.Refresh();
        }

        /// <summary>
        /// Records a device's status and, if the device is in a stack (its idstack differs from its
        /// own id), recomputes the stack's combined status. Values below 1 count as offline; the
        /// stack gets 1 only when no member is below 1, otherwise the status of the last offline
        /// member found.
        /// </summary>
        public void SetDeviceStatus(int id, int status)
        {
            idstatus[id] = status;
            SpkSetDeviceStatus(id, status);
            int stackid = 0;


            foreach (IdMap spk in SpkList)
            {
                if (spk.idspk == id)
                {
                    spk.status = status;
                    if (spk.idspk != spk.idstack)
                    {
                        stackid = spk.idstack;
                    }
                }
            }

            IdMap stackmaster = new IdMap();
            stackmaster = null;
            int idstacktem = 1;


            if (stackid != 0)
            {
                foreach (IdMap spk in SpkList)
                {
                    if (spk.idstack == stackid)
                    {
                        // Offline members also get their own stackstatus set; online members keep
                        // their previous stackstatus.
                        if (idstatus[spk.idspk] < 1)
                        {
                            idstacktem = idstatus[spk.idspk];   // on of the Speaker is offline
                            spk.stackstatus = idstatus[spk.idspk];
                        }
                        if (spk.stackmaster)
                        {
                            stackmaster = spk;                  // selecting stackmaster
                        }
                    }
                }
                if (stackmaster != null)
                {
                    stackmaster.stackstatus = idstacktem;   // copy Statusinfoamtion to the stackmaster
                }
            }
            // Called even when stackid is 0, in which case it changes nothing.
            GetSetArrayDeviceStatus(stackid);
        }
        /// <summary>
        /// Marks functions 1..10 on both channels of the device as changed and awaiting readback so
        /// they are read again; functions 11 and 12 are left as they are, and sending is turned off
        /// first.
        /// </summary>
        public void RereadDevice(int id)
        {
            MyBox.myline.LineDaten.sendenable = false;
            for (int ch = 1; ch <= 2; ch++)
            {
                for (int fkt = 1; fkt <= 10; fkt++)
                {
                    foreach (LineFocusParameters item in MyBox.setup.dataList)
                    {
                        if (item.DeviceAddr == id && item.Channel == ch && item.FunctionIndex == fkt)
                        {
                            item.Changed = true;
                            item.Readback = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes a stack's status from the idstatus of its members and writes it to the
        /// master's stackstatus and status, then to the stack's own entries through
        /// SpkSetDeviceStatus.
        /// </summary>
        private void GetSetArrayDeviceStatus(int stackid)
        {
            IdMap stackmaster = new IdMap();
            stackmaster = null;
            int idstacktem = 1;
            if (stackid != 0)
            {
                foreach (IdMap spk in SpkList)
                {
                    if (spk.idstack == stackid)
                    {
                        if (idstatus[spk.idspk] < 1)
                        {
                            idstacktem = idstatus[spk.idspk];   // on of the Speaker is offline
                        }
                        if (spk.stackmaster)
                        {
                            stackmaster = spk;                  // selecting stackmaster
                        }
                    }
                }
                if (stackmaster != null)
                {
                    stackmaster.stackstatus = idstacktem;   // copy Statusinfoamtion to the stackmaster
                    stackmaster.status = idstacktem;
                }

            }
            if (stackid != 0)
            {
                SpkSetDeviceStatus(stackid, idstacktem);
            }
        }

        /// <summary>
        /// Writes one status to the IdMap, the dataset's onlinestatus and idstatus for a single id,
        /// then redraws the device list.
        /// </summary>
        private void SpkSetDeviceStatus(int id, int status)
        {
            foreach (IdMap spk in SpkList)
            {
                if (spk.idspk == id)
                {
                    spk.status = status;
                }
            }
            foreach (LineDataSet LdSet in LinedataList)
            {
                if (LdSet.global_adr == id)
                {
                    LdSet.onlinestatus = status;
                }
            }
            idstatus[id] = status;
            devicelist.Refresh();
        }

        /// <summary>
        /// Merges the listed speakers, in list order, into one stack dataset at firstId +
        /// virtualoffset. It only refreshes the list if any listed speaker already has such a stack
        /// dataset or any listed id is missing from SpkList.
        /// </summary>
        public void CreateFmStack(List<CombinedSpeaker> list)
        {
            bool stack_exist = false;
            foreach (CombinedSpeaker spk in list)
            {
                foreach (LineDataSet item in LinedataList)
                {
                    if (item.global_adr == spk.Id + virtualoffset)
                    {
                        stack_exist = true;
                    }
                }
            }

            bool only_selected = true;
            foreach (CombinedSpeaker spk in list)
            {
                bool spk_exist_selected = false;
                foreach (IdMap IdItem in SpkList)
                {
                    if (IdItem.idspk == spk.Id)
                    {
                        spk_exist_selected = true;
                    }
                }
                if (!spk_exist_selected)
                {
                    only_selected = false;
                }
            }
            bool set_first_item_array = true;


            LineDataSet tempset = new LineDataSet();
            if (!stack_exist && only_selected)
            {
                foreach (CombinedSpeaker CombinedItem in list)
                {
                    foreach (LineDataSet item in LinedataList)
                    {
                        if (item.global_adr == CombinedItem.Id)
                        {
                            // The first listed speaker becomes master: its IdMap points at the
                            // stack id, and the stack dataset copies its name, versions, speakers
                            // and box geometry.
                            if (set_first_item_array)
                            {
                                foreach (IdMap IdItem in SpkList)
                                {
                                    if (IdItem.idspk == CombinedItem.Id)
                                    {
                                        IdItem.stackmaster = true;
                                        IdItem.idstack = CombinedItem.Id + virtualoffset;
                                        IdItem.channel = 1;
                                        IdItem.visible = true;
                                    }
                                }
                                tempset.global_adr = item.global_adr + virtualoffset;                    //unique address for later look up referencing
                                tempset.devicetype = "Stack";
                                tempset.name = item.name;
                                tempset.fwversion = item.fwversion;
                                tempset.Version = item.Version;
                                tempset.readback = true;
                                tempset.readbackactive = false;
                                tempset.readbackrequest = false;
                                tempset.spkcount = item.spkcount;

                                for (int spkadr = 1; spkadr <= item.spkcount; spkadr++)
                                {
                                    tempset.spkarray[spkadr].local_adr = item.global_adr;
                                    tempset.spkarray[spkadr].spkindex = item.spkarray[spkadr].spkindex;
                                    tempset.spkarray[spkadr].spkposrel = item.spkarray[spkadr].spkposrel;
                                    tempset.spkarray[spkadr].spksize = item.spkarray[spkadr].spksize;
                                    tempset.spkarray[spkadr].spkSPL = item.spkarray[spkadr].spkSPL;

                                }
                                tempset.graficbox.PosX = item.graficbox.PosX;
                                tempset.graficbox.PosY = item.graficbox.PosY;
                                tempset.graficbox.PosZ = item.graficbox.PosZ;
                                tempset.speakerspacing = item.speakerspacing;
                                tempset.speakersize = item.speakersize;
                                set_first_item_array = false;
                            }
                            else
                            {
                                // Each later speaker is hidden, taken off the device list and
                                // pointed at the stack, and its speakers are appended after the
                                // existing ones, shifted by the stack height so far. With two
                                // 16-speaker boxes of PosZ 1.6, the second box fills slots 17..32
                                // at spkposrel + 1.6 and the stack PosZ becomes 3.2.
                                foreach (IdMap IdItem in SpkList)
                                {
                                    if (IdItem.idspk == CombinedItem.Id)
                                    {
                                        devicelist.RemoveDevice(CombinedItem.Id);
                                        IdItem.stackmaster = false;
                                        IdItem.visible = false;
                                        IdItem.channel = 1;
                                        IdItem.idstack = tempset.global_adr;
                                    }
                                }
                                int tempspkcount = tempset.spkcount;
                                double pos_z = tempset.graficbox.PosZ;


                                tempset.spkcount = tempset.spkcount + item.spkcount;


                                for (int spkadr = 1; spkadr <= item.spkcount; spkadr++)
                                {
                                    tempset.spkarray[spkadr + tempspkcount].local_adr = item.global_adr;
                                    tempset.spkarray[spkadr + tempspkcount].spkindex = item.spkarray[spkadr].spkindex;
                                    tempset.spkarray[spkadr + tempspkcount].spkposrel = pos_z + item.spkarray[spkadr].spkposrel;
                                    tempset.spkarray[spkadr + tempspkcount].spksize = item.spkarray[spkadr].spksize;
                                    tempset.spkarray[spkadr + tempspkcount].spkSPL = item.spkarray[spkadr].spkSPL;
                                }
                                tempset.graficbox.PosZ = pos_z + item.graficbox.PosZ;
                                tempspkcount = tempset.spkcount;
                            }
                        }
                    }
                }

                LinedataList.Add(tempset);

                tempset.recalculate = false;

                LineDevice dev = new LineDevice();
                dev.id = tempset.global_adr;
                dev.deviceType = tempset.devicetype;
                dev.deviceName = tempset.name;
                dev.status = "offline";
                idstatus[tempset.global_adr] = 0;

                //add Readbackparameter from anyone Speaker to datalist for box
                foreach (LineFocusParameters par in (MyBox.setup.dataList))
                {
                    if (par.DeviceAddr == (dev.id - virtualoffset))
                    {
                        par.VirtualId = dev.id;
                    }
                }
                for (int ch = 1; ch <= 2; ch++)
                {
                    for (int fkt = 1; fkt <= 12; fkt++)
                    {
                        LineFocusParameters par = new LineFocusParameters(dev.id, ch, fkt, 0, 0);
                        par.VirtualId = dev.id;
                        par.Changed = true;
                        par.Readback = true;
                        MyBox.setup.dataList.Add(par);
                    }
                }
                // Copies the master speaker's line data to the stack id by restoring it under the
                // speaker id and storing it again under the stack id.
                Line arraydata = new Line(SpkList);
                int id_spk = dev.id - virtualoffset;
                foreach (LineDataSet item in LinedataList)
                {
                    if (item.global_adr == id_spk)
                    {
                        RestoreDatafromList_withLocalID(arraydata, id_spk);
                        StoreDataToListWithLocalID(arraydata, dev.id);
                    }
                }
                // For each listed id, entries the predicate matches are removed from SpkList and
                // the device list; GetSetArrayDeviceStatus then derives the stack status from the
                // SpkList entries still carrying the stack id.
                foreach (CombinedSpeaker CombinedItem in list)
                {
                    IsSpeakerWithDeviceAddr deleteReference = new IsSpeakerWithDeviceAddr(CombinedItem.Id);
                    SpkList.RemoveAll(deleteReference.Match);
                    devicelist.RemoveDevice(CombinedItem.Id);
                }
                GetSetArrayDeviceStatus(dev.id);
            }



            devicelist.Refresh();
        }

        /// <summary>
        /// Builds a virtual bass stack from the listed speakers at the given spacing. Its id is
        /// 2000 plus the first speaker's id, raised by 256 for each SpkList entry whose idstack
        /// equals the current candidate: first id 5 gives 2005, or 2261 when 2005 is taken. It is
        /// marked virtual with status 2, and its values are fitted from the speakers' delays and
        /// gains.
        /// </summary>
        public void CreateSubArray(List<CombinedSpeaker> list, double distance)
        {
            LineDevice dev = new LineDevice();
            Byte[] temp_version = new Byte[3];
            temp_version[0] = 2;
            temp_version[1] = 4;
            temp_version[2] = 0;

            //create id
            dev.id = 2000 + list[0].Id;     //start adress of bassstack
            foreach (IdMap item in SpkList) //add more gateway if more than one bassstack
            {
                if (item.idstack == dev.id) // is already in stack list
                {
                    dev.id = dev.id + 256;  // takes addr space of a gateway
                }
            }
            int spk_idspk = list[0].Id;
            int spk_idchannel = list[0].Channel;
            dev.deviceType = "BassStack";
            dev.deviceName = "Bass";
            dev.status = "virtual";
            idstatus[dev.id] = 2;

            //Add Speaker in SpeakerList
            IdMap Spk = new IdMap();
            Spk.deviceName = dev.deviceName;
            Spk.deviceType = dev.deviceType;
            Spk.idspk = spk_idspk;
            Spk.idstack = dev.id;
            Spk.channel = spk_idchannel;
            Spk.status = 2;
            Spk.bassstack = true;
            Spk.stackmaster = true;
            SpkList.Add(Spk);
            devicelist.AddDevice(Spk);

            //create linedataset
            LineDataSet tempset = new LineDataSet();
            LinedataList.Add(tempset);

            tempset.global_adr = dev.id;                    //unique address for later look up referencing
            tempset.onlinestatus = 0;
            tempset.name = dev.deviceName;
            tempset.spkcount = list.Count;
            tempset.devicetype = dev.deviceType;
            tempset.fwversion = temp_version;
            tempset.PreReadLineData(tempset.global_adr);
            tempset.readback = true;
            tempset.readbackactive = false;
            tempset.recalculate = true;
            tempset.readbackrequest = false;

            SendData();

            MyBox.setup.controls_enabled = false;
            MyBox.myline.LineDaten.sendenable = false;
            MyBox.setup.DeviceName = dev.deviceName;
            MyBox.setup.firmwareversion = temp_version;
            MyBox.myline.fwversion = temp_version;
            tempset.spkcount = list.Count;
            int spkadr = 1;
            foreach (CombinedSpeaker item in list)
            {
                tempset.spkarray[spkadr].local_adr = tempset.global_adr;
                tempset.spkarray[spkadr].spkindex = spkadr;
                // Speakers are spaced by distance using speaker 1's size: distance 1.0 and size
                // 0.5 give centers 0.25, 1.25 and 2.25, and for three speakers PosZ = 2*1.0 + 0.5
                // = 2.5.
                tempset.spkarray[spkadr].spkposrel = ((spkadr - 1) * distance) + (tempset.spkarray[1].spksize / 2);
                tempset.spkarray[spkadr].spksize = tempset.spkarray[1].spksize;
                tempset.spkarray[spkadr].spkSPL = tempset.spkarray[1].spkSPL;

                // For array speakers the dataset shares the speaker's Delay and Gain objects and
                // subscribes to their NewData, so later changes to those values reach
                // BassArray_NewData and refit this stack.
                CombinedArraySpeaker arrspk = item as CombinedArraySpeaker;
                if (arrspk != null)
                {
                    tempset.spkarray[spkadr].Delay = arrspk.Delay;
                    arrspk.Delay.NewData += new EventHandler(BassArray_NewData);
                    tempset.spkarray[spkadr].Gain = arrspk.Gain;
                    arrspk.Gain.NewData += new EventHandler(BassArray_NewData);
                }

                spkadr++;
            }
            tempset.graficbox.PosZ = ((tempset.spkcount - 1) * distance) + tempset.spkarray[1].spksize;

            //add deviceparam to box
            for (int ch = 1; ch <= 2; ch++)
            {
                for (int fkt = 1; fkt <= 12; fkt++)
                {
                    LineFocusParameters par = new LineFocusParameters(dev.id, ch, fkt, 0, 0);
                    // The virtual stack's parameters are neither marked changed nor requested for
                    // readback.
                    par.Changed = false;
                    par.Readback = false;
                    par.VirtualId = par.DeviceAddr;
                    MyBox.setup.dataList.Add(par);
                }
            }

            MyBox.setup.frequency = 80;
            MyBox.setup.positionx = 1;
            MyBox.setup.positionz = 5;
            MyBox.setup.positiony = 5;
            MyBox.setup.bhw1 = false;
            MyBox.setup.center1 = 50;
            MyBox.setup.arraydistance = distance;

            MyBox.setup.BoxId = dev.id;


            // Initial fit from the speakers' current delays and gains, written straight into the
            // box setup; whatever values it wrote, success or fallback, are then stored.
            FindArrayParameters(MyBox.setup, tempset);

            StoreDataToList(MyBox.setup);
        }


        /// <summary>
        /// Runs ControlsUpdate on the panel's UI thread, using a blocking Invoke when called from
        /// another thread such as reconstruct_bassarray.
        /// </summary>
        public void UpdateControlsInvoke(Boolean enabled, Boolean recalculate)
        {
            if (this.InvokeRequired)
            {

                this.Invoke(new UpdateControlsCallBack(UpdateControlsInvoke), new object[] { enabled, recalculate });

            }
            else
            {
                ControlsUpdate(enabled, recalculate);
            }

        }


        /// <summary>
        /// Worker loop started by BassArray_NewData. Each pass takes the pending address and
        /// channel under the lock and finds the bass stack (global_adr 2000 or above) holding a
        /// Delay with that address and channel. It refits that stack once none of its delays or
        /// gains is awaiting readback.
        /// </summary>
        private void reconstruct_bassarray()
        {
            reconstruct_bassarray_active = true;
            while (bassarray_newdata == true)
            {
                int bassarray_adr;
                int bassarray_chn;
                lock (bassarray_lock)
                {
                    bassarray_newdata = false;
                    bassarray_adr = bassarray_spk_adr;
                    bassarray_chn = bassarray_spk_chn;
                }
                Boolean stackfound = false;
                LineDataSet tempset = new LineDataSet();

                foreach (LineDataSet item in LinedataList)
                {
                    stackfound = false;
                    if (item.global_adr >= 2000)
                    {

                        // Speaker slots are scanned from 1 up to the first slot without a Delay,
                        // so only stacks whose speakers carry Delay objects, as CreateSubArray
                        // sets up, can match.
                        for (int spk = 1; ; spk++)
                        {
                            if (item.spkarray[spk].Delay != null)
                            {
                                if (item.spkarray[spk].Delay.DeviceAddr == bassarray_adr && item.spkarray[spk].Delay.Channel == bassarray_chn)
                                {
                                    stackfound = true;
                                    tempset = item;
                                    break;
                                }


                            }
                            else
                            {
                                break;
                            }
                        }
                        if (stackfound)
                        {

                            break;
                        }
                    }

                }
                if (stackfound)
                {
                    // The fit runs only when every Delay and Gain of the stack is out of readback;
                    // if any is still being read, this pass skips the stack.
                    Boolean items_readback = true;
                    for (int spg = 1; spg <= tempset.spkcount; spg++)
                    {
                        if (tempset.spkarray[spg].Delay.Readback == true)
                        {
                            items_readback = false;

                        }
                        if (tempset.spkarray[spg].Gain.Readback == true)
                        {
                            items_readback = false;

                        }
                    }
                    if (items_readback == true)
                    {
                        for (int spg = 1; spg <= tempset.spkcount; spg++)
                        {
                            tempset.spkarray[spg].readbackfinished = false;
                        }
                        // When the stack is the one shown in the box, the fitted values go to the
                        // data list and the box setup, and the controls are refreshed on the UI
                        // thread; otherwise only the data list is refreshed.
                        if (MyBox.setup.BoxId == tempset.global_adr)
                        {
                            Line arraydata = new Line(SpkList);
                            arraydata.BoxId = tempset.global_adr;
                            arraydata.arraydistance = MyBox.setup.arraydistance;
                            if (FindArrayParameters(arraydata, tempset))
                            {
                                MyBox.setup.DataListRefreshBassArray(arraydata, 1);
                                MyBox.setup.angle1 = arraydata.angle1;
                                MyBox.setup.beam1 = arraydata.beam1;
                                MyBox.setup.beamon1 = arraydata.beamon1;
                                MyBox.setup.gain1 = arraydata.gain1;
                                MyBox.setup.center1 = arraydata.center1;
                                MyBox.setup.delayoffset = arraydata.delayoffset;
                                MyBox.setup.bhw1 = arraydata.bhw1;
                                UpdateControlsInvoke(true, true);
                            }
                        }
                        else
                        {
                            // The spacing of a stack not shown in the box comes from its channel
                            // 1, function 12 parameter, and stays 0 if there is none.
                            double distance = 0;
                            foreach (LineFocusParameters item in MyBox.setup.dataList)
                            {
                                if (item.VirtualId == tempset.global_adr)
                                {
                                    if (item.Channel == 1)
                                    {
                                        if (item.FunctionIndex == 12)
                                        {
                                            if (item != null)
                                            {
                                                distance = item.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            Line arraydata = new Line(SpkList);
                            arraydata.BoxId = tempset.global_adr;
                            arraydata.arraydistance = distance;
                            if (FindArrayParameters(arraydata, tempset))
                            {
                                MyBox.setup.DataListRefreshBassArray(arraydata, 1);
                            }
                        }
                    }
                }
                // Pauses so a burst of changes folds into one more pass. The exit check uses the
                // same lock as BassArray_NewData, so a change arriving at exit is either seen here
                // or starts a new thread.
                System.Threading.Thread.Sleep(100);
                lock (bassarray_lock)
                {
                    if (bassarray_newdata == false)
                    {
                        reconstruct_bassarray_active = false;
                        return;
                    }
                }
            }
            // Reached only when no change was pending on entry.
            reconstruct_bassarray_active = false;
        }

        /// <summary>
        /// Handles NewData from the bass stack speakers' Delay and Gain objects. It does nothing
        /// while MyBox.datarefreshlock is set; otherwise it stores the sender's address and
        /// channel, then either flags the running worker or starts a new one.
        /// </summary>
        private void BassArray_NewData(object sender, EventArgs e)
        {
            if (!MyBox.datarefreshlock)
            {
                // The sender must be a DataType; the cast throws otherwise.
                DataType par = (DataType)sender;

                lock (bassarray_lock)
                {
                    this.bassarray_spk_adr = par.DeviceAddr;
                    this.bassarray_spk_chn = par.Channel;
                    // If a re-fit thread is already running, setting the flag is enough for it to make
                    // another pass. These flags are shared between threads under a lock.
                    if (this.reconstruct_bassarray_active)
                    {
                        this.bassarray_newdata = true;
                    }
                    else
                    {
                        this.bassarray_newdata = true;
                        this.reconstruct_bassarray_active = true;
                        System.Threading.Thread mythread = new System.Threading.Thread(reconstruct_bassarray);
                        mythread.Start();
                    }
                }
            }
        }
    }


}
