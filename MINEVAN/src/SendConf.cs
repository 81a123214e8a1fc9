/*
 * A confirmation dialog lists email addresses and shows the send settings before the user chooses
 * Yes or Back. The caller adds addresses with AddConfEmail and sets the public Subject, Template,
 * SendWhen, Account and UserID fields. Load and every Activated event copy those values and the
 * count into the labels. Each button sets DialogResult, and the caller reads it as the result of
 * ShowDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Confirmation screen
	/// </summary>
	public class SendConf : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox SendToList;
		private System.Windows.Forms.Button NoDontSend;
		private System.Windows.Forms.Button YesSend;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label AddressCount;
		private System.Windows.Forms.Label labelSubject;
		private System.Windows.Forms.Label labelTemplate;
		private System.Windows.Forms.Label SubjectLbl;
		private System.Windows.Forms.Label TemplateLbl;
		private System.Windows.Forms.Label SendWhenDisplay;
		private System.Windows.Forms.Label SendWhenLbl;
		private System.Windows.Forms.Label AccountDisplay;
		private System.Windows.Forms.Label AccountLbl;
		private System.Windows.Forms.Label UserIDDisplay;
		private System.Windows.Forms.Label UserIDLbl;
		/// <summary>
		/// Counts addresses accepted by AddConfEmail. It stays equal to the number of items in
		/// SendToList and stops at 1000.
		/// </summary>
		int AddrCount = 0;
		public String Subject;
		public String Template;
		public String SendWhen;
		public String Account;
		public String UserID;
		/// <summary>
		/// The number of elements in the list.
		/// </summary>
		public int EmailCount
		{
			get
			{
				// Lets the caller see how many addresses were actually listed, which is fewer than
				// offered once the cap is reached.
				return AddrCount;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The public fields start as null and the count starts at zero until the caller fills
		/// them.
		/// </summary>
		public SendConf()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, while base.Dispose runs
			// in both cases.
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendConf));
			this.label1 = new System.Windows.Forms.Label();
			this.SendToList = new System.Windows.Forms.ListBox();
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
			this.AccountDisplay = new System.Windows.Forms.Label();
			this.AccountLbl = new System.Windows.Forms.Label();
			this.UserIDDisplay = new System.Windows.Forms.Label();
			this.UserIDLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(372, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Are you sure you want to send the email to the following email addresses:";
			// 
			// SendToList
			// 
			this.SendToList.Location = new System.Drawing.Point(4, 44);
			this.SendToList.Name = "SendToList";
			this.SendToList.Size = new System.Drawing.Size(376, 173);
			this.SendToList.TabIndex = 1;
			// 
			// NoDontSend
			// 
			this.NoDontSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NoDontSend.Location = new System.Drawing.Point(222, 328);
			this.NoDontSend.Name = "NoDontSend";
			this.NoDontSend.Size = new System.Drawing.Size(80, 24);
			this.NoDontSend.TabIndex = 2;
			this.NoDontSend.Text = "Back";
			this.NoDontSend.Click += new System.EventHandler(this.NoDontSend_Click);
			// 
			// YesSend
			// 
			this.YesSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.YesSend.Location = new System.Drawing.Point(86, 328);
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
			this.labelSubject.Location = new System.Drawing.Point(4, 224);
			this.labelSubject.Name = "labelSubject";
			this.labelSubject.Size = new System.Drawing.Size(72, 16);
			this.labelSubject.TabIndex = 6;
			this.labelSubject.Text = "Subject:";
			// 
			// labelTemplate
			// 
			this.labelTemplate.Location = new System.Drawing.Point(4, 244);
			this.labelTemplate.Name = "labelTemplate";
			this.labelTemplate.Size = new System.Drawing.Size(72, 16);
			this.labelTemplate.TabIndex = 7;
			this.labelTemplate.Text = "Template:";
			// 
			// SubjectLbl
			// 
			this.SubjectLbl.Location = new System.Drawing.Point(80, 224);
			this.SubjectLbl.Name = "SubjectLbl";
			this.SubjectLbl.Size = new System.Drawing.Size(292, 16);
			this.SubjectLbl.TabIndex = 8;
			// 
			// TemplateLbl
			// 
			this.TemplateLbl.Location = new System.Drawing.Point(80, 244);
			this.TemplateLbl.Name = "TemplateLbl";
			this.TemplateLbl.Size = new System.Drawing.Size(292, 16);
			this.TemplateLbl.TabIndex = 9;
			// 
			// SendWhenDisplay
			// 
			this.SendWhenDisplay.Location = new System.Drawing.Point(80, 264);
			this.SendWhenDisplay.Name = "SendWhenDisplay";
			this.SendWhenDisplay.Size = new System.Drawing.Size(292, 16);
			this.SendWhenDisplay.TabIndex = 11;
			// 
			// SendWhenLbl
			// 
			this.SendWhenLbl.Location = new System.Drawing.Point(4, 264);
			this.SendWhenLbl.Name = "SendWhenLbl";
			this.SendWhenLbl.Size = new System.Drawing.Size(72, 16);
			this.SendWhenLbl.TabIndex = 10;
			this.SendWhenLbl.Text = "Send When:";
			// 
			// AccountDisplay
			// 
			this.AccountDisplay.Location = new System.Drawing.Point(80, 284);
			this.AccountDisplay.Name = "AccountDisplay";
			this.AccountDisplay.Size = new System.Drawing.Size(292, 16);
			this.AccountDisplay.TabIndex = 13;
			// 
			// AccountLbl
			// 
			this.AccountLbl.Location = new System.Drawing.Point(4, 284);
			this.AccountLbl.Name = "AccountLbl";
			this.AccountLbl.Size = new System.Drawing.Size(72, 16);
			this.AccountLbl.TabIndex = 12;
			this.AccountLbl.Text = "Account:";
			// 
			// UserIDDisplay
			// 
			this.UserIDDisplay.Location = new System.Drawing.Point(80, 304);
			this.UserIDDisplay.Name = "UserIDDisplay";
			this.UserIDDisplay.Size = new System.Drawing.Size(292, 16);
			this.UserIDDisplay.TabIndex = 15;
			// 
			// UserIDLbl
			// 
			this.UserIDLbl.Location = new System.Drawing.Point(4, 304);
			this.UserIDLbl.Name = "UserIDLbl";
			this.UserIDLbl.Size = new System.Drawing.Size(72, 16);
			this.UserIDLbl.TabIndex = 14;
			this.UserIDLbl.Text = "User ID:";
			// 
			// SendConf
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(388, 360);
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
			this.Controls.Add(this.SendToList);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendConf";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Email for ACT!";
			this.Activated += new System.EventHandler(this.SendConf_Activated);
			this.Load += new System.EventHandler(this.SendConf_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		public void AddConfEmail(string Email)
		{
			// Only the first 1000 addresses are listed and counted. Later calls are ignored
			// without error, so EmailCount never exceeds 1000 even if more were offered.
			if(AddrCount >= 1000)	return;
			// Addresses are not checked or de-duplicated, so the same address added twice is
			// listed and counted twice.
			SendToList.Items.Add(Email);
			AddrCount++;
		}

		private void YesSend_Click(object sender, System.EventArgs e)
		{
			// On a modal dialog, setting DialogResult closes the form and ShowDialog returns OK.
			this.DialogResult=System.Windows.Forms.DialogResult.OK;
		}

		private void NoDontSend_Click(object sender, System.EventArgs e)
		{
			// Closes the dialog so that ShowDialog returns Cancel.
			this.DialogResult=System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Copies the public fields into the labels each time the form is activated, so callers
		/// must set them before ShowDialog. A null field shows as an empty label.
		/// </summary>
		private void SendConf_Activated(object sender, System.EventArgs e)
		{
			// The count is read at activation, so addresses added while the form is open show in
			// the list before this label catches up.
			AddressCount.Text = AddrCount.ToString();
			SubjectLbl.Text = Subject;
			TemplateLbl.Text = Template;
			SendWhenDisplay.Text = SendWhen;
			AccountDisplay.Text = Account;
			UserIDDisplay.Text = UserID;
		}
	}
}
