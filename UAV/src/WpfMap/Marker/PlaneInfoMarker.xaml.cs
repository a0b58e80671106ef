/*
 * Draws the aircraft's information panel as a map marker and exposes telemetry strings for XAML
 * binding. Each Txt_ setter stores its value and raises PropertyChanged so the bound text
 * refreshes. Txt_mode also picks one half of a two-part mode text according to the UI culture, and
 * it only notifies when the raw text changes. The constructor fills the label captions from
 * localized resources, wraps the control in a GMapMarker at the plane's position with ZIndex 4,
 * takes the plane's map, and makes itself the data context.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;
using GMap.NET;

namespace WpfMap.Marker
{
    public partial class PlaneInfoMarker : UserControl, INotifyPropertyChanged
    {
        private PlaneInfo parent;
        private GMapMarker gMarker;
        private MapControl map;
        /// <summary>
        /// Starts as an empty string, so the mode label is blank until the first Txt_mode
        /// assignment.
        /// </summary>
        private string txt_mode = "";
        private string txt_msg;
        private string txt_height;


        private string txt_airspeed;

        /// <summary>
        /// Holds the last raw text passed to Txt_mode, so a repeated value can be recognised and
        /// skipped. It starts null, so the first non-null value is always processed.
        /// </summary>
        private string origin_mode_text;
        private string txt_battery;
        private string txt_link;
        private string txt_gpsstatus;
        private string txt_imgcount;
        private string txt_error;
        /// <summary>
        /// The error text stays hidden until a caller sets Txt_error_visibility; setting Txt_error
        /// alone does not show it.
        /// </summary>
        private Visibility txt_error_visibility = Visibility.Collapsed;

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public PlaneInfo Parent
        {
            get { return parent; }
            set
            {
                parent = value;
            }
        }
        public GMapMarker GMarker
        {
            get
            {
                return gMarker;
            }
            set { gMarker = value; }
        }
        public MapControl Map
        {
            get { return map; }
            set { map = value; }
        }

        public string Txt_msg
        {
            get
            {
                return txt_msg;
            }
            set
            {
                txt_msg = value;
                this.OnPropertyChanged("Txt_msg");
            }
        }
        public string Txt_height
        {
            get
            {
                return txt_height;
            }
            set
            {
                txt_height = value;
                this.OnPropertyChanged("Txt_height");
            }
        }
        public string Txt_airspeed
        {
            get
            {
                return txt_airspeed;
            }
            set
            {
                txt_airspeed = value;
                this.OnPropertyChanged("Txt_airspeed");
            }
        }
        public string Txt_mode
        {
            get
            {
                return txt_mode;
            }
            set
            {
                // The comparison uses the raw text, not the chosen half. For example, setting
                // "A|B" twice updates and notifies only once.
                if (this.origin_mode_text != value)
                {
                    this.origin_mode_text = value;
                    // Any culture other than en-US takes the part before the '|'. A value without
                    // '|' is used whole in either case.
                    if (UAV.Properties.Resources.Culture.Name != "en-US")
                    {
                        if (value.Contains('|'))
                        {
                            string[] s = value.Split(new Char[] { '|' });
                            // With "A|B" this picks "A".
                            txt_mode = s[0];
                        }
                        else
                            txt_mode = value;
                    }
                    else
                    {
                        if (value.Contains('|'))
                        {
                            string[] s = value.Split(new Char[] { '|' });
                            // With "A|B" this picks "B". Any parts after a second '|' are ignored.
                            txt_mode = s[1];
                        }
                        else
                            txt_mode = value;
                    }
                    // Notification happens only inside the changed branch, so repeated identical
                    // values raise no event.
                    this.OnPropertyChanged("Txt_mode");
                }
            }
        }
        public string Txt_battery
        {
            get
            {
                return txt_battery;
            }
            set
            {
                txt_battery = value;
                this.OnPropertyChanged("Txt_battery");
            }
        }
        public string Txt_link
        {
            get
            {
                return txt_link;
            }
            set
            {
                txt_link = value;
                this.OnPropertyChanged("Txt_link");
            }
        }

        public string Txt_gpsstatus
        {
            get
            {
                return txt_gpsstatus;
            }
            set
            {
                txt_gpsstatus = value;
                this.OnPropertyChanged("Txt_gpsstatus");
            }
        }

        public string Txt_imgcount
        {
            get
            {
                return txt_imgcount;
            }
            set
            {
                txt_imgcount = value;
                this.OnPropertyChanged("Txt_imgcount");
            }
        }

        public string Txt_error
        {
            get
            {
                return txt_error;
            }
            set
            {
                txt_error = value;
                this.OnPropertyChanged("Txt_error");
            }
        }
        /// <summary>
        /// Visibility is a separate property from the text, so showing or hiding the error is up to
        /// the caller.
        /// </summary>
        public Visibility Txt_error_visibility
        {
            get
            {
                return txt_error_visibility;
            }
            set
            {
                txt_error_visibility = value;
                this.OnPropertyChanged("Txt_error_visibility");
            }
        }
        public PlaneInfoMarker(PlaneInfo pi)
        {
            InitializeComponent();
            // Each caption is a localized resource followed by a full-width colon.
            this.lb_arsp.Content = UAV.Properties.Resources.TextARSP + "：";
            this.lb_height.Content = UAV.Properties.Resources.TextHGT + "：";
            this.lb_mode.Content = UAV.Properties.Resources.TextMOD + "：";
            this.lb_battery.Content = UAV.Properties.Resources.TextBATT + "：";
            this.lb_link.Content = UAV.Properties.Resources.TextLINK + "：";
            this.lb_imgcount.Content = UAV.Properties.Resources.TextImgNum + "：";
            // Parent is stored but not read anywhere in this class.
            this.Parent = pi;

            // PointLatLng is a struct, so the marker keeps the position it had at construction.
            // Moving the panel later means setting GMarker.Position.
            this.GMarker = new GMapMarker(pi.Position);
            this.GMarker.Shape = this;
            this.GMarker.ZIndex = 4;

            // The map is taken from the PlaneInfo.
            this.map = pi.Map;
            this.DataContext = this;
        }
    }
}
