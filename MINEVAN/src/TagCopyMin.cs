/*
 * A small fixed, always-on-top dialog that passes its two button actions back to the TagCopy form
 * given to its constructor. The zap button calls Master.TagCopyMin_Zap, and the return button
 * closes the dialog. Closing it by any route raises Closed, which calls Master.TagCopyMin_Closed,
 * so the owner learns of every close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for TagCopyMin.
	/// </summary>
	public class TagCopyMin : System.Windows.Forms.Form
	{
		#region Data

        private System.Windows.Forms.Button ZapCtBtn;
        private System.Windows.Forms.Button ReturnBtn;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once in the constructor and used by both handlers, so a null argument would throw on
		/// the first click or on close.
		/// </summary>
		private TagCopy Master;
        #endregion

        #region Constructor and Destructor
		public TagCopyMin(TagCopy Master)
		{
			InitializeComponent();
			this.Master = Master;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// StartPosition is Manual, so the creating code has to set Location or the dialog opens at
		/// its default spot.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TagCopyMin));
            this.ZapCtBtn = new System.Windows.Forms.Button();
            this.ReturnBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ZapCtBtn
            // 
            this.ZapCtBtn.Location = new System.Drawing.Point(4, 8);
            this.ZapCtBtn.Name = "ZapCtBtn";
            this.ZapCtBtn.Size = new System.Drawing.Size(184, 24);
            this.ZapCtBtn.TabIndex = 6;
            this.ZapCtBtn.Text = "ZAP Contact\'s Score History";
            this.ZapCtBtn.Click += new System.EventHandler(this.ZapCtBtn_Click);
            // 
            // ReturnBtn
            // 
            this.ReturnBtn.Location = new System.Drawing.Point(3, 38);
            this.ReturnBtn.Name = "ReturnBtn";
            this.ReturnBtn.Size = new System.Drawing.Size(184, 24);
            this.ReturnBtn.TabIndex = 7;
            this.ReturnBtn.Text = "Return to DormeRel Call List";
            this.ReturnBtn.Click += new System.EventHandler(this.ReturnBtn_Click);
            // 
            // TagCopyMin
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(190, 68);
            this.Controls.Add(this.ReturnBtn);
            this.Controls.Add(this.ZapCtBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "TagCopyMin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DormeRel Zap";
            this.TopMost = true;
            this.Closed += new System.EventHandler(this.TagCopyMin_Closed);
            this.ResumeLayout(false);

        }

        #region Events
        private void ZapCtBtn_Click(object sender, System.EventArgs e)
        {
            Master.TagCopyMin_Zap();
        }

        private void TagCopyMin_Closed(object sender, System.EventArgs e)
        {
            Master.TagCopyMin_Closed();
        }

        private void ReturnBtn_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        #endregion
	}
}
