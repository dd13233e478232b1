/*
 * A named group with a position and size that collects other GroupData items, nested custom groups
 * included, in insertion order.
 */
using System.Collections.Generic;

namespace CalveZa
{
    public class CustomGroupData : GroupData
    {
        private List<GroupData> elements;

        public CustomGroupData(string name, int x, int y, int width, int height)
            : base(name, x, y, width, height)
        {
            this.elements = new List<GroupData>();
        }

        public void Add(GroupData element)
        {
            this.elements.Add(element);
        }

        /// <summary>
        /// Returns the live list, so callers can change it directly.
        /// </summary>
        public List<GroupData> Elements
        {
            get { return elements; }
        }
    }
}
