using System;
using System.Collections.Generic;

namespace Calderix.Communication
{
    public class SendIdHelper
    {
        private List<int> sendIdList;

        public SendIdHelper()
        {
            sendIdList = new List<int>();
        }

        /// <summary>
        /// Registriert eine SendId
        /// </summary>
        public bool AddSendId(int sendId)
        {
            lock (sendIdList)
            {
                if (sendId > 0)
                {
                    sendIdList.Add(sendId);
                }
            }
            return true;
        }

        /// <summary>
        /// Prüft ob die SendId des mitgegebenen Pakets in meinem Set ist
        /// </summary>
        public bool IsMyData(ReceivedDataPackage pkg)
        {
            return IsMyData(pkg.SendId);
        }
      
        
        /// <summary>
        /// Prüft anhand des DataReceivedEventArg ob die übergebenen Daten von mir sind
        /// </summary>
        public bool IsMyData(DataReceivedEventArgs e)
        {
            return IsMyData(e.Data.SendId);
        }

        /// <summary>
        /// Prüft anhand des DataCanceledEventArg ob die übergebenen Daten von mir sind
        /// </summary>
        public bool IsMyData(DataCanceledEventArgs e)
        {
            return IsMyData(e.SendId);
        }

        public bool IsMyData(DataSkippedEventArgs e)
        {
            return IsMyData(e.SendId);
        }

        /// <summary>
        /// Prüft anhand der übergebenen sendId ob diese von mir sind
        /// Es werden nur sendIds ab 8000 wieder aus meinem SendIdSet gelöscht
        /// </summary>
        public bool IsMyData(int sendId)
        {
            bool foundSendId = false;
            lock (sendIdList)
            {
                if (sendIdList.Contains(sendId))
                {
                    if (sendId >= CalderixCom.FirstSendId)
                    {
                        sendIdList.Remove(sendId);
                    }
                    foundSendId = true;
                }
            }
            return foundSendId;
        }

        /// <summary>
        /// Same check as IsMyData, but it never removes an id, so an id of 8000 or above still
        /// matches on the later IsMyData call.
        /// </summary>
        public bool PreCheckIsMyData(int sendId)
        {
            bool foundSendId = false;
            lock (sendIdList)
            {
                if (sendIdList.Contains(sendId))
                {
                    foundSendId = true;
                }
            }
            return foundSendId;
        }

        /// <summary>
        /// Liste der sendIds löschen. Wird z.B. verwendet wenn der Discovery Scan gestart wird
        /// </summary>
        public void Clear()
        {
            lock (sendIdList)
            {
                sendIdList.Clear();
            }
        }

    }
}
