/*
 * A fixed-text modal notice with one checkbox and an OK button, whose DialogResult closes the
 * dialog; as AcceptButton, Enter does the same, and the caller then reads NoShowAgainChecked,
 * which gives the checkbox's state at the time it is read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Tells the user that the installed High Impact eMail is not the edition the plug-in works
	/// with; the caller stops showing it once "Do not show this again" was checked.
	/// </summary>
	public class HIEVerNotify : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MsgLbl;
		private System.Windows.Forms.CheckBox NoShowAgainChk;
		private System.Windows.Forms.Button OKBtn;
		private System.ComponentModel.Container components = null;

		public bool NoShowAgainChecked { get { return NoShowAgainChk.Checked; } }

		public HIEVerNotify()
		{
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HIEVerNotify));
			this.MsgLbl = new System.Windows.Forms.Label();
			this.NoShowAgainChk = new System.Windows.Forms.CheckBox();
			this.OKBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MsgLbl
			// 
			this.MsgLbl.Location = new System.Drawing.Point(8, 8);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(332, 64);
			this.MsgLbl.TabIndex = 0;
			this.MsgLbl.Text = "DormeRel Email imports templates from the Pro edition of High Impact eMail 3.0. " +
				"The edition on this computer is not Pro, so its templates can not be sent through DormeRel Email " +
				"until it is upgraded.";
			// 
			// NoShowAgainChk
			// 
			this.NoShowAgainChk.Location = new System.Drawing.Point(8, 80);
			this.NoShowAgainChk.Name = "NoShowAgainChk";
			this.NoShowAgainChk.Size = new System.Drawing.Size(200, 20);
			this.NoShowAgainChk.TabIndex = 1;
			this.NoShowAgainChk.Text = "Do not show this again";
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Location = new System.Drawing.Point(260, 80);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(80, 24);
			this.OKBtn.TabIndex = 2;
			this.OKBtn.Text = "OK";
			// 
			// HIEVerNotify
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(348, 112);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.NoShowAgainChk);
			this.Controls.Add(this.MsgLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HIEVerNotify";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DormeRel Email for ACT!";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
