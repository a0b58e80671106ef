namespace UAV
{
    partial class UpdateFirmwareDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateFirmwareDialog));
            this.label2 = new System.Windows.Forms.Label();
            this.txtFirmware = new System.Windows.Forms.TextBox();
            this.lbl_msg = new System.Windows.Forms.Label();
            this.lbl_action = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_close = new UAV.Controls.MyButton();
            this.btn_updateFirmware = new UAV.Controls.MyButton();
            this.btn_browseFimware = new UAV.Controls.MyButton();
            this.myLabel1 = new UAV.Controls.MyLabel();
            this.pb_download = new UAV.Controls.MyProgressBar();
            this.txt_download = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbl_cancel = new System.Windows.Forms.Label();
            this.cb_autoBackupParam = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 135);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 15);
            this.label2.TabIndex = 2;
            this.label2.Visible = false;
            // 
            // txtFirmware
            // 
            this.txtFirmware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFirmware.Location = new System.Drawing.Point(13, 184);
            this.txtFirmware.Margin = new System.Windows.Forms.Padding(4);
            this.txtFirmware.Name = "txtFirmware";
            this.txtFirmware.Size = new System.Drawing.Size(389, 25);
            this.txtFirmware.TabIndex = 3;
            // 
            // lbl_msg
            // 
            this.lbl_msg.AutoSize = true;
            this.lbl_msg.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbl_msg.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbl_msg.Location = new System.Drawing.Point(0, 0);
            this.lbl_msg.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_msg.Name = "lbl_msg";
            this.lbl_msg.Size = new System.Drawing.Size(82, 19);
            this.lbl_msg.TabIndex = 4;
            this.lbl_msg.Text = "lbl_message";
            // 
            // lbl_action
            // 
            this.lbl_action.AutoSize = true;
            this.lbl_action.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_action.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbl_action.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbl_action.ForeColor = System.Drawing.Color.LightBlue;
            this.lbl_action.Location = new System.Drawing.Point(82, 0);
            this.lbl_action.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_action.Name = "lbl_action";
            this.lbl_action.Size = new System.Drawing.Size(67, 19);
            this.lbl_action.TabIndex = 5;
            this.lbl_action.Text = "lbl_action";
            this.lbl_action.Click += new System.EventHandler(this.lbl_action_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.lbl_action);
            this.panel1.Controls.Add(this.lbl_msg);
            this.panel1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panel1.Location = new System.Drawing.Point(25, 106);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(504, 14);
            this.panel1.TabIndex = 6;
            this.panel1.Visible = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BGGradBot = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(223)))), ((int)(((byte)(249)))));
            this.btn_close.BGGradTop = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(228)))), ((int)(((byte)(253)))));
            this.btn_close.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(308, 271);
            this.btn_close.Margin = new System.Windows.Forms.Padding(4);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new System.Drawing.Size(100, 29);
            this.btn_close.TabIndex = 7;
            this.btn_close.Text = "关闭";
            this.btn_close.UseVisualStyleBackColor = true;
            this.btn_close.Click += new System.EventHandler(this.btn_close_Click);
            // 
            // btn_updateFirmware
            // 
            this.btn_updateFirmware.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_updateFirmware.BGGradBot = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(223)))), ((int)(((byte)(249)))));
            this.btn_updateFirmware.BGGradTop = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(228)))), ((int)(((byte)(253)))));
            this.btn_updateFirmware.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_updateFirmware.Location = new System.Drawing.Point(424, 271);
            this.btn_updateFirmware.Margin = new System.Windows.Forms.Padding(4);
            this.btn_updateFirmware.Name = "btn_updateFirmware";
            this.btn_updateFirmware.Size = new System.Drawing.Size(100, 29);
            this.btn_updateFirmware.TabIndex = 8;
            this.btn_updateFirmware.Text = "更新";
            this.btn_updateFirmware.UseVisualStyleBackColor = true;
            this.btn_updateFirmware.Click += new System.EventHandler(this.btn_updateFirmware_Click);
            // 
            // btn_browseFimware
            // 
            this.btn_browseFimware.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_browseFimware.BGGradBot = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(223)))), ((int)(((byte)(249)))));
            this.btn_browseFimware.BGGradTop = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(228)))), ((int)(((byte)(253)))));
            this.btn_browseFimware.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_browseFimware.Location = new System.Drawing.Point(417, 184);
            this.btn_browseFimware.Margin = new System.Windows.Forms.Padding(4);
            this.btn_browseFimware.Name = "btn_browseFimware";
            this.btn_browseFimware.Size = new System.Drawing.Size(100, 29);
            this.btn_browseFimware.TabIndex = 9;
            this.btn_browseFimware.Text = "浏览";
            this.btn_browseFimware.UseVisualStyleBackColor = true;
            this.btn_browseFimware.Click += new System.EventHandler(this.btn_browseFimware_Click);
            // 
            // myLabel1
            // 
            this.myLabel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.myLabel1.Location = new System.Drawing.Point(20, 15);
            this.myLabel1.Margin = new System.Windows.Forms.Padding(4);
            this.myLabel1.Name = "myLabel1";
            this.myLabel1.resize = false;
            this.myLabel1.Size = new System.Drawing.Size(509, 125);
            this.myLabel1.TabIndex = 10;
            this.myLabel1.Text = "请按以下步骤更新固件：<br> 1.点击“备份本机参数文件”进行备份<br> 2.断开飞机电源<br> 3.使用usb先将飞机连接到电脑<br> 4.点击“更新”";
            // 
            // pb_download
            // 
            this.pb_download.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pb_download.BackColor = System.Drawing.Color.Transparent;
            this.pb_download.BGGradBot = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(223)))), ((int)(((byte)(249)))));
            this.pb_download.BGGradTop = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(228)))), ((int)(((byte)(253)))));
            this.pb_download.Location = new System.Drawing.Point(13, 229);
            this.pb_download.Margin = new System.Windows.Forms.Padding(4);
            this.pb_download.Name = "pb_download";
            this.pb_download.Outline = System.Drawing.Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(198)))), ((int)(((byte)(223)))));
            this.pb_download.Size = new System.Drawing.Size(504, 25);
            this.pb_download.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pb_download.TabIndex = 0;
            this.pb_download.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(87)))), ((int)(((byte)(4)))));
            // 
            // txt_download
            // 
            this.txt_download.AutoSize = true;
            this.txt_download.Dock = System.Windows.Forms.DockStyle.Left;
            this.txt_download.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.txt_download.Location = new System.Drawing.Point(0, 0);
            this.txt_download.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.txt_download.Name = "txt_download";
            this.txt_download.Size = new System.Drawing.Size(0, 19);
            this.txt_download.TabIndex = 11;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.lbl_cancel);
            this.panel2.Controls.Add(this.txt_download);
            this.panel2.Location = new System.Drawing.Point(13, 262);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(287, 38);
            this.panel2.TabIndex = 12;
            // 
            // lbl_cancel
            // 
            this.lbl_cancel.AutoSize = true;
            this.lbl_cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_cancel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbl_cancel.ForeColor = System.Drawing.Color.LightBlue;
            this.lbl_cancel.Location = new System.Drawing.Point(59, -48);
            this.lbl_cancel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl_cancel.Name = "lbl_cancel";
            this.lbl_cancel.Size = new System.Drawing.Size(35, 19);
            this.lbl_cancel.TabIndex = 12;
            this.lbl_cancel.Text = "取消";
            this.lbl_cancel.Visible = false;
            this.lbl_cancel.Click += new System.EventHandler(this.lbl_cancel_Click);
            // 
            // cb_autoBackupParam
            // 
            this.cb_autoBackupParam.AutoSize = true;
            this.cb_autoBackupParam.Location = new System.Drawing.Point(13, 155);
            this.cb_autoBackupParam.Margin = new System.Windows.Forms.Padding(4);
            this.cb_autoBackupParam.Name = "cb_autoBackupParam";
            this.cb_autoBackupParam.Size = new System.Drawing.Size(149, 19);
            this.cb_autoBackupParam.TabIndex = 13;
            this.cb_autoBackupParam.Text = "自动备份参数文件";
            this.cb_autoBackupParam.UseVisualStyleBackColor = true;
            // 
            // UpdateFirmwareDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(537, 312);
            this.Controls.Add(this.cb_autoBackupParam);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pb_download);
            this.Controls.Add(this.myLabel1);
            this.Controls.Add(this.btn_browseFimware);
            this.Controls.Add(this.btn_updateFirmware);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtFirmware);
            this.Controls.Add(this.label2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "UpdateFirmwareDialog";
            this.Text = "更新固件";
            this.Load += new System.EventHandler(this.UpdateFirmwareDialog_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox txtFirmware;
        private System.Windows.Forms.Label lbl_msg;
        private System.Windows.Forms.Label lbl_action;
        private System.Windows.Forms.Panel panel1;
        private UAV.Controls.MyButton btn_close;
        private UAV.Controls.MyButton btn_updateFirmware;
        private UAV.Controls.MyButton btn_browseFimware;
        private UAV.Controls.MyLabel myLabel1;
        private UAV.Controls.MyProgressBar pb_download;
        private System.Windows.Forms.Label txt_download;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lbl_cancel;
        private System.Windows.Forms.CheckBox cb_autoBackupParam;
    }
}
