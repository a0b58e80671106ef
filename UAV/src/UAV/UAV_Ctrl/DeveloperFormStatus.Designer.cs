namespace UAV.UAV_Ctrl
{
    partial class DeveloperFormStatus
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
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.roottablepanel = new System.Windows.Forms.TableLayoutPanel();
            this.bindingSourceStatusTab = new System.Windows.Forms.BindingSource(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceStatusTab)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(91)))), ((int)(((byte)(150)))));
            this.flowLayoutPanel1.Controls.Add(this.roottablepanel);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(674, 388);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // roottablepanel
            // 
            this.roottablepanel.AutoSize = true;
            this.roottablepanel.ColumnCount = 3;
            this.roottablepanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 168F));
            this.roottablepanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 168F));
            this.roottablepanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 168F));
            this.roottablepanel.Location = new System.Drawing.Point(3, 3);
            this.roottablepanel.MinimumSize = new System.Drawing.Size(100, 100);
            this.roottablepanel.Name = "roottablepanel";
            this.roottablepanel.RowCount = 3;
            this.roottablepanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.roottablepanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.roottablepanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.roottablepanel.Size = new System.Drawing.Size(504, 100);
            this.roottablepanel.TabIndex = 0;
            // 
            // bindingSourceStatusTab
            // 
            this.bindingSourceStatusTab.DataSource = typeof(CurrentState);
            // 
            // DeveloperFormStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DeveloperFormStatus";
            this.Size = new System.Drawing.Size(674, 388);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceStatusTab)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.BindingSource bindingSourceStatusTab;
        private System.Windows.Forms.TableLayoutPanel roottablepanel;
    }
}
