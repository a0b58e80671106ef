namespace UAV.UAV_Ctrl
{
    partial class DeveloperForm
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabStatus = new System.Windows.Forms.TabPage();
            this.developerFormStatus1 = new UAV.UAV_Ctrl.DeveloperFormStatus();
            this.tabConfig = new System.Windows.Forms.TabPage();
            this.panelConfig = new System.Windows.Forms.Panel();
            this.tabInit = new System.Windows.Forms.TabPage();
            this.panelInit = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tabStatus.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.tabInit.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabStatus);
            this.tabControl1.Controls.Add(this.tabConfig);
            this.tabControl1.Controls.Add(this.tabInit);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(684, 414);
            this.tabControl1.TabIndex = 0;
            // 
            // tabStatus
            // 
            this.tabStatus.Controls.Add(this.developerFormStatus1);
            this.tabStatus.Location = new System.Drawing.Point(4, 22);
            this.tabStatus.Name = "tabStatus";
            this.tabStatus.Size = new System.Drawing.Size(676, 388);
            this.tabStatus.TabIndex = 0;
            this.tabStatus.Text = "状态";
            // 
            // developerFormStatus1
            // 
            this.developerFormStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.developerFormStatus1.Location = new System.Drawing.Point(0, 0);
            this.developerFormStatus1.Margin = new System.Windows.Forms.Padding(0);
            this.developerFormStatus1.Name = "developerFormStatus1";
            this.developerFormStatus1.Size = new System.Drawing.Size(676, 388);
            this.developerFormStatus1.TabIndex = 0;
            // 
            // tabConfig
            // 
            this.tabConfig.Controls.Add(this.panelConfig);
            this.tabConfig.Location = new System.Drawing.Point(4, 22);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.Size = new System.Drawing.Size(676, 388);
            this.tabConfig.TabIndex = 1;
            this.tabConfig.Text = "配置";
            // 
            // panelConfig
            // 
            this.panelConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConfig.Location = new System.Drawing.Point(0, 0);
            this.panelConfig.Name = "panelConfig";
            this.panelConfig.Size = new System.Drawing.Size(676, 388);
            this.panelConfig.TabIndex = 0;
            // 
            // tabInit
            // 
            this.tabInit.Controls.Add(this.panelInit);
            this.tabInit.Location = new System.Drawing.Point(4, 22);
            this.tabInit.Name = "tabInit";
            this.tabInit.Size = new System.Drawing.Size(676, 388);
            this.tabInit.TabIndex = 2;
            this.tabInit.Text = "初始设置";
            // 
            // panelInit
            // 
            this.panelInit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelInit.Location = new System.Drawing.Point(0, 0);
            this.panelInit.Name = "panelInit";
            this.panelInit.Size = new System.Drawing.Size(676, 388);
            this.panelInit.TabIndex = 0;
            // 
            // DeveloperForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 414);
            this.Controls.Add(this.tabControl1);
            this.Name = "DeveloperForm";
            this.Text = "开发人员模式";
            this.tabControl1.ResumeLayout(false);
            this.tabStatus.ResumeLayout(false);
            this.tabConfig.ResumeLayout(false);
            this.tabInit.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabStatus;
        private UAV.UAV_Ctrl.DeveloperFormStatus developerFormStatus1;
        private System.Windows.Forms.TabPage tabConfig;
        private System.Windows.Forms.Panel panelConfig;
        private System.Windows.Forms.TabPage tabInit;
        private System.Windows.Forms.Panel panelInit;
    }
}
