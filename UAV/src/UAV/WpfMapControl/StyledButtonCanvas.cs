/*
 * Draws a rounded-rectangle button on a canvas whose fill, outline and inset switch among four
 * looks: Normal, Hover, Click and Inactive. Callers first store each look with the set*Style
 * methods and then set IsActive. IsActive calls setCurrentStyle, which copies one look into the
 * Current brush, the Current pen and the UserHorizonMargin/UserVerticalMargin fields, then asks
 * for a redraw. The mouse enter, leave, press and release handlers switch among the three active
 * looks only while isActive is true. OnRender paints whatever the Current members hold at that
 * moment.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace UAV.WpfMapControl
{
    internal class StyledButtonCanvas : Canvas,System.ComponentModel.INotifyPropertyChanged
    {
        private Boolean down;
        private String userText;
        /// <summary>
        /// Left and right inset in pixels of the drawn rectangle; setCurrentStyle overwrites it
        /// with the chosen look's horizontal margin.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        public int UserHorizonMargin;
        [System.ComponentModel.Bindable(true)]
        public int UserVerticalMargin;
        /// <summary>
        /// Per-look insets stored by the set*Style methods and copied into the User margins by
        /// setCurrentStyle; all start at 0, so a look that is never given margins draws edge to
        /// edge.
        /// </summary>
        public int HoverHorizonMargin = 0;
        public int HoverVerticalMargin = 0;
        public int ClickHorizonMargin = 0;
        public int ClickVerticalMargin = 0;
        public int NormalHorizonMargin = 0;
        public int NormalVerticalMargin = 0;
        public int InactiveHorizonMargin = 0;
        public int InactiveVerticalMargin = 0;

        /// <summary>
        /// Backing value for IsActive; it is false until IsActive is set, so until then the mouse
        /// handlers leave the look unchanged.
        /// </summary>
        private Boolean isActive;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for UserText and UserColor so bound views refresh; with no
        /// subscriber it does nothing.
        /// </summary>
        protected internal virtual void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        [System.ComponentModel.Bindable(true)]
        public String UserText
        {
            get { return userText; }
            set
            {
                userText = value;
                this.OnPropertyChanged("UserText");
            }
        }
        [System.ComponentModel.Bindable(true)]

        public Brush UserColor
        {
            get { return userColor; }
            set
            {
                userColor = value;
                this.OnPropertyChanged("UserColor");
            }
        }
        /// <summary>
        /// Text colour for the button; setCurrentStyle resets it to white for the three active
        /// looks and to light grey for Inactive.
        /// </summary>
        private Brush userColor = Brushes.White;
        public SolidColorBrush FillNormalBrush
        {
            get;
            set;
        }
        public Pen StrokeNormalPen
        {
            get;
            set;
        }
        public SolidColorBrush FillClickBrush
        {
            get;
            set;
        }
        public Pen StrokeClickPen
        {
            get;
            set;
        }
        public SolidColorBrush FillHoverBrush
        {
            get;
            set;
        }
        public Pen StrokeHoverPen
        {
            get;
            set;
        }
        public SolidColorBrush FillInactiveBrush
        {
            get;
            set;
        }
        public Pen StrokeInactivePen
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the look OnRender paints and is normally filled in by setCurrentStyle; it is null
        /// until a look is chosen, and a null brush or pen leaves that part undrawn.
        /// </summary>
        public SolidColorBrush FillCurrentBrush
        {
            get;
            set;
        }
        public Pen StrokeCurrentPen
        {
            get;
            set;
        }

        /// <summary>
        /// Setting true selects the Normal look and false the Inactive look, so the set*Style
        /// methods should run first, or the copied brush and pen are null.
        /// </summary>
        public Boolean IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                if (value)
                {
                    setCurrentStyle("Normal");
                }
                else
                {
                    setCurrentStyle("Inactive");
                }
            }
        }

        /// <summary>
        /// Clipping keeps the outline inside the canvas bounds; the handlers wired here drive every
        /// look change caused by the mouse.
        /// </summary>
        public StyledButtonCanvas()
        {
            this.ClipToBounds = true;
            this.MouseMove += new MouseEventHandler(StyledButtonCanvas_MouseMove);


            this.Loaded += new RoutedEventHandler(StyledButtonCanvas_Loaded);
            this.MouseEnter += new MouseEventHandler(StyledButtonCanvas_MouseEnter);
            this.MouseLeave += new MouseEventHandler(StyledButtonCanvas_MouseLeave);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(StyledButtonCanvas_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(StyledButtonCanvas_MouseLeftButtonUp);
        }

        /// <summary>
        /// Releasing returns to Hover rather than Normal, because the cursor is still over the
        /// canvas.
        /// </summary>
        private void StyledButtonCanvas_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            if (isActive)
            {
                setCurrentStyle("Hover");
            }
        }

        /// <summary>
        /// Pressing shows the Click look until the release or leave handler replaces it.
        /// </summary>
        private void StyledButtonCanvas_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (isActive)
            {
                setCurrentStyle("Click");
            }
        }

        /// <summary>
        /// Leaving restores Normal, which also ends a Click look if the cursor leaves while the
        /// button is held.
        /// </summary>
        private void StyledButtonCanvas_MouseLeave(Object sender, MouseEventArgs e)
        {
            if (isActive)
            {
                setCurrentStyle("Normal");
            }
        }

        private void StyledButtonCanvas_MouseEnter(Object sender, MouseEventArgs e)
        {
            if (isActive)
            {
                setCurrentStyle("Hover");
            }
        }

        /// <summary>
        /// Redraws once the control is in the tree, when ActualWidth and ActualHeight are known.
        /// </summary>
        private void StyledButtonCanvas_Loaded(Object sender, RoutedEventArgs e)
        {
            this.InvalidateVisual();
        }

        private void StyledButtonCanvas_MouseMove(Object sender, MouseEventArgs e)
        {
            if (down)
            {
            }
        }

        #region 渲染出圆角按钮

        protected override void OnRender(DrawingContext dc)
        {
            // Below 10 pixels in either direction nothing is drawn, leaving the canvas blank.
            if (this.ActualWidth < 10 || this.ActualHeight < 10)
            {
                return;
            }
            float width = (float)(this.ActualWidth / 2 - 5);
            float height = (float)(this.ActualHeight / 2 - 5);


            #region 渲染外层
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

            graphicsPath.AddArc(-width, -height, 16, 16, 180, 90); 	//左上↖
            graphicsPath.AddLine(-width + 8, -height, width - 8, -height);	//↑
            graphicsPath.AddArc(width - 16, -height, 16, 16, 270, 90);	//右上↗
            graphicsPath.AddLine(width, -height + 8, width, height - 8);	//→
            graphicsPath.AddArc(width - 16, height - 16, 16, 16, 0, 90);	//右↘
            graphicsPath.AddLine(width - 8, height, -width + 8, height);	//↓
            graphicsPath.AddArc(-width, height - 16, 16, 16, 90, 90); 	//左下↙
            graphicsPath.AddLine(-width, height - 16, -width, -height + 8);	//←

            try
            {
                // Paints the rounded rectangle with corner radius 10, inset on each side by the
                // current margins: for a 100 by 40 canvas with margins 2 and 3 the rectangle is
                // (2, 3, 96, 34). A margin larger than half the size gives a negative width that
                // Rect rejects with an exception, which the catch absorbs, so nothing is drawn.
                dc.DrawRoundedRectangle(FillCurrentBrush, StrokeCurrentPen, new Rect(UserHorizonMargin, UserVerticalMargin, this.ActualWidth - 2 * UserHorizonMargin, this.ActualHeight - 2 * UserVerticalMargin), 10, 10);
            }
            catch (Exception ex)
            {

            }


            #endregion


        }
        #endregion


        #region setStyle


        /// <summary>
        /// Stores the Normal look, with margins defaulting to 0; the stored values take effect only
        /// at the next setCurrentStyle call.
        /// </summary>
        public void setNormalStyle(SolidColorBrush fill, Pen stroke, int horizonMargin = 0, int verticalMargin = 0)
        {
            FillNormalBrush = fill;
            StrokeNormalPen = stroke;
            NormalHorizonMargin = horizonMargin;
            NormalVerticalMargin = verticalMargin;
        }
        public void setHoverStyle(SolidColorBrush fill, Pen stroke, int horizonMargin = 0, int verticalMargin = 0)
        {
            FillHoverBrush = fill;
            StrokeHoverPen = stroke;
            HoverHorizonMargin = horizonMargin;
            HoverVerticalMargin = verticalMargin;
        }
        public void setClickStyle(SolidColorBrush fill, Pen stroke, int horizonMargin = 0, int verticalMargin = 0)
        {
            FillClickBrush = fill;
            StrokeClickPen = stroke;
            ClickHorizonMargin = horizonMargin;
            ClickVerticalMargin = verticalMargin;
        }
        public void setInactiveStyle(SolidColorBrush fill, Pen stroke, int horizonMargin = 0, int verticalMargin = 0)
        {
            FillInactiveBrush = fill;
            StrokeInactivePen = stroke;
            InactiveHorizonMargin = horizonMargin;
            InactiveVerticalMargin = verticalMargin;
        }

        /// <summary>
        /// Gives all four looks the same fill, outline and inset, so only UserColor and hit testing
        /// still differ between them.
        /// </summary>
        public void setAllStyle(SolidColorBrush fill, Pen stroke, int horizonMargin = 0, int verticalMargin = 0)
        {
            this.setClickStyle(fill, stroke, horizonMargin, verticalMargin);
            this.setHoverStyle(fill, stroke, horizonMargin, verticalMargin);
            this.setNormalStyle(fill, stroke, horizonMargin, verticalMargin);
            this.setInactiveStyle(fill, stroke, horizonMargin, verticalMargin);
        }


        /// <summary>
        /// Copies the named look into the Current members and margins, then redraws. Names are
        /// matched case-sensitively, and an unknown name changes nothing but still triggers a
        /// redraw.
        /// </summary>
        public void setCurrentStyle(String style)
        {
            switch (style)
            {
                case "Normal":
                    FillCurrentBrush = FillNormalBrush;
                    StrokeCurrentPen = StrokeNormalPen;
                    UserHorizonMargin = NormalHorizonMargin;
                    UserVerticalMargin = NormalVerticalMargin;
                    UserColor = Brushes.White;
                    this.IsHitTestVisible = true;
                    break;
                case "Click":
                    FillCurrentBrush = FillClickBrush;
                    StrokeCurrentPen = StrokeClickPen;
                    UserHorizonMargin = ClickHorizonMargin;
                    UserVerticalMargin = ClickVerticalMargin;
                    UserColor = Brushes.White;
                    this.IsHitTestVisible = true;
                    break;
                case "Hover":
                    FillCurrentBrush = FillHoverBrush;
                    StrokeCurrentPen = StrokeHoverPen;
                    UserHorizonMargin = HoverHorizonMargin;
                    UserVerticalMargin = HoverVerticalMargin;
                    UserColor = Brushes.White;
                    this.IsHitTestVisible = true;
                    break;
                // Inactive greys the text and turns hit testing off, so the canvas stops receiving
                // mouse events until IsActive is set true again.
                case "Inactive":
                    FillCurrentBrush = FillInactiveBrush;
                    StrokeCurrentPen = StrokeInactivePen;
                    UserHorizonMargin = InactiveHorizonMargin;
                    UserVerticalMargin = InactiveVerticalMargin;
                    UserColor = new SolidColorBrush(Color.FromArgb(255, 227, 227, 227));
                    this.IsHitTestVisible = false;
                    break;
                default:
                    break;

            }
            this.InvalidateVisual();



        }



        #endregion
    }
}
