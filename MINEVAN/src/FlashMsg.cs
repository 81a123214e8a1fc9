using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// A small progress window shown while the plug-in talks to the server or writes history;
	/// it is not modal, so the caller keeps working and closes it when done.
	/// </summary>
	public class FlashMsg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MsgLbl;
		private System.Windows.Forms.ProgressBar PercentBar;
		private System.ComponentModel.Container components = null;

		public FlashMsg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the window at once and lets it paint before the caller's work starts.
		/// </summary>
		public static FlashMsg CreateAndShow(string Title, string Message)
		{
			return CreateAndShow(Title, Message, null);
		}

		public static FlashMsg CreateAndShow(string Title, string Message, IWin32Window Owner)
		{
			FlashMsg fm = new FlashMsg();
			fm.Text = Title;
			fm.MsgLbl.Text = Message;
			fm.Show(Owner);
			Application.DoEvents();
			return fm;
		}

		/// <summary>
		/// The bar runs from 0 to 100; it is repainted at once on every change.
		/// </summary>
		public int PercentDone
		{
			get { return PercentBar.Value; }
			set
			{
				PercentBar.Value = value;
				PercentBar.Refresh();
			}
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.MsgLbl = new System.Windows.Forms.Label();
			this.PercentBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// MsgLbl
			// 
			this.MsgLbl.Location = new System.Drawing.Point(8, 8);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(320, 32);
			this.MsgLbl.TabIndex = 0;
			this.MsgLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PercentBar
			// 
			this.PercentBar.Location = new System.Drawing.Point(8, 48);
			this.PercentBar.Name = "PercentBar";
			this.PercentBar.Size = new System.Drawing.Size(320, 16);
			this.PercentBar.TabIndex = 1;
			// 
			// FlashMsg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 72);
			this.ControlBox = false;
			this.Controls.Add(this.PercentBar);
			this.Controls.Add(this.MsgLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FlashMsg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
