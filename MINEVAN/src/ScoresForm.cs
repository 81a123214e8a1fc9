/*
 * Runs a dialog of score and survey actions for the current contact and sends its requests to a
 * remote server. The constructor requires an account entry in FENDALIO.Parms, shows the current
 * contact's full name and may keep the form on top. Every Do method shares SendHash: it clears it,
 * fills fixed S-keys and an optional CSV table, then posts it with MITETO.MITETOHelper.DoHttpPOST
 * and a 30-second timeout. ZapContact rewrites marked history records of a contact, and most other
 * handlers open a page or another form and then close this dialog.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for ScoresForm.
	/// </summary>
	public partial class ScoresForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Caption for every message box this class shows, including those from the static
		/// ZapContact.
		/// </summary>
		private const string WindowTitle = "DormeRel Email Scores";

		private System.Windows.Forms.Button HelpBtn;
		private System.Windows.Forms.PictureBox LogoImg;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button ZapBtn;
		private System.Windows.Forms.Button GetAllBtn;
		private System.Windows.Forms.Button ChooseBtn;
		private System.Windows.Forms.Button ViewTagsBtn;
		private System.Windows.Forms.Button HowToBtn;
		private System.Windows.Forms.Label ZapLbl;
        private System.Windows.Forms.Label GetAllLbl;
		private System.Windows.Forms.Label ViewTagsLbl;

		/// <summary>
		/// Host application given to the constructor; it supplies the current contact and is passed
		/// on to TagCopy and SurveySelect.
		/// </summary>
		private Act.UI.ActApplication ACTAPP;

		private System.Windows.Forms.Label TitleLbl;
		private System.Windows.Forms.Button OnlineReportsBtn;
		private System.Windows.Forms.Label OnlineReportsLbl;
		private System.Windows.Forms.Label GetSurveysLbl;
		private System.Windows.Forms.Button GetSurveysBtn;
		private System.Windows.Forms.Label SurveyResponsesLbl;
		private System.Windows.Forms.Button HowToSurveysBtn;
		private System.Windows.Forms.Button SurveyResponsesBtn;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// List row for one campaign: the first column is left empty, then name and count, while
		/// CPID is kept only as a field for building requests.
		/// </summary>
		class ScoreUpdData : ListViewItem
		{
			public string CPID;
			public string CPName;
			public string UpdCount;
			public ScoreUpdData(string CPID, string CPName, string UpdCount) : base(new string[] {String.Empty, CPName, UpdCount})
			{
				this.CPID = CPID;
				this.CPName = CPName;
				this.UpdCount = UpdCount;
			}
			public override string ToString()
			{
				// With CPName "Spring" and UpdCount "5" this gives "Spring (5)"; an empty count
				// gives just "Spring".
				if (UpdCount.Length==0) return CPName;
				return CPName + " (" + UpdCount + ")";
			}
		}

		/// <summary>
		/// Two-column list row (name, item count) that fills the SurveySelect list.
		/// </summary>
		class SurveyUpdData : ListViewItem
		{
			public string Name;
			public string ItemCount;
			public SurveyUpdData(string Name, string ItemCount) : base(new string[] {Name, ItemCount})
			{
				this.Name = Name;
				this.ItemCount = ItemCount;
			}
		}

		/// <summary>
		/// Request buffer reused by every Do method, so its contents hold only from ClearSendFields
		/// until the post that follows.
		/// </summary>
		Hashtable SendHash = new Hashtable();

		public ScoresForm(Act.UI.ActApplication APP)
		{
			InitializeComponent();
			ACTAPP = APP;

			// Precondition: the form cannot be built without an account, and the throw comes
			// before any contact lookup.
			if (FENDALIO.Parms["Account"]==null)
				throw new ApplicationException("Account not setup yet!");

			// Get current contact name
			Act.Framework.Contacts.Contact contact = ACTAPP.ApplicationState.CurrentContact;
			Act.Framework.Contacts.ContactFieldDescriptor fieldDescriptor = 
				ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.FULLNAME", true);
			string cname = (string)fieldDescriptor.GetValue(contact);
			// A contact with no full name is shown as "Unknown" instead of failing on null.
			if (cname==null) cname = "Unknown";
			ZapLbl.Text = "Current contact: " + cname;

			TimeSpan ts = DateTime.Now.Subtract(FENDALIO.LoadTime);
			// Stays on top only while the time since FENDALIO.LoadTime is under TopTimeOut, for
			// example opened 10 seconds after load with a 30-second timeout.
			if (ts < FENDALIO.TopTimeOut)
				TopMost = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a true disposing call releases the designer container; the base class then does
			// its own cleanup.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScoresForm));
			this.HelpBtn = new System.Windows.Forms.Button();
			this.LogoImg = new System.Windows.Forms.PictureBox();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.ZapBtn = new System.Windows.Forms.Button();
			this.GetAllBtn = new System.Windows.Forms.Button();
			this.ChooseBtn = new System.Windows.Forms.Button();
			this.ViewTagsBtn = new System.Windows.Forms.Button();
			this.HowToBtn = new System.Windows.Forms.Button();
			this.ZapLbl = new System.Windows.Forms.Label();
			this.GetAllLbl = new System.Windows.Forms.Label();
			this.ViewTagsLbl = new System.Windows.Forms.Label();
			this.TitleLbl = new System.Windows.Forms.Label();
			this.OnlineReportsBtn = new System.Windows.Forms.Button();
			this.OnlineReportsLbl = new System.Windows.Forms.Label();
			this.GetSurveysLbl = new System.Windows.Forms.Label();
			this.GetSurveysBtn = new System.Windows.Forms.Button();
			this.SurveyResponsesLbl = new System.Windows.Forms.Label();
			this.HowToSurveysBtn = new System.Windows.Forms.Button();
			this.SurveyResponsesBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// HelpBtn
			// 
			this.HelpBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.HelpBtn.Location = new System.Drawing.Point(320, 280);
			this.HelpBtn.Name = "HelpBtn";
			this.HelpBtn.Size = new System.Drawing.Size(72, 24);
			this.HelpBtn.TabIndex = 23;
			this.HelpBtn.Text = "Help";
			this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
			// 
			// LogoImg
			// 
			this.LogoImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.LogoImg.Image = ((System.Drawing.Image)(resources.GetObject("LogoImg.Image")));
			this.LogoImg.Location = new System.Drawing.Point(4, 260);
			this.LogoImg.Name = "LogoImg";
			this.LogoImg.Size = new System.Drawing.Size(250, 48);
			this.LogoImg.TabIndex = 24;
			this.LogoImg.TabStop = false;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(400, 280);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 22;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// ZapBtn
			// 
			this.ZapBtn.Location = new System.Drawing.Point(11, 172);
			this.ZapBtn.Name = "ZapBtn";
			this.ZapBtn.Size = new System.Drawing.Size(161, 36);
			this.ZapBtn.TabIndex = 25;
			this.ZapBtn.Text = "ZAP Contact\'s Score History";
			this.ZapBtn.Click += new System.EventHandler(this.ZapBtn_Click);
			// 
			// GetAllBtn
			// 
			this.GetAllBtn.Location = new System.Drawing.Point(11, 84);
			this.GetAllBtn.Name = "GetAllBtn";
			this.GetAllBtn.Size = new System.Drawing.Size(161, 36);
			this.GetAllBtn.TabIndex = 26;
			this.GetAllBtn.Text = "Get All Scores";
			this.GetAllBtn.Click += new System.EventHandler(this.GetScoresBtn_Click);
			// 
			// ChooseBtn
			// 
			this.ChooseBtn.Location = new System.Drawing.Point(312, 84);
			this.ChooseBtn.Name = "ChooseBtn";
			this.ChooseBtn.Size = new System.Drawing.Size(156, 36);
			this.ChooseBtn.TabIndex = 27;
			this.ChooseBtn.Text = "Choose Scores";
			this.ChooseBtn.Click += new System.EventHandler(this.GetScoresBtn_Click);
			// 
			// ViewTagsBtn
			// 
			this.ViewTagsBtn.Location = new System.Drawing.Point(11, 128);
			this.ViewTagsBtn.Name = "ViewTagsBtn";
			this.ViewTagsBtn.Size = new System.Drawing.Size(161, 36);
			this.ViewTagsBtn.TabIndex = 28;
			this.ViewTagsBtn.Text = "Create DormeRel Call List";
			this.ViewTagsBtn.Click += new System.EventHandler(this.ViewTagsBtn_Click);
			// 
			// HowToBtn
			// 
			this.HowToBtn.Location = new System.Drawing.Point(312, 128);
			this.HowToBtn.Name = "HowToBtn";
			this.HowToBtn.Size = new System.Drawing.Size(156, 36);
			this.HowToBtn.TabIndex = 29;
			this.HowToBtn.Text = "How To: DormeRel Call List";
			this.HowToBtn.Click += new System.EventHandler(this.HowToBtn_Click);
			// 
			// ZapLbl
			// 
			this.ZapLbl.Location = new System.Drawing.Point(176, 172);
			this.ZapLbl.Name = "ZapLbl";
			this.ZapLbl.Size = new System.Drawing.Size(288, 36);
			this.ZapLbl.TabIndex = 30;
			this.ZapLbl.Text = "Current contact: John Smith";
			this.ZapLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GetAllLbl
			// 
			this.GetAllLbl.Location = new System.Drawing.Point(176, 84);
			this.GetAllLbl.Name = "GetAllLbl";
			this.GetAllLbl.Size = new System.Drawing.Size(116, 36);
			this.GetAllLbl.TabIndex = 31;
			this.GetAllLbl.Text = "Updated once per day";
			this.GetAllLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ViewTagsLbl
			// 
			this.ViewTagsLbl.Location = new System.Drawing.Point(176, 128);
			this.ViewTagsLbl.Name = "ViewTagsLbl";
			this.ViewTagsLbl.Size = new System.Drawing.Size(116, 36);
			this.ViewTagsLbl.TabIndex = 33;
			this.ViewTagsLbl.Text = "Ranked by Score";
			this.ViewTagsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TitleLbl
			// 
			this.TitleLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.TitleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.TitleLbl.Location = new System.Drawing.Point(12, 4);
			this.TitleLbl.Name = "TitleLbl";
			this.TitleLbl.Size = new System.Drawing.Size(456, 28);
			this.TitleLbl.TabIndex = 35;
			this.TitleLbl.Text = "DormeRel Score Reports";
			this.TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// OnlineReportsBtn
			// 
			this.OnlineReportsBtn.Location = new System.Drawing.Point(11, 40);
			this.OnlineReportsBtn.Name = "OnlineReportsBtn";
			this.OnlineReportsBtn.Size = new System.Drawing.Size(161, 36);
			this.OnlineReportsBtn.TabIndex = 36;
			this.OnlineReportsBtn.Text = "Online Reports";
			this.OnlineReportsBtn.Click += new System.EventHandler(this.OnlineReportsBtn_Click);
			// 
			// OnlineReportsLbl
			// 
			this.OnlineReportsLbl.Location = new System.Drawing.Point(176, 40);
			this.OnlineReportsLbl.Name = "OnlineReportsLbl";
			this.OnlineReportsLbl.Size = new System.Drawing.Size(296, 36);
			this.OnlineReportsLbl.TabIndex = 37;
			this.OnlineReportsLbl.Text = "Constantly updated";
			this.OnlineReportsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GetSurveysLbl
			// 
			this.GetSurveysLbl.Location = new System.Drawing.Point(176, 216);
			this.GetSurveysLbl.Name = "GetSurveysLbl";
			this.GetSurveysLbl.Size = new System.Drawing.Size(116, 36);
			this.GetSurveysLbl.TabIndex = 39;
			this.GetSurveysLbl.Text = "Constantly updated";
			this.GetSurveysLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GetSurveysBtn
			// 
			this.GetSurveysBtn.Location = new System.Drawing.Point(11, 216);
			this.GetSurveysBtn.Name = "GetSurveysBtn";
			this.GetSurveysBtn.Size = new System.Drawing.Size(161, 36);
			this.GetSurveysBtn.TabIndex = 38;
			this.GetSurveysBtn.Text = "Get Survey Data";
			this.GetSurveysBtn.Click += new System.EventHandler(this.GetSurveysBtn_Click);
			// 
			// SurveyResponsesLbl
			// 
			this.SurveyResponsesLbl.Location = new System.Drawing.Point(176, 332);
			this.SurveyResponsesLbl.Name = "SurveyResponsesLbl";
			this.SurveyResponsesLbl.Size = new System.Drawing.Size(128, 36);
			this.SurveyResponsesLbl.TabIndex = 42;
			this.SurveyResponsesLbl.Text = "View and process Survey results";
			this.SurveyResponsesLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.SurveyResponsesLbl.Visible = false;
			// 
			// HowToSurveysBtn
			// 
			this.HowToSurveysBtn.Location = new System.Drawing.Point(312, 216);
			this.HowToSurveysBtn.Name = "HowToSurveysBtn";
			this.HowToSurveysBtn.Size = new System.Drawing.Size(156, 36);
			this.HowToSurveysBtn.TabIndex = 41;
			this.HowToSurveysBtn.Text = "How To: Import Survey Data";
			this.HowToSurveysBtn.Click += new System.EventHandler(this.HowToSurveysBtn_Click);
			// 
			// SurveyResponsesBtn
			// 
			this.SurveyResponsesBtn.Location = new System.Drawing.Point(11, 332);
			this.SurveyResponsesBtn.Name = "SurveyResponsesBtn";
			this.SurveyResponsesBtn.Size = new System.Drawing.Size(161, 36);
			this.SurveyResponsesBtn.TabIndex = 40;
			this.SurveyResponsesBtn.Text = "DormeRel Survey Responses";
			this.SurveyResponsesBtn.Visible = false;
			// 
			// ScoresForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(478, 312);
			this.Controls.Add(this.SurveyResponsesLbl);
			this.Controls.Add(this.HowToSurveysBtn);
			this.Controls.Add(this.SurveyResponsesBtn);
			this.Controls.Add(this.GetSurveysLbl);
			this.Controls.Add(this.GetSurveysBtn);
			this.Controls.Add(this.OnlineReportsLbl);
			this.Controls.Add(this.OnlineReportsBtn);
			this.Controls.Add(this.TitleLbl);
			this.Controls.Add(this.ViewTagsLbl);
			this.Controls.Add(this.GetAllLbl);
			this.Controls.Add(this.ZapLbl);
			this.Controls.Add(this.HowToBtn);
			this.Controls.Add(this.ViewTagsBtn);
			this.Controls.Add(this.ChooseBtn);
			this.Controls.Add(this.GetAllBtn);
			this.Controls.Add(this.ZapBtn);
			this.Controls.Add(this.HelpBtn);
			this.Controls.Add(this.LogoImg);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ScoresForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DormeRel Scores";
			this.Closed += new System.EventHandler(this.ScoresForm_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		private void ClearSendFields() {
			SendHash.Clear();
		}
		private string GetSendBufferStr() {
			return MITETO.MITETOHelper.EncodeParms(SendHash);
		}
		/// <summary>
		/// Key is the class letter plus number, so ('S', 12, v) stores v under "S12".
		/// </summary>
		private void AddSendField(char Class, int Num, string Field) {
			SendHash[Class.ToString() + Num] = Field;
		}
		/// <summary>
		/// Two-number form joins with an underscore: ('S', 3, 4, v) stores v under "S3_4".
		/// </summary>
		private void AddSendField(char Class, int Num1, int Num2, string Field) {
			SendHash[Class.ToString() + Num1 + "_" + Num2] = Field;
		}



		private Hashtable DoGSLIST() {
			Hashtable Resp = null;
			try {
				ClearSendFields();
				AddSendField('S', 1, "GSLIST");
				AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
				AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
				AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
				AddSendField('S', 12, FENDALIO.PIVersion);
				// Any failure, including a network error or timeout, is swallowed and an empty
				// table is returned, so callers see no "R1" entry.
				Resp = MITETO.MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix+(string)FENDALIO.Parms["SPEServer"]+"/"+(string)FENDALIO.Parms["SPEPath"], SendHash, 30*1000);

			} catch { Resp = new Hashtable();}
			return Resp;
		}

		private Hashtable DoGSuLIST() {
			Hashtable Resp = null;
			try {
				ClearSendFields();
				AddSendField('S', 1, "GSURVEYLIST");
				AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
				AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
				AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
				AddSendField('S', 12, FENDALIO.PIVersion);
				Resp = MITETO.MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix+(string)FENDALIO.Parms["SPEServer"]+"/"+(string)FENDALIO.Parms["SPEPath"], SendHash, 30*1000);

			} catch { Resp = new Hashtable();}
			return Resp;
		}
		public Hashtable DoGSuData(string SurveyName) {
			Hashtable Resp = null;
			try {
				ClearSendFields();
				AddSendField('S', 1, "SURVEY");
				AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
				AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
				AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
				AddSendField('S', 12, FENDALIO.PIVersion);
				// S24 is sent together with the S24_CSV table built below.
				AddSendField('S', 24, "0");

				// Set survey name
				string[,] AM = new string[2, 2];
				// Row 0 is the header row and row 1 carries the requested survey name.
				AM[0,0] = "SurveyName"; AM[0,1] = "Dummy";
				AM[1,0] = SurveyName; AM[1,1] = string.Empty;
				SendHash["S24_CSV"] = AM;

				Resp = MITETO.MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix+(string)FENDALIO.Parms["SPEServer"]+"/"+(string)FENDALIO.Parms["SPEPath"], SendHash, 30*1000);

			} catch { Resp = new Hashtable();}
			return Resp;
		}

		/// <summary>
		/// Unlike the other Do methods, a failure here leaves Resp null, so callers must check for
		/// null rather than for a missing key.
		/// </summary>
		private Hashtable DoSCORE(object[] Campaigns) {
			Hashtable Resp = null;
			try {
				ClearSendFields();
				AddSendField('S', 1, "SCORE");
				AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
				AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
				AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
				AddSendField('S', 12, FENDALIO.PIVersion);
				AddSendField('S', 21, "0");

				// Set selected campaigns
				string[,] AM = null;
				// Every element is cast to ScoreUpdData; any other type throws and the request
				// returns null.
				foreach (ScoreUpdData sud in Campaigns) {
					if (sud.CPID == "ALL") {
						// A single "ALL" entry overrides the rest: the table is just the header
						// plus one "ALL" row.
						AM = new string[2, 1];
						AM[1, 0] = "ALL";
						break;
					}
				}
				if (AM == null) {
					// Otherwise there is one row per campaign after the header; three campaigns
					// give a 4 by 1 table with CPIDs in rows 1 to 3.
					AM = new string[Campaigns.Length + 1, 1];
					for (int i = 0; i < Campaigns.Length; i++) {
						AM[i+1, 0] = ((ScoreUpdData)Campaigns[i]).CPID;
					}
				}
				AM[0,0] = "Campaigns";
				SendHash["S21_CSV"] = AM;
				Resp = MITETO.MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix+(string)FENDALIO.Parms["SPEServer"]+"/"+(string)FENDALIO.Parms["SPEPath"], SendHash, 30*1000);

			} catch {}
			return Resp;
		}

		private void ZapBtn_Click(object sender, System.EventArgs e)
		{
			ZapContact(this, ACTAPP);
		}

		/// <summary>
		/// Static so it can run without this dialog; owner only parents the message boxes.
		/// </summary>
		public static void ZapContact(IWin32Window owner, Act.UI.ActApplication APP) {
			// Make sure it is ok
			Act.Framework.Contacts.Contact contact = APP.ApplicationState.CurrentContact;
			Act.Framework.Contacts.ContactFieldDescriptor fieldDescriptor = 
				APP.ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.FULLNAME", true);
			string cname = (string)fieldDescriptor.GetValue(contact);
			if (cname==null) cname = "Unknown";
			// Choosing Cancel returns before any history record is read or changed.
			if (MessageBox.Show(owner, "Are you sure you want to ZAP all score data for the current contact (" + cname + ").", WindowTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) return;

			bool UnZap = false;
			int ErrCount = 0;
			// Passing null as the first argument asks for this contact's histories without further
			// filtering.
			Act.Framework.Histories.HistoryList h = APP.ActFramework.Histories.GetHistories(null, contact);
			if (h != null) {
				for (int i=0; i < h.Count; i++) {
					// Pumps pending UI messages between records so the host stays responsive on
					// long history lists.
					Application.DoEvents();
					try {
					// Check if regarding DormeRel i.e. starts with DormeRel
					if (h[i].Regarding.StartsWith("DormeRel")) {
						// Its one!  
						if (UnZap) {
							// Replace these fields so SPE can find them again
							h[i].Details = h[i].Details.Replace("ScoreZAPPED=", "Score=");
							h[i].Details = h[i].Details.Replace("TagX=", "Tag=");
							h[i].Details = h[i].Details.Replace("StatusX=", "Status=");
							h[i].Details = h[i].Details.Replace("ClicksX=", "Clicks=");
							h[i].Details = h[i].Details.Replace("OpensX=", "Opens=");
						} else {
							// Renames each key so the record keeps its text but no longer matches
							// "Score=" and the other plain keys.
							h[i].Details = h[i].Details.Replace("Score=", "ScoreZAPPED=");
							h[i].Details = h[i].Details.Replace("Tag=", "TagX=");
							h[i].Details = h[i].Details.Replace("Status=", "StatusX=");
							h[i].Details = h[i].Details.Replace("Clicks=", "ClicksX=");
							h[i].Details = h[i].Details.Replace("Opens=", "OpensX=");
						}
						// Each record is saved on its own, so a failure leaves earlier records
						// already changed.
						h[i].Update();
					}
					} catch {ErrCount++;}
				}
			}
			// All per-record failures are reported once at the end with their count.
			if (ErrCount > 0) MessageBox.Show(owner, "There were problems " + (UnZap ? "Un " : string.Empty) + "Zapping " + ErrCount + " history records.  This may be due to a multi user environment where you do not have access to this contact records.", WindowTitle);
			}

		private void ScoresForm_Closed(object sender, System.EventArgs e)
		{
			// Clears the shared reference to this form once it has closed.
			FENDALIO.TheSPEForm = null;
		}

		private void ViewTagsBtn_Click(object sender, System.EventArgs e)
		{
			TagCopy tf = new TagCopy(FENDALIO.Parms, ACTAPP);
			tf.Show();
			// The TagCopy window is opened first and stays up after this dialog closes.
			base.Close();
		}

		private void HelpBtn_Click(object sender, System.EventArgs e)
		{
			FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"] + "/editor/helpfiles/pluginhelp/ActScoreHelpV7.htm");
			base.Close();
		}

		private void HowToBtn_Click(object sender, System.EventArgs e)
		{
			FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"] + "/helpfiles/Lessons/ACTCallListLessonV7.htm");
			base.Close();
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			base.Close();
		}

		private void OnlineReportsBtn_Click(object sender, System.EventArgs e) {
			// The Extra value goes through EncryptPassword before being put into the query string,
			// next to account, user id and version.
			FENDALIO.OpenPage(FENDALIO.URLPreFix + (string)FENDALIO.Parms["SPEServer"] + "/SpeBasicV7.aspx?Acc=" + (string)FENDALIO.Parms["Account"] + "&Uid=" + (string)FENDALIO.Parms["UserID"] + "&Code=" + MITETO.MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"]) + "&Action=Reports&Source=Act2005&Ver=" + FENDALIO.PIVersion);
			base.Close();
		}

		private void GetSurveysBtn_Click(object sender, System.EventArgs e)
		{
			FlashMsg fm = null;
			try {
				fm = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Retreving Survey data from the DormeRel Email server....", this);
				fm.PercentDone=10;
				// Get list of Surveys to download
				string Resp;
				Hashtable DATA;
				int i = 0;
				// At most two attempts: the first runs at once and the second after a 2-second
				// pause, moving progress to 30 and then 35.
				do {
					if (i != 0) System.Threading.Thread.Sleep(2000);
					DATA = DoGSuLIST();
					fm.PercentDone = 30 + (i*5);
					Resp = (string)DATA["R1"];
					i ++;
				} while ((Resp==null || (!Resp.StartsWith("OK"))) && i < 2);
				// Success means the reply's R1 starts with "OK"; otherwise the R1 text or "Unknown
				// error" is shown.
				if (Resp!=null && Resp.StartsWith("OK")) {
					fm.PercentDone=100;
					fm.Close();
					fm = null;
					// Success - find out what is there
					string[,] Items = (string[,])DATA["R24_CSV"];
					// Show list to user
					SurveySelect ss = new SurveySelect(ACTAPP);
					// Starts at row 1 because row 0 of R24_CSV is the header; column 0 is the name
					// and column 1 the count.
					for (int i1 = 1; i1 < Items.GetLength(0); i1 ++) {
						ss.AddSurveyItem(new SurveyUpdData(Items[i1, 0], Items[i1, 1]));
					}
					DialogResult dr = ss.ShowDialog(this);
					// Cancel keeps this dialog open, Retry closes it, and any other result leaves
					// it open too.
					if (dr == DialogResult.Cancel) return;
					if (dr == DialogResult.Retry) {
						base.Close();
					}
				} else 
					MessageBox.Show(this, "There was a problem retrieving Survey data.\r\n\r\n" + ((Resp==null) ? "Unknown error" : Resp), WindowTitle);
			} catch (Exception ex) {
				// Closes the progress window before the message box; setting fm to null keeps the
				// finally block from closing it twice.
				if (fm != null) {
					fm.PercentDone=100;
					fm.Close();
					fm = null;
				}
				MessageBox.Show(this, "There was a problem retrieving Survey data.\r\n\r\nPlease check your internet connection and security settings.\r\n\r\n" + ex.Message, WindowTitle);
			} finally {
				if (fm != null) {
					fm.PercentDone=100;
					fm.Close();
					fm = null;
				}
			}
		}

		private void HowToSurveysBtn_Click(object sender, System.EventArgs e)
		{
			FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"] + "/helpfiles/Lessons/ACTSurveyLessonV7.htm");
			base.Close();
		}
	}
}
