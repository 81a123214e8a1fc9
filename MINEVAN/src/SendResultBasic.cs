/*
 * Send-status dialog that shows a result message and lets the user choose what goes into each
 * contact's history: subject, template name or a link to a copy of the email. The caller sets the
 * text with SetMessage and restores the boxes from a bit-flag string with SetCheckState. After the
 * dialog closes, the caller reads the choices through the properties or GetCheckState. "Update
 * History" returns OK and "Skip History" returns Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace MINEVAN
{
	/// <summary>
	/// Summary description for SendResultBasic.
	/// </summary>
	public class SendResultBasic : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label ResultMessage;
		private System.Windows.Forms.Button ResultOK;
		private System.Windows.Forms.CheckBox SubjectChk;
		private System.Windows.Forms.CheckBox TemplateNameChk;
		private System.Windows.Forms.CheckBox LinkChk;
		private System.Windows.Forms.GroupBox RecordInHistGroup;
		private System.Windows.Forms.Button button1;

		public bool IsSubjectChk
		{
			get
			{
				return (SubjectChk.Checked);
			}
		}
		public bool IsTemplateNameChk
		{
			get
			{
				return (TemplateNameChk.Checked);
			}
		}
		public bool IsLinkChk
		{
			get
			{
				return (LinkChk.Checked);
			}
		}
		private System.ComponentModel.Container components = null;

		public SendResultBasic()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendResultBasic));
			this.ResultMessage = new System.Windows.Forms.Label();
			this.ResultOK = new System.Windows.Forms.Button();
			this.SubjectChk = new System.Windows.Forms.CheckBox();
			this.TemplateNameChk = new System.Windows.Forms.CheckBox();
			this.LinkChk = new System.Windows.Forms.CheckBox();
			this.RecordInHistGroup = new System.Windows.Forms.GroupBox();
			this.button1 = new System.Windows.Forms.Button();
			this.RecordInHistGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// ResultMessage
			// 
			this.ResultMessage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.ResultMessage.Location = new System.Drawing.Point(8, 4);
			this.ResultMessage.Name = "ResultMessage";
			this.ResultMessage.Size = new System.Drawing.Size(460, 32);
			this.ResultMessage.TabIndex = 0;
			this.ResultMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ResultOK
			// 
			this.ResultOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.ResultOK.Location = new System.Drawing.Point(110, 112);
			this.ResultOK.Name = "ResultOK";
			this.ResultOK.Size = new System.Drawing.Size(88, 24);
			this.ResultOK.TabIndex = 10;
			this.ResultOK.Text = "Update History";
			this.ResultOK.Click += new System.EventHandler(this.ResultOK_Click);
			// 
			// SubjectChk
			// 
			this.SubjectChk.Checked = true;
			this.SubjectChk.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SubjectChk.Location = new System.Drawing.Point(24, 24);
			this.SubjectChk.Name = "SubjectChk";
			this.SubjectChk.Size = new System.Drawing.Size(84, 20);
			this.SubjectChk.TabIndex = 1;
			this.SubjectChk.Text = "Subject";
			// 
			// TemplateNameChk
			// 
			this.TemplateNameChk.Location = new System.Drawing.Point(128, 24);
			this.TemplateNameChk.Name = "TemplateNameChk";
			this.TemplateNameChk.Size = new System.Drawing.Size(120, 20);
			this.TemplateNameChk.TabIndex = 2;
			this.TemplateNameChk.Text = "Template Name";
			// 
			// LinkChk
			// 
			this.LinkChk.Location = new System.Drawing.Point(268, 24);
			this.LinkChk.Name = "LinkChk";
			this.LinkChk.Size = new System.Drawing.Size(168, 20);
			this.LinkChk.TabIndex = 3;
			this.LinkChk.Text = "Link to a copy of the email";
			// 
			// RecordInHistGroup
			// 
			this.RecordInHistGroup.Controls.Add(this.SubjectChk);
			this.RecordInHistGroup.Controls.Add(this.TemplateNameChk);
			this.RecordInHistGroup.Controls.Add(this.LinkChk);
			this.RecordInHistGroup.Location = new System.Drawing.Point(8, 44);
			this.RecordInHistGroup.Name = "RecordInHistGroup";
			this.RecordInHistGroup.Size = new System.Drawing.Size(460, 56);
			this.RecordInHistGroup.TabIndex = 12;
			this.RecordInHistGroup.TabStop = false;
			this.RecordInHistGroup.Text = "Record in each contacts history";
			// 
			// button1
			// 
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(276, 112);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 24);
			this.button1.TabIndex = 11;
			this.button1.Text = "Skip History";
			// 
			// SendResultBasic
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 144);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.RecordInHistGroup);
			this.Controls.Add(this.ResultOK);
			this.Controls.Add(this.ResultMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendResultBasic";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Send status and history update...";
			this.RecordInHistGroup.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		public void SetMessage(string Message)
		{
			this.ResultMessage.Text = Message;
		}
		public void SetCheckState(string StateStr)
		{
			int State;

			// Null or non-numeric input falls back to 1, which checks only Subject.
			try
			{
				State = int.Parse(StateStr);
			}
			catch
			{
				State = 0x1;
			}

			// The bits are 1 for Subject, 4 for Template Name and 8 for Link, and bit 2 is
			// ignored. For example, "13" checks all three boxes.
			SubjectChk.Checked = ((State & 0x1) != 0);
			TemplateNameChk.Checked = ((State & 0x4) != 0);
			LinkChk.Checked = ((State & 0x8) != 0);
		}
		public string GetCheckState()
		{
			int State = 0;

			if (SubjectChk.Checked)
			{
				State += 1;
			}
			// Bit 2 is always added. With Subject and Link checked, the result is 1+2+8 = "11".
			State += 2;
			if (TemplateNameChk.Checked)
			{
				State += 4;
			}
			if (LinkChk.Checked)
			{
				State += 8;
			}

			return (State.ToString());
		}

		private void ResultOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal form with OK. The skip button gets Cancel
			// through its designer-set DialogResult.
			this.DialogResult = DialogResult.OK;
		}
	}
}
