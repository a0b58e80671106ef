/*
 * A WPF user control exposing a rotation angle and a direction as change-notifying properties for
 * its XAML to bind to, plus a reference to the owning map. The three-argument constructor assigns
 * the values and then makes the control its own DataContext, so bindings resolve against these
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.CodeDom;
using System.ComponentModel;
using GMap.NET;

namespace WpfMap.Marker
{
    /// <summary>
    /// arrowMarker.xaml 的交互逻辑
    /// </summary>
    public partial class ArrowMarker : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is read into a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private double angle;
        public double Angle
        {
            get { return angle; }
            set
            {
                angle = value;
                OnPropertyChanged("Angle");
            }
        }

        private double direction;
        public double Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                OnPropertyChanged("Direction");
            }
        }

        private MapControlBase map;
        /// <summary>
        /// Unlike Angle and Direction, setting Map raises no PropertyChanged, so bindings to it
        /// won't see later changes.
        /// </summary>
        public MapControlBase Map
        {
            get { return map; }
            set { map = value; }
        }

        public ArrowMarker()
        {
            InitializeComponent();
        }

        public ArrowMarker(double a, double d, MapControlBase m)
        {
            InitializeComponent();
            Angle = a;
            Direction = d;
            map = m;
            this.DataContext = this;
        }
    }
}
