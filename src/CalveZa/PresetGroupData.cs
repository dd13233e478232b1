/*
 * A preset group with a position and size whose entries can only be preset function entries, kept
 * in insertion order.
 */
using System.Collections.Generic;

namespace CalveZa
{
    public class PresetGroupData : GroupData
    {
        private List<GroupFunctionData> functions = new List<GroupFunctionData>();

        public PresetGroupData(string name, int x, int y, int width, int height)
            : base(name, x, y, width, height)
        {

        }

        /// <summary>
        /// The parameter type limits additions to presets, even though the list is typed as the
        /// base class.
        /// </summary>
        public void AddFunction(PresetFunctionData function)
        {
            this.functions.Add(function);
        }

        public List<GroupFunctionData> Functions
        {
            get { return functions; }
        }
    }
}
