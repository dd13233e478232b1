using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Transfer curve (input level to output level, -30 to +30 dB) of the connected dynamics,
    /// one curve per channel: compression above Compress by Ratio and limiting at Limit while
    /// switched on, shifted by the channel's dynamic gain.
    /// </summary>
    public class GuiGraphDynamic : GuiElementBase
    {
        private const double Low = -30;
        private const double High = 30;

        public GuiGraphDynamic(int outputs)
        {
            width = 100;
            height = 100;
        }

        public void ConnectDataList(List<DataType> dataList)
        {
            ConnectData(dataList);
        }

        protected override bool Accepts(DataType data)
        {
            return data is Dynamic || data is DynamicGain;
        }

        internal override bool TakesMouse
        {
            get { return false; }
        }

        /// <summary>
        /// Output level for an input level with the data of one channel.
        /// </summary>
        internal static double Output(List<DataType> channelData, double input)
        {
            double output = input;
            double gain = 0;
            foreach (DataType d in channelData)
            {
                Dynamic dyn = d as Dynamic;
                if (dyn != null && dyn.On)
                {
                    if (input > dyn.Compress && dyn.Ratio > 0)
                    {
                        output = dyn.Compress + (input - dyn.Compress) / dyn.Ratio;
                    }
                    output = Math.Min(output, dyn.Limit);
                }
                DynamicGain dg = d as DynamicGain;
                if (dg != null)
                {
                    gain += dg.Gain;
                }
            }
            return output + gain;
        }

        internal override void Paint(Graphics g)
        {
            int w = Width;
            int h = Height;
            if (w < 10 || h < 10)
            {
                return;
            }
            GuiDraw.Box(g, new Rectangle(0, 0, w, h), Color.FromArgb(22, 24, 26), GuiDraw.Frame);
            using (Pen grid = new Pen(Color.FromArgb(60, 64, 70)))
            {
                for (double l = Low + 10; l < High; l += 10)
                {
                    g.DrawLine(grid, px(l, w), 1, px(l, w), h - 2);
                    g.DrawLine(grid, 1, py(l, h), w - 2, py(l, h));
                }
            }

            SmoothingMode old = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // curves past the range end at the box (the panel restores the clip after Paint)
            g.IntersectClip(new Rectangle(1, 1, w - 2, h - 2));
            int n = 0;
            foreach (List<DataType> curve in GuiGraph.Curves(Targets()))
            {
                PointF[] points = new PointF[61];
                for (int i = 0; i < points.Length; i++)
                {
                    double input = Low + (High - Low) * i / (points.Length - 1);
                    points[i] = new PointF(px(input, w), py(Output(curve, input), h));
                }
                using (Pen p = new Pen(GuiGraph.CurveColors[n % GuiGraph.CurveColors.Length], 1.5f))
                {
                    g.DrawLines(p, points);
                }
                n++;
            }
            g.SmoothingMode = old;
        }

        private static float px(double level, int w)
        {
            return (float)((level - Low) / (High - Low) * (w - 1));
        }

        private static float py(double level, int h)
        {
            level = Math.Max(Low - 10, Math.Min(High + 10, level));
            return (float)((High - level) / (High - Low) * (h - 1));
        }
    }
}
