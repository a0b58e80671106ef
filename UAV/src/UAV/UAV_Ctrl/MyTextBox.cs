/*
 * TextBox subclass that adds nothing beyond the base constructor.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;


namespace UAV.UAV_Ctrl
{
    public class MyTextBox : TextBox
    {

        public MyTextBox() : base()
        {
        }

    }
}
