using System;
using System.Globalization;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    /// <summary>A spinner for a float value with two decimals, kept within SetMinMax.</summary>
    public class FloatControl : UserControl
    {
        private NumericUpDown upDown = new NumericUpDown();

        public event EventHandler ValueChanged;

        public FloatControl()
        {
            upDown.DecimalPlaces = 2;
            upDown.Dock = DockStyle.Fill;
            upDown.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(upDown);
        }

        public void SetMinMax(float min, float max)
        {
            upDown.Minimum = (decimal)min;
            upDown.Maximum = (decimal)max;
        }

        public float Value
        {
            get { return (float)upDown.Value; }
            set { upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (decimal)value)); }
        }
    }

    /// <summary>
    /// A text box for a float value: Value is the typed number kept within the limits of
    /// SetParams; setting it writes the text rounded to the given decimals. Every text change
    /// raises ValueChanged.
    /// </summary>
    public class FloatTextBox : TextBox
    {
        private float min, max = float.MaxValue;
        private int decimals;

        public event EventHandler ValueChanged;

        public void SetParams(float min, float max, int decimals)
        {
            this.min = min;
            this.max = max;
            this.decimals = decimals;
        }

        public float Max
        {
            set { max = value; }
        }

        public float Value
        {
            get
            {
                float value;
                if (!float.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    value = min;
                return Math.Max(min, Math.Min(max, value));
            }
            set { Text = Math.Round(Math.Max(min, Math.Min(max, value)), decimals).ToString(CultureInfo.CurrentCulture); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
