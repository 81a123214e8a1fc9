/*
 * Shows a fixed-size confirmation dialog for sending one email to several addresses and returns
 * the user's choice as the dialog result. The caller sets EmailCount and the public Subject,
 * Template, SendWhen, Account and UserID fields. SendConf_Activated then copies them into display
 * labels when the form loads and again each time it is activated. Yes yields OK and Back yields
 * Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// This class displays a dialog box to confirm if the user really wants to send the
	/// email. This version is used for sending to more than one contact.
	/// </summary>
	public class SendManyConf : System.Windows.Forms.Form
	{
		/// <summary>
		/// Backing value for EmailCount; it stays 0 if the caller never sets it, and the dialog
		/// then shows 0 addresses.
		/// </summary>
		private int AddrCount;

		public int EmailCount{ get{ return AddrCount; }
		                          set{ AddrCount = value; } }

		private System.Windows.Forms.Label AddressCount;
		private System.Windows.Forms.Button NoDontSend;
		private System.Windows.Forms.Button YesSend;
		private System.Windows.Forms.Label MsgLbl;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelSubject;
		private System.Windows.Forms.Label labelTemplate;
		private System.Windows.Forms.Label SubjectLbl;
		private System.Windows.Forms.Label TemplateLbl;
		/// <summary>
		/// The labels read these only on load or activation, so assign them before the dialog is
		/// shown; later changes appear on the next activation.
		/// </summary>
		public string Subject;		// these variables are passed in from the main
		public string Template;		// file when the dialog is built and displays their
		public string SendWhen;		// contents.
		public string Account;
		public string UserID;

		private System.Windows.Forms.Label SendWhenDisplay;
		private System.Windows.Forms.Label SendWhenLbl;
		private System.Windows.Forms.Label UserIDDisplay;
		private System.Windows.Forms.Label UserIDLbl;
		private System.Windows.Forms.Label AccountDisplay;
		private System.Windows.Forms.Label AccountLbl;

		private System.ComponentModel.Container components = null;

		public SendManyConf()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendManyConf));
			this.MsgLbl = new System.Windows.Forms.Label();
			this.NoDontSend = new System.Windows.Forms.Button();
			this.YesSend = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.AddressCount = new System.Windows.Forms.Label();
			this.labelSubject = new System.Windows.Forms.Label();
			this.labelTemplate = new System.Windows.Forms.Label();
			this.SubjectLbl = new System.Windows.Forms.Label();
			this.TemplateLbl = new System.Windows.Forms.Label();
			this.SendWhenDisplay = new System.Windows.Forms.Label();
			this.SendWhenLbl = new System.Windows.Forms.Label();
			this.UserIDDisplay = new System.Windows.Forms.Label();
			this.UserIDLbl = new System.Windows.Forms.Label();
			this.AccountDisplay = new System.Windows.Forms.Label();
			this.AccountLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// MsgLbl
			// 
			this.MsgLbl.Location = new System.Drawing.Point(8, 24);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(372, 16);
			this.MsgLbl.TabIndex = 0;
			this.MsgLbl.Text = "Are you sure you want to send the email to the following email addresses:";
			// 
			// NoDontSend
			// 
			this.NoDontSend.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.NoDontSend.Location = new System.Drawing.Point(222, 153);
			this.NoDontSend.Name = "NoDontSend";
			this.NoDontSend.Size = new System.Drawing.Size(80, 24);
			this.NoDontSend.TabIndex = 2;
			this.NoDontSend.Text = "Back";
			this.NoDontSend.Click += new System.EventHandler(this.NoDontSend_Click);
			// 
			// YesSend
			// 
			this.YesSend.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.YesSend.Location = new System.Drawing.Point(86, 153);
			this.YesSend.Name = "YesSend";
			this.YesSend.Size = new System.Drawing.Size(80, 24);
			this.YesSend.TabIndex = 3;
			this.YesSend.Text = "Yes";
			this.YesSend.Click += new System.EventHandler(this.YesSend_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(164, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Total number of email address -";
			// 
			// AddressCount
			// 
			this.AddressCount.Location = new System.Drawing.Point(176, 4);
			this.AddressCount.Name = "AddressCount";
			this.AddressCount.Size = new System.Drawing.Size(64, 16);
			this.AddressCount.TabIndex = 5;
			// 
			// labelSubject
			// 
			this.labelSubject.Location = new System.Drawing.Point(4, 52);
			this.labelSubject.Name = "labelSubject";
			this.labelSubject.Size = new System.Drawing.Size(72, 16);
			this.labelSubject.TabIndex = 6;
			this.labelSubject.Text = "Subject:";
			// 
			// labelTemplate
			// 
			this.labelTemplate.Location = new System.Drawing.Point(4, 72);
			this.labelTemplate.Name = "labelTemplate";
			this.labelTemplate.Size = new System.Drawing.Size(72, 16);
			this.labelTemplate.TabIndex = 7;
			this.labelTemplate.Text = "Template:";
			// 
			// SubjectLbl
			// 
			this.SubjectLbl.Location = new System.Drawing.Point(80, 52);
			this.SubjectLbl.Name = "SubjectLbl";
			this.SubjectLbl.Size = new System.Drawing.Size(300, 16);
			this.SubjectLbl.TabIndex = 8;
			// 
			// TemplateLbl
			// 
			this.TemplateLbl.Location = new System.Drawing.Point(80, 72);
			this.TemplateLbl.Name = "TemplateLbl";
			this.TemplateLbl.Size = new System.Drawing.Size(300, 16);
			this.TemplateLbl.TabIndex = 9;
			// 
			// SendWhenDisplay
			// 
			this.SendWhenDisplay.Location = new System.Drawing.Point(80, 92);
			this.SendWhenDisplay.Name = "SendWhenDisplay";
			this.SendWhenDisplay.Size = new System.Drawing.Size(300, 16);
			this.SendWhenDisplay.TabIndex = 11;
			// 
			// SendWhenLbl
			// 
			this.SendWhenLbl.Location = new System.Drawing.Point(4, 92);
			this.SendWhenLbl.Name = "SendWhenLbl";
			this.SendWhenLbl.Size = new System.Drawing.Size(72, 16);
			this.SendWhenLbl.TabIndex = 10;
			this.SendWhenLbl.Text = "Send When:";
			// 
			// UserIDDisplay
			// 
			this.UserIDDisplay.Location = new System.Drawing.Point(80, 132);
			this.UserIDDisplay.Name = "UserIDDisplay";
			this.UserIDDisplay.Size = new System.Drawing.Size(300, 16);
			this.UserIDDisplay.TabIndex = 19;
			// 
			// UserIDLbl
			// 
			this.UserIDLbl.Location = new System.Drawing.Point(4, 132);
			this.UserIDLbl.Name = "UserIDLbl";
			this.UserIDLbl.Size = new System.Drawing.Size(72, 16);
			this.UserIDLbl.TabIndex = 18;
			this.UserIDLbl.Text = "User ID:";
			// 
			// AccountDisplay
			// 
			this.AccountDisplay.Location = new System.Drawing.Point(80, 112);
			this.AccountDisplay.Name = "AccountDisplay";
			this.AccountDisplay.Size = new System.Drawing.Size(300, 16);
			this.AccountDisplay.TabIndex = 17;
			// 
			// AccountLbl
			// 
			this.AccountLbl.Location = new System.Drawing.Point(4, 112);
			this.AccountLbl.Name = "AccountLbl";
			this.AccountLbl.Size = new System.Drawing.Size(72, 16);
			this.AccountLbl.TabIndex = 16;
			this.AccountLbl.Text = "Account:";
			// 
			// SendManyConf
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(388, 184);
			this.Controls.Add(this.UserIDDisplay);
			this.Controls.Add(this.UserIDLbl);
			this.Controls.Add(this.AccountDisplay);
			this.Controls.Add(this.AccountLbl);
			this.Controls.Add(this.SendWhenDisplay);
			this.Controls.Add(this.SendWhenLbl);
			this.Controls.Add(this.TemplateLbl);
			this.Controls.Add(this.SubjectLbl);
			this.Controls.Add(this.labelTemplate);
			this.Controls.Add(this.labelSubject);
			this.Controls.Add(this.AddressCount);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.YesSend);
			this.Controls.Add(this.NoDontSend);
			this.Controls.Add(this.MsgLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendManyConf";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Email for ACT!";
			this.Activated += new System.EventHandler(this.SendConf_Activated);
			this.Load += new System.EventHandler(this.SendConf_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// On a modally shown form, setting DialogResult closes it and returns OK from the show
		/// call.
		/// </summary>
		private void YesSend_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Same close mechanism, returning Cancel.
		/// </summary>
		private void NoDontSend_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Wired to both Load and Activated, so the labels refresh whenever the dialog regains
		/// focus. For example, with AddrCount 25 the designer prompt is replaced by "Are you sure
		/// you want to send the email to 25 addresses?".
		/// </summary>
		private void SendConf_Activated(object sender, System.EventArgs e)
		{
			AddressCount.Text = AddrCount.ToString();	// update the address count label
			MsgLbl.Text = "Are you sure you want to send the email to " +
				AddrCount.ToString() + " addresses?";		// create a message string wit the count in it
			SubjectLbl.Text = this.Subject;				// fill in the subject, template, and send when labels
			TemplateLbl.Text = this.Template;			// of the form so the user can see the details before sending
			SendWhenDisplay.Text = this.SendWhen;
			AccountDisplay.Text = this.Account;
			UserIDDisplay.Text = this.UserID;
		}
	}
}
