/*
 * Lists the connected FTDI adapters through the D2XX driver and checks whether a given serial is
 * among them. A driver object is created only if ftd2xx.dll exists in the system folder.
 * GetFtdiAdapterList returns null when there is no driver or a query fails, and an empty list when
 * the driver reports no usable adapters.
 */
using System;
using System.Collections.Generic;
using System.IO;

using FTD2XX_NET;

namespace Calderix.Communication {
    /// <summary>
    /// Wrapper for FDI access
    /// </summary>
    public class FtdiEnumeration {
        /// <summary>FTDI object</summary>
        private FTDI ftdi = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FtdiEnumeration() {
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + Path.DirectorySeparatorChar + "ftd2xx.dll")) {
                ftdi = new FTDI();
            }
        }

        /// <summary>
        /// True if the specified adapter is available
        /// </summary>
        public bool IsAvailable(string serial) {
            bool result = false;

            // The list is queried again on every call, so this reflects adapters plugged in right
            // now.
            List<FtdiAdapterInfo> adapters = this.GetFtdiAdapterList();
            // A null list means no driver or a failed query, and reports false just like an absent
            // serial.
            if (adapters != null) {
                foreach (FtdiAdapterInfo info in adapters) {
                    if (info.Serial == serial) {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get a list of adapters
        /// </summary>
        public List<FtdiAdapterInfo> GetFtdiAdapterList() {
            List<FtdiAdapterInfo> list = null;

            try {
                if (ftdi != null) {
                    list = new List<FtdiAdapterInfo>();
                    UInt32 deviceCount = 0;
                    FTDI.FT_STATUS status = ftdi.GetNumberOfDevices(ref deviceCount);
                    if (status != FTDI.FT_STATUS.FT_OK) {
                        // Caught below, logged, and turned into a null result.
                        throw new Exception("Failed to get number of devices (error " + status.ToString() + ")");
                    }

                    if (deviceCount > 0) {
                        FTDI.FT_DEVICE_INFO_NODE[] deviceList = new FTDI.FT_DEVICE_INFO_NODE[deviceCount];
                        status = ftdi.GetDeviceList(deviceList);

                        if (status == FTDI.FT_STATUS.FT_OK) {
                            for (uint i = 0; i < deviceCount; i++) {
                                // Adapters with an empty serial are left out, so they can never be
                                // matched by IsAvailable.
                                if (deviceList[i].SerialNumber != "") {
                                    list.Add(new FtdiAdapterInfo(deviceList[i].Description, deviceList[i].SerialNumber));
                                }
                            }
                        } else {
                            SystemLog.Instance.WriteLine("GetFtdiAdapterList ftdi.GetDeviceList failed");
                            // Setting this to null on failure keeps a failed query apart from the
                            // empty list returned for zero devices.
                            list = null;
                        }
                    }
                }
            } catch (Exception ex) {
                SystemLog.Instance.WriteLine("GetFtdiAdapterList failed " + ex.Message);
                list = null;
            }

            return list;
        }

        /// <summary>
        /// Closes the driver object at finalization.
        /// </summary>
        ~FtdiEnumeration() {
            if (ftdi != null) {
                ftdi.Close();
            }
        }
    }
}
