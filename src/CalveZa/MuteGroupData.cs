/*
 * A mute group with a position and size, an exclusive setting kept as given, and an ordered list
 * of function entries of any GroupFunctionData subtype.
 */
using System;
using System.Collections.Generic;

namespace CalveZa
{
    public class MuteGroupData : GroupData
    {
        private int exclusive;

        private List<GroupFunctionData> functions = new List<GroupFunctionData>();

        public MuteGroupData(string name, int x, int y, int width, int height, int exclusive)
            : base(name, x, y, width, height)
        {
            this.exclusive = exclusive;
        }

        public void AddFunction(GroupFunctionData function)
        {
            this.functions.Add(function);
        }

        /// <summary>
        /// The live list is returned, so additions made through it bypass AddFunction.
        /// </summary>
        public List<GroupFunctionData> Functions
        {
            get { return functions; }
        }

        public Int32 Exclusive 
        {
            get { return this.exclusive; }
        }
    }
}
