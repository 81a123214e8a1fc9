/*
 * Shows a fixed-size confirmation dialog for sending one email to a single recipient and returns
 * the user's choice as the dialog result. The caller fills the public To, Subject, Template,
 * SendWhen, Account and UserID fields. SendConf_Activated copies them into display labels on load
 * and on every later activation. Yes yields OK and Back yields Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// This class displays a dialog box to confirm if the user really wants to send the
	/// email to one contact. This version is used for sending to only one contact,
	/// the one displayed in the main window of ACT!.
	/// </summary>
	public class SendOneConf : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read-only and always 1; unlike the multi-address dialog there is no count to set or
		/// display.
		/// </summary>
		public int EmailCount{ get{ return 1; } }

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button NoDontSend;
		private System.Windows.Forms.Button YesSend;
		private System.Windows.Forms.Label labelSubject;
		private System.Windows.Forms.Label labelTemplate;
		private System.Windows.Forms.Label SubjectLbl;
		private System.Windows.Forms.Label TemplateLbl;
		/// <summary>
		/// The labels read these only on load or activation, so set them before showing the dialog;
		/// later edits appear on the next activation.
		/// </summary>
		public string Subject;		// these variables are passed in from the main
		public string To;			// file when the dialog is built and displays their
		public string Template;		// contents.
		public string SendWhen;
		public string Account;
		public string UserID;
		private System.Windows.Forms.Label ToLbl;
		private System.Windows.Forms.Label label3;

		private System.Windows.Forms.Label SendWhenDisplay;
		private System.Windows.Forms.Label SendWhenLbl;
		private System.Windows.Forms.Label UserIDDisplay;
		private System.Windows.Forms.Label UserIDLbl;
		private System.Windows.Forms.Label AccountDisplay;
		private System.Windows.Forms.Label AccountLbl;

		private System.ComponentModel.Container components = null;

		public SendOneConf()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendOneConf));
			this.label1 = new System.Windows.Forms.Label();
			this.NoDontSend = new System.Windows.Forms.Button();
			this.YesSend = new System.Windows.Forms.Button();
			this.labelSubject = new System.Windows.Forms.Label();
			this.labelTemplate = new System.Windows.Forms.Label();
			this.SubjectLbl = new System.Windows.Forms.Label();
			this.TemplateLbl = new System.Windows.Forms.Label();
			this.ToLbl = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SendWhenDisplay = new System.Windows.Forms.Label();
			this.SendWhenLbl = new System.Windows.Forms.Label();
			this.UserIDDisplay = new System.Windows.Forms.Label();
			this.UserIDLbl = new System.Windows.Forms.Label();
			this.AccountDisplay = new System.Windows.Forms.Label();
			this.AccountLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(372, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Are you sure you want to send this email:";
			// 
			// NoDontSend
			// 
			this.NoDontSend.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.NoDontSend.Location = new System.Drawing.Point(222, 160);
			this.NoDontSend.Name = "NoDontSend";
			this.NoDontSend.Size = new System.Drawing.Size(80, 24);
			this.NoDontSend.TabIndex = 2;
			this.NoDontSend.Text = "Back";
			this.NoDontSend.Click += new System.EventHandler(this.NoDontSend_Click);
			// 
			// YesSend
			// 
			this.YesSend.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.YesSend.Location = new System.Drawing.Point(86, 160);
			this.YesSend.Name = "YesSend";
			this.YesSend.Size = new System.Drawing.Size(80, 24);
			this.YesSend.TabIndex = 3;
			this.YesSend.Text = "Yes";
			this.YesSend.Click += new System.EventHandler(this.YesSend_Click);
			// 
			// labelSubject
			// 
			this.labelSubject.Location = new System.Drawing.Point(4, 56);
			this.labelSubject.Name = "labelSubject";
			this.labelSubject.Size = new System.Drawing.Size(76, 16);
			this.labelSubject.TabIndex = 6;
			this.labelSubject.Text = "Subject:";
			// 
			// labelTemplate
			// 
			this.labelTemplate.Location = new System.Drawing.Point(4, 76);
			this.labelTemplate.Name = "labelTemplate";
			this.labelTemplate.Size = new System.Drawing.Size(76, 16);
			this.labelTemplate.TabIndex = 7;
			this.labelTemplate.Text = "Template:";
			// 
			// SubjectLbl
			// 
			this.SubjectLbl.Location = new System.Drawing.Point(84, 56);
			this.SubjectLbl.Name = "SubjectLbl";
			this.SubjectLbl.Size = new System.Drawing.Size(300, 16);
			this.SubjectLbl.TabIndex = 8;
			// 
			// TemplateLbl
			// 
			this.TemplateLbl.Location = new System.Drawing.Point(84, 76);
			this.TemplateLbl.Name = "TemplateLbl";
			this.TemplateLbl.Size = new System.Drawing.Size(300, 16);
			this.TemplateLbl.TabIndex = 9;
			// 
			// ToLbl
			// 
			this.ToLbl.Location = new System.Drawing.Point(84, 36);
			this.ToLbl.Name = "ToLbl";
			this.ToLbl.Size = new System.Drawing.Size(300, 16);
			this.ToLbl.TabIndex = 11;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 36);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(76, 16);
			this.label3.TabIndex = 10;
			this.label3.Text = "To:";
			// 
			// SendWhenDisplay
			// 
			this.SendWhenDisplay.Location = new System.Drawing.Point(84, 96);
			this.SendWhenDisplay.Name = "SendWhenDisplay";
			this.SendWhenDisplay.Size = new System.Drawing.Size(300, 16);
			this.SendWhenDisplay.TabIndex = 13;
			// 
			// SendWhenLbl
			// 
			this.SendWhenLbl.Location = new System.Drawing.Point(4, 96);
			this.SendWhenLbl.Name = "SendWhenLbl";
			this.SendWhenLbl.Size = new System.Drawing.Size(76, 16);
			this.SendWhenLbl.TabIndex = 12;
			this.SendWhenLbl.Text = "Send When:";
			// 
			// UserIDDisplay
			// 
			this.UserIDDisplay.Location = new System.Drawing.Point(84, 136);
			this.UserIDDisplay.Name = "UserIDDisplay";
			this.UserIDDisplay.Size = new System.Drawing.Size(300, 16);
			this.UserIDDisplay.TabIndex = 23;
			// 
			// UserIDLbl
			// 
			this.UserIDLbl.Location = new System.Drawing.Point(4, 136);
			this.UserIDLbl.Name = "UserIDLbl";
			this.UserIDLbl.Size = new System.Drawing.Size(76, 16);
			this.UserIDLbl.TabIndex = 22;
			this.UserIDLbl.Text = "User ID:";
			// 
			// AccountDisplay
			// 
			this.AccountDisplay.Location = new System.Drawing.Point(84, 116);
			this.AccountDisplay.Name = "AccountDisplay";
			this.AccountDisplay.Size = new System.Drawing.Size(300, 16);
			this.AccountDisplay.TabIndex = 21;
			// 
			// AccountLbl
			// 
			this.AccountLbl.Location = new System.Drawing.Point(4, 116);
			this.AccountLbl.Name = "AccountLbl";
			this.AccountLbl.Size = new System.Drawing.Size(76, 16);
			this.AccountLbl.TabIndex = 20;
			this.AccountLbl.Text = "Account:";
			// 
			// SendOneConf
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(388, 192);
			this.Controls.Add(this.UserIDDisplay);
			this.Controls.Add(this.UserIDLbl);
			this.Controls.Add(this.AccountDisplay);
			this.Controls.Add(this.AccountLbl);
			this.Controls.Add(this.SendWhenDisplay);
			this.Controls.Add(this.SendWhenLbl);
			this.Controls.Add(this.ToLbl);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.TemplateLbl);
			this.Controls.Add(this.SubjectLbl);
			this.Controls.Add(this.labelTemplate);
			this.Controls.Add(this.labelSubject);
			this.Controls.Add(this.YesSend);
			this.Controls.Add(this.NoDontSend);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendOneConf";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Email for ACT!";
			this.Activated += new System.EventHandler(this.SendConf_Activated);
			this.Load += new System.EventHandler(this.SendConf_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting DialogResult on a modally shown form closes it and returns OK.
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
		/// Runs on both Load and Activated, so the recipient and details shown always reflect the
		/// current field values when the dialog gains focus.
		/// </summary>
		private void SendConf_Activated(object sender, System.EventArgs e)
		{
			ToLbl.Text = this.To;						// fill in the to, subject, template and send when
			SubjectLbl.Text = this.Subject;				// labels of the form for the user to see before 
			TemplateLbl.Text = this.Template;			// finally confirming the send.
			SendWhenDisplay.Text = this.SendWhen;
			AccountDisplay.Text = this.Account;
			UserIDDisplay.Text = this.UserID;
		}
	}
}
