/*
 * A modal dialog that collects an account name, user ID and password. The constructor fills the
 * three boxes from the stored values and the user edits them. The caller reads them back through
 * the read-only properties once ShowDialog returns. Each button carries a DialogResult, so a click
 * closes the dialog with OK, Retry or Cancel without any click handler. Enter maps to OK and
 * Escape to Cancel, and AccountInfo derives from this form to add a checkbox.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Asks for the DormeRel Email account the first time the plug-in is used. OK keeps the
	/// entries, "Create an account" returns Retry so the caller opens the sign-up page, and
	/// Cancel returns Cancel.
	/// </summary>
	public class AccountSetup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MsgLbl;
		private System.Windows.Forms.Label AccountLbl;
		private System.Windows.Forms.Label UserIDLbl;
		private System.Windows.Forms.Label PasswordLbl;
		private System.Windows.Forms.TextBox AccountText;
		private System.Windows.Forms.TextBox UserIDText;
		private System.Windows.Forms.TextBox PasswordText;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CreateBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.ComponentModel.Container components = null;

		public string Account { get { return AccountText.Text; } }
		public string UserID { get { return UserIDText.Text; } }
		public string Password { get { return PasswordText.Text; } }

		/// <summary>
		/// The boxes start with the stored values; a null value leaves its box empty.
		/// </summary>
		public AccountSetup(string Account, string UserID, string Password)
		{
			// InitializeComponent must run first: it creates the text boxes, which are null until
			// then, so setting their Text earlier would throw NullReferenceException.
			InitializeComponent();
			AccountText.Text = Account;
			UserIDText.Text = UserID;
			PasswordText.Text = Password;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AccountSetup));
			this.MsgLbl = new System.Windows.Forms.Label();
			this.AccountLbl = new System.Windows.Forms.Label();
			this.UserIDLbl = new System.Windows.Forms.Label();
			this.PasswordLbl = new System.Windows.Forms.Label();
			this.AccountText = new System.Windows.Forms.TextBox();
			this.UserIDText = new System.Windows.Forms.TextBox();
			this.PasswordText = new System.Windows.Forms.TextBox();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CreateBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MsgLbl
			// 
			this.MsgLbl.Location = new System.Drawing.Point(8, 8);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(332, 32);
			this.MsgLbl.TabIndex = 0;
			this.MsgLbl.Text = "Enter your DormeRel Email account information, or create a new account.";
			// 
			// AccountLbl
			// 
			this.AccountLbl.Location = new System.Drawing.Point(8, 48);
			this.AccountLbl.Name = "AccountLbl";
			this.AccountLbl.Size = new System.Drawing.Size(80, 16);
			this.AccountLbl.TabIndex = 1;
			this.AccountLbl.Text = "Account:";
			// 
			// AccountText
			// 
			this.AccountText.Location = new System.Drawing.Point(92, 46);
			this.AccountText.Name = "AccountText";
			this.AccountText.Size = new System.Drawing.Size(248, 20);
			this.AccountText.TabIndex = 2;
			this.AccountText.Text = "";
			// 
			// UserIDLbl
			// 
			this.UserIDLbl.Location = new System.Drawing.Point(8, 76);
			this.UserIDLbl.Name = "UserIDLbl";
			this.UserIDLbl.Size = new System.Drawing.Size(80, 16);
			this.UserIDLbl.TabIndex = 3;
			this.UserIDLbl.Text = "User ID:";
			// 
			// UserIDText
			// 
			this.UserIDText.Location = new System.Drawing.Point(92, 74);
			this.UserIDText.Name = "UserIDText";
			this.UserIDText.Size = new System.Drawing.Size(248, 20);
			this.UserIDText.TabIndex = 4;
			this.UserIDText.Text = "";
			// 
			// PasswordLbl
			// 
			this.PasswordLbl.Location = new System.Drawing.Point(8, 104);
			this.PasswordLbl.Name = "PasswordLbl";
			this.PasswordLbl.Size = new System.Drawing.Size(80, 16);
			this.PasswordLbl.TabIndex = 5;
			this.PasswordLbl.Text = "Password:";
			// 
			// PasswordText
			// 
			this.PasswordText.Location = new System.Drawing.Point(92, 102);
			this.PasswordText.Name = "PasswordText";
			this.PasswordText.PasswordChar = '*';
			this.PasswordText.Size = new System.Drawing.Size(248, 20);
			this.PasswordText.TabIndex = 6;
			this.PasswordText.Text = "";
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.OKBtn.Location = new System.Drawing.Point(8, 136);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(80, 24);
			this.OKBtn.TabIndex = 7;
			this.OKBtn.Text = "OK";
			// 
			// CreateBtn
			// 
			this.CreateBtn.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.CreateBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CreateBtn.Location = new System.Drawing.Point(108, 136);
			this.CreateBtn.Name = "CreateBtn";
			this.CreateBtn.Size = new System.Drawing.Size(132, 24);
			this.CreateBtn.TabIndex = 8;
			this.CreateBtn.Text = "Create an account";
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CancelBtn.Location = new System.Drawing.Point(260, 136);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(80, 24);
			this.CancelBtn.TabIndex = 9;
			this.CancelBtn.Text = "Cancel";
			// 
			// AccountSetup
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(348, 168);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.CreateBtn);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.PasswordText);
			this.Controls.Add(this.PasswordLbl);
			this.Controls.Add(this.UserIDText);
			this.Controls.Add(this.UserIDLbl);
			this.Controls.Add(this.AccountText);
			this.Controls.Add(this.AccountLbl);
			this.Controls.Add(this.MsgLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccountSetup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DormeRel Email Account Setup";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
