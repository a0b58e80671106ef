/*
 * A numeric up/down input that keeps a double in the "Value" dependency property and edits it
 * through the text box tb_content and the up and down image buttons. As text is typed, it is
 * tidied, parsed and checked against MinimumValue and MaximumValue. Input that cannot be parsed or
 * is out of range puts back originValue, which is captured when the text box gains focus. The
 * buttons move Value by ValueStep and clamp it to the range. KeyDown lets through only digits, a
 * single decimal point and Tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFUpDownSameSideBtnInput.xaml 的交互逻辑
    /// </summary>
    public partial class WPFUpDownSameSideBtnInput : UserControl, System.ComponentModel.INotifyPropertyChanged
    {

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        }
        /// <summary>
        /// Registered with no metadata, so Value defaults to 0 and has no change callback; the
        /// Value property below only wraps GetValue and SetValue on it.
        /// </summary>
        public static readonly DependencyProperty _ValueDependency = DependencyProperty.Register("Value", typeof(double), typeof(WPFUpDownSameSideBtnInput));

        bool EnableValueChanged = true;
        double maximumValue = double.MaxValue;//最大值
        double minimumValue = double.MinValue;//最小值
        double valueStep = 2;//变化步长

        /// <summary>
        /// True when the text box or either of the step buttons holds focus, so callers can tell
        /// whether the user is working anywhere in this control.
        /// </summary>
        public bool Focused
        {
            get
            {
                return this.tb_content.IsFocused || this.myImageButton_up.IsFocused || this.myImageButton_down.IsFocused;
            }
        }

        [System.ComponentModel.Bindable(true)]
        public event EventHandler ValueChanged;

        public event EventHandler ValueLostFocus;
        public event EventHandler ValueGotFocus;


        [System.ComponentModel.Browsable(true)]
        public double MaximumValue
        {
            get
            {
                return maximumValue;
            }
            set
            {
                maximumValue = value;
                return;
            }

        }
        [System.ComponentModel.Browsable(true)]
        public double MinimumValue
        {
            get
            {
                return minimumValue;
            }
            set
            {
                minimumValue = value;
                return;
            }
        }
        [System.ComponentModel.Browsable(true)]
        public double ValueStep
        {
            get
            {
                return valueStep;
            }
            set
            {
                valueStep = value;
                return;
            }
        }

        public double Value
        {
            get { return (double)this.GetValue(_ValueDependency); }
            set { this.SetValue(_ValueDependency, value); }
        }


        double defaultValue = 0;
        [System.ComponentModel.Browsable(true)]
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

        string formatText = "0";
        [System.ComponentModel.Browsable(true)]
        public string FormatText
        {
            get
            {
                return formatText;
            }
            set
            {
                formatText = value;
                this.OnPropertyChanged(FormatText);
            }
        }

        /// <summary>
        /// Snapshot of Value taken in tb_content_GotFocus; the text and focus handlers fall back to
        /// it whenever the typed text does not parse or leaves the allowed range.
        /// </summary>
        double originValue = 0;
        public double OriginValue
        {
            get { return originValue; }
            set { originValue = value; }
        }


        public WPFUpDownSameSideBtnInput()
        {

            InitializeComponent();

        }





        /// <summary>
        /// Tidies the typed text, then turns it into Value. The number of decimals allowed is the
        /// count of characters after the '.' in FormatText: "0.00" gives 4-1-1 = 2, and "0", which
        /// has no '.', gives 1-1-(-1) = 1.
        /// </summary>
        private void tb_content_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                //判断小数点的位数
                int decinmalNumberText = FormatText.Length - 1 - FormatText.IndexOf('.');
                //判断小数点的位置，如果是居于首位，则删除该小数点；
                if (tb_content.Text.IndexOf('.') == 0)
                {
                    // The handler is detached while the text is rewritten, so the assignment does
                    // not re-enter this method mid-edit; it is attached again straight after. For
                    // example, ".5" becomes "5".
                    tb_content.TextChanged -= new TextChangedEventHandler(tb_content_TextChanged);
                    tb_content.Text = tb_content.Text.Remove(0, 1);
                    tb_content.TextChanged += new TextChangedEventHandler(tb_content_TextChanged);
                }
                else if (tb_content.Text.Length > 1 && tb_content.Text.Substring(0, 1) == "0" && tb_content.Text.Substring(1, 1) != ".")
                {
                    // A leading zero that is not followed by '.' is dropped ("05" becomes "5",
                    // while "0.5" is kept), and the caret is moved to the end because replacing
                    // Text resets it.
                    tb_content.TextChanged -= new TextChangedEventHandler(tb_content_TextChanged);
                    String text = tb_content.Text;
                    tb_content.Text = text.Remove(0, 1);
                    tb_content.SelectionStart = tb_content.Text.Length;
                    tb_content.TextChanged += new TextChangedEventHandler(tb_content_TextChanged);

                }
                else if (tb_content.Text.IndexOf('.') >= 0 && tb_content.Text.Length - 1 - tb_content.Text.IndexOf('.') > decinmalNumberText)
                {
                    // Cuts off extra decimals. With two allowed, "3.14159" has 5 after the '.' at
                    // index 1, so 3 characters are removed from index 4, leaving "3.14". The
                    // handler stays attached here, so the assignment re-enters it with the
                    // shortened text.
                    tb_content.Text = tb_content.Text.Remove(tb_content.Text.IndexOf('.') + decinmalNumberText + 1, tb_content.Text.Length - 1 - tb_content.Text.IndexOf('.') - decinmalNumberText);

                }

                String value = tb_content.Text;
                double doubleValue;
                if (double.TryParse(value, out doubleValue))
                {
                    if (doubleValue > this.MaximumValue || doubleValue < this.MinimumValue)
                    {
                        // Value is set to a different number and then back, so anything bound to
                        // Value sees a change and redisplays originValue even when Value already
                        // equals it.
                        Value = originValue + 1;
                        Value = originValue;
                    }
                    else
                    {




                        Value = doubleValue;

                    }
                }
                else
                {
                    // Empty or unparsable text, such as "" or "-", restores originValue in the
                    // same two-step way.
                    Value = originValue + 1;
                    Value = originValue;
                }

            }
            catch (Exception er)    //容错处理
            {
                Console.WriteLine("tb_content_TextChanged");
            }
        }

        private void tb_content_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the value to restore if the edit that follows turns out to be invalid.
            originValue = this.Value;

        }

        private void tb_content_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // On leaving the box, the text is parsed once more; if parsing throws, Value goes
                // back to the snapshot taken on focus.
                Value = double.Parse(tb_content.Text);
            }
            catch (Exception e1)
            {

                Value = originValue;

            }
        }


        private void myImageButton_up_Click(object sender, RoutedEventArgs e)
        {
            // Focusing the text box first fires tb_content_GotFocus if it was not already focused,
            // so originValue is captured before the step is applied.
            tb_content.Focus();


            // The step is added and then clamped: with Value 9, step 2 and maximum 10, 11 is above
            // the maximum, so Value becomes 10.
            double doublevalue = Value + valueStep;
            if (doublevalue < minimumValue)
            {
                Value = minimumValue;
            }
            else if (doublevalue > maximumValue)
            {
                Value = maximumValue;
            }
            else
            {


                Value = doublevalue;

            }
        }

        private void myImageButton_down_Click(object sender, RoutedEventArgs e)
        {
            tb_content.Focus();


            // Mirror of the up button. With Value 1, step 2 and minimum 0, -1 is below the
            // minimum, so Value becomes 0.
            double doublevalue = Value - valueStep;
            if (doublevalue < minimumValue)
            {
                Value = minimumValue;
            }
            else if (doublevalue > maximumValue)
            {
                Value = maximumValue;
            }
            else
            {


                Value = doublevalue;

            }
        }

        private void tb_content_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;

                // Numpad digits, the numpad decimal key and Tab are allowed, but a second '.' is
                // refused when the text already contains one.
                if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                    e.Key == Key.Decimal||e.Key.ToString()=="Tab")
                {
                    // .符号只能有一个
                    if (tb.Text.Contains(".") && e.Key == Key.Decimal)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                }
                else if (((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod) &&
                    e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    // .符号只能有一个
                    if (tb.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                }
                else
                {
                    // Any other key is marked handled so that it does not reach the text box.
                    e.Handled = true;
                }

            }
            catch (Exception er)    //容错处理
            {
                Console.WriteLine("tb_content_KeyDown");
            }
        }

        private void tb_content_KeyUp(object sender, KeyEventArgs e)
        {

        }
    }
}
