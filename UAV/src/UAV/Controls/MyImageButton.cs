using System;
using System.Drawing;
using System.Windows.Forms;

namespace UAV.valrelio
{
    /// <summary>
    /// 图片按钮：按鼠标状态在 NormalImage、HoverImage、ClickImage 之间切换，禁用时显示 InactiveImage
    /// </summary>
    public class MyImageButton : PictureBox
    {
        private bool hover;

        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        public Image ClickImage { get; set; }

        public Image InactiveImage { get; set; }

        private void ShowImage(Image image)
        {
            Image = image ?? NormalImage;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            if (Enabled)
            {
                ShowImage(HoverImage);
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            if (Enabled)
            {
                ShowImage(NormalImage);
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && e.Button == MouseButtons.Left)
            {
                ShowImage(ClickImage);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled)
            {
                ShowImage(hover ? HoverImage : NormalImage);
            }
            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            ShowImage(Enabled ? (hover ? HoverImage : NormalImage) : InactiveImage);
            base.OnEnabledChanged(e);
        }
    }
}
