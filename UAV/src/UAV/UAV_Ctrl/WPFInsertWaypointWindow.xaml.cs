/*
 * Shows a modal editor for a waypoint line: the constructor builds a new ModelsM.Line from the one
 * passed in and binds the grid to it, so edits land on that new object, which the Line property
 * exposes. The bottom shapes and the close image swap brushes and images on hover, press and
 * release. A release ends the dialog through ToClose, which only sets DialogResult. The borderless
 * window is dragged by its body and is clipped to a rounded rectangle again whenever its size
 * changes.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WPFInsertWaypointWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WPFInsertWaypointWindow : Window
    {
        /// <summary>
        /// Object built in the constructor from lineVar; the grid's bindings write into this object
        /// rather than into lineVar itself.
        /// </summary>
        public ModelsM.Line Line { get; set; }

        Color colorBottomNormal = Color.FromRgb(23, 49, 78);
        Color colorBottomActived = Color.FromRgb(15, 34, 55);
        Color colorBottomHover = Color.FromRgb(49, 88, 132);
        Color colorFontNormal = Color.FromRgb(255, 255, 255);
        Color colorFontActived = Color.FromRgb(171, 171, 171);

        public WPFInsertWaypointWindow(ModelsM.Line lineVar)
        {
            InitializeComponent();
            Owner = System.Windows.Application.Current.MainWindow;
            this.ShowInTaskbar = false;
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.Line = new ModelsM.Line(lineVar);
            this.grid.DataContext = this.Line;
        }

        /// <summary>
        /// The shape named prrCancel ends the dialog with false; any other bottom shape counts as
        /// confirmation and ends it with true.
        /// </summary>
        void HandleButtonEvent(Shape shape)
        {
            if(shape.Name == "prrCancel")
            {
                this.ToClose(false);
            }
            else
            {
                this.ToClose(true);
            }
        }

        #region 关闭按钮效果、功能
        private void ImgClose_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_hover", ".png");
        }

        private void ImgClose_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
        }

        private void ImgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_actived", ".png");
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ImgClose.Source = CStaticApp.WPFImageFromName("Message_close_nor", ".png");
            this.ToClose(false);
        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and hands the value back as
        /// that call's return value.
        /// </summary>
        void ToClose(bool bDialogResult)
        {
            this.DialogResult = bDialogResult;
        }

        private void PartiallyRoundedRectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
        }
        private void PartiallyRoundedRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomNormal);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomActived);
        }
        private void PartiallyRoundedRectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var prr = sender as Shape;
            SetBottomColor(prr, colorBottomHover);
            HandleButtonEvent(prr);
        }
        private void SetBottomColor(Shape shape, Color color)
        {
            shape.Fill = new SolidColorBrush(color);
        }

        /// <summary>
        /// DragMove requires the left button to be down, so it is only called while the button is
        /// pressed.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        
        /// <summary>
        /// Rebuilds the clip on each resize so the 8-pixel rounded corners follow the new size; for
        /// example, a 400 by 300 window gets a clip rectangle from (0,0) to (400,300).
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var rect = new Rect(e.NewSize);
            var rg = new System.Windows.Media.RectangleGeometry(rect, 8, 8);
            (sender as Window).Clip = rg;
        }
    }
}
