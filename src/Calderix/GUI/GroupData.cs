/*
 * Groups GUI elements under one handle type and function index, and passes data operations on to
 * them. ConnectData gives a DataType to the toggle button, fader, adjust and edit elements, but
 * only when the data's FunctionIndex matches the group index or the group index is zero.
 * ConnectGraphData gives a whole data list to the graph elements. InitFromConnectedData and
 * ResetConnectedData run on every element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Calderix.Communication.Types;

namespace Calderix.GUI
{
    class GroupData
    {
        private Type handleType;
        private Int32 index;
        /// <summary>
        /// Kept in insertion order, and each forwarding method visits the elements in that order.
        /// </summary>
        private List<GuiElementBase> elements = new List<GuiElementBase>();

        public Type HandleType { get { return handleType; } }
        public GroupData( Type handleType, Int32 index)
        {
            this.handleType = handleType;
            this.index = index;
        }

        public void Add(GuiElementBase element)
        {
            elements.Add(element);
        }

        public void InitFromConnectedData()
        {
            foreach( GuiElementBase e in elements)
            { 
                e.InitFromConnectedData();
            }
        }

        public void ConnectData(DataType data)
        {            
                // Index 0 accepts data with any FunctionIndex. For example, a group with index 3
                // accepts only data whose FunctionIndex is 3.
                if (data.FunctionIndex == index || index==0)
                {
                    foreach (GuiElementBase e in elements)
                    {
                        // Only these four element types receive the single data item, and other
                        // elements in the group are left untouched.
                        if (e is GuiToggleButton)
                        {
                            ((GuiToggleButton)e).ConnectData(data);
                        }
                        if (e is GuiFader)
                        {
                            ((GuiFader)e).ConnectData(data);
                        }
                        if (e is GuiAdjust)
                        {
                            ((GuiAdjust)e).ConnectData(data);
                        }
                        if (e is GuiEdit)
                        {
                            ((GuiEdit)e).ConnectData(data);
                        }
                    }
                }
        }

        /// <summary>
        /// No index filter applies here, so every graph element gets the same list.
        /// </summary>
        public void ConnectGraphData(List<DataType> dataList)
        {
            foreach (GuiElementBase e in elements)
            {
                if (e is GuiGraph)
                {
                    ((GuiGraph)e).ConnectDataList(dataList);
                }

                if (e is GuiGraphDynamic)
                {
                    ((GuiGraphDynamic)e).ConnectDataList(dataList);
                }
            }
        }

        public void ResetConnectedData()
        {
            foreach (GuiElementBase e in elements)
            {
                e.ResetConnectedData();
            }
        }
    }
}
