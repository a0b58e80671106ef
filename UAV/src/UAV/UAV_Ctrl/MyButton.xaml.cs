/*
 * Builds a clickable button from the rectangle prr and the text tb_content. Mouse enter, leave,
 * press and release restyle the rectangle through GenerateWayPointStyle. A left-button release
 * takes focus, returns to the normal style and raises ClickEvent with the rectangle as sender.
 * When disabled, the rectangle stops receiving hits, so none of these handlers run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using UAV.Comms;

namespace UAV.UAV_Ctrl
{
    public partial class MyButton : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty UserTextProperty = DependencyProperty.Register("UserText", typeof(string), typeof(MyButton));

        public string UserText
        {
            get { return (string)GetValue(UserTextProperty); }
            set { SetValue(UserTextProperty, value); }
        }

        //创建一个click事件
        public event RoutedEventHandler ClickEvent;

        /// <summary>
        /// Hides the inherited IsEnabled. It only switches hit testing on prr and the text colour,
        /// leaving the base property unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                if (this.isEnabled)
                {
                    this.prr.IsHitTestVisible = true;
                    this.tb_content.Foreground = Brushes.White;
                }
                else
                {
                    this.prr.IsHitTestVisible = false;
                    this.tb_content.Foreground = Brushes.LightGray;
                }
            }
        }
        private bool isEnabled = true;

        public MyButton()
        {
            InitializeComponent();
        
            this.Focusable = true;
            // Uses itself as DataContext so that bindings inside the control resolve against its
            // own properties, such as UserText.
            this.DataContext = this;    
        }


        #region  Mouse Event
        private void prr_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
            GenerateWayPointStyle(((Rectangle)sender).Name, 1);
        }
        private void prr_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GenerateWayPointStyle(((Rectangle)sender).Name, 2);
        }

        private void prr_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GenerateWayPointStyle(((Rectangle)sender).Name, 3);
        }

        private void prr_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Focus();
            GenerateWayPointStyle(((Rectangle)sender).Name, 2);
            //按键消息传递至外部
            if (ClickEvent != null) { ClickEvent(sender, e); }
        }
        #endregion

        /// <summary>
        /// nStyle 1 is set on mouse enter, 2 on leave and release, and 3 on press; name is not
        /// read. Styles 2 and 3 recolour the text only while enabled, so a disabled button keeps
        /// its light grey.
        /// </summary>
        private void GenerateWayPointStyle(string name, int nStyle)
        {
            switch (nStyle)
            {
                 case 1:
                    this.prr.Fill = new SolidColorBrush(Color.FromArgb(255, 35, 101, 170));
                    this.prr.Stroke = new SolidColorBrush(Color.FromArgb(255, 83, 155, 230));
                    break;
                 case 2:
                    this.prr.Stroke = new SolidColorBrush(Color.FromArgb(255, 26, 85, 146));
                    this.prr.Fill = new SolidColorBrush(Color.FromRgb(43, 109, 174));
                    if (this.IsEnabled) this.tb_content.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                    break;

                 case 3:
                    this.prr.Fill = new SolidColorBrush(Color.FromArgb(255, 16, 73, 131));
                    this.prr.Stroke = new SolidColorBrush(Color.FromArgb(255, 40, 102, 165));
                    if (this.IsEnabled) this.tb_content.Foreground = new SolidColorBrush(Color.FromArgb(255, 123, 160, 199));

                    break;
            }
        }
    }
}
