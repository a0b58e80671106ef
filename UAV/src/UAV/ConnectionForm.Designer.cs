namespace UAV
{
    partial class ConnectionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionForm));
            this.CMB_serialport = new System.Windows.Forms.ComboBox();
            this.cb_baudrate = new System.Windows.Forms.ComboBox();
            this.myImageButton4 = new UAV.valrelio.MyImageButton();
            this.myImageButton3 = new UAV.valrelio.MyImageButton();
            this.myImageButton2 = new UAV.valrelio.MyImageButton();
            this.myImageButton1 = new UAV.valrelio.MyImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton1)).BeginInit();
            this.SuspendLayout();
            // 
            // CMB_serialport
            // 
            this.CMB_serialport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CMB_serialport.FormattingEnabled = true;
            this.CMB_serialport.Location = new System.Drawing.Point(88, 221);
            this.CMB_serialport.Name = "CMB_serialport";
            this.CMB_serialport.Size = new System.Drawing.Size(67, 20);
            this.CMB_serialport.TabIndex = 6;
            this.CMB_serialport.SelectedIndexChanged += new System.EventHandler(this.CMB_serialport_SelectedIndexChanged);
            this.CMB_serialport.Click += new System.EventHandler(this.CMB_serialport_Click);
            // 
            // cb_baudrate
            // 
            this.cb_baudrate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cb_baudrate.FormattingEnabled = true;
            this.cb_baudrate.Items.AddRange(new object[] {
            "57600",
            "115200"});
            this.cb_baudrate.Location = new System.Drawing.Point(88, 247);
            this.cb_baudrate.Name = "cb_baudrate";
            this.cb_baudrate.Size = new System.Drawing.Size(67, 20);
            this.cb_baudrate.TabIndex = 6;
            // 
            // myImageButton4
            // 
            this.myImageButton4.BackColor = System.Drawing.Color.Transparent;
            this.myImageButton4.ClickImage = global::UAV.Properties.Resources.icon_connect_close_hover;
            this.myImageButton4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.myImageButton4.HoverImage = global::UAV.Properties.Resources.icon_connect_close_hover;
            this.myImageButton4.Image = global::UAV.Properties.Resources.icon_connect_close;
            this.myImageButton4.InactiveImage = global::UAV.Properties.Resources.icon_connect_close;
            this.myImageButton4.Location = new System.Drawing.Point(532, 13);
            this.myImageButton4.Name = "myImageButton4";
            this.myImageButton4.NormalImage = global::UAV.Properties.Resources.icon_connect_close;
            this.myImageButton4.Size = new System.Drawing.Size(20, 20);
            this.myImageButton4.TabIndex = 1;
            this.myImageButton4.TabStop = false;
            this.myImageButton4.Click += new System.EventHandler(this.myImageButton4_Click);
            // 
            // myImageButton3
            // 
            this.myImageButton3.BackColor = System.Drawing.Color.Transparent;
            this.myImageButton3.ClickImage = global::UAV.Properties.Resources.icon_connect_udp_hover;
            this.myImageButton3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.myImageButton3.HoverImage = global::UAV.Properties.Resources.icon_connect_udp_hover;
            this.myImageButton3.Image = global::UAV.Properties.Resources.icon_connect_udp;
            this.myImageButton3.InactiveImage = global::UAV.Properties.Resources.icon_connect_udp;
            this.myImageButton3.Location = new System.Drawing.Point(387, 65);
            this.myImageButton3.Name = "myImageButton3";
            this.myImageButton3.NormalImage = global::UAV.Properties.Resources.icon_connect_udp;
            this.myImageButton3.Size = new System.Drawing.Size(150, 150);
            this.myImageButton3.TabIndex = 0;
            this.myImageButton3.TabStop = false;
            this.myImageButton3.Click += new System.EventHandler(this.myImageButton3_Click);
            // 
            // myImageButton2
            // 
            this.myImageButton2.BackColor = System.Drawing.Color.Transparent;
            this.myImageButton2.ClickImage = global::UAV.Properties.Resources.icon_connect_tcp_hover;
            this.myImageButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.myImageButton2.HoverImage = global::UAV.Properties.Resources.icon_connect_tcp_hover;
            this.myImageButton2.Image = global::UAV.Properties.Resources.icon_connect_tcp;
            this.myImageButton2.InactiveImage = global::UAV.Properties.Resources.icon_connect_tcp;
            this.myImageButton2.Location = new System.Drawing.Point(214, 65);
            this.myImageButton2.Name = "myImageButton2";
            this.myImageButton2.NormalImage = global::UAV.Properties.Resources.icon_connect_tcp;
            this.myImageButton2.Size = new System.Drawing.Size(150, 150);
            this.myImageButton2.TabIndex = 0;
            this.myImageButton2.TabStop = false;
            this.myImageButton2.Click += new System.EventHandler(this.myImageButton2_Click);
            // 
            // myImageButton1
            // 
            this.myImageButton1.BackColor = System.Drawing.Color.Transparent;
            this.myImageButton1.ClickImage = global::UAV.Properties.Resources.icon_connect_com_hover;
            this.myImageButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.myImageButton1.HoverImage = global::UAV.Properties.Resources.icon_connect_com_hover;
            this.myImageButton1.Image = global::UAV.Properties.Resources.icon_connect_com;
            this.myImageButton1.InactiveImage = global::UAV.Properties.Resources.icon_connect_com;
            this.myImageButton1.Location = new System.Drawing.Point(41, 65);
            this.myImageButton1.Name = "myImageButton1";
            this.myImageButton1.NormalImage = global::UAV.Properties.Resources.icon_connect_com;
            this.myImageButton1.Size = new System.Drawing.Size(155, 150);
            this.myImageButton1.TabIndex = 0;
            this.myImageButton1.TabStop = false;
            this.myImageButton1.Click += new System.EventHandler(this.myImageButton1_Click);
            // 
            // ConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::UAV.Properties.Resources.icon_connect_bg;
            this.ClientSize = new System.Drawing.Size(592, 290);
            this.Controls.Add(this.cb_baudrate);
            this.Controls.Add(this.CMB_serialport);
            this.Controls.Add(this.myImageButton4);
            this.Controls.Add(this.myImageButton3);
            this.Controls.Add(this.myImageButton2);
            this.Controls.Add(this.myImageButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConnectionForm";
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myImageButton1)).EndInit();
            this.ResumeLayout(false);

        }

        private UAV.valrelio.MyImageButton myImageButton1;
        private UAV.valrelio.MyImageButton myImageButton2;
        private UAV.valrelio.MyImageButton myImageButton3;
        private UAV.valrelio.MyImageButton myImageButton4;
        private System.Windows.Forms.ComboBox CMB_serialport;
        private System.Windows.Forms.ComboBox cb_baudrate;
    }
}
