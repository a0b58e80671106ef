// Placeholder for the initial-setup pages that the connect path places into DeveloperForm's
// initial-setup tab. What the pages held is not known; this is an empty page.
using System.Windows.Forms;

namespace UAV.GCSViews
{
    public class InitialSetup : UserControl
    {
        public InitialSetup()
        {
            Name = "InitialSetup";
        }
    }
}
