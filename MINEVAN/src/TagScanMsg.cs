/*
 * A topmost progress window with no control box that shows a fixed "please wait" text and a Stop
 * button. Clicking Stop only sets a flag that callers read through IsStop; the window takes no
 * other action. The owner has to pump messages during its work for the click to register, and has
 * to close or dispose the window itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for TagScanMsg.
	/// </summary>
	public class TagScanMsg : System.Windows.Forms.Form
	{
		#region Data
        private System.Windows.Forms.Label MsgLine1;
        private System.Windows.Forms.Label MsgLine2;
        private System.Windows.Forms.Label MsgLine3;
        private System.Windows.Forms.Button StopBtn;

        /// <summary>
        /// Starts false and only ever becomes true; nothing resets it, so a new window is needed
        /// for each scan.
        /// </summary>
        private bool Stopped;
		private System.ComponentModel.Container components = null;
        #endregion

        #region Properties
        public bool IsStop
        {
            get { return Stopped; }
        }
        #endregion

        #region Constructor and Destructor
		public TagScanMsg()
		{
			InitializeComponent();
			Stopped = false;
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

		private void InitializeComponent()
		{
            this.MsgLine1 = new System.Windows.Forms.Label();
            this.MsgLine2 = new System.Windows.Forms.Label();
            this.MsgLine3 = new System.Windows.Forms.Label();
            this.StopBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MsgLine1
            // 
            this.MsgLine1.Location = new System.Drawing.Point(33, 12);
            this.MsgLine1.Name = "MsgLine1";
            this.MsgLine1.Size = new System.Drawing.Size(220, 16);
            this.MsgLine1.TabIndex = 0;
            this.MsgLine1.Text = "Scanning History Records for Tags";
            this.MsgLine1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MsgLine2
            // 
            this.MsgLine2.Location = new System.Drawing.Point(33, 32);
            this.MsgLine2.Name = "MsgLine2";
            this.MsgLine2.Size = new System.Drawing.Size(220, 16);
            this.MsgLine2.TabIndex = 1;
            this.MsgLine2.Text = "This Action May Take Several Minutes";
            this.MsgLine2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MsgLine3
            // 
            this.MsgLine3.Location = new System.Drawing.Point(33, 52);
            this.MsgLine3.Name = "MsgLine3";
            this.MsgLine3.Size = new System.Drawing.Size(220, 16);
            this.MsgLine3.TabIndex = 2;
            this.MsgLine3.Text = "Please Stand By  ";
            this.MsgLine3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StopBtn
            // 
            this.StopBtn.Location = new System.Drawing.Point(107, 80);
            this.StopBtn.Name = "StopBtn";
            this.StopBtn.Size = new System.Drawing.Size(72, 24);
            this.StopBtn.TabIndex = 3;
            this.StopBtn.Text = "Stop";
            this.StopBtn.Click += new System.EventHandler(this.StopBtn_Click);
            // 
            // TagScanMsg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(286, 112);
            this.ControlBox = false;
            this.Controls.Add(this.StopBtn);
            this.Controls.Add(this.MsgLine3);
            this.Controls.Add(this.MsgLine2);
            this.Controls.Add(this.MsgLine1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TagScanMsg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DormeRel Email Add Search Tags";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Does not close the window; the owner sees the flag at its next IsStop check and ends its
        /// own loop.
        /// </summary>
        private void StopBtn_Click(object sender, System.EventArgs e)
        {
            Stopped = true;
        }

	}
}
