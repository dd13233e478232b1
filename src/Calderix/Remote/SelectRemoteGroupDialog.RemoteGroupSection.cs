using System.Collections.Generic;

namespace Calderix.Remote
{
    public partial class SelectRemoteGroupDialog
    {
        /// <summary>
        /// One user-defined control (custom group) with its buttons.
        /// </summary>
        public class RemoteGroupSection
        {
            private string text;
            /// <summary>
            /// Starts empty, so buttons can be added without a null check.
            /// </summary>
            public List<RemoteGroup> RemoteGroupList = new List<RemoteGroup>();

            public RemoteGroupSection(string text)
            {
                this.text = text;
            }

            /// <summary>
            /// Read-only: the section label is fixed once constructed.
            /// </summary>
            public string Text
            {
                get { return text; }
            }
        }
    }
}
