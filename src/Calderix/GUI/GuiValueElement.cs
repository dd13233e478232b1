using System;
using System.Collections.Generic;
using Calderix.Communication.Types;

namespace Calderix.GUI
{
    /// <summary>
    /// Common part of the elements that set a number on their data (fader, knob, edit): the
    /// member they set (their type, see DataValue), the range, and the value the layout gives,
    /// which "Reset" writes back. The shown value is read from the data on every draw.
    /// </summary>
    public abstract class GuiValueElement : GuiElementBase
    {
        protected string type = "";
        protected double min;
        protected double max;
        protected double layoutValue;
        protected double localValue;
        /// <summary>
        /// Edits move every target by the same amount instead of setting one value on all.
        /// </summary>
        internal bool Relative;

        protected GuiValueElement(double min, double max)
        {
            this.min = min;
            this.max = max;
        }

        public void SetType(string type)
        {
            this.type = (type ?? "").Trim();
        }

        /// <summary>
        /// The shown value; setting it sets the value the layout gives (written by "Reset").
        /// </summary>
        public float Value
        {
            get { return (float)ShownValue; }
            set
            {
                layoutValue = value;
                localValue = value;
                Invalidate();
            }
        }

        protected double Min
        {
            get { return max > min ? min : -80; }
        }

        protected double Max
        {
            get { return max > min ? max : 12; }
        }

        protected override bool Accepts(DataType data)
        {
            return DataValue.Resolve(data, type, false) != null;
        }

        /// <summary>
        /// The member shown, for the unit of the value text.
        /// </summary>
        protected string MemberName
        {
            get
            {
                DataType d = Primary();
                string m = d != null ? DataValue.Resolve(d, type, false) : null;
                return m ?? type;
            }
        }

        protected double ShownValue
        {
            get
            {
                DataType d = Primary();
                double v;
                if (d != null && DataValue.TryGet(d, DataValue.Resolve(d, type, false), out v))
                {
                    return v;
                }
                return localValue;
            }
        }

        protected double Clamp(double v)
        {
            return Math.Max(Min, Math.Min(Max, v));
        }

        /// <summary>
        /// Writes a value (clamped to the range) to the data the element acts on.
        /// </summary>
        protected void WriteValue(double v)
        {
            writeTo(Targets(), Clamp(v));
        }

        private void writeTo(List<DataType> targets, double v)
        {
            double delta = v - ShownValue;
            localValue = v;
            foreach (DataType d in targets)
            {
                string member = DataValue.Resolve(d, type, false);
                if (member == null)
                {
                    continue;
                }
                double target = v;
                double current;
                if (Relative && DataValue.TryGet(d, member, out current))
                {
                    target = Clamp(current + delta);
                }
                DataValue.Set(d, member, target);
            }
            Invalidate();
        }

        internal override void ResetToLayoutValue()
        {
            WriteValue(layoutValue);
        }

        internal override void SyncShownValue()
        {
            bool relative = Relative;
            Relative = false;
            writeTo(ConnectedDataList, ShownValue);
            Relative = relative;
        }

        /// <summary>
        /// Position 0..1 of a value on the range, by the element's scale.
        /// </summary>
        protected virtual double ToPosition(double v)
        {
            return (Clamp(v) - Min) / (Max - Min);
        }

        protected virtual double FromPosition(double t)
        {
            return Min + Math.Max(0, Math.Min(1, t)) * (Max - Min);
        }

        /// <summary>
        /// One wheel notch: a hundredth of the range.
        /// </summary>
        protected void Step(int notches)
        {
            double t = ToPosition(ShownValue) + notches * 0.01;
            WriteValue(FromPosition(t));
        }
    }
}
