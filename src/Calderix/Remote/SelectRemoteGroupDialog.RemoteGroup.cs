using System.Collections.Generic;

namespace Calderix.Remote
{
    public partial class SelectRemoteGroupDialog
    {
        /// <summary>
        /// One button of a user-defined control with the commands it stands for.
        /// </summary>
        public class RemoteGroup
        {
            private string text;
            public List<CmdFunctionData> FunctionDataList = new List<CmdFunctionData>();

            public RemoteGroup(string text)
            {
                this.text = text;
            }

            public string Text
            {
                get { return text; }
            }
        }
    }
}
