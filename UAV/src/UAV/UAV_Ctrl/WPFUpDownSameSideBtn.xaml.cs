/*
 * A numeric spin box: a text box shows a number followed by a unit suffix, and up and down buttons
 * step the value and clamp it to a minimum and maximum. Key presses are filtered to digits,
 * editing keys and arrows, and the caret is kept in front of the suffix. Text changes are parsed
 * into the value as the user types. When the box loses focus, the text is checked against the
 * range, and invalid input falls back to the value recorded when the box got focus. ValueChanged,
 * ValueGotFocus and ValueLostFocus relay the text box's events, and exceptions thrown by their
 * handlers are written to the console.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFUpDownSameSideBtn.xaml 的交互逻辑
    /// </summary>
    public partial class WPFUpDownSameSideBtn : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered under the same name as the Value property; Value's setter writes both this
        /// and the backing field, while its getter reads only the field.
        /// </summary>
        public static readonly DependencyProperty ValueDependency = DependencyProperty.Register("Value", typeof(double), typeof(WPFUpDownSameSideBtn));

        private double value;
        /// <summary>
        /// Gate for ValueChanged in tb_content_TextChanged; it is cleared only for the duration of
        /// SetValueWithoutTriggerEvent.
        /// </summary>
        private bool EnableValueChanged = true;
        private double defaultValue;
        /// <summary>
        /// Value captured when the text box gains focus; every failed parse or out-of-range entry
        /// reverts to it.
        /// </summary>
        private double originValue;
        /// <summary>
        /// The limits default to the full double range, so the buttons and the focus-loss check
        /// clamp nothing until they are set.
        /// </summary>
        private double maximumValue = double.MaxValue;
        private double minimumValue = double.MinValue;
        private double valueStep = 2;
        private string formatText = "0";

        [Browsable(true)]
        private string suffix = "m";

        public WPFUpDownSameSideBtn()
        {
            InitializeComponent();
        }

        public bool Focused
        {
            // The step buttons count too, so the control still reads as focused while up or down
            // is being clicked.
            get { return tb_content.IsFocused || myImageButton_up.IsFocused || myImageButton_down.IsFocused; }
        }

        [Bindable(true)]
        public event EventHandler ValueChanged;

        public event EventHandler ValueLostFocus;

        public event EventHandler ValueGotFocus;

        [Browsable(true)]
        public double MaximumValue
        {
            get
            {
                return maximumValue;
            }

            set
            {
                maximumValue = value;
            }
        }

        [Browsable(true)]
        public double MinimumValue
        {
            get
            {
                return minimumValue;
            }

            set
            {
                minimumValue = value;
            }
        }

        [Browsable(true)]
        public double ValueStep
        {
            get
            {
                return valueStep;
            }

            set
            {
                valueStep = value;
            }
        }

        public double Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                SetValue(ValueDependency, value);
            }
        }

        [Browsable(true)]
        public double DefalutValue
        {
            get
            {
                return defaultValue;
            }

            set
            {
                defaultValue = value;
            }
        }

        [Browsable(true)]
        public string FormatText
        {
            get
            {
                return formatText;
            }

            set
            {
                formatText = value;
                OnPropertyChanged("FormatText");
            }
        }

        public string Suffix
        {
            get
            {
                return suffix;
            }

            set
            {
                suffix = value;
                OnPropertyChanged("Suffix");
            }
        }

        public double OriginValue
        {
            get
            {
                return originValue;
            }

            set
            {
                originValue = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only by FormatText and Suffix; the range, step, default and origin setters send
        /// no notification.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void tb_content_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text in the "number space suffix" form, e.g. "12.5 m" with suffix "m", splits into
            // "12.5" and "m" and parses to 12.5.
            if (this.tb_content.Text.EndsWith(" " + suffix))
            {
                try
                {
                    string[] values = this.tb_content.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (values.Length == 0)
                        return;
                    var textEntryed = double.Parse(values[0]);
                    // While focused, only the field is updated and the dependency property is left
                    // untouched during typing; when unfocused, the full setter runs.
                    if (Focused)
                        this.value = textEntryed;
                    else
                        Value = textEntryed;
                }
                catch (Exception)
                {
                    // Any parse failure, such as "abc m", restores the value from focus time.
                    Value = originValue;
                }
            }
            else
            {
                string text = this.tb_content.Text;
                try
                {
                    // Here the suffix may be attached without a space, so "12m" becomes "12"; text
                    // with no suffix is parsed whole.
                    if (text.EndsWith(suffix))
                        text = text.Substring(0, text.Length - suffix.Length);
                    var textEntryed = double.Parse(text);
                    Value = textEntryed;
                    // Puts the caret two characters from the end; a negative position throws when
                    // the text is shorter than two characters, which is why the fallback path
                    // wraps the same call in its own try.
                    tb_content.SelectionStart = this.tb_content.Text.Length - 2;
                }
                catch (Exception)
                {
                    Value = originValue;
                    try
                    {
                        tb_content.SelectionStart = this.tb_content.Text.Length - 2;
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            // Raised after every text change, including ones reverted to originValue, with the
            // text box as sender; handler exceptions are logged and not propagated.
            if (ValueChanged != null && EnableValueChanged)
                try
                {
                    ValueChanged(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
        }

        private void tb_content_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the fallback that both text handlers use for invalid input.
            originValue = Value;
            if (ValueGotFocus != null)
                try
                {
                    ValueGotFocus(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
        }

        private void tb_content_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.tb_content.Text.EndsWith(" " + suffix))
            {
                try
                {
                    string[] values = this.tb_content.Text.Split(new char[] { ' ' });
                    if (values.Length <= 1)
                    {
                        Value = -1;
                        Value = defaultValue;
                    }
                    else
                    {
                        double textEntered = double.Parse(values[0]);
                        // Accepted entries lie in the inclusive range [MinimumValue,
                        // MaximumValue]; with range 0–100, "150 m" reverts to originValue while
                        // "100 m" is kept.
                        if (textEntered < minimumValue)
                        {
                            // Assigning -1 first makes the dependency property differ from the
                            // final value, so setting it to a number equal to the current one
                            // still registers as a property change, unless that number is -1
                            // itself.
                            Value = -1;
                            Value = originValue;
                        }
                        else if (textEntered > maximumValue)
                        {
                            Value = -1;
                            Value = originValue;
                        }
                        else
                        {
                            Value = -1;
                            Value = textEntered;
                        }
                    }
                }
                catch (Exception)
                {
                    Value = -1;
                    Value = originValue;
                }
            }
            else
            {
                try
                {
                    // Without a space before the suffix, the whole text must parse as a number, so
                    // "12m" fails and reverts to originValue.
                    var textEntered = double.Parse(this.tb_content.Text);
                    Value = -1;
                    Value = textEntered;
                }
                catch (Exception)
                {
                    Value = -1;
                    Value = originValue;
                }
            }

            if (ValueLostFocus != null)
                try
                {
                    ValueLostFocus(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
        }

        private void myImageButton_up_Click(object sender, RoutedEventArgs e)
        {
            // Focusing first lets tb_content_GotFocus record originValue before the step is
            // applied, if the box was not focused yet.
            tb_content.Focus();
            // The step is added, then clamped: with Value 99, step 2 and maximum 100, the result
            // 101 is cut to 100.
            double valueTemp = Value + valueStep;
            if (valueTemp < minimumValue)
            {
                Value = minimumValue;
                return;
            }
            if (valueTemp > maximumValue)
            {
                Value = maximumValue;
                return;
            }
            Value = valueTemp;
        }

        private void myImageButton_down_Click(object sender, RoutedEventArgs e)
        {
            tb_content.Focus();
            // Same clamping as the up button, so with minimum 0 and Value 1, one step down gives
            // 0.
            double valueTemp = Value - valueStep;
            if (valueTemp < minimumValue)
            {
                Value = minimumValue;
                return;
            }
            if (valueTemp > maximumValue)
            {
                Value = maximumValue;
                return;
            }
            Value = valueTemp;
        }

        private void tb_content_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With the caret inside or after the suffix, every key is blocked, arrows included;
            // for "12 m" (length 4, suffix "m"), positions 3 and 4 are locked.
            if (tb_content.SelectionStart >= tb_content.Text.Length - suffix.Length)
            {
                e.Handled = true;
            }
            // Lets through only Back, Delete, the numpad decimal key, the four arrow keys, numpad
            // digits and top-row digits; the main-keyboard period and the minus key are blocked.
            if (e.Key != Key.Back && e.Key != Key.Delete && e.Key != Key.Decimal)
                if (e.Key < Key.Left || e.Key > Key.Down)
                    if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                        if (e.Key < Key.D0 || e.Key > Key.D9)
                            e.Handled = true;
        }

        public void SetValueWithoutTriggerEvent(double value)
        {
            // Restores the previous flag instead of forcing true, so nested calls keep the outer
            // suppression.
            bool originEnableValueChanged = this.EnableValueChanged;
            this.EnableValueChanged = false;
            // ValueChanged is suppressed only if this assignment makes tb_content_TextChanged run
            // before the flag is restored.
            Value = value;
            this.EnableValueChanged = originEnableValueChanged;
        }

        private void tb_content_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // A caret at the very end is pulled back in front of the space and suffix: for "12 m",
            // position 4 becomes 2.
            if (tb_content.SelectionStart >= tb_content.Text.Length && tb_content.SelectionLength == 0)
                tb_content.SelectionStart = tb_content.Text.Length - suffix.Length - 1;
            // A selection that reaches the end of the text is shortened by one character per call.
            if (tb_content.SelectionStart + tb_content.SelectionLength >= tb_content.Text.Length && tb_content.SelectionLength > 0)
                tb_content.SelectionLength -= 1;
        }
    }
}
