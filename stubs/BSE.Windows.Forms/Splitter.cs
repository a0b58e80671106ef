// Stand-in for BSE.Windows.Forms: the panel splitter, a WinForms splitter that may have a
// transparent background.
using System.Windows.Forms;

namespace BSE.Windows.Forms
{
    public class Splitter : System.Windows.Forms.Splitter
    {
        public Splitter()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }
}
