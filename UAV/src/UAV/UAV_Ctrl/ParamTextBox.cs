/*
 * Edits one float parameter as text: gaining focus records the current text as a fallback, and
 * losing focus either stores the parsed value and raises Validated, or restores the fallback
 * without raising it.
 */
namespace UAV.UAV_Ctrl {
    using System;
    using System.Windows;
    using System.Windows.Controls;

    class ParamTextBox : TextBox {
        private float originValue;
        private float value;

        public event EventHandler Validated;

        /// <summary>
        /// 获取或设置参数值
        /// </summary>
        public float Value {
            get { return value; }
            set {
                this.value = value;
                // Text is rewritten from the float, so a typed 1.50 is shown again as 1.5 after
                // focus loss.
                Text = value.ToString();
            }
        }

        public ParamTextBox() {
            GotFocus += ParamTextBox_GotFocus;
            LostFocus += ParamTextBox_LostFocus;
        }

        private void ParamTextBox_GotFocus(object sender, RoutedEventArgs e) {
            if(float.TryParse(Text, out var value)) {
                originValue = value;
            } else {
                // Text that does not parse on entry, such as an empty box, makes the fallback 0.
                originValue = 0;
            }
        }

        private void ParamTextBox_LostFocus(object sender, RoutedEventArgs e) {
            if(float.TryParse(Text, out var value)) {
                Value = value;
                OnValidated(this, e);
            } else {
                Value = originValue;
            }
        }

        private void OnValidated(object sender, EventArgs e) {
            Validated?.Invoke(sender, e);
        }
    }
}
