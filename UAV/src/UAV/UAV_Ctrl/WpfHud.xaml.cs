/*
 * Draws a flight display into this WPF control: a banked horizon with a pitch ladder, a roll scale
 * with a fixed pointer, an aircraft symbol, a heading tape, and airspeed and altitude tapes.
 * updateView copies flight values from CStaticApp.comPort.MAV.cs into the fields, or zeros when
 * neither connected nor in log-read mode, and calls InvalidateVisual only when no paint is pending
 * and the last one ended more than 30 ms earlier. WPF then calls OnRender, which stores its
 * DrawingContext in dc and runs doPaint. The helpers all draw through that shared dc, so they only
 * work during a render pass. doPaint pairs each group of pushes with a ResetTransform(count) call
 * that pops the same number.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// WpfHud.xaml 的交互逻辑
    /// </summary>
    public partial class WpfHud : UserControl
    {
        /// <summary>
        /// Used only to record exceptions caught while painting or invalidating.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Reads the default value registered for DependencyObject in the property metadata instead
        /// of asking this instance.
        /// </summary>
        private bool IsInDesignMode
        {
            get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
        }

        private float _roll;
        public float roll
        {
            get { return _roll; }
            // Outside design mode the setter only stores the value; at run time repaints are
            // requested by updateView's throttle.
            set { _roll = value; if (this.IsInDesignMode) this.InvalidateVisual(); }
        }

        private float _pitch;
        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; if (this.IsInDesignMode) this.InvalidateVisual(); }
        }
        private float _heading;
        public float heading
        {
            get { return _heading; }
            set { _heading = value; if (this.IsInDesignMode) this.InvalidateVisual(); }
        }
        /// <summary>
        /// 起飞点海拔
        /// </summary>
        public float groundalt { get; set; }

        /// <summary>
        /// These are written only by updateView and read by doPaint; unlike roll, pitch and heading
        /// they have no properties.
        /// </summary>
        private float _targetheading;
        private float _alt;
        private float _targetalt;
        private float _airspeed;
        private float _targetspeed;

        /// <summary>
        /// blackPen, greenPen and redPen are replaced with new Pen objects at the start of every
        /// paint.
        /// </summary>
        System.Windows.Media.Pen blackPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 2);
        System.Windows.Media.Pen greenPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Green, 2);
        System.Windows.Media.Pen redPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 2);
        System.Windows.Media.Pen whitePen2 = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 2);
        System.Windows.Media.Pen whitePen1 = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 1);
        /// <summary>
        /// linePen1 and linePen2 draw the short and long ticks on the heading, speed and altitude
        /// tapes.
        /// </summary>
        System.Windows.Media.Pen linePen1 = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 101, 125, 143)), 1);
        System.Windows.Media.Pen linePen2 = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 101, 125, 143)), 2);
        /// <summary>
        /// skyPen draws the ladder rungs above zero and groundPen the rungs below zero.
        /// </summary>
        System.Windows.Media.Pen skyPen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 120, 224, 255)), 1);
        System.Windows.Media.Pen groundPen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 243, 220, 80)), 1);

        /// <summary>
        /// drawstring reads only this font's Name; the size of 10 set here has no effect on drawn
        /// text.
        /// </summary>
        System.Drawing.Font font = new System.Drawing.Font("微软雅黑", 10);
        /// <summary>
        /// Always refers to this control, so the graphicsObject calls in doPaint go to the helper
        /// methods below.
        /// </summary>
        WpfHud graphicsObject;
        /// <summary>
        /// Holds the context for the current render pass. doPaint may point it at a DrawingGroup
        /// context for a while and then restores it.
        /// </summary>
        System.Windows.Media.DrawingContext dc;
        public WpfHud()
        {
            this.InitializeComponent();
            graphicsObject = this;
        }

        /// <summary>
        /// Set when each paint finishes; updateView compares it with the current time to space out
        /// repaints.
        /// </summary>
        DateTime lastInvalidTime = DateTime.MinValue;
        /// <summary>
        /// Pops entries from dc until Pop throws, which ends the loop; the exception is swallowed
        /// and the count is not used.
        /// </summary>
        public void ResetTransform()
        {
            int count = 0;
            try
            {
                while (true)
                {
                    dc.Pop();
                    count++;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Pops exactly count entries. Each PushClip, TranslateTransform and RotateTransform call
        /// adds one entry, so count must match the pushes made since the last reset. An exception
        /// from Pop is swallowed and ends the loop.
        /// </summary>
        public void ResetTransform(int count)
        {
            try
            {
                while (count-- > 0)
                {
                    dc.Pop();
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Fills a rectangle from (-ActualWidth, -ActualHeight) at twice the control's size. Drawn
        /// before any transform, it covers the whole control area.
        /// </summary>
        public void Clear(System.Windows.Media.Color color)
        {

            dc.DrawRectangle(
                new System.Windows.Media.SolidColorBrush(color),
                null,
                new System.Windows.Rect(new System.Windows.Point(-this.ActualWidth, -this.ActualHeight), new System.Windows.Size(2 * this.ActualWidth, 2 * this.ActualHeight)));
        }
        /// <summary>
        /// Pushes one entry onto dc that a later ResetTransform must pop.
        /// </summary>
        public void TranslateTransform(double x, double y)
        {
            dc.PushTransform(new System.Windows.Media.TranslateTransform(x, y));
        }
        /// <summary>
        /// Pushes one rotation in degrees about (centerX, centerY) in the current coordinates.
        /// Positive angles turn clockwise on screen.
        /// </summary>
        public void RotateTransform(double angle, double centerX, double centerY)
        {
            dc.PushTransform(new System.Windows.Media.RotateTransform(angle, centerX, centerY));
        }
        public void DrawLine(System.Windows.Media.Pen penn, double x1, double y1, double x2, double y2)
        {
            dc.DrawLine(penn, new System.Windows.Point(x1, y1), new System.Windows.Point(x2, y2));
        }
        /// <summary>
        /// Builds FormattedText in the typeface named by font.Name at 1.5 times fontsize, so a
        /// fontsize of 6 gives 9 DIPs. The text is left-aligned, with its top-left corner at (x,
        /// y).
        /// </summary>
        void drawstring(string text, System.Drawing.Font font, float fontsize, System.Windows.Media.SolidColorBrush brush, double x, double y)
        {
            var aa = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-US"), FlowDirection.LeftToRight, new Typeface(font.Name), fontsize * 1.5, brush);
            aa.TextAlignment = TextAlignment.Left;
            dc.DrawText(aa, new System.Windows.Point(x, y));
        }
        /// <summary>
        /// Fills the polygon through the points with no outline; a null list or one with fewer than
        /// three points draws nothing. The fill closes the shape even though the figure is left
        /// open.
        /// </summary>
        public void FillPolygon(System.Windows.Media.Brush brushh, System.Windows.Point[] list)
        {
            if (list == null || list.Length <= 2)
                return;
            System.Windows.Media.StreamGeometry geo = new System.Windows.Media.StreamGeometry();
            using (System.Windows.Media.StreamGeometryContext ctx = geo.Open())
            {
                ctx.BeginFigure(list[0], true, false);
                for (int i = 1; i < list.Length; i++)
                {
                    ctx.LineTo(list[i], true, true);
                }
            }
            dc.DrawGeometry(brushh, null, geo);
        }
        public void FillRectangle(System.Windows.Media.Brush brushh, System.Windows.Rect rectf)
        {
            dc.DrawRectangle(brushh, null, rectf);
        }
        /// <summary>
        /// dc is valid only during this call; doPaint and all the helpers depend on it being set
        /// here first.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            dc = drawingContext;
            doPaint();
        }
        /// <summary>
        /// Set by updateView just before InvalidateVisual and cleared at the end of doPaint, so no
        /// further invalidation is requested until the pending paint has run.
        /// </summary>
        bool isOnPaint = false;
        private void doPaint()
        {
            // Keeps the render context so it can be restored after drawing may have been
            // redirected into tmpdg.
            var tmpdc = dc;
            var tmpdg = new System.Windows.Media.DrawingGroup();
            using (DrawingContext ndc = tmpdg.Open())
            {
                // A negative key state is taken as Control held down. In that case everything is
                // drawn into the DrawingGroup and replayed onto the render context after the try
                // block.
                if (CStaticApp.GetKeyState(CStaticApp.VK_CONTROL) < 0)
                {
                    dc = ndc;
                }
                bool hasdata = false;
                try
                {
                    System.Windows.Media.Color col = System.Windows.Media.Color.FromArgb(255, 9, 42, 75);
                    graphicsObject.Clear(col);

                    // NaN angles are replaced by 0 in the backing fields, which gives the
                    // transforms and ladder arithmetic finite values. The setters and their
                    // invalidation are skipped here.
                    if (float.IsNaN(_roll) || float.IsNaN(_pitch) || float.IsNaN(_heading))
                    {
                        hasdata = true;
                        _roll = 0;
                        _pitch = 0;
                        _heading = 0;
                    }


                    // The clip has fixed control coordinates, (77, 42) with size 185×190 and
                    // corner radius 15, and does not scale with the control. It is pushed before
                    // the translation, so it stays unrotated.
                    System.Windows.Media.RectangleGeometry rect = new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(new System.Windows.Point(77, 42), new System.Windows.Size(185, 190)), 15, 15);
                    dc.PushClip(rect);


                    // After the clip, this translation and this rotation make three pushes, which
                    // the ResetTransform(3) below pops. The rotation by -roll banks the horizon
                    // opposite to the aircraft.
                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    graphicsObject.RotateTransform(-_roll, 0, 0);
                    // For ActualHeight 270, fontstep is 6 and textoffset is 1. Both offset and
                    // size the text throughout the display.
                    int fontstep = (int)(this.ActualHeight / 40);
                    int textoffset = fontstep - 5;
                    // pitch0 is pixels per degree, negative and truncated. ActualHeight 270 gives
                    // -3, so horizonY = 3·pitch, and pitch 10 moves the horizon 30 px down. Heights
                    // under 89.1 give 0, and then the horizon and ladder do not move.
                    float pitch0 = (int)(-this.ActualHeight / 89.1F);
                    float horizonY = -_pitch * pitch0;
                    // These halves are truncated to whole numbers. Drawing positions use them
                    // together with Width/2, so with an even Width the two match exactly.
                    int halfWidth = (int)(this.ActualWidth / 2);
                    int halfHeight = (int)(this.ActualHeight / 2);

                    System.Windows.Media.SolidColorBrush brush = System.Windows.Media.Brushes.White;
                    // This blue fills the heading, speed and altitude readout boxes. The pen built
                    // from it becomes the aircraft-symbol pen.
                    System.Windows.Media.SolidColorBrush brush0 = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 104, 191));
                    System.Windows.Media.Pen pen = new System.Windows.Media.Pen(brush0, 2);


                    // New pens each paint, so any Thickness changes from the previous paint do not
                    // carry over.
                    blackPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 2);
                    greenPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.LightGreen, 2);
                    redPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 2);
                    System.Windows.Media.SolidColorBrush brush2 = System.Windows.Media.Brushes.White;
                    System.Windows.Media.Pen whitePen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 1);


                    //绘制主视图
                    System.Windows.Rect rect1 = new System.Windows.Rect(-halfWidth * 2 + 35, -halfHeight * 2 + 35, this.Width * 2 - 35, halfHeight * 2 + horizonY);
                    // The sky's bottom edge is horizonY + 35, so it overlaps the ground by 35 px. The
                    // ground is drawn afterwards, which puts the visible boundary at horizonY; keep
                    // this order.
                    if (rect1.Height != 0)
                    {
                        System.Windows.Media.LinearGradientBrush brush3 = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Color.FromArgb(255, 23, 201, 255), System.Windows.Media.Color.FromArgb(255, 23, 201, 255), new System.Windows.Point(0, rect1.Top), new System.Windows.Point(0, rect1.Bottom));
                        dc.DrawRectangle(brush3, null, rect1);
                    }
                    // With a 340×270 control and horizonY 30, hh is 205, so the ground covers y 30
                    // to 235. A negative hh is clamped to a zero height and the ground is skipped.
                    double hh = halfHeight * 2 - horizonY - 35;
                    rect1 = new System.Windows.Rect(-halfWidth * 2 + 35, horizonY, this.Width * 2 - 35, hh >= 0 ? hh : 0);
                    if (rect1.Height != 0)
                    {
                        System.Windows.Media.LinearGradientBrush brush3 = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Color.FromArgb(255, 175, 157, 47), System.Windows.Media.Color.FromArgb(255, 175, 157, 47), new System.Windows.Point(0, rect1.Top), new System.Windows.Point(0, rect1.Bottom));
                        dc.DrawRectangle(brush3, null, rect1);
                    }

                    //还原视图
                    graphicsObject.ResetTransform(3);

                    // The ladder is drawn under a second clip, translation and rotation set up
                    // exactly as for the horizon; ResetTransform(3) pops all three afterwards.
                    dc.PushClip(rect);

                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    graphicsObject.RotateTransform(-_roll, 0, 0);
                    //绘制俯仰角
                    int longRungHalf = (int)(this.Width * 0.147);
                    int shortRungHalf = (int)(this.Width * 0.095);
                    // Only rungs from 29° below to 15° above the current pitch are drawn. A rung's
                    // y is horizonY + rungPitch·pitch0, so the rung equal to the pitch lands at y 0. With
                    // pitch0 -3 and pitch 10, the 20 rung sits at -30.
                    for (int rungPitch = -90; rungPitch <= 90; rungPitch += 5)
                    {
                        if (rungPitch >= _pitch - 29 && rungPitch <= _pitch + 15)
                        {
                            // The 10° rungs get a line and labels on both sides. The 0 rung gets
                            // labels only, because the sky and ground boundary already marks it.
                            if (rungPitch % 10 == 0)
                            {
                                if (rungPitch != 0)
                                {
                                    if (rungPitch > 0)
                                    {
                                        // Width/2 - halfWidth is zero for an even Width, so each
                                        // rung runs from -longRungHalf to +longRungHalf around the
                                        // centre.
                                        graphicsObject.DrawLine(skyPen, this.Width / 2.0F - longRungHalf - halfWidth, horizonY + rungPitch * pitch0, this.Width / 2.0F + longRungHalf - halfWidth, horizonY + rungPitch * pitch0);
                                    }
                                    else
                                    {
                                        graphicsObject.DrawLine(groundPen, this.Width / 2.0F - longRungHalf - halfWidth, horizonY + rungPitch * pitch0, this.Width / 2.0F + longRungHalf - halfWidth, horizonY + rungPitch * pitch0);
                                    }
                                }

                                // With Width 340 and textoffset 1, the left label starts at x -75
                                // and the right one at x 50, 9 px above the rung's y.
                                drawstring(rungPitch.ToString().PadLeft(3), font, 6, brush, this.Width / 2.0F - longRungHalf - 25 - halfWidth - (int)(textoffset * 1.7), horizonY + rungPitch * pitch0 - 8 - textoffset);
                                drawstring(rungPitch.ToString().PadLeft(3), font, 6, brush, -(this.Width / 2.0F - longRungHalf - 0 - halfWidth - (int)(textoffset * 1.7)), horizonY + rungPitch * pitch0 - 8 - textoffset);
                            }
                            else
                            {
                                // The 5° rungs between the tens are shorter and have no labels.
                                if (rungPitch > 0)
                                {
                                    graphicsObject.DrawLine(skyPen, this.Width / 2.0F - shortRungHalf - halfWidth, horizonY + rungPitch * pitch0, this.Width / 2.0F + shortRungHalf - halfWidth, horizonY + rungPitch * pitch0);
                                }
                                else
                                {
                                    graphicsObject.DrawLine(groundPen, this.Width / 2.0F - shortRungHalf - halfWidth, horizonY + rungPitch * pitch0, this.Width / 2.0F + shortRungHalf - halfWidth, horizonY + rungPitch * pitch0);
                                }
                            }
                        }
                    }



                    // Pops the ladder's clip, translation and rotation, then sets up a plain
                    // centre translation with no clip for the roll scale.
                    graphicsObject.ResetTransform(3);
                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    //绘制roll指针值
                    System.Windows.Point[] points = new System.Windows.Point[3];
                    // longRungHalf and shortRungHalf are reused here with new meanings. For a
                    // height of 270, longRungHalf becomes 4 and centreRadius becomes 88.
                    longRungHalf = (int)(this.ActualHeight / 66);
                    int centreRadius = (int)(this.Height / 15.0F * 4.9F);
                    shortRungHalf = longRungHalf + 2;
                    //还原圆心
                    points[0] = new System.Windows.Point(0, (int)(-halfHeight * 0.6));
                    points[1] = new System.Windows.Point((int)(-halfWidth * 0.04), (int)(-halfHeight * 0.67));
                    points[2] = new System.Windows.Point((int)(halfWidth * 0.04), (int)(-halfHeight * 0.67));
                    redPen.Thickness = 2;
                    if (Math.Abs(_roll) > 45)
                    {
                        redPen.Thickness = 4;
                    }
                    redPen.Thickness = 2;
                    int[] array = new int[]
                    {
        -60,
        -55,
        -50,
        -45,
        -40,
        -35,
        -30,
        -25,
        -20,
        -15,
        -10,
        -5,
        0,
        5,
        10,
        15,
        20,
        25,
        30,
        35,
        40,
        45,
        50,
        55,
        60
                    };
                    // Pops the translation from above, so each pass of the loop starts from the
                    // untransformed context.
                    graphicsObject.ResetTransform(1);
                    // Each 5° mark is rotated by rollMark - roll, so the mark equal to the current
                    // roll stands straight up under the pointer. Only marks within 45° of roll are
                    // drawn. Multiples of 20 get a long tick and a label, made positive on both
                    // sides by Math.Abs. Remainders of ±10 get a short tick; C# % keeps the
                    // dividend's sign, so -10 % 20 is -10.
                    for (int rollMark = -180; rollMark <= 180; rollMark += 5)
                    {
                        // Each pass pushes its own translation and rotation and pops both with
                        // ResetTransform(2), so the rotations do not add up. With roll 0, mark 20
                        // is turned 20° clockwise from straight up.
                        graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                        graphicsObject.RotateTransform(rollMark - _roll, 0, 0);

                        if (Math.Abs(rollMark - roll) <= 45)
                        {
                            if (rollMark % 20 == 0)
                            {
                                // Labels sit at radius 0.61·halfHeight and are moved left by
                                // fontstep to centre them roughly on the tick.
                                drawstring(Math.Abs(rollMark).ToString("0").PadLeft(2), font, 6, brush, -fontstep, (float)(-halfHeight * 0.61));
                            }

                            if (rollMark % 20 == 0)
                            {
                                // Long ticks run from radius 0.67 to 0.62·halfHeight and short
                                // ticks from 0.67 to 0.64·halfHeight.
                                graphicsObject.DrawLine(whitePen2, 0, -halfHeight * 0.67, 0, -halfHeight * 0.62);
                            }
                            else if (rollMark % 20 == 10 || rollMark % 20 == -10)
                            {
                                graphicsObject.DrawLine(whitePen1, 0, -halfHeight * 0.67, 0, -halfHeight * 0.64);
                            }
                        }
                        graphicsObject.ResetTransform(2);
                    }
                    // The pointer is drawn with a translation only, so it stays fixed while the
                    // scale turns beneath it.
                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    graphicsObject.FillPolygon(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 13, 37, 59)), points);

                    //绘制飞机中心
                    System.Windows.Rect rect2 = new System.Windows.Rect(-(longRungHalf * 3 + centreRadius), -(longRungHalf * 3 + centreRadius), (centreRadius + longRungHalf * 3) * 2, (centreRadius + longRungHalf * 3) * 2);
                    graphicsObject.ResetTransform(1);
                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    // A square halfWidth on a side, centred on the origin; only its Left and Right
                    // give the wing end points.
                    System.Windows.Rect rect3 = new System.Windows.Rect(-halfWidth / 2, -halfWidth / 2, halfWidth, halfWidth);
                    // redPen2 is the same Pen object as pen, so setting Thickness to 4 also
                    // changes pen.
                    System.Windows.Media.Pen redPen2 = pen;
                    redPen2.Thickness = 4;
                    // The two wing lines run from the centre to x = ±(halfWidth/2 - halfWidth/3), y =
                    // halfHeight/10. With halfWidth 170 and halfHeight 135, they end at (29, 13) and (-29, 13).
                    graphicsObject.DrawLine(redPen2, -1, 0, rect3.Right - halfWidth / 3, halfHeight / 10);
                    graphicsObject.DrawLine(redPen2, 1, 0, rect3.Left + halfWidth / 3, halfHeight / 10);
                    //还原视图
                    graphicsObject.ResetTransform(1);
                    //绘制heading
                    System.Windows.Rect rect4 = new System.Windows.Rect(0, 0, this.Width - 0, this.Height / 14.0F);
                    System.Windows.Media.SolidColorBrush solidBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(85, 255, 255, 255));
                    // pixelsPerDegree is pixels per degree, with 90° spread across the width less 10 px;
                    // width 340 gives about 3.67 px/°. leftHeading is the leftmost degree, so the
                    // current heading sits 45° in, under the readout box.
                    float pixelsPerDegree = (float)(rect4.Width - 10) / 90f;
                    int leftHeading = (int)Math.Round((double)(_heading - 45), 1);
                    float headingTextY = (float)(halfHeight * 0.146);
                    if (_targetheading < leftHeading)
                    {
                        greenPen.Thickness = 6;
                    }
                    if (_targetheading > _heading + 60)
                    {
                        greenPen.Thickness = 6;
                    }
                    // The readout box spans 0.92 to 1.08·halfWidth, centred on the middle of the
                    // control. With halfWidth 170 and halfHeight 135, it is at (156.4, 19.71),
                    // 27.2 wide and 13.5 high.
                    System.Windows.Rect rect5 = new System.Windows.Rect((float)(0.92 * halfWidth), (float)(0.146 * halfHeight), (float)(0.16 * halfWidth), (float)(halfHeight * 0.1));
                    // At a multiple of 45° the box is filled before the tape, so ticks draw over
                    // it, and it shows a compass letter in place of a number. Math.Round uses
                    // banker's rounding, so 44.5 rounds to 44.
                    if ((int)Math.Round((double)_heading, 0) % 45 == 0)
                    {
                        FillRectangle(brush0, rect5);
                        // The heading is normalised to 0–359: -45 becomes 315 and 360 becomes 0,
                        // then the matching letter is chosen.
                        int compassHeading = (int)Math.Round((double)_heading, 0);
                        if (compassHeading < 0)
                        {
                            compassHeading += 360;
                        }
                        compassHeading = compassHeading % 360;
                        if (compassHeading == 0)
                        {
                            // The letter uses the same x as the numeric readout: -5 +
                            // 45·pixelsPerDegree - textoffset. With width 340 and textoffset 1,
                            // that is 159.
                            drawstring(("N").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                        else if (compassHeading == 45)
                        {
                            drawstring(("NE").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                        else if (compassHeading == 90)
                        {
                            drawstring(("E").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                        else if (compassHeading == 135)
                        {
                            drawstring(("SE").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                        else if (compassHeading == 180)
                        {
                            drawstring(("S").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                        else if (compassHeading == 225)
                        {
                            drawstring(("SW").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);

                        }
                        else if (compassHeading == 270)
                        {
                            drawstring(("W").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);

                        }
                        else if (compassHeading == 315)
                        {
                            drawstring(("NW").PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                        }
                    }
                    // The loop runs to heading + 60, but only ticks whose x falls between 0.4·halfWidth
                    // and 1.6·halfWidth are drawn.
                    for (int tapeHeading = leftHeading; tapeHeading <= _heading + 60; tapeHeading++)
                    {
                        // With halfWidth 170 and width 340, the visible window is x 68 to 272.
                        // That covers degrees leftHeading+18 to leftHeading+72, about 27° each
                        // side of the heading, and the heading lands at x 170.
                        if (rect4.Left + 5 + pixelsPerDegree * (float)(tapeHeading - leftHeading) >= halfWidth * 0.4 && rect4.Left + 5 + pixelsPerDegree * (float)(tapeHeading - leftHeading) <= halfWidth * 1.6)
                        {
                            if (tapeHeading % 10 == 0)
                            {
                                // The 10° ticks run from 0.0356 to 0.143·halfHeight. The 5° ticks
                                // below stop shorter, at 0.107.
                                graphicsObject.DrawLine(linePen2, rect4.Left + 5 + pixelsPerDegree * (tapeHeading - leftHeading), halfHeight * 0.0356, rect4.Left + 5 + pixelsPerDegree * (tapeHeading - leftHeading), halfHeight * 0.143);
                                // Labels are normalised, so tick -10 reads 350 and tick 370 reads
                                // 10.
                                int compassHeading = tapeHeading;
                                if (compassHeading < 0)
                                {
                                    compassHeading += 360;
                                }
                                compassHeading = compassHeading % 360;
                                // The number is left out only for a multiple of 90 equal to the
                                // rounded heading, where the compass letter already fills that
                                // spot. At 45°, 135° and so on, no 10° tick falls there.
                                if (tapeHeading % 90 != 0 || tapeHeading != (int)Math.Round((double)_heading, 0))
                                    drawstring((compassHeading % 360).ToString().PadLeft(3), font, fontstep / 1, brush, rect4.Left - 5 + pixelsPerDegree * (tapeHeading - leftHeading) - textoffset, headingTextY);
                            }
                            else if (tapeHeading % 5 == 0)
                            {
                                graphicsObject.DrawLine(linePen1, rect4.Left + 5 + pixelsPerDegree * (tapeHeading - leftHeading), halfHeight * 0.0356, rect4.Left + 5 + pixelsPerDegree * (tapeHeading - leftHeading), halfHeight * 0.107);
                            }
                        }
                    }

                    // For other headings the box is filled after the tape, covering the ticks
                    // under it. ToString("0") then rounds the heading, so 123.6 shows as 124.
                    if ((int)Math.Round((double)_heading, 0) % 45 != 0)
                    {
                        FillRectangle(brush0, rect5);
                        drawstring((heading % 360).ToString("0").PadLeft(3), font, fontstep, brush, rect4.Left - 5 + pixelsPerDegree * 45 - textoffset, headingTextY);
                    }

                    //绘制速度
                    System.Windows.Rect rectV = new System.Windows.Rect(0, (int)(halfHeight * 0.36), this.Width / 10.0F, (int)(halfHeight * 0.64 * 2));
                    // The speed readout is a pentagon 14 px high, centred on y 0 and pointing
                    // left. With halfWidth 170, it spans x 71 to 93 with its tip at 62, next to
                    // the long ticks at 64.
                    System.Windows.Point[] points1 = new System.Windows.Point[5];
                    points1[0] = new System.Windows.Point((int)(halfWidth * 0.43) - 2, -7);
                    points1[1] = new System.Windows.Point((int)(halfWidth * 0.56 - 2), -7);
                    points1[2] = new System.Windows.Point((int)(halfWidth * 0.56 - 2), +7);
                    points1[3] = new System.Windows.Point((int)(halfWidth * 0.43 - 2), 7);
                    points1[4] = new System.Windows.Point((int)(halfWidth * 0.38 - 2), 0);
                    // Puts the origin at the left edge and vertical centre; ResetTransform(1)
                    // after the readout pops it.
                    graphicsObject.TranslateTransform(0, this.Height / 2.0F);
                    // 26 units span the tape height. Unit i sits at y = 0.64·halfHeight - unitline·(i -
                    // beginline) from the vertical centre, with beginline at the bottom. For
                    // example, halfHeight 135 gives a height of 172 and unitline ≈ 6.62. Speed 20 gives
                    // beginline 7, which puts the 20 mark about 0.4 px below centre.
                    int linenum = 26;
                    float speed = _airspeed;
                    float unitline = (float)rectV.Height / linenum;
                    int beginline = (int)speed - linenum / 2;
                    // When the target speed is below the lowest tick, a green marker is drawn at
                    // the tape's bottom edge. The next check puts it at the top edge when the
                    // target is above. Speed 30 gives beginline 17, so a target of 10 gets the
                    // bottom marker at y 86.
                    if (beginline > _targetspeed)
                    {
                        greenPen.Thickness = 2;
                        graphicsObject.DrawLine(greenPen, halfWidth * 0.25, rectV.Height / 2.0F, halfWidth * 0.4, rectV.Height / 2.0F);
                    }
                    if (speed + linenum / 2 < _targetspeed)
                    {
                        greenPen.Thickness = 2;
                        graphicsObject.DrawLine(greenPen, halfWidth * 0.25, -rectV.Height / 2.0F, halfWidth * 0.4, -rectV.Height / 2.0F);
                    }
                    // The loop steps one unit at a time and skips values below zero. Multiples of
                    // 5 get a long tick and a label. Values with remainder 2 get a short tick half
                    // a unit further up, so 7 draws at 7.5, midway between 5 and 10.
                    for (int i = beginline; i <= speed + linenum / 2; i++)
                    {
                        if (i >= 0)
                        {
                            // The target marker is placed at the truncated target, so 42.9 marks
                            // 42.
                            if (i == (int)_targetspeed)
                            {
                                greenPen.Thickness = 2;
                                graphicsObject.DrawLine(greenPen, halfWidth * 0.25, halfHeight * 0.64 - unitline * (i - beginline), halfWidth * 0.4, halfHeight * 0.64 - unitline * (i - beginline));
                            }
                            if (i % 5 == 0)
                            {
                                graphicsObject.DrawLine(linePen2, (int)(halfWidth * 0.38), halfHeight * 0.64 - unitline * (i - beginline), (int)(halfWidth * 0.292), halfHeight * 0.64 - unitline * (i - beginline));
                                drawstring(i.ToString().PadLeft(3), font, fontstep, brush, (int)(halfWidth * 0.15), (int)(halfHeight * 0.64 - unitline * (i - beginline) - 7 - textoffset));
                            }
                            else if (i % 5 == 2 || i % 5 == -2)
                            {
                                graphicsObject.DrawLine(linePen1, (int)(halfWidth * 0.38), halfHeight * 0.64 - unitline * (i + (i > 0 ? +0.5 : -0.5) - beginline), (int)(halfWidth * 0.32), halfHeight * 0.64 - unitline * (i + (i > 0 ? +0.5 : -0.5) - beginline));
                            }
                        }
                    }
                    // The box is filled after the ticks so it covers them. The readout is the
                    // truncated speed, so 23.9 shows 23.
                    graphicsObject.FillPolygon(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 104, 191)), points1);
                    drawstring(((int)speed).ToString("0").PadLeft(2), font, 8, System.Windows.Media.Brushes.White, (int)(halfWidth * 0.45), -9);
                    //还原视图
                    graphicsObject.ResetTransform(1);

                    //绘制高度
                    rectV = new System.Windows.Rect(this.Width - this.Width / 10, (int)(halfHeight * 0.36), this.Width / 10, (int)(halfHeight * 0.64 * 2));
                    graphicsObject.TranslateTransform(0, this.Height / 2.0F);
                    linenum = 26;
                    unitline = (float)rectV.Height / linenum;
                    // Unlike the speed loop, this loop does not skip negative values. A value of
                    // -2 has remainder -2, so its short tick is drawn at -2.5.
                    beginline = (int)_alt - linenum / 2;
                    if (beginline > _targetalt)
                    {
                        greenPen.Thickness = 2;
                        graphicsObject.DrawLine(greenPen, halfWidth * 1.6, rectV.Height / 2.0F, halfWidth * 1.75, rectV.Height / 2.0F);
                    }
                    if (_alt + linenum / 2 < _targetalt)
                    {
                        greenPen.Thickness = 2;
                        graphicsObject.DrawLine(greenPen, halfWidth * 1.6, -rectV.Height / 2.0F, halfWidth * 1.75, -rectV.Height / 2.0F);
                    }
                    bool flag5 = false;
                    for (int i = beginline; i <= _alt + linenum / 2; i++)
                    {
                        // The target marker uses Math.Round, not truncation, so a target of 99.6
                        // marks 100.
                        if (i == (int)Math.Round(_targetalt))
                        {
                            greenPen.Thickness = 2;
                            graphicsObject.DrawLine(greenPen, halfWidth * 1.6, halfHeight * 0.64 - unitline * (i - beginline), halfWidth * 1.75, halfHeight * 0.64 - unitline * (i - beginline));
                        }


                        if (i % 5 == 0)
                        {
                            graphicsObject.DrawLine(linePen2, (int)(halfWidth * 1.62), halfHeight * 0.64 - unitline * (i - beginline), (int)(halfWidth * 1.71), halfHeight * 0.64 - unitline * (i - beginline));
                            // Labels have no padding and start right of the long ticks, at
                            // 1.72·halfWidth.
                            drawstring(i.ToString(), font, fontstep, brush, (int)(halfWidth * 1.72), (int)(halfHeight * 0.64 - unitline * (i - beginline) - 8 - textoffset));
                        }
                        else if (i % 5 == 2 || i % 5 == -2)
                        {
                            graphicsObject.DrawLine(linePen1, (int)(halfWidth * 1.62), halfHeight * 0.64 - unitline * ((i + (i > 0 ? +0.5 : -0.5)) - beginline), (int)(halfWidth * 1.68), halfHeight * 0.64 - unitline * ((i + (i > 0 ? +0.5 : -0.5)) - beginline));
                        }
                    }



                    greenPen.Thickness = 4;
                    // Same shape as the speed box, but without the 2 px shift and with a right
                    // edge at 0.57. The transform below mirrors it onto the right side.
                    points1[0] = new System.Windows.Point((int)(halfWidth * 0.43), -7);
                    points1[1] = new System.Windows.Point((int)(halfWidth * 0.57), -7);
                    points1[2] = new System.Windows.Point((int)(halfWidth * 0.57), +7);
                    points1[3] = new System.Windows.Point((int)(halfWidth * 0.43), 7);
                    points1[4] = new System.Windows.Point((int)(halfWidth * 0.38), 0);

                    //还原视图
                    graphicsObject.ResetTransform(1);
                    // Translating to the right edge and rotating 180° maps (x, y) to (Width - x,
                    // -y), mirroring the speed box. With Width equal to 2·halfWidth, the tip at
                    // 0.38·halfWidth lands at 1.62·halfWidth, where the altitude ticks start.
                    graphicsObject.TranslateTransform(this.Width, this.Height / 2.0F);
                    graphicsObject.RotateTransform(180, 0, 0);
                    graphicsObject.FillPolygon(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 0, 104, 191)), points1);
                    //还原视图
                    graphicsObject.ResetTransform(2);
                    graphicsObject.TranslateTransform(0, this.Height / 2.0F);
                    // At x 1.45·halfWidth the text sits inside the mirrored box, which spans 1.43
                    // to 1.57·halfWidth. The altitude is truncated, so 120.8 shows 120.
                    drawstring(((int)_alt).ToString("0"), font, 8, System.Windows.Media.Brushes.White, (int)(halfWidth * 1.45), -9);

                    //还原视图
                    graphicsObject.ResetTransform(1);
                    //绘制其他
                    graphicsObject.TranslateTransform(this.Width / 2.0F, this.Height / 2.0F);
                    // The captions come from resources, sized halfWidth/20: for halfWidth 170 that
                    // is 8, drawn at 12. They sit in the upper-left and upper-right corners of the
                    // centred coordinates.
                    drawstring(UAV.Properties.Resources.TextAirspeed, font, halfWidth / 20, brush, (float)(-halfWidth * 0.86), (float)(-halfHeight * 0.85));
                    drawstring(UAV.Properties.Resources.TextAltitude, font, halfWidth / 20, brush, (float)(halfWidth * 0.7), (float)(-halfHeight * 0.85));

                    // Pops the last translation; after a full pass, every push made in this paint
                    // has been popped.
                    graphicsObject.ResetTransform(1);
                }
                catch (Exception ex)
                {
                    // An exception stops the rest of the frame and is logged. isOnPaint is still
                    // cleared below, so later repaints can be requested.
                    log.Error("hud error " + ex.ToString());
                }
            }
            // Restores the render context. If Control was held, the group recorded above is then
            // drawn onto it in one call.
            dc = tmpdc;
            if (CStaticApp.GetKeyState(CStaticApp.VK_CONTROL) < 0)
            {
                dc.DrawDrawing(tmpdg);
            }
            // The timestamp and cleared flag open the 30 ms window that updateView checks before
            // invalidating again.
            lastInvalidTime = DateTime.Now;
            isOnPaint = false;
        }
        /// <summary>
        /// Stores fresh values on every call but repaints only when allowed. If a paint ended at t,
        /// a call at t+20 ms stores values without invalidating, and they are drawn at the next
        /// paint. roll, pitch and heading go through their properties; the other fields are set
        /// directly.
        /// </summary>
        public void updateView()
        {
            if (CStaticApp.IsConnected || CStaticApp.comPort.logreadmode)
            {
                roll = CStaticApp.comPort.MAV.cs.roll;
                pitch = CStaticApp.comPort.MAV.cs.pitch;
                heading = CStaticApp.comPort.MAV.cs.yaw;
                groundalt = CStaticApp.comPort.MAV.cs.HomeAlt;
                _targetheading = CStaticApp.comPort.MAV.cs.nav_bearing;
                _alt = CStaticApp.comPort.MAV.cs.alt;
                _targetalt = CStaticApp.comPort.MAV.cs.targetalt;
                _airspeed = CStaticApp.comPort.MAV.cs.airspeed;
                _targetspeed = CStaticApp.comPort.MAV.cs.targetairspeed;
            }
            else
            {
                // Without a connection or log playback, every value is zeroed, so the display
                // shows level flight, heading 0, and zero speed and altitude.
                roll = 0;
                pitch = 0;
                heading = 0;
                groundalt = 0;
                _targetheading = 0;
                _alt = 0;
                _targetalt = 0;
                _airspeed = 0;
                _targetspeed = 0;
            }
            if (!isOnPaint && lastInvalidTime.AddMilliseconds(30) < DateTime.Now)
            {
                // Set before invalidating, so later calls do not queue more repaints until doPaint
                // clears it.
                isOnPaint = true;
                try
                {
                    this.InvalidateVisual();
                }
                catch (Exception ex)
                {
                    log.Error(ex.ToString() + "\n" + ex.StackTrace);
                }
            }
        }

    }
}
