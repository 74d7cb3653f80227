namespace WO.NET.FixCrossingLinks.Forms
{
    partial class FixCrossingLinksParentForm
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
            this.components = new System.ComponentModel.Container();
            this.toolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
            this.splitContainerTwoColumns = new System.Windows.Forms.SplitContainer();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lockToolbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainerMain.ContentPanel.SuspendLayout();
            this.toolStripContainerMain.SuspendLayout();
            this.splitContainerTwoColumns.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainerMain
            // 
            this.toolStripContainerMain.ContentPanel.Controls.Add(this.splitContainerTwoColumns);
            this.toolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(709, 443);
            this.toolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainerMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainerMain.Name = "toolStripContainerMain";
            this.toolStripContainerMain.Size = new System.Drawing.Size(709, 468);
            this.toolStripContainerMain.TabIndex = 1;
            this.toolStripContainerMain.Text = "toolStripContainer1";
            // 
            // splitContainerTwoColumns
            // 
            this.splitContainerTwoColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerTwoColumns.Location = new System.Drawing.Point(0, 0);
            this.splitContainerTwoColumns.Name = "splitContainerTwoColumns";
            this.splitContainerTwoColumns.Panel1MinSize = 1;
            this.splitContainerTwoColumns.Panel2MinSize = 1;
            this.splitContainerTwoColumns.Size = new System.Drawing.Size(709, 443);
            this.splitContainerTwoColumns.SplitterDistance = 537;
            this.splitContainerTwoColumns.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lockToolbarToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 48);
            // 
            // lockToolbarToolStripMenuItem
            // 
            this.lockToolbarToolStripMenuItem.Name = "lockToolbarToolStripMenuItem";
            this.lockToolbarToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.lockToolbarToolStripMenuItem.Text = "Lock Toolbar";
            // 
            // FixCrossingLinksParentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 468);
            this.Controls.Add(this.toolStripContainerMain);
            this.Name = "FixCrossingLinksParentForm";
            this.helpProviderHaestadForm.SetShowHelp(this, false);
            this.Text = "FixCrossingLinksParentForm";
            this.toolStripContainerMain.ContentPanel.ResumeLayout(false);
            this.toolStripContainerMain.ResumeLayout(false);
            this.toolStripContainerMain.PerformLayout();
            this.splitContainerTwoColumns.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainerMain;
        private System.Windows.Forms.SplitContainer splitContainerTwoColumns;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem lockToolbarToolStripMenuItem;
    }
}
