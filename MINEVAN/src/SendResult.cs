/*
 * A dialog shown after a send that lets the user pick what to record in each contact's history
 * (subject, template name, link) and an optional search tag for that record. The caller reads the
 * choices back through the Is…Chk and HistTag properties, and can save and restore the three
 * checkboxes as a number string through GetCheckState and SetCheckState. Confirmed search tags are
 * kept in a UTF-16 text file beside the module, most recent first. The constructor and
 * LoadTagsFile read that file through StringsFromFile, and ResultOK_Click writes it back through
 * StringsToFile. "Update History" closes with OK only after its check passes, and "Skip History"
 * closes with Cancel through its DialogResult.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
namespace MINEVAN
{
	/// <summary>
	/// Summary description for SendResult.
	/// </summary>
	public class SendResult : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label ResultMessage;
		private System.Windows.Forms.Button ResultOK;
		private System.Windows.Forms.CheckBox SubjectChk;
		private System.Windows.Forms.CheckBox TemplateNameChk;
		private System.Windows.Forms.CheckBox LinkChk;
		private System.Windows.Forms.CheckBox TagChk;
		private System.Windows.Forms.GroupBox RecordInHistGroup;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton SearchTagRdo;
		private System.Windows.Forms.RadioButton ExistSearchTagRdo;
		private System.Windows.Forms.ComboBox ExistingTagCbo;
		private System.Windows.Forms.Button SearchTagHelpBtn;
		private System.Windows.Forms.TextBox TagText;
		private string Subject;
		private System.Windows.Forms.Label Note1Lbl;
		private System.Windows.Forms.Label Note3Lbl;
		private System.Windows.Forms.RadioButton SubjectRdo;
		private System.Windows.Forms.Label SubjectLbl;
		/// <summary>
		/// Settings handed in by the caller; in this class only the "SPEServer" entry is read, for
		/// the help page address.
		/// </summary>
		private System.Collections.Hashtable Parms;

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
		public bool IsTagChk
		{
			get
			{
				return (TagChk.Checked);
			}
		}
		/// <summary>
		/// Null when the tag checkbox is cleared; otherwise the tag comes from whichever of the
		/// three radio buttons is checked.
		/// </summary>
		public string HistTag
		{
			get
			{
				string Result = null;
				if (TagChk.Checked)
				{
					if (SearchTagRdo.Checked)
					{
						// Commas become semicolons, so a tag typed as "a,b" is stored as "a;b".
						Result = TagText.Text.Trim().Replace(',', ';');
					}
					else
						if (ExistSearchTagRdo.Checked)
					{
						// The combo box is a drop-down list, so Text is the selected saved tag
						// exactly as it was stored.
						Result = ExistingTagCbo.Text;
					}
					else
					{
						// Neither of the first two choices is checked, so the subject radio button
						// is the one picked.
						Result = Subject;
					}
				}
				return (Result);
			}
		}
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Full path of the tags file, or null when the module path has no folder part.
		/// </summary>
		private string TagsFile = null;
		/// <summary>
		/// In-memory copy of the saved tags in file order, most recent first; null means there were
		/// none to offer.
		/// </summary>
		private System.Collections.ArrayList OldTags = null;

		/// <summary>
		/// Reads the recent-tags file beside this module's file and fills the existing-tag list;
		/// with no saved tags that choice stays disabled.
		/// </summary>
		public SendResult(Hashtable Parms, string Subject)
		{
			InitializeComponent();
			this.Parms = Parms;
			this.Subject = Subject;
			SubjectLbl.Text = Subject;

			// The tags file sits in the same folder as this module's file; with no separator in
			// the path there is no folder, so nothing is loaded or saved.
			TagsFile = typeof(SendResult).Module.FullyQualifiedName;
			int Loc = TagsFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			if (Loc >= 0)
			{
				TagsFile = TagsFile.Substring(0, (Loc + 1)) + "SYRITROTags.config";
			}
			else
			{
				TagsFile = null;
			}

			if (TagsFile != null)
			{
				OldTags = StringsFromFile(TagsFile);
				foreach (string OldTag in OldTags)
				{
					ExistingTagCbo.Items.Add(OldTag);
				}
			}

			if (ExistingTagCbo.Items.Count == 0)
			{
				// A null OldTags marks that no saved tags exist; TagChk_CheckedChanged relies on
				// this to keep the existing-tag choice disabled.
				OldTags = null;
				ExistingTagCbo.Enabled = false;
				ExistSearchTagRdo.Enabled = false;
			}
			else
			{
				// Preselects item 0, which is the most recently used tag.
				ExistingTagCbo.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Finds the tags file the same way the constructor does, but without building a form.
		/// Returns null when the module path has no folder, otherwise a list that may be empty.
		/// </summary>
		public static ArrayList LoadTagsFile()
		{
			ArrayList Result = null;

			string TagsFile = typeof(SendResult).Module.FullyQualifiedName;
			int Loc = TagsFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			if (Loc >= 0)
			{
				TagsFile = TagsFile.Substring(0, (Loc + 1)) + "SYRITROTags.config";
			}
			else
			{
				TagsFile = null;
			}

			if (TagsFile != null)
			{
				Result = StringsFromFile(TagsFile);
			}

			return (Result);
		}
		/// <summary>
		/// Blank lines are dropped and each line is trimmed. A file that is missing or can't be
		/// read gives the lines read so far, or an empty list, never null.
		/// </summary>
		public static ArrayList StringsFromFile(string Filename)
		{
			ArrayList Result = new ArrayList();

			StreamReader Instream = null;
			try
			{
				// Encoding.Unicode must match the writer in StringsToFile, or the saved tags would
				// not read back correctly.
				Instream = new StreamReader(Filename, Encoding.Unicode);
				string InStr = Instream.ReadLine();
				while (InStr != null)
				{
					InStr = InStr.Trim();
					if (InStr.Length > 0)
					{
						Result.Add(InStr);
					}
					InStr = Instream.ReadLine();
				}
			}
			catch
			{
				// Unable to read the file
			}
			finally
			{
				if (Instream != null)
				{
					Instream.Close();
				}
			}

			return (Result);
		}
		/// <summary>
		/// Writes to the same path the constructor and LoadTagsFile derive, and does nothing when
		/// that path has no folder.
		/// </summary>
		public static void StringsToFile(System.Collections.ArrayList Strings)
		{
			string Filename = typeof(SendResult).Module.FullyQualifiedName;
			int Loc = Filename.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			if (Loc >= 0)
			{
				Filename = Filename.Substring(0, (Loc + 1)) + "SYRITROTags.config";
			}
			else
			{
				Filename = null;
			}

			if (Filename != null)
			{
				StringsToFile(Filename, Strings);
			}
		}
		/// <summary>
		/// Overwrites the whole file. A failed write is ignored and leaves the old tag list in
		/// memory.
		/// </summary>
		public static void StringsToFile(string Filename, System.Collections.ArrayList Strings)
		{
			StreamWriter Outstream = null;
			try
			{
				// Passing false for append truncates the file, so only the current list is kept.
				Outstream = new StreamWriter(Filename, false, Encoding.Unicode);
				foreach (string OutStr in Strings)
				{
					Outstream.WriteLine(OutStr);
				}
			}
			catch
			{
				// Unable to write to the file.
			}
			finally
			{
				if (Outstream != null)
				{
					Outstream.Close();
				}
			}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendResult));
			this.ResultMessage = new System.Windows.Forms.Label();
			this.ResultOK = new System.Windows.Forms.Button();
			this.SubjectChk = new System.Windows.Forms.CheckBox();
			this.TemplateNameChk = new System.Windows.Forms.CheckBox();
			this.LinkChk = new System.Windows.Forms.CheckBox();
			this.TagChk = new System.Windows.Forms.CheckBox();
			this.TagText = new System.Windows.Forms.TextBox();
			this.RecordInHistGroup = new System.Windows.Forms.GroupBox();
			this.button1 = new System.Windows.Forms.Button();
			this.Note1Lbl = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.SubjectLbl = new System.Windows.Forms.Label();
			this.SubjectRdo = new System.Windows.Forms.RadioButton();
			this.SearchTagHelpBtn = new System.Windows.Forms.Button();
			this.ExistingTagCbo = new System.Windows.Forms.ComboBox();
			this.ExistSearchTagRdo = new System.Windows.Forms.RadioButton();
			this.SearchTagRdo = new System.Windows.Forms.RadioButton();
			this.Note3Lbl = new System.Windows.Forms.Label();
			this.RecordInHistGroup.SuspendLayout();
			this.groupBox1.SuspendLayout();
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
			this.ResultOK.Location = new System.Drawing.Point(110, 308);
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
			// TagChk
			// 
			this.TagChk.Checked = true;
			this.TagChk.CheckState = System.Windows.Forms.CheckState.Checked;
			this.TagChk.Location = new System.Drawing.Point(16, 24);
			this.TagChk.Name = "TagChk";
			this.TagChk.Size = new System.Drawing.Size(20, 20);
			this.TagChk.TabIndex = 4;
			this.TagChk.CheckedChanged += new System.EventHandler(this.TagChk_CheckedChanged);
			// 
			// TagText
			// 
			this.TagText.Location = new System.Drawing.Point(188, 24);
			this.TagText.Name = "TagText";
			this.TagText.Size = new System.Drawing.Size(264, 20);
			this.TagText.TabIndex = 6;
			this.TagText.Text = "";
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
			this.button1.Location = new System.Drawing.Point(276, 308);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 24);
			this.button1.TabIndex = 11;
			this.button1.Text = "Skip History";
			// 
			// Note1Lbl
			// 
			this.Note1Lbl.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.Note1Lbl.Location = new System.Drawing.Point(8, 264);
			this.Note1Lbl.Name = "Note1Lbl";
			this.Note1Lbl.Size = new System.Drawing.Size(460, 16);
			this.Note1Lbl.TabIndex = 14;
			this.Note1Lbl.Text = "Open and Click Results for the contact history records are available one day afte" +
				"r the send.";
			this.Note1Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.SubjectLbl);
			this.groupBox1.Controls.Add(this.SubjectRdo);
			this.groupBox1.Controls.Add(this.SearchTagHelpBtn);
			this.groupBox1.Controls.Add(this.ExistingTagCbo);
			this.groupBox1.Controls.Add(this.ExistSearchTagRdo);
			this.groupBox1.Controls.Add(this.SearchTagRdo);
			this.groupBox1.Controls.Add(this.TagChk);
			this.groupBox1.Controls.Add(this.TagText);
			this.groupBox1.Location = new System.Drawing.Point(8, 112);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(460, 144);
			this.groupBox1.TabIndex = 15;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Simple Key Word Search Tag";
			// 
			// SubjectLbl
			// 
			this.SubjectLbl.Location = new System.Drawing.Point(188, 76);
			this.SubjectLbl.Name = "SubjectLbl";
			this.SubjectLbl.Size = new System.Drawing.Size(264, 24);
			this.SubjectLbl.TabIndex = 11;
			this.SubjectLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SubjectRdo
			// 
			this.SubjectRdo.Location = new System.Drawing.Point(60, 80);
			this.SubjectRdo.Name = "SubjectRdo";
			this.SubjectRdo.Size = new System.Drawing.Size(128, 20);
			this.SubjectRdo.TabIndex = 10;
			this.SubjectRdo.Text = "Subject: ";
			this.SubjectRdo.CheckedChanged += new System.EventHandler(this.SearchTagRdo_CheckedChanged);
			// 
			// SearchTagHelpBtn
			// 
			this.SearchTagHelpBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.SearchTagHelpBtn.Location = new System.Drawing.Point(60, 108);
			this.SearchTagHelpBtn.Name = "SearchTagHelpBtn";
			this.SearchTagHelpBtn.Size = new System.Drawing.Size(100, 24);
			this.SearchTagHelpBtn.TabIndex = 9;
			this.SearchTagHelpBtn.Text = "Search Tag Help";
			this.SearchTagHelpBtn.Click += new System.EventHandler(this.SearchTagHelpBtn_Click);
			// 
			// ExistingTagCbo
			// 
			this.ExistingTagCbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ExistingTagCbo.Enabled = false;
			this.ExistingTagCbo.Location = new System.Drawing.Point(188, 48);
			this.ExistingTagCbo.Name = "ExistingTagCbo";
			this.ExistingTagCbo.Size = new System.Drawing.Size(264, 21);
			this.ExistingTagCbo.TabIndex = 8;
			// 
			// ExistSearchTagRdo
			// 
			this.ExistSearchTagRdo.Location = new System.Drawing.Point(60, 52);
			this.ExistSearchTagRdo.Name = "ExistSearchTagRdo";
			this.ExistSearchTagRdo.Size = new System.Drawing.Size(128, 20);
			this.ExistSearchTagRdo.TabIndex = 7;
			this.ExistSearchTagRdo.Text = "Existing Search Tag:";
			// 
			// SearchTagRdo
			// 
			this.SearchTagRdo.Checked = true;
			this.SearchTagRdo.Location = new System.Drawing.Point(60, 24);
			this.SearchTagRdo.Name = "SearchTagRdo";
			this.SearchTagRdo.Size = new System.Drawing.Size(128, 20);
			this.SearchTagRdo.TabIndex = 5;
			this.SearchTagRdo.TabStop = true;
			this.SearchTagRdo.Text = "New Search Tag:";
			this.SearchTagRdo.CheckedChanged += new System.EventHandler(this.SearchTagRdo_CheckedChanged);
			// 
			// Note3Lbl
			// 
			this.Note3Lbl.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.Note3Lbl.Location = new System.Drawing.Point(8, 284);
			this.Note3Lbl.Name = "Note3Lbl";
			this.Note3Lbl.Size = new System.Drawing.Size(460, 16);
			this.Note3Lbl.TabIndex = 17;
			this.Note3Lbl.Text = "Use the \"Reports\" button to view real time reports from the on-line system.";
			this.Note3Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SendResult
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 340);
			this.Controls.Add(this.Note3Lbl);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.Note1Lbl);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.RecordInHistGroup);
			this.Controls.Add(this.ResultOK);
			this.Controls.Add(this.ResultMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendResult";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Send status and history update...";
			this.RecordInHistGroup.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		public void SetMessage(string Message)
		{
			// Shown at the top of the dialog above the history choices.
			ResultMessage.Text = Message;
		}
		/// <summary>
		/// Example: "13" is 1+4+8, so all three boxes are checked; "2" checks none, since bit 2 is
		/// not tested.
		/// </summary>
		public void SetCheckState(string StateStr)
		{
			int State;

			try
			{
				State = int.Parse(StateStr);
			}
			catch
			{
				State = 0x1;
			}

			// Bit 1 is subject, bit 4 template name, bit 8 link. A string that doesn't parse falls
			// back to subject only.
			SubjectChk.Checked = ((State & 0x1) != 0);
			TemplateNameChk.Checked = ((State & 0x4) != 0);
			LinkChk.Checked = ((State & 0x8) != 0);
		}
		/// <summary>
		/// The returned string is the form SetCheckState expects, so a caller can store it and
		/// restore the same boxes later.
		/// </summary>
		public string GetCheckState()
		{
			int State = 0;

			if (SubjectChk.Checked)
			{
				State += 1;
			}
			// Bit 2 is always set and SetCheckState never reads it. For example, subject plus link
			// gives 1+2+8 = 11.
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
			// Only typed text needs this check. The existing-tag choice can be picked only when
			// the list has items and one is preselected, and the subject choice uses the subject
			// given to the constructor.
			if (TagChk.Checked && SearchTagRdo.Checked && (TagText.Text.Trim().Length == 0))
			{
				MessageBox.Show(this, 
					"Please select/enter a Search Tag or uncheck \"Simple Key Word Search Tag\".", 
					"DormeRel Email for ACT!");
			}
			else
			{
				// The chosen tag moves to the front of the list without a duplicate, and only the
				// 20 most recent are kept. The order of the list is what the combo box shows next
				// time, starting from item 0.
				if (TagChk.Checked && (HistTag.Length > 0))
				{
					if (OldTags == null)
					{
						OldTags = new ArrayList();
					}
					else
					{
						// Remove takes out the first equal entry, so choosing "b" from a,b,c gives
						// b,a,c.
						OldTags.Remove(HistTag);
					}
					OldTags.Insert(0, HistTag);
					// Trims from the end, dropping the oldest tags first.
					while (OldTags.Count > 20)
					{
						OldTags.RemoveAt(OldTags.Count - 1);
					}

					StringsToFile(TagsFile, OldTags);
				}

				// Setting DialogResult closes the modal dialog; on the warning path above it stays
				// open so the user can correct the input.
				this.DialogResult = DialogResult.OK;
			}
		}

		private void TagChk_CheckedChanged(object sender, System.EventArgs e)
		{
			SearchTagRdo.Enabled = TagChk.Checked;
			// The existing-tag choice is turned back on only when saved tags exist.
			ExistSearchTagRdo.Enabled = ((OldTags != null) && TagChk.Checked);
			SubjectRdo.Enabled = TagChk.Checked;
			if (TagChk.Checked)
			{
				// Re-applies each radio button's state so that only the input for the chosen tag
				// source becomes enabled again.
				SearchTagRdo_CheckedChanged(null, EventArgs.Empty);
			}
			else
			{
				TagText.Enabled = TagChk.Checked;
				ExistingTagCbo.Enabled = TagChk.Checked;
				SubjectLbl.Enabled = TagChk.Checked;
			}
		}

		/// <summary>
		/// Handles both SearchTagRdo and SubjectRdo. Checking ExistSearchTagRdo unchecks one of
		/// those two in the same group box, which raises this handler, so every input is brought up
		/// to date.
		/// </summary>
		private void SearchTagRdo_CheckedChanged(object sender, System.EventArgs e)
		{
			TagText.Enabled = SearchTagRdo.Checked;
			ExistingTagCbo.Enabled = ExistSearchTagRdo.Checked;
			SubjectLbl.Enabled = SubjectRdo.Checked;
		}

		/// <summary>
		/// The server name is placed between the scheme and the fixed help path to build the page
		/// address.
		/// </summary>
		private void SearchTagHelpBtn_Click(object sender, System.EventArgs e)
		{
			// Parms must hold "SPEServer" as a host name; the help page opens in the default
			// browser.
			FENDALIO.OpenPage("http://" + (string)Parms["SPEServer"] + "/editor/helpfiles/pluginhelp/ActHistoryHelpV7.htm");
		}
	}
}
