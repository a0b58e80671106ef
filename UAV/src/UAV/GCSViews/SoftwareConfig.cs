// Placeholder for the parameter/configuration pages that the connect path places into
// DeveloperForm's config tab. What the pages held is not known; this is an empty page.
using System.Windows.Forms;

namespace UAV.GCSViews
{
    public class SoftwareConfig : UserControl
    {
        public SoftwareConfig()
        {
            Name = "SoftwareConfig";
        }
    }
}
