/*
 * Sends a package's records to one device in order, writing each and reading it back for
 * comparison, and reports Progress, Ready or Fail. The constructor opens the bus and hooks its
 * receive and cancel events; Start begins the stopwatch and a thread that only issues the first
 * send. Each later step runs inside the DataReceived handler on whatever thread raises it, using
 * the shared pos, state and block fields. Replies are matched through lastSendId so only the
 * answer to the latest request advances the transfer.
 */
using System;
using System.Collections.Generic;
using Calderix.Communication;
using System.Threading;

namespace Calderix.Firmware
{
    public class FwpakProcess
    {
        private enum FwpakProcessState
        {
            None,
            Write,
            Verify
        }
        private List<FwpakBlock> data;
        private CalderixCom com;
        private Thread t;
        private int pos;
        private FwpakProcessState state;
        private FwpakBlock block;
        private bool run = false;
        private int deviceAddr;
        private System.Diagnostics.Stopwatch stopwatch;
        private string elapsedTime = "";
        public string ElapsedTime
        {
            get
            {
                return elapsedTime;
            }
        }
        /// <summary>
        /// Counts consecutive failed read-backs of the current block; reset after a good one.
        /// </summary>
        private int verifyRetry = 0;
        private int lastSendId = -1;
        /// <summary>
        /// When set, the first read-back is accepted whatever it contains, then the flag is
        /// cleared.
        /// </summary>
        private bool brand = false;

        private ComNodeInfo comNodeInfo;
        public ComNodeInfo ComNodeInfo
        {
            get { return comNodeInfo; }
        }

        public FwpakProcess(CalderixCom com, int deviceAddr, List<FwpakBlock> data, bool brand)
            : this(com, null, deviceAddr, data, brand)
        {
        }
        /// <summary>
        /// The worker thread is created here but started only by Start.
        /// </summary>
        public FwpakProcess(CalderixCom com, ComNodeInfo comNodeInfo, int deviceAddr, List<FwpakBlock> data, bool brand)
        {
            this.comNodeInfo = comNodeInfo;
            this.data = data;
            this.com = com;
            this.deviceAddr = deviceAddr;
            this.brand = brand;
            com.DataCanceled += new DataCanceledEventHandler(com_DataCanceled);
            com.DataReceived += new DataReceivedEventHandler(com_DataReceived);
            com.Open();
            t = new Thread(new ThreadStart(process));
            t.Name = "Firmware Update Process";
            t.IsBackground = true;
        }
        public int DeviceAddr
        {
            get
            {
                return deviceAddr;
            }
        }
        private void getTime()
        {
            if (stopwatch != null)
            {
                stopwatch.Stop();
                TimeSpan ts = stopwatch.Elapsed;
                elapsedTime = String.Format("{0:00}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
            }
        }
        /// <summary>
        /// Works once: run is never cleared, so a second call returns false.
        /// </summary>
        public bool Start()
        {
            if (t != null)
            {
                if (!run)
                {
                    run = true;
                    stopwatch = new System.Diagnostics.Stopwatch();
                    stopwatch.Start();
                    t.Start();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Detaches from the bus, records elapsed time and raises Fail with Abort; it does not
        /// interrupt a step already running or the worker thread.
        /// </summary>
        public void Stop()
        {
            if (com != null)
            {
                com.DataCanceled -= new DataCanceledEventHandler(com_DataCanceled);
                com.DataReceived -= new DataReceivedEventHandler(com_DataReceived);
            }
            getTime();
            if (Fail != null)
            {
                Fail(this, new FailEventArgs(FwpakProcessFailureReason.Abort));
            }
        }
        /// <summary>
        /// Returns false if the wait throws, as it does when Start was never called.
        /// </summary>
        public bool Join()
        {
            try
            {
                t.Join();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Replies from other devices or to older send ids are ignored; a reply to a write simply
        /// triggers the next step.
        /// </summary>
        private void com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data.SendId == lastSendId && e.Data.DeviceAddr == deviceAddr)
            {
                if (state == FwpakProcessState.Verify)
                {
                    bool ok = true;
                    // A reply shorter than the block's byte count counts as a mismatch.
                    if (block.Length <= e.Data.Data.Length)
                    {
                        for (int i = 0; i < block.Length; i++)
                        {
                            if (block.Data[i] != e.Data.Data[i])
                            {
                                ok = false;
                            }
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                    if (brand)
                    {
                        brand = false;
                        ok = true;
                    }
                    if (ok)
                    {
                        verifyRetry = 0;
                        sendNext();
                    }
                    else
                    {
                        // With the check at more than 2, a block is rewritten at most three times;
                        // the fourth failed read-back raises Fail with Verify and the transfer
                        // halts.
                        if (verifyRetry > 2)
                        {
                            getTime();
                            if (Fail != null)
                            {
                                Fail(this, new FailEventArgs(FwpakProcessFailureReason.Verify));
                            }
                        }
                        else
                        {
                            verifyRetry++;
                            // Stepping pos back and clearing the state makes sendNext pick the
                            // same block again and rewrite it.
                            pos--;
                            state = FwpakProcessState.None;
                            sendNext();
                        }
                    }
                }
                else
                {
                    sendNext();
                }
            }
        }
        /// <summary>
        /// Fires when the bus gives up on the latest request, ending the transfer with a Timeout
        /// failure.
        /// </summary>
        private void com_DataCanceled(object sender, DataCanceledEventArgs e)
        {
            if (e.SendId == lastSendId && e.DeviceAddr == deviceAddr)
            {
                getTime();
                if (Fail != null)
                {
                    Fail(this, new FailEventArgs(FwpakProcessFailureReason.Timeout));
                }
            }
        }
        public event EventHandler Ready;
        public event ProgressEventHandler Progress;
        public event FailEventHandler Fail;
        /// <summary>
        /// In Write state, moves on to the read-back, or straight to the next block when the block
        /// has no verify command; otherwise reports progress and picks the next block. Skipped and
        /// pause blocks recurse directly, so several in a row run on one stack.
        /// </summary>
        private void sendNext()
        {
            if (state == FwpakProcessState.Write)
            {
                if (block.CommandVerify == 0)
                {
                    state = FwpakProcessState.None;
                    sendNext();
                }
                else
                {
                    state = FwpakProcessState.Verify;
                    int id = com.GetNextSendId();
                    FwpakCommand command = new FwpakCommand(deviceAddr, block, false, 2);
                    command.SetNewSendId(id);
                    lastSendId = id;
                    com.Send(command);
                }
            }
            else
            {
                if (Progress != null)
                {
                    // Reported before the next block is taken, so with 20 blocks and pos 5 this
                    // gives 25, the first report is 0 and the last, when pos equals the count, is
                    // 100.
                    double val = ((double)pos / (double)data.Count) * 100.0;
                    Progress(this, new ProgressEventArgs(val));
                }
                if (pos >= data.Count)
                {
                    getTime();

                    if (Ready != null)
                    {
                        Ready(this, new EventArgs());
                    }
                }
                else
                {
                    block = data[pos];
                    pos++;

                    if (block.Sleep)
                    {
                        state = FwpakProcessState.None;
                        // Blocks the calling thread for three seconds, which may be the bus
                        // receive thread.
                        Thread.Sleep(3000);
                        sendNext();
                    }
                    else
                    {
                        // A block with a verify command but no write command goes straight to its
                        // read-back through the Write branch.
                        if (block.CommandWrite == 0)
                        {
                            state = FwpakProcessState.Write;
                            sendNext();
                        }
                        else
                        {
                            state = FwpakProcessState.Write;
                            int id = com.GetNextSendId();
                            FwpakCommand command = new FwpakCommand(deviceAddr, block, true, 2);
                            command.SetNewSendId(id);
                            lastSendId = id;
                            com.Send(command);
                        }
                    }
                }
            }
        }
        private void process()
        {
            sendNext();
        }
    }
}
