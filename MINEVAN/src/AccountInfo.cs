using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Changes the stored DormeRel Email account: the account setup window with the High Impact
	/// eMail setting added. OK keeps the entries, "Create an account" returns Retry so the caller
	/// opens the sign-up page, and Cancel returns Cancel.
	/// </summary>
	public class AccountInfo : AccountSetup
	{
		private System.Windows.Forms.CheckBox HIEDisableChk;

		public bool HIEDisable { get { return HIEDisableChk.Checked; } }

		public AccountInfo(string Account, string UserID, string Password, bool HIEDisable)
			: base(Account, UserID, Password)
		{
			InitializeComponent();
			HIEDisableChk.Checked = HIEDisable;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.HIEDisableChk = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// HIEDisableChk
			// 
			this.HIEDisableChk.Location = new System.Drawing.Point(92, 128);
			this.HIEDisableChk.Name = "HIEDisableChk";
			this.HIEDisableChk.Size = new System.Drawing.Size(248, 20);
			this.HIEDisableChk.TabIndex = 10;
			this.HIEDisableChk.Text = "Disable High Impact eMail";
			// 
			// AccountInfo
			// 
			this.ClientSize = new System.Drawing.Size(348, 192);
			this.Controls.Add(this.HIEDisableChk);
			this.Name = "AccountInfo";
			this.Text = "DormeRel Email Account";
			this.ResumeLayout(true);

		}
		#endregion
	}
}
