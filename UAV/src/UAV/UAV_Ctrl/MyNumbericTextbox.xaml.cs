/*
 * Numeric text box whose double Value is a dependency property kept in step with the inner text
 * box tb_content. Typing updates Value whenever the text parses and lies within
 * MinimumValue..MaximumValue. Gaining focus backs the value up in originValue, and losing focus
 * either commits the parsed text or restores that backup. Values set from code or a binding are
 * written back as text using FormatText. PreviewKeyDown lets through only digits, a leading minus,
 * one decimal point and the copy/paste keys, and Enter moves focus to the map.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 一次性数值文本框。
    /// </summary>
    public partial class MyNumbericTextbox : UserControl, INotifyPropertyChanged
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
        public MyNumbericTextbox()
        {
            // tb_content, which OnValueChanged and every handler below use, exists only after this
            // call.
            this.InitializeComponent();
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
        /// 是否触碰。
        /// </summary>
        public Boolean Focused
        {
            get
            {
                // Reports only the inner text box's focus.
                return tb_content.IsFocused;
            }
        }
        /// <summary>
        /// 标记值依赖属性。
        /// </summary>
        public static readonly DependencyProperty ValueDependency = DependencyProperty.Register("Value", typeof(double), typeof(MyNumbericTextbox), new PropertyMetadata(0.0, OnValueChanged));
        //代码或绑定设置的数值写入文本；输入中的文本已表达该值时不改写
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MyNumbericTextbox box = (MyNumbericTextbox)d;
            double shown;
            // Text that already parses to the new value is left as typed, so input such as "1." or
            // "1.50" keeps its form and the caret does not jump. Any other value is written using
            // FormatText, which in turn raises TextChanged.
            if (!double.TryParse(box.tb_content.Text, out shown) || shown != (double)e.NewValue)
                box.tb_content.Text = ((double)e.NewValue).ToString(box.formatText);
        }
        /// <summary>
        /// 表达格式文本。
        /// </summary>
        [Bindable(true)]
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
        /// The default "0" format shows whole numbers. Changing FormatText affects only text
        /// written afterwards, not the current text.
        /// </summary>
        private string formatText = "0";

        /// <summary>
        /// 表达值。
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
        /// 最大值。
        /// </summary>
        public double MaximumValue
        {
            set
            {
                maximumValue = value;
            }
            get
            {
                return maximumValue;
            }
        }
        /// <summary>
        /// 最小值。
        /// </summary>
        public double MinimumValue
        {
            set
            {
                minimumValue = value;
            }
            get
            {
                return minimumValue;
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
        //值锁定定义
        private double maximumValue = double.MaxValue, minimumValue = double.MinValue;
        //旧值备份
        private double originValue;
        //文本编辑值操作
        private string tmp_formatText = "";
        #region 文本编辑响应事件
        //获得焦点的时候，备份其数值
        private void tb_content_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the value at focus time so that LostFocus can restore it when the typed text
            // is invalid or out of range.
            originValue = this.Value;
        }
        //丢失焦点的时候，强制更改
        private void tb_content_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Parsing uses the current culture. Text such as "" or "-" throws here, which
                // lands in the catch and restores the backup.
                double value = double.Parse(tb_content.Text);
                // Both bounds are inclusive. With a range of 0..100, "100" is kept, while "101"
                // reverts to the value held when focus was gained.
                if (value >= minimumValue && value <= maximumValue)
                {
                    this.Value = value;
                }
                else
                {
                    this.Value = originValue;
                }
            }
            catch (Exception)
            {
                this.Value = originValue;
            }
            //文本失去焦点事件
            if (ValueLostFocus != null)
            {
                // Exceptions thrown by subscribers are written to the console instead of
                // propagating, so the focus change still completes.
                try
                { ValueLostFocus(sender, e); }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        //当数值部分改变的时候，判断是否为数值或小数格式，以匹配数值变化
        private void tb_content_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // While typing, parse failures are ignored, so partial input such as "-" leaves
                // Value unchanged. An out-of-range number also leaves the previous Value in place
                // until LostFocus decides what to keep.
                double value = double.Parse(tb_content.Text);
                //数值范围约束
                if (value >= minimumValue && value <= maximumValue)
                {
                    this.Value = value;
                }
            }
            catch (Exception)
            {
            }
            //抛出事件
            if (this.ValueChanged != null)
            {
                try
                {
                    this.ValueChanged(sender, e);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
        //匹配小数与数值之间的对应变化
        private void tb_content_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When an IME handled the key, the key it processed is used; otherwise the plain key
            // is used. OemMinus is mapped to Subtract so that both minus keys follow the same
            // rule.
            Key key = e.ImeProcessedKey;
            if (key == Key.None)
            {
                key = e.Key;
            }
            if (key == Key.OemMinus)
            {
                key = Key.Subtract;
            }
            if (key == Key.Subtract)
            {
                // A minus sign is accepted only with the caret at the start, and only if the text
                // has no minus yet or the existing one is inside the selection being replaced. For
                // "5" with the caret at 0 the key passes. For "-5" with nothing selected the check
                // fails, and the key is swallowed below.
                if (this.tb_content.SelectionStart == 0 && (this.tb_content.Text.Contains('-') == false || tb_content.SelectedText.Contains('-') == true))
                {
                    //首位允许输入负号
                    return;
                }
            }
            //编辑锁
            if (key != Key.Back)
            {
                //字母按键处理
                if (key >= Key.D0 && key <= Key.D9)
                {

                }
                else if (key >= Key.NumPad0 && key <= Key.NumPad9)
                {

                }
                else
                {
                    // These keys pass so that Ctrl+C and Ctrl+V reach the text box. Pasted text is
                    // checked only by the parsing in TextChanged and LostFocus.
                    if (key == Key.LeftCtrl || key == Key.V || key == Key.C)//允许粘贴剪切操作
                    {

                    }
                    else
                    {
                        if (key == Key.Decimal)
                        {
                            // The decimal key passes when the text has no '.' yet, or when the
                            // existing '.' lies inside the selection being replaced.
                            if (this.tb_content.Text.Contains('.') == false || this.tb_content.Text.Contains('.') == true && tb_content.SelectedText.Contains('.')==true)
                            {

                            }
                            else
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            // Any other key is swallowed.
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        //回车时将焦点移回地图
        private void tb_content_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key==Key.Return)
            {
                // Enter hands focus to the map held by CStaticApp.cdapp.
                CStaticApp.cdapp.Map.Focus();
            }
        }
        #endregion
    }
}
