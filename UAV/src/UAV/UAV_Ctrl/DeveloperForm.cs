using System.Reflection;
using System.Windows.Forms;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// Developer window: the live status grid, and the config and initial-setup pages that the
    /// connect path places into GetPanelConfig and GetPanelInit. Closing only hides it.
    /// </summary>
    public partial class DeveloperForm : HiddenForm
    {
        static readonly PropertyInfo[] props = typeof(CurrentState).GetProperties();

        public DeveloperForm()
        {
            InitializeComponent();
            developerFormStatus1.BindingSourceStatusTab.DataSource = CStaticApp.comPort.MAV.cs;
        }

        public Control GetPanelConfig
        {
            get { return panelConfig; }
        }

        public Control GetPanelInit
        {
            get { return panelInit; }
        }

        /// <summary>
        /// Called on every telemetry tick while the window is visible.
        /// </summary>
        public void UpdateBindingSource()
        {
            developerFormStatus1.UpdateView(props, developerFormStatus1.BindingSourceStatusTab);
        }
    }
}
