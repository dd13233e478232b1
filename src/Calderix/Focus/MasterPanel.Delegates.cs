/*
 * Declares the delegate types for this part of MasterPanel. The private ones can only be used
 * inside the class; the public ones can also type handlers in outside code.
 */
using System.Drawing.Text;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Calderix.Communication;

namespace Calderix.Focus
{
    public partial class MasterPanel : Panel
    {
        
        #region datatypes and bufers

   

        private delegate void UpdateControlsCallBack(bool enabled, bool recalculate);

     

        public delegate void ValueChangeEventHandler();
        private delegate void SetRecalculateCallback(int adress);

        /// <summary>
        /// Both take the sender plus an event-args object, so methods with a matching handler
        /// signature fit them.
        /// </summary>
        private delegate void DataReceivedCallback(object sender, DataReceivedEventArgs e);
        private delegate void DataCanceledCallback(object sender, DataCanceledEventArgs e);

        public delegate void ContextMenuEventHandler(object sender, ContextMenuEventArgs e); 
        public delegate void IdSelectEventHandler(object sender, IdSelectEventArgs e);

        #endregion

    }
}
