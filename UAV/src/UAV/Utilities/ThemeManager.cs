/*
 * Recolours a WinForms control and all its children: input controls black on white, push buttons
 * flat with the button colour, everything else the background colour with white text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace UAV.Utilities
{
    /// <summary>
    /// Gives WinForms dialogs the station's dark-blue look. WPF windows carry their own styles.
    /// </summary>
    public static class ThemeManager
    {
        static readonly Color BGColor = Color.FromArgb(23, 49, 78);
        static readonly Color ButtonColor = Color.FromArgb(49, 88, 132);
        static readonly Color TextColor = Color.White;

        public static void ApplyThemeTo(this Control control)
        {
            if (control is TextBoxBase || control is ListControl || control is DataGridView)
            {
                control.ForeColor = Color.Black;
                control.BackColor = Color.White;
            }
            else if (control is ButtonBase && !(control is CheckBox) && !(control is RadioButton))
            {
                var button = (ButtonBase)control;
                button.FlatStyle = FlatStyle.Flat;
                button.BackColor = ButtonColor;
                button.ForeColor = TextColor;
            }
            else
            {
                // Transparent backgrounds stay transparent so the parent shows through; the text
                // still turns white.
                if (control.BackColor != Color.Transparent)
                    control.BackColor = BGColor;
                control.ForeColor = TextColor;
            }

            foreach (Control child in control.Controls)
                ApplyThemeTo(child);
        }

        /// <summary>
        /// Objects that are not WinForms controls, such as WPF elements, are ignored; a Control is
        /// passed on to the Control overload.
        /// </summary>
        public static void ApplyThemeTo(object control)
        {
            var winforms = control as Control;
            if (winforms != null)
                ApplyThemeTo(winforms);
        }
    }
}
