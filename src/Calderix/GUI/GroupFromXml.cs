/*
 * Builds one GuiWidget and its controls from an XML skin description, reading the document in a
 * single forward pass. readXml dispatches each element by name. A widget element creates the
 * widget and turns on handling of the other elements. A group element opens a GroupData that
 * collects the controls that follow until its end tag, and each control element is parsed from its
 * attributes and added to the widget and, when a group is open, to that group. Afterwards the
 * Connect and Init methods pass device data objects to the stored groups whose handled type
 * matches. Any exception while reading shows a message box and leaves Widget null.
 */
using Calderix.Communication.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using static Calderix.GUI.GuiElementBase;

namespace Calderix.GUI
{
    class GroupFromXml
    {
        /// <summary>
        /// The widget under construction. It is null until a widget element is read and is reset to
        /// null when loading fails. Every control handler checks it, so control elements that come
        /// before the first widget element create nothing.
        /// </summary>
        private GuiWidget currentWidget;
        /// <summary>
        /// Set by the first widget element and never cleared. It decides whether non-widget
        /// elements and group end tags are handled at all.
        /// </summary>
        private bool widgetTag;
        /// <summary>
        /// Closed groups, added at group end tags and by graph elements, in that arrival order. The
        /// Connect, Reset and Init methods walk this list.
        /// </summary>
        private List<GroupData> groupData = new List<GroupData>();
        /// <summary>
        /// The group open between a group start tag and its end tag. It stays null when the type
        /// attribute is not one of the recognised names, and then controls go only to the widget.
        /// </summary>
        private GroupData currentGroup;
        /// <summary>
        /// Number format with "." as the decimal separator. The min, max and value attributes are
        /// parsed with it, so "1.5" reads as 1.5 even when the user's culture writes decimals with
        /// a comma.
        /// </summary>
        private NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
        /// <summary>
        /// Passed to the widget through SetDict as soon as the widget is created.
        /// </summary>
        Dict dict;
        /// <summary>
        /// The widget name, kept so SetCount can rebuild the caption from it.
        /// </summary>
        string title;
        /// <summary>
        /// The reader is consumed to its end. initProvider has to run before readXml because the
        /// handlers parse decimals with provider.
        /// </summary>
        public GroupFromXml(XmlTextReader xml, GfxLoader skin, Dict dict)
        {
            initProvider();

            this.dict = dict;

            // Any exception during parsing lands here. For example, x="abc" makes Convert.ToInt32
            // throw a FormatException and stops the load at that element.
            try
            {
                readXml(xml, skin);
            }
            catch (Exception e)
            {
                // Clearing the widget lets callers detect the failed load through a null Widget.
                // groupData keeps any groups that were closed before the error.
                currentWidget = null;
                // XmlException carries SourceUri, which is appended to the message so the user can
                // see which file failed.
                if (e is XmlException)
                {
                    XmlException xe = (XmlException)e;
                    MessageBox.Show(xe.Message + "\n\nBase: " + xe.SourceUri, "Error creating group! ");
                }
                else
                {
                    MessageBox.Show(e.Message, "Error creating group! ");
                }
            }
        }

        /// <summary>
        /// The caption is the stored title plus the count in parentheses. For example, title
        /// "Output" and count 3 give "Output (3)". Nothing happens when no widget was built.
        /// </summary>
        public void SetCount(int count)
        {
            if (this.Widget != null)
            {
                this.Widget.Text = title + " (" + count.ToString() + ")";
            }
        }
        /// <summary>
        /// Forwards the reset to every stored group, in list order.
        /// </summary>
        public void ResetConnectedData()
        {
            foreach (GroupData d in this.groupData)
            {
                d.ResetConnectedData();
            }
        }

        /// <summary>
        /// Forwards to every stored group, in list order, so each one can take its initial state
        /// from the data already connected to it.
        /// </summary>
        public void InitFromConnectedData()
        {
            foreach (GroupData d in this.groupData)
            {
                d.InitFromConnectedData();
            }
        }

        /// <summary>
        /// Matching compares exact runtime types, so an object of a subclass of a handled type is
        /// not routed. One object reaches every group with the same HandleType, and reaches none if
        /// no group matches.
        /// </summary>
        public void ConnectData(DataType data)
        {
            foreach (GroupData d in this.groupData)
            {
                if (data.GetType() == d.HandleType)
                {
                    d.ConnectData(data);
                }
            }
        }

        /// <summary>
        /// Each item is routed on its own through the single-object overload. An empty list does
        /// nothing.
        /// </summary>
        public void ConnectData(List<DataType> dataList)
        {
            foreach (DataType data in dataList)
            {
                this.ConnectData(data);
            }
        }

        public void ConnectGraphData(DataType data)
        {

        }

        /// <summary>
        /// Graph groups need whole lists rather than single objects. Filter and Xover objects both
        /// feed frequency displays, and Dynamic and DynamicGain objects feed dynamics displays.
        /// Objects of any other type are dropped.
        /// </summary>
        public void ConnectGraphData(List<DataType> dataList)
        {
            List<DataType> filterXoverList = new List<DataType>();
            List<DataType> dynamicList = new List<DataType>();

            // Split dataList into filter/xover & dynamic
            foreach (DataType data in dataList)
            {
                if (data.GetType() == typeof(Filter) || data.GetType() == typeof(Xover))
                {
                    filterXoverList.Add(data);
                }
                else if (data.GetType() == typeof(Dynamic) || data.GetType() == typeof(DynamicGain))
                {
                    dynamicList.Add(data);
                }
            }

            // Only the HandleType is checked. A group opened by a group element with type Filter
            // or Dynamic therefore receives these lists too, not only the groups created by graph
            // elements.
            foreach (GroupData d in this.groupData)
            {
                if (d.HandleType == typeof(Filter))
                {
                    d.ConnectGraphData(filterXoverList);
                }
                else if (d.HandleType == typeof(Dynamic))
                {
                    d.ConnectGraphData(dynamicList);
                }
            }
        }

        /// <summary>
        /// Reads nodes until the reader reports the end. Element names are case-sensitive, and
        /// unknown names are ignored. The handlers move the reader onto the element's attributes,
        /// and the next Read continues with the node after that element.
        /// </summary>
        private void readXml(XmlTextReader xml, GfxLoader skin)
        {
            while (xml.Read())
            {
                if (xml.NodeType == XmlNodeType.Element)
                {
                    // Each widget element replaces currentWidget. With several widget elements
                    // only the last one is returned by Widget, while groups closed under earlier
                    // ones stay in groupData.
                    if (xml.Name == "widget")
                    {
                        xmlWidgetHandler(xml, skin);
                    }
                    else if (widgetTag)
                    {
                        switch (xml.Name)
                        {
                            case "group":
                                xmlGroupHandler(xml);
                                continue;
                            case "fader":
                                xmlFaderHandler(xml, skin);
                                continue;
                            case "adjust":
                                xmlAdjustHandler(xml, skin);
                                continue;
                            case "toggle":
                                xmlToggleHandler(xml, skin);
                                continue;
                            case "edit":
                                xmlEditHandler(xml, skin);
                                continue;
                            case "text":
                                xmlTextHandler(xml);
                                continue;
                            case "image":
                                xmlImageHandler(xml, skin);
                                continue;
                            case "graph":
                                xmlGraphHandler(xml);
                                continue;
                            case "bevel":
                                xmlBevelHandler(xml, skin);
                                continue;
                            case "scale":
                                xmlScaleHandler(xml);
                                continue;
                        }
                    }
                }
                else if (xml.NodeType == XmlNodeType.EndElement)
                {
                    // End tags matter only after a widget element, and only the group end tag is
                    // acted on.
                    if (widgetTag)
                    {
                        switch (xml.Name)
                        {
                            case "group":
                                // currentGroup is null here when the group's type was not
                                // recognised. A self-closing group element produces no EndElement
                                // node, so a group is stored only when it is written with a
                                // separate end tag.
                                if (this.currentGroup != null)
                                {
                                    // A group is stored when it closes. Any graph created while
                                    // the group was open is already ahead of it in groupData.
                                    groupData.Add(this.currentGroup);
                                    this.currentGroup = null;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// index defaults to 0 and type to empty. Nothing happens when no widget exists yet.
        /// </summary>
        private void xmlGroupHandler(XmlTextReader xml)
        {
            if (this.currentWidget != null)
            {
                int index = 0;
                string type = "";

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "index")
                    {
                        index = Convert.ToInt32(xml.Value);
                    }
                    if (xml.Name == "type")
                    {
                        type = xml.Value;
                    }
                }

                // Type names are case-sensitive. "Delay" maps to SystemDelay. Any name not listed
                // leaves currentGroup unchanged.
                switch (type)
                {
                    case "Filter":
                        this.currentGroup = new GroupData(typeof(Filter), index);
                        break;
                    case "Delay":
                        this.currentGroup = new GroupData(typeof(SystemDelay), index);
                        break;
                    case "Xover":
                        this.currentGroup = new GroupData(typeof(Xover), index);
                        break;
                    case "Dynamic":
                        this.currentGroup = new GroupData(typeof(Dynamic), index);
                        break;
                    case "DynamicGain":
                        this.currentGroup = new GroupData(typeof(DynamicGain), index);
                        break;
                    case "DynamicTime":
                        this.currentGroup = new GroupData(typeof(DynamicTime), index);
                        break;
                    case "Gate":
                        this.currentGroup = new GroupData(typeof(Gate), index);
                        break;
                    case "GateTime":
                        this.currentGroup = new GroupData(typeof(GateTime), index);
                        break;
                    case "Generator":
                        this.currentGroup = new GroupData(typeof(Generator), index);
                        break;
                    case "GeneratorSwitch":
                        this.currentGroup = new GroupData(typeof(GeneratorSwitch), index);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Each attribute is optional. Missing ones keep these defaults: position 0,0, a zero
        /// range, empty image names, min, max and value 0, and a linear, unstyled scale.
        /// </summary>
        private void xmlFaderHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (this.currentWidget != null)
            {
                int range = 0;
                int x = 0;
                int y = 0;
                string bg = "";
                string highlight = "";
                string line = "";
                float min = 0f;
                float max = 0f;
                float val = 0f;
                bool scale = false;
                GuiFaderScaleDrawStyle scaleDrawStyle = GuiFaderScaleDrawStyle.None;

                // Attributes are checked in any order. For min, max and value, text such as
                // "-12.5" becomes -12.5f through the invariant-style provider.
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "range")
                        range = Convert.ToInt32(xml.Value);
                    if (xml.Name == "img")
                        bg = xml.Value;
                    if (xml.Name == "highlight")
                        highlight = xml.Value;
                    if (xml.Name == "line")
                        line = xml.Value;
                    if (xml.Name == "min")
                        min = (float)Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "max")
                        max = (float)Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "value")
                        val = (float)Convert.ToDouble(xml.Value, provider);
                    // Any scale value other than "log" leaves the fader linear, and any scalestyle
                    // other than "eq" keeps None.
                    if (xml.Name == "scale" && xml.Value == "log")
                        scale = true;
                    if (xml.Name == "scalestyle" && xml.Value == "eq")
                        scaleDrawStyle = GuiFaderScaleDrawStyle.EQ;
                }
                // The range, bounds and log flag are fixed at construction. The value is applied
                // afterwards.
                GuiFader fader = new GuiFader(skin.Image(bg), skin.Image(highlight), range, x, y, min, max, scale);
                fader.Value = val;
                fader.ScaleStyle = scaleDrawStyle;
                fader.SetIsGroup();
                // The fader line is drawn only when a line image is named.
                if (line != "")
                {
                    fader.DrawFaderLine(skin.Image(line));
                }
                // A control inside an open group is added both to that group and to the widget.
                // Outside a group it goes to the widget only.
                if (this.currentGroup != null)
                {
                    this.currentGroup.Add(fader);
                }
                this.currentWidget.Add(fader);
            }
        }
        
        /// <summary>
        /// The scale attribute selects Log for "log" and Scaled for "scaled". Any other text keeps
        /// Lin.
        /// </summary>
        private void xmlAdjustHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (this.currentWidget != null)
            {
                string bg = "";
                string overlay = "";
                string type = "";
                int x = 0;
                int y = 0;
                float min = 0.0f;
                float max = 0.0f;
                float val = 0.0f;
                GuiAdjustScale scale = GuiAdjustScale.Lin;

                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "range")
                        Convert.ToInt32(xml.Value);
                    if (xml.Name == "img")
                        bg = xml.Value;
                    if (xml.Name == "type")
                        type = xml.Value;
                    if (xml.Name == "overlay")
                        overlay = xml.Value;
                    if (xml.Name == "min")
                        min = (float)Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "max")
                        max = (float)Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "value")
                        val = (float)Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "scale")
                    {
                        if (xml.Value == "log")
                            scale = GuiAdjustScale.Log;
                        else if (xml.Value == "scaled")
                            scale = GuiAdjustScale.Scaled;
                    }
                }
                // Position is given both to the constructor and to the X and Y properties. The raw
                // type string goes to SetType unchanged.
                GuiAdjust adjust = new GuiAdjust(skin.Image(bg), skin.Image(overlay), x, y, min, max, scale);
                adjust.X = x;
                adjust.Y = y;
                adjust.SetType(type);
                adjust.SetIsGroup();
                adjust.Value = val;
                // Like the fader, the knob joins the open group, if there is one, and always joins
                // the widget.
                if (this.currentGroup != null)
                {
                    this.currentGroup.Add(adjust);
                }
                this.currentWidget.Add(adjust);
            }
        }

        // Fill the graph datagroup and add to datalist
        private void xmlGraphHandler(XmlTextReader xml)
        {
            // A graph gets its own GroupData with index 0, added to groupData at once. It is never
            // added to currentGroup, even inside a group element.
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                string type = "";
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "width")
                        width = Convert.ToInt32(xml.Value);
                    if (xml.Name == "height")
                        height = Convert.ToInt32(xml.Value);
                    if (xml.Name == "type")
                        type = xml.Value;
                }
                // Type "Freq" builds a GuiGraph grouped under Filter. Type "Dynamic" builds a
                // GuiGraphDynamic grouped under Dynamic. Any other type creates nothing. These
                // HandleTypes are what ConnectGraphData selects on.
                if (type == "Freq")
                {
                    GuiGraph graph = new GuiGraph(1);
                    graph.SetIsGroup();
                    graph.X = x;
                    graph.Y = y;
                    graph.Width = width;
                    graph.Height = height;
                    // Because this group's HandleType is Filter, ConnectData also sends single
                    // Filter objects to it, in addition to the lists from ConnectGraphData.
                    GroupData d = new GroupData(typeof(Filter), 0);
                    d.Add(graph);
                    this.groupData.Add(d);
                    this.currentWidget.Add(graph);
                }
                else if (type == "Dynamic")
                {
                    GuiGraphDynamic graph = new GuiGraphDynamic(1);
                    graph.SetIsGroup();
                    graph.X = x;
                    graph.Y = y;
                    graph.Width = width;
                    graph.Height = height;
                    GroupData d = new GroupData(typeof(Dynamic), 0);
                    d.Add(graph);
                    this.groupData.Add(d);
                    this.currentWidget.Add(graph);
                }
            }
        }

        /// <summary>
        /// The image is loaded as soon as the img attribute is seen.
        /// </summary>
        private void xmlImageHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                Image img = null;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "img")
                        img = skin.Image(xml.Value);
                }
                // Without an img attribute no image is created. Images never join a group, so data
                // routing never reaches them.
                if (img != null)
                {
                    GuiImage image = new GuiImage(img);
                    image.X = x;
                    image.Y = y;
                    this.currentWidget.Add(image);
                }
            }
        }

        /// <summary>
        /// A bevel is built even when no img attribute is present, and it is added to the widget
        /// only.
        /// </summary>
        private void xmlBevelHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                string img = "";
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "width")
                        width = Convert.ToInt32(xml.Value);
                    if (xml.Name == "height")
                        height = Convert.ToInt32(xml.Value);
                    if (xml.Name == "img")
                        img = xml.Value;
                }
                GuiBevel bevel = new GuiBevel(skin.Image(img), x, y, width, height);
                this.currentWidget.Add(bevel);
            }
        }

        /// <summary>
        /// The style is an integer that defaults to 0 and goes to GuiScale as is. Only x and y are
        /// applied to the scale's position.
        /// </summary>
        private void xmlScaleHandler(XmlTextReader xml)
        {
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int style = 0;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "width")
                        Convert.ToInt32(xml.Value);
                    if (xml.Name == "height")
                        Convert.ToInt32(xml.Value);
                    if (xml.Name == "style")
                        style = Convert.ToInt32(xml.Value);
                }
                GuiScale scale = new GuiScale(style);
                scale.X = x;
                scale.Y = y;
                this.currentWidget.Add(scale);
            }
        }

        /// <summary>
        /// The widget is always created at 0,0. The cpr and fixed attributes are trimmed and parsed
        /// with Convert.ToBoolean, which accepts "true" or "False" in any letter case. A value such
        /// as "1" throws a FormatException and aborts the whole load.
        /// </summary>
        private void xmlWidgetHandler(XmlTextReader xml, GfxLoader skin)
        {
            string img = "", close = "", highlight = "", name = "";
            bool copy_paste_reset = false, fixedWindow = false;
            while (xml.MoveToNextAttribute())
            {
                if (xml.Name == "name") { name = xml.Value; }
                if (xml.Name == "type") { xml.Value.Trim(); }
                if (xml.Name == "img") { img = xml.Value; }
                if (xml.Name == "close") { close = xml.Value; }
                if (xml.Name == "close_highlight") { highlight = xml.Value; }
                if (xml.Name == "x") { Convert.ToInt32(xml.Value); }
                if (xml.Name == "y") { Convert.ToInt32(xml.Value); }
                if (xml.Name == "cpr") { copy_paste_reset = Convert.ToBoolean(xml.Value.Trim()); }
                if (xml.Name == "fixed") { fixedWindow = Convert.ToBoolean(xml.Value.Trim()); }
            }
            // This runs without a null check and replaces any earlier widget. dict must be set
            // before this point, as it is in the constructor.
            this.currentWidget = new GuiWidget(skin.Image(img), 0, 0);
            this.currentWidget.SetDict(this.dict);
            this.currentWidget.Name = name;
            // The close button is added only when both the normal and the highlight image are
            // named.
            if (close != "" && highlight != "")
                this.currentWidget.AddCloseButton(skin.Image(close), skin.Image(highlight));
            this.currentWidget.FixedWindow = fixedWindow;
            
            // cpr turns on sync together with copy, paste and reset. There is no attribute that
            // adds only one of them.
            if (copy_paste_reset)
            {
                this.currentWidget.AddSync();
                this.currentWidget.AddCopyPasteReset();
            }
            // The caption and the stored title both start as the name. SetCount later adds the
            // count to the title.
            this.currentWidget.Text = name;
            this.title = name;
            // From this point readXml dispatches control, group and graph elements.
            this.widgetTag = true;
        }

        /// <summary>
        /// Reads and writes the visibility of the widget currently held.
        /// </summary>
        public bool Visible
        {
            get
            {
                return currentWidget.Visible;
            }
            set
            {
                currentWidget.Visible = value;
            }
        }

        // Widget elements
        private void xmlTextHandler(XmlTextReader xml)
        {
            // Text items are added to the widget only and never join a group. index defaults to 0
            // and goes to SetIndex.
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                int index = 0;
                string type = "";
                string text = "";
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "width")
                        width = Convert.ToInt32(xml.Value);
                    if (xml.Name == "height")
                        height = Convert.ToInt32(xml.Value);
                    if (xml.Name == "index")
                        index = Convert.ToInt32(xml.Value);
                    if (xml.Name == "text")
                        text = xml.Value;
                    if (xml.Name == "type")
                        type = xml.Value;
                }
                GuiText t = new GuiText(text);
                t.X = x;
                t.Y = y;
                t.SetIndex(index);
                // "InputContact" is the only type that is recognised. Any other value keeps the
                // default text type.
                if (type == "InputContact") { t.TextType = GuiTextType.InputContact; }
                // A width or height of 0, or one left out, keeps GuiText's own size. Only nonzero
                // values override it.
                if (width != 0)
                {
                    t.Width = width;
                }
                if (height != 0)
                {
                    t.Height = height;
                }
                this.currentWidget.Add(t);
            }
        }

        private void xmlEditHandler(XmlTextReader xml, GfxLoader skin)
        {
            // min, max and value are parsed as doubles with the same provider the faders use. img
            // is trimmed, so a name padded with spaces still loads.
            if (this.currentWidget != null)
            {
                int x = 0;
                int y = 0;
                string type = "";
                string img = "";
                double min = 0;
                double max = 0;
                double val = 0;
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "width")
                        Convert.ToInt32(xml.Value);
                    if (xml.Name == "height")
                        Convert.ToInt32(xml.Value);
                    if (xml.Name == "type")
                        type = xml.Value;
                    if (xml.Name == "img")
                        img = xml.Value.Trim();
                    if (xml.Name == "min")
                        min = Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "max")
                        max = Convert.ToDouble(xml.Value, provider);
                    if (xml.Name == "value")
                        val = (float)Convert.ToDouble(xml.Value, provider);
                }
                // The bounds are fixed at construction. The initial value is applied through
                // SetInitialValue after SetType.
                GuiEdit edit = new GuiEdit(min, max);
                edit.X = x;
                edit.Y = y;
                edit.SetType(type);
                edit.SetInitialValue(val);
                edit.SetIsGroup();
                // The background image is assigned only when an img name is present. Otherwise the
                // edit box keeps its own background.
                if (img != "")
                {
                    edit.bg = skin.Image(img);
                }
                // The edit box joins the open group, if there is one, and always joins the widget.
                if (this.currentGroup != null)
                {
                    this.currentGroup.Add(edit);
                }
                this.currentWidget.Add(edit);
            }
        }

        /// <summary>
        /// Returns the created toggle, or null when no widget exists. readXml does not use the
        /// returned value.
        /// </summary>
        private GuiToggleButton xmlToggleHandler(XmlTextReader xml, GfxLoader skin)
        {
            if (this.currentWidget != null)
            {
                string imgOff = "";
                string imgOn = "";
                string txt = "";
                string type = "";
                string c = "";
                int x = 0, y = 0;
                bool tinyFont = false;

                // The type is trimmed, and font switches to the tiny font only for the exact value
                // "tiny". A color is applied only when the attribute is non-empty, and the string
                // goes to SetTextColor unchanged.
                while (xml.MoveToNextAttribute())
                {
                    if (xml.Name == "text")
                        txt = xml.Value;
                    if (xml.Name == "type")
                        type = xml.Value.Trim();
                    if (xml.Name == "x")
                        x = Convert.ToInt32(xml.Value);
                    if (xml.Name == "y")
                        y = Convert.ToInt32(xml.Value);
                    if (xml.Name == "img_off")
                        imgOff = xml.Value;
                    if (xml.Name == "img_on")
                        imgOn = xml.Value;
                    if (xml.Name == "color")
                        c = xml.Value;
                    if (xml.Name == "font" && xml.Value == "tiny")
                        tinyFont = true;
                   
                }

                // Both state images are loaded before any other setting is applied.
                GuiToggleButton toggle = new GuiToggleButton(skin.Image(imgOff), skin.Image(imgOn));


                if (tinyFont)
                    toggle.SetTinyFont();
                
                toggle.X = x;
                toggle.Y = y;
                toggle.Text = txt;
                toggle.SetType(type);
                toggle.SetIsGroup();
                if (c != "")
                {
                    toggle.SetTextColor(c);
                }
                // The toggle joins the open group, if there is one, and always joins the widget.
                if (this.currentGroup != null)
                {
                    this.currentGroup.Add(toggle);
                }
                this.currentWidget.Add(toggle);
                return toggle;
            }
            else
                return null;
        }
        
        /// <summary>
        /// Null before any widget element has been read and after a failed load.
        /// </summary>
        public GuiWidget Widget
        {
            get
            {
                return this.currentWidget;
            }
        }
        /// <summary>
        /// Only the separator and the signs are set. Everything else keeps the defaults of a new
        /// NumberFormatInfo, which are independent of the current culture.
        /// </summary>
        void initProvider()
        {
            provider.NumberDecimalSeparator = ".";
            provider.PositiveSign = "+";
            provider.NegativeSign = "-";
        }
    }
}
