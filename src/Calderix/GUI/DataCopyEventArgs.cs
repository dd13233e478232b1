using System;
using System.Collections.Generic;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// A copy or paste asked for from a window menu: Name is the window's name, so a paste only
    /// meets a copy of the same kind of window, and Data holds the data the window shows.
    /// </summary>
    public class DataCopyEventArgs : EventArgs
    {
        private DataCopyType command;
        private List<DataType> data;
        private string name;

        public DataCopyEventArgs(DataCopyType command, List<DataType> data, string name)
        {
            this.command = command;
            this.data = data;
            this.name = name;
        }

        public DataCopyType Command
        {
            get { return command; }
        }

        public List<DataType> Data
        {
            get { return data; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
