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
            this.btnClose = new UAV.valrelio.MyImageButton();
            this.btnUdp = new UAV.valrelio.MyImageButton();
            this.btnTcp = new UAV.valrelio.MyImageButton();
            this.btnSerial = new UAV.valrelio.MyImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUdp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTcp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSerial)).BeginInit();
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
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.ClickImage = global::UAV.Properties.Resources.icon_connect_close_hover;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.HoverImage = global::UAV.Properties.Resources.icon_connect_close_hover;
            this.btnClose.Image = global::UAV.Properties.Resources.icon_connect_close;
            this.btnClose.InactiveImage = global::UAV.Properties.Resources.icon_connect_close;
            this.btnClose.Location = new System.Drawing.Point(532, 13);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalImage = global::UAV.Properties.Resources.icon_connect_close;
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.TabIndex = 1;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnUdp
            // 
            this.btnUdp.BackColor = System.Drawing.Color.Transparent;
            this.btnUdp.ClickImage = global::UAV.Properties.Resources.icon_connect_udp_hover;
            this.btnUdp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUdp.HoverImage = global::UAV.Properties.Resources.icon_connect_udp_hover;
            this.btnUdp.Image = global::UAV.Properties.Resources.icon_connect_udp;
            this.btnUdp.InactiveImage = global::UAV.Properties.Resources.icon_connect_udp;
            this.btnUdp.Location = new System.Drawing.Point(387, 65);
            this.btnUdp.Name = "btnUdp";
            this.btnUdp.NormalImage = global::UAV.Properties.Resources.icon_connect_udp;
            this.btnUdp.Size = new System.Drawing.Size(150, 150);
            this.btnUdp.TabIndex = 0;
            this.btnUdp.TabStop = false;
            this.btnUdp.Click += new System.EventHandler(this.btnUdp_Click);
            // 
            // btnTcp
            // 
            this.btnTcp.BackColor = System.Drawing.Color.Transparent;
            this.btnTcp.ClickImage = global::UAV.Properties.Resources.icon_connect_tcp_hover;
            this.btnTcp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTcp.HoverImage = global::UAV.Properties.Resources.icon_connect_tcp_hover;
            this.btnTcp.Image = global::UAV.Properties.Resources.icon_connect_tcp;
            this.btnTcp.InactiveImage = global::UAV.Properties.Resources.icon_connect_tcp;
            this.btnTcp.Location = new System.Drawing.Point(214, 65);
            this.btnTcp.Name = "btnTcp";
            this.btnTcp.NormalImage = global::UAV.Properties.Resources.icon_connect_tcp;
            this.btnTcp.Size = new System.Drawing.Size(150, 150);
            this.btnTcp.TabIndex = 0;
            this.btnTcp.TabStop = false;
            this.btnTcp.Click += new System.EventHandler(this.btnTcp_Click);
            // 
            // btnSerial
            // 
            this.btnSerial.BackColor = System.Drawing.Color.Transparent;
            this.btnSerial.ClickImage = global::UAV.Properties.Resources.icon_connect_com_hover;
            this.btnSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerial.HoverImage = global::UAV.Properties.Resources.icon_connect_com_hover;
            this.btnSerial.Image = global::UAV.Properties.Resources.icon_connect_com;
            this.btnSerial.InactiveImage = global::UAV.Properties.Resources.icon_connect_com;
            this.btnSerial.Location = new System.Drawing.Point(41, 65);
            this.btnSerial.Name = "btnSerial";
            this.btnSerial.NormalImage = global::UAV.Properties.Resources.icon_connect_com;
            this.btnSerial.Size = new System.Drawing.Size(155, 150);
            this.btnSerial.TabIndex = 0;
            this.btnSerial.TabStop = false;
            this.btnSerial.Click += new System.EventHandler(this.btnSerial_Click);
            // 
            // ConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::UAV.Properties.Resources.icon_connect_bg;
            this.ClientSize = new System.Drawing.Size(592, 290);
            this.Controls.Add(this.cb_baudrate);
            this.Controls.Add(this.CMB_serialport);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnUdp);
            this.Controls.Add(this.btnTcp);
            this.Controls.Add(this.btnSerial);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConnectionForm";
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUdp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTcp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSerial)).EndInit();
            this.ResumeLayout(false);

        }

        private UAV.valrelio.MyImageButton btnSerial;
        private UAV.valrelio.MyImageButton btnTcp;
        private UAV.valrelio.MyImageButton btnUdp;
        private UAV.valrelio.MyImageButton btnClose;
        private System.Windows.Forms.ComboBox CMB_serialport;
        private System.Windows.Forms.ComboBox cb_baudrate;
    }
}
