/*
 * Wraps one FTDI USB serial adapter through the D2XX .NET driver. Opening sets 8 data bits, 1 stop
 * bit, no parity at 19200 baud, then registers an auto-reset wait handle for receive and
 * line-status events. A background thread started by the constructor waits on that handle. It
 * either reads the waiting bytes and raises Received, or purges the receive queue on line-status
 * bits and raises FrameError for bit 3. One Mutex serializes all driver calls from callers and
 * that thread, and events are raised after it is released.
 */
using System;
using System.IO;
using System.Threading;

using FTD2XX_NET;

namespace Calderix.Communication {
    /// <summary>
    /// Event data for RX event
    /// </summary>
    internal class FtdiRxEventArgs: EventArgs {
        /// <summary>
        /// The array passed to the constructor is stored as is, so Buffer returns that same
        /// instance.
        /// </summary>
        private byte[] buffer;

        public FtdiRxEventArgs(byte[] buffer) {
            this.buffer = buffer;
        }

        public byte[] Buffer {
            get {
                return buffer;
            }
        }
    }

    /// <summary>
    /// Wrapper for FDI access
    /// </summary>
    internal class Ftdi {
        /// <summary>FTDI object</summary>
        private FTDI ftdi = null;

        /// <summary>State of FTDI port</summary>
        private bool ftdiOpen = false;

        private Thread rxThread;

        // FTDI event driven
        private EventWaitHandle dataReceivedHandle;

        /// <summary>
        /// Held around every call into the driver object, whether it comes from a caller or from
        /// the rx thread.
        /// </summary>
        private Mutex mtx = new Mutex();

        private bool run = true;


        /// <summary>
        /// Default constructor
        /// </summary>
        public Ftdi(string serial, bool enabled) {
            // When disabled, the port stays closed and the rx thread only sleeps in 100 ms steps
            // until Open succeeds.
            if (enabled) {
                mtx.WaitOne();
                ftdiOpen = initFtdi(serial);
                mtx.ReleaseMutex();
            }


            // rx-stream processing
            rxThread = new Thread(rxThreadLoop);
            rxThread.Name = String.Format("FTDI RX Thread {0}", serial);
            // Background, so the thread does not keep the process alive if End is never called.
            rxThread.IsBackground = true;
            rxThread.Start();                       // thread starten
        }


        private void initDataReceivedHandle() {
            // Each successful open creates a new handle; the rx thread reads this field on every
            // pass, so it switches to the newest one.
            dataReceivedHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            // We want to use this notification function
            ftdi.SetEventNotification(FTDI.FT_EVENTS.FT_EVENT_RXCHAR | FTDI.FT_EVENTS.FT_EVENT_LINE_STATUS, dataReceivedHandle);
        }

        /// <summary>
        /// True if adapter is open
        /// </summary>
        public bool IsOpen {
            get {
                // The flag is read without the mutex, and the driver is asked only when the flag
                // is set, so after Close or a failed write this returns false without touching the
                // driver.
                bool open = ftdiOpen;
                if (open) {
                    mtx.WaitOne();
                    bool isOpen = ftdi.IsOpen;
                    mtx.ReleaseMutex();
                    return isOpen;
                }

                return false;
            }
        }

        /// <summary>
        /// Close the adapter
        /// </summary>
        public void Close() {
            mtx.WaitOne();
            ftdiOpen = false;
            try {
                ftdi.Close();
            } catch (Exception ex) {
                SystemLog.Instance.WriteLine(String.Format("Ftdi.Open: {0}", ex.Message));
            }
            mtx.ReleaseMutex();
        }

        /// <summary>
        /// Open the adapter with specified serial
        /// </summary>
        public void Open(string serial) {
            // Does nothing while the flag is set. Exceptions from initFtdi are logged and leave
            // the flag false.
            if (!ftdiOpen) {
                mtx.WaitOne();
                try {
                    ftdiOpen = initFtdi(serial);
                } catch (Exception ex) {
                    SystemLog.Instance.WriteLine(String.Format("Ftdi.Open: {0}", ex.Message));
                }
                mtx.ReleaseMutex();
            }
        }

        public event EventHandler FrameError;
        public event FtdiRxEventHandler Received;

        /// <summary>
        /// Write to the adapter
        /// </summary>
        public bool Write(byte[] buffer) {
            if (ftdiOpen) {
                UInt32 bytescount = 0;
                mtx.WaitOne();
                FTDI.FT_STATUS status = ftdi.Write(buffer, buffer.Length, ref bytescount);
                mtx.ReleaseMutex();
                // A driver error or a short write closes the port, so later writes return false
                // until Open succeeds.
                if (status == FTDI.FT_STATUS.FT_OK && buffer.Length == bytescount) {
                    return true;
                } else {
                    Close();
                }
            }
            return false;
        }



        private void rxThreadLoop() {
            UInt32 read = 0;
            UInt32 readed = 0;
            byte lineStatus = 0;

            while (run) {
                if (dataReceivedHandle == null) {
                    Thread.Sleep(100);
                }
                    else
                if (dataReceivedHandle.WaitOne(100)) {
                    read = 0;
                    readed = 0;

                    mtx.WaitOne();
                    ftdi.GetEventType(ref readed);
                    // A line-status event takes this whole pass, so no data is read on it even if
                    // a receive event came at the same time.
                    if ((readed & FTDI.FT_EVENTS.FT_EVENT_LINE_STATUS) == FTDI.FT_EVENTS.FT_EVENT_LINE_STATUS) {
                        bool emitError = false;
                        if (ftdi.GetLineStatus(ref lineStatus) == FTDI.FT_STATUS.FT_OK) {
                            // Bits 1 to 4 each purge the receive queue and drop any queued bytes;
                            // only bit 3 also raises FrameError.
                            if ((lineStatus & (1 << 3)) == (1 << 3)) {
                                ftdi.Purge(FTDI.FT_PURGE.FT_PURGE_RX);
                                emitError = true;
                            }
                            if ((lineStatus & (1 << 2)) == (1 << 2)) {
                                ftdi.Purge(FTDI.FT_PURGE.FT_PURGE_RX);
                            }
                            if ((lineStatus & (1 << 4)) == (1 << 4)) {
                                ftdi.Purge(FTDI.FT_PURGE.FT_PURGE_RX);
                            }
                            if ((lineStatus & (1 << 1)) == (1 << 1)) {
                                ftdi.Purge(FTDI.FT_PURGE.FT_PURGE_RX);
                            }
                        }
                        // Released before raising FrameError, and also when GetLineStatus fails.
                        mtx.ReleaseMutex();

                        if (emitError && FrameError != null) {
                            FrameError(this, null);
                        }
                    } else {
                        FTDI.FT_STATUS status = ftdi.GetRxBytesAvailable(ref read);
                        mtx.ReleaseMutex();
                        // A failed status or zero bytes just waits for the next event.
                        if (status == FTDI.FT_STATUS.FT_OK && read > 0) {
                            mtx.WaitOne();
                            byte[] buffer = new byte[read];
                            UInt32 readCount = 0;
                            status = ftdi.Read(buffer, read, ref readCount);
                            mtx.ReleaseMutex();

                            // A read error closes the port, but the loop keeps running and waits
                            // again.
                            if (status != FTDI.FT_STATUS.FT_OK) {
                                Close();
                                continue;
                            } else
                            if (readCount == read) {
                                if (Received != null) {
                                    Received(this, new FtdiRxEventArgs(buffer));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Open specified adapter and configure
        /// </summary>
        /// <param name="serial"></param>
        /// <returns>Success</returns>
        private bool initFtdi(string serial) {
            // FTDI Clean up
            if (ftdi != null) {
                // The previous driver object is closed, then there is a 500 ms pause before a new
                // one is created.
                ftdi.Close();
                Thread.Sleep(500);
            }

            // Without ftd2xx.dll in the system folder no new driver object is made; on a first
            // open, initFtdi then returns false.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + Path.DirectorySeparatorChar + "ftd2xx.dll")) {
                ftdi = new FTDI();
            }


            // FTDI configuration
            if (ftdi != null) {
                FTDI.FT_STATUS status = FTDI.FT_STATUS.FT_OTHER_ERROR;
                // A null or empty serial leaves status at FT_OTHER_ERROR, so the open fails.
                if (serial != null && serial != "") {
                    status = ftdi.OpenBySerialNumber(serial);
                }
                // Each failing step returns false before the event handle is registered.
                if (status != FTDI.FT_STATUS.FT_OK) return false;

                status = ftdi.SetDataCharacteristics(FTDI.FT_DATA_BITS.FT_BITS_8, FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTDI.FT_PARITY.FT_PARITY_NONE);
                if (status != FTDI.FT_STATUS.FT_OK) return false;

                status = ftdi.SetBaudRate(19200);
                if (status != FTDI.FT_STATUS.FT_OK) return false;

                status = ftdi.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE, 0x11, 0x13);
                if (status != FTDI.FT_STATUS.FT_OK) return false;

                status = ftdi.SetTimeouts(50, 0);
                if (status != FTDI.FT_STATUS.FT_OK) return false;

                // This result is not checked, so latency cannot make the open fail.
                status = ftdi.SetLatency(2);

                initDataReceivedHandle();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only stops the rx loop, within about 100 ms; the port stays open.
        /// </summary>
        public void End() {
            run = false;
        }

        /// <summary>
        /// Waits at most 100 ms for the thread, then closes the driver object without taking the
        /// mutex.
        /// </summary>
        ~Ftdi() {
            run = false;
            if (rxThread != null) {
                rxThread.Join(100);
            }
            if (ftdi != null) {
                ftdi.Close();
            }
        }
    }
}
