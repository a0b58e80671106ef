/*
 * Numeric spin box whose text shows the dependency-property Value followed by a space and a unit
 * suffix, such as "12 m". Typing, the up/down buttons, and code or bindings all go through Value.
 * OnValueChanged rewrites the text unless it already shows that number, and TextChanged parses the
 * number part back and restores the " suffix" ending if it was edited away. Gaining focus backs
 * Value up in originValue, and losing focus checks the number against MinimumValue..MaximumValue
 * and falls back to the backup. The key and selection handlers keep the caret and edits in front
 * of the suffix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Xml.Serialization;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 自定义的输入控件。
    /// </summary>
    public partial class MyUpDownButton : UserControl, INotifyPropertyChanged
    {
        //绑定属性处理
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 构造控件。
        /// </summary>
        public MyUpDownButton()
        {
            // tb_content and both arrow buttons, which every handler here uses, exist only after
            // this call.
            this.InitializeComponent();
        }
        /// <summary>
        /// 是否焦点位置。
        /// </summary>
        public Boolean Focused
        {
            get
            {
                // Counts focus on the text box or on either arrow button. TextChanged relies on
                // this to decide whether invalid text is reverted right away.
                if (tb_content.IsFocused == true || myImageButton_up.IsFocused == true || myImageButton_down.IsFocused == true)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 数值变化事件。
        /// </summary>
        [Bindable(true)]
        public event EventHandler ValueChanged;
        /// <summary>
        /// 失去焦点事件。
        /// </summary>
        public event EventHandler ValueLostFocus;
        /// <summary>
        /// 获得焦点事件。
        /// </summary>
        public event EventHandler ValueGotFocus;
        /// <summary>
        /// 最大数值。
        /// </summary>
        [Browsable(true)]
        public double MaximumValue
        {
            get { return maximumValue; }
            set { maximumValue = value; }
        }
        /// <summary>
        /// 最小数值。
        /// </summary>
        [Browsable(true)]
        public double MinimumValue
        {
            get { return minimumValue; }
            set { minimumValue = value; }
        }
        /// <summary>
        /// 按键步进数值范围。
        /// </summary>
        [Browsable(true)]
        public double ValueStep
        {
            set { valueStep = value; }
            get { return valueStep; }
        }
        /// <summary>
        /// 标记值依赖属性。
        /// </summary>
        public static readonly DependencyProperty ValueDependency = DependencyProperty.Register("Value", typeof(double), typeof(MyUpDownButton), new PropertyMetadata(0.0, OnValueChanged));
        //代码或绑定设置的数值写入"数值 后缀"文本；输入中的文本已表达该值时不改写
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MyUpDownButton b = (MyUpDownButton)d;
            // A step by the arrows rewrites the text, whose ValueChanged reads the bound source:
            // the binding would otherwise update it only after this callback.
            if (b.tb_content.IsKeyboardFocused)
                b.GetBindingExpression(ValueDependency)?.UpdateSource();
            double shown;
            // Only the part before the first space is compared, so "12 m" is left alone when the
            // new value is 12. Otherwise the text is rebuilt; for example, 7 with FormatText "0"
            // and suffix "m" becomes "7 m". The rewrite raises TextChanged again.
            if (!double.TryParse(b.tb_content.Text.Split(' ')[0], out shown) || shown != (double)e.NewValue)
                b.tb_content.Text = ((double)e.NewValue).ToString(b.formatText) + " " + b.suffix;
        }
        /// <summary>
        /// 文本数值。
        /// </summary>
        public double Value
        {
            get
            {
                return (double)GetValue(ValueDependency);
            }
            set
            {
                SetValue(ValueDependency, value);
            }
        }
        /// <summary>
        /// 默认数值。
        /// </summary>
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
        /// <summary>
        /// 表达格式文本。
        /// </summary>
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
        /// <summary>
        /// 后缀。
        /// </summary>
        public string Suffix
        {
            get
            {
                return suffix;
            }
            set
            {
                // While SuffixLock is true, assignments are ignored, so the suffix set before
                // locking stays in place.
                if (suffixLock)
                { }
                else
                {
                    // The current text is not rewritten here. The new suffix appears the next time
                    // OnValueChanged rebuilds the text.
                    suffix = value;
                }
            }
        }
        /// <summary>
        /// 后缀是否锁定。
        /// </summary>
        public bool SuffixLock
        {
            get
            {
                return suffixLock;
            }
            set
            {
                suffixLock = value;
            }
        }
        /// <summary>
        /// 源数值。
        /// </summary>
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
        /// <summary>
        /// Defaults: no range limits, a step of 2, whole-number formatting and the unit "m".
        /// </summary>
        private double maximumValue = double.MaxValue, minimumValue = double.MinValue;
        private double valueStep = 2;
        private string formatText = "0";
        [Browsable(true)]
        private string suffix = "m";
        private double defaultValue;
        private bool suffixLock;
        #region 文本编辑响应事件
        //编辑文本编辑的时候，及时调整Value值，以匹配对应数值m数据
        private double originValue;
        private void tb_content_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Usual case: the text still ends with " suffix", as in "12 m". The part before the
            // first space is parsed and assigned directly; limits are applied at focus loss and by
            // the arrow buttons.
            if (tb_content.Text.EndsWith(" " + this.suffix) == true)
            {
                try
                {
                    string[] strs = tb_content.Text.Split(' ');
                    if (strs.Length <= 1)
                    {
                        return;
                    }
                    double value = double.Parse(strs[0]);

                    Value = value;
                }
                catch (Exception)
                {
                    // An invalid number is left alone while the control has focus, so the user can
                    // keep typing. Without focus, the text reverts to the backup.
                    if(Focused==false)
                    {
                        Value = originValue;
                    }
                }
            }
            else
            {
                string value = tb_content.Text;
                try
                {
                    // The space before the suffix was deleted, as in "12m". Value first reverts to
                    // the backup, then the text is rewritten to "12 m", and the TextChanged that
                    // this triggers parses 12 into Value.
                    if (value.LastIndexOf(' ') == -1 && value.EndsWith(Suffix) == true)
                    {
                        this.Value = originValue;
                        string newValue1 = " " + Suffix;
                        tb_content.Text = value.Replace(Suffix, newValue1);
                        return;
                    }
                    // When the text contains a space, everything from the last space onward is
                    // compared with Suffix. A mismatch, such as "12 " after deleting the unit,
                    // reverts to the backup and puts " suffix" back in place of that tail. The
                    // resulting "12 m" is then parsed again.
                    string newValue = value.Substring(value.LastIndexOf(' '));
                    if (newValue != this.Suffix)
                    {
                        this.Value = originValue;
                        newValue = " " + Suffix;
                        tb_content.Text = value.Replace(value.Substring(value.LastIndexOf(' ')), newValue);
                        return;
                    }
                    else
                    {
                        if (value.EndsWith(suffix) == true)
                        {
                            value = value.Substring(0, value.Length - suffix.Length);
                        }
                        double tmpValue = double.Parse(value);

                        Value = tmpValue;
                        this.tb_content.SelectionStart = tb_content.Text.Length - 2;
                    }
                }
                catch (Exception)
                {
                    // Also reached for text with no space at all, such as "12", because
                    // Substring(-1) throws. While focused nothing changes, and LostFocus later
                    // parses the whole text.
                    if (Focused== false)
                    {
                        Value = originValue;
                        try
                        {
                            // Length - 2 puts the caret just before " m" for a one-character
                            // suffix. This is wrapped in a try because a negative start throws on
                            // very short text.
                            this.tb_content.SelectionStart = tb_content.Text.Length - 2;
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
            }
            //抛出事件
            if (this.ValueChanged != null)
            {
                // Raised for each text change, including the nested changes caused by the rewrites
                // above. Exceptions from subscribers are only logged to the console.
                try
                { ValueChanged(sender, e); }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        //获得焦点的时候，备份其数值
        private void tb_content_GotFocus(object sender, RoutedEventArgs e)
        {
            // Backs up the value so that LostFocus and TextChanged can restore it, and then raises
            // ValueGotFocus.
            originValue = this.Value;
            //文本获得焦点事件
            if (ValueGotFocus != null)
            {
                try
                { ValueGotFocus(sender, e); }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        //丢失焦点的时候，校验数值范围，使得其匹配单位文本
        private void tb_content_LostFocus(object sender, RoutedEventArgs e)
        {
            // For text of the form "number suffix", the number must lie within the inclusive
            // bounds; otherwise the backup is restored.
            if (tb_content.Text.EndsWith(" " + this.suffix) == true)
            {
                try
                {
                    string[] strs = tb_content.Text.Split(' ');
                    if (strs.Length <= 1)
                    {
                        Value = -1;
                        Value = defaultValue;
                    }
                    else
                    {
                        double value = double.Parse(strs[0]);
                        if (value < minimumValue)
                        {
                            Value = -1;
                            Value = originValue;
                        }
                        else if (value > maximumValue)
                        {
                            Value = -1;
                            Value = originValue;
                        }
                        else
                        {
                            // Setting -1 first forces a real change, so OnValueChanged rewrites
                            // the text even when the target equals the current Value. For example,
                            // "0120 m" already holds Value 120, and these two steps turn it into
                            // "120 m". ValueChanged listeners briefly see "-1 m".
                            this.Value = -1;
                            this.Value = value;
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
                    // Text without the " suffix" ending, such as "12", is parsed as a whole, and
                    // the same -1 step rebuilds it as "12 m".
                    double value = double.Parse(tb_content.Text);
                    Value = -1;
                    Value = value;
                }
                catch (Exception)
                {
                    Value = -1;
                    Value = originValue;
                }

            }
            //文本失去焦点事件
            if (ValueLostFocus != null)
            {
                try
                { ValueLostFocus(sender, e); }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        //当增大值的时候的事件
        private void myImageButton_up_Click(object sender, RoutedEventArgs e)
        {
            // Focusing first lets GotFocus back up the value before the step, and because the text
            // box now has keyboard focus, OnValueChanged pushes the new value to the bound source.
            tb_content.Focus();
            // The step is never rejected, only cut at the limit. With Value 99, a step of 2 and a
            // maximum of 100, the result is 100.
            double tempValue = this.Value + valueStep;
            if (tempValue < minimumValue)
            {
                this.Value = minimumValue;
            }
            else if (tempValue > maximumValue)
            {
                this.Value = maximumValue;
            }
            else
            {
                this.Value = tempValue;
            }
        }
        //当减少值的时候的事件
        private void myImageButton_down_Click(object sender, RoutedEventArgs e)
        {
            tb_content.Focus();
            // With Value 1, a step of 2 and a minimum of 0, the result is 0.
            double tempValue = this.Value - valueStep;
            if (tempValue < minimumValue)
            {
                this.Value = minimumValue;
            }
            else if (tempValue > maximumValue)
            {
                this.Value = maximumValue;
            }
            else
            {
                this.Value = tempValue;
            }
        }
        //强制匹配所有数值数据。
        private void tb_content_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed with the caret inside the suffix zone is swallowed, including
            // Backspace, because nothing below resets Handled. For "12 m" with suffix "m", caret
            // positions 3 and 4 are blocked, which protects the space and the unit.
            if (tb_content.SelectionStart >= tb_content.Text.Length - this.suffix.Length)
            {
                e.Handled = true;
            }
            // Outside that zone, Backspace, Delete and the arrow keys pass, and so do digits from
            // either key row. Everything else, including minus and the decimal point, is blocked,
            // so only non-negative whole numbers can be typed.
            switch (e.Key)
            {
                case Key.Back:
                    break;
                case Key.Delete:
                    break;
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    break;
                default:
                    if ((e.Key >= Key.D0 && e.Key <= Key.D9) == false)
                    {
                        if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) == false)
                        {
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }
        //回车时将焦点移回地图
        private void tb_content_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter hands focus to the map held by CStaticApp.cdapp.
                CStaticApp.cdapp.Map.Focus();
            }
        }
        #endregion
        //屏蔽相应的TextBox字体的选择状态，强制使其匹配相应的字体样式注入符合。
        private void tb_content_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // An empty caret at or past the last character is moved to just before " suffix". For
            // "12 m", a caret at position 3 or 4 moves to 4 - 1 - 1 = 2.
            if (tb_content.SelectionStart >= tb_content.Text.Length - 1 && tb_content.SelectionLength == 0)
            {

                if (tb_content.SelectionStart != tb_content.Text.Length - suffix.Length - 1)
                    tb_content.SelectionStart = tb_content.Text.Length - suffix.Length - 1;

            }

            // A selection that reaches the last character is shortened by one. For example, a
            // selection ending at the end of "12 m" loses its final "m".
            if (tb_content.SelectionStart + tb_content.SelectionLength >= tb_content.Text.Length - 1 && tb_content.SelectionLength > 0)
            {
                tb_content.SelectionLength = tb_content.SelectionLength - 1;
            }
        }
    }
}
