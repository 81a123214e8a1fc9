/*
 * A modal dialog for keeping the list of tags held in the tags file, read and written through
 * SendResult, and for rewriting the tag fields stored in ACT! history records. The constructor
 * fills three drop-down lists from that file. Add puts a typed tag at the front of the file, and
 * Scan hands off to a TagScan dialog. Zap renames the fields of matching histories so the tag no
 * longer matches, and Merge replaces one tag value with another. Zap and Merge walk every contact
 * and each of its histories, touching only records whose Regarding starts with "DormeRel" and
 * whose Details hold a tag field followed by a status field.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Act.Shared.Collections;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.UI;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for AddTags.
	/// </summary>
	public class AddTags : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button ScanDatabaseBtn;
        private System.Windows.Forms.TextBox NewTagText;
        private System.Windows.Forms.Button AddTagBtn;
        private System.Windows.Forms.Label NewTagLbl;
        private System.Windows.Forms.Label ZapTagLbl;
        private System.Windows.Forms.ComboBox ZapTagCbx;
        private System.Windows.Forms.Button ZapTagBtn;
        private System.Windows.Forms.Button MergeBtn;
        private System.Windows.Forms.ComboBox MergeToCbx;
        private System.Windows.Forms.Label MergeToLbl;
        private System.Windows.Forms.ComboBox MergeFromCbx;
        private System.Windows.Forms.Label MergeFromLbl;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.CheckBox IncludeZappedChk;
		private System.Windows.Forms.GroupBox MergeGbx;
		private System.Windows.Forms.GroupBox ZapATagGbx;
		private System.Windows.Forms.GroupBox AddANewTagGbx;
		private System.Windows.Forms.GroupBox ScanGbx;

        /// <summary>
        /// The ACT! application handle given by the caller; Scan passes it to TagScan, and Zap and
        /// Merge reach contacts and histories through its ActFramework.
        /// </summary>
        private ActApplication ACTAPP;

		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;

        public AddTags(ActApplication APP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            ACTAPP = APP;
            // InitializeComponent has to run first because LoadTagsLists fills combo boxes that it
            // creates.
            LoadTagsLists();
		}

        /// <summary>
        /// Refills the Zap, Merge From and Merge To lists with the same tags in file order,
        /// clearing them first so a call after a merge shows no stale or doubled entries.
        /// </summary>
        private void LoadTagsLists()
        {
            ZapTagCbx.Items.Clear();
            MergeToCbx.Items.Clear();
            MergeFromCbx.Items.Clear();
            // A null result is treated like an empty tag list.
            ArrayList tags = SendResult.LoadTagsFile();
            if (tags != null)
            {
                foreach (string tag in tags)
                {
                    ZapTagCbx.Items.Add(tag);
                    MergeToCbx.Items.Add(tag);
                    MergeFromCbx.Items.Add(tag);
                }
            }
            // The first tag is preselected in all three lists only when there is at least one;
            // with none, nothing is selected and the combos' Text is empty, which Zap and Merge
            // then use as the tag to match.
            if (ZapTagCbx.Items.Count > 0)
            {
                ZapTagCbx.SelectedIndex = 0;
                MergeToCbx.SelectedIndex = 0;
                MergeFromCbx.SelectedIndex = 0;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on explicit disposal; the base call runs in both
			// cases.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddTags));
			this.ScanDatabaseBtn = new System.Windows.Forms.Button();
			this.NewTagText = new System.Windows.Forms.TextBox();
			this.AddTagBtn = new System.Windows.Forms.Button();
			this.NewTagLbl = new System.Windows.Forms.Label();
			this.ZapTagLbl = new System.Windows.Forms.Label();
			this.ZapTagCbx = new System.Windows.Forms.ComboBox();
			this.ZapTagBtn = new System.Windows.Forms.Button();
			this.MergeBtn = new System.Windows.Forms.Button();
			this.MergeToCbx = new System.Windows.Forms.ComboBox();
			this.MergeToLbl = new System.Windows.Forms.Label();
			this.MergeFromCbx = new System.Windows.Forms.ComboBox();
			this.MergeFromLbl = new System.Windows.Forms.Label();
			this.CloseBtn = new System.Windows.Forms.Button();
			this.IncludeZappedChk = new System.Windows.Forms.CheckBox();
			this.MergeGbx = new System.Windows.Forms.GroupBox();
			this.ZapATagGbx = new System.Windows.Forms.GroupBox();
			this.AddANewTagGbx = new System.Windows.Forms.GroupBox();
			this.ScanGbx = new System.Windows.Forms.GroupBox();
			this.MergeGbx.SuspendLayout();
			this.ZapATagGbx.SuspendLayout();
			this.AddANewTagGbx.SuspendLayout();
			this.ScanGbx.SuspendLayout();
			this.SuspendLayout();
			// 
			// ScanDatabaseBtn
			// 
			this.ScanDatabaseBtn.Location = new System.Drawing.Point(154, 20);
			this.ScanDatabaseBtn.Name = "ScanDatabaseBtn";
			this.ScanDatabaseBtn.Size = new System.Drawing.Size(64, 20);
			this.ScanDatabaseBtn.TabIndex = 22;
			this.ScanDatabaseBtn.Text = "Scan";
			this.ScanDatabaseBtn.Click += new System.EventHandler(this.ScanDatabaseBtn_Click);
			// 
			// NewTagText
			// 
			this.NewTagText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.NewTagText.Location = new System.Drawing.Point(76, 20);
			this.NewTagText.Name = "NewTagText";
			this.NewTagText.Size = new System.Drawing.Size(224, 20);
			this.NewTagText.TabIndex = 24;
			this.NewTagText.Text = "";
			// 
			// AddTagBtn
			// 
			this.AddTagBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddTagBtn.Location = new System.Drawing.Point(304, 20);
			this.AddTagBtn.Name = "AddTagBtn";
			this.AddTagBtn.Size = new System.Drawing.Size(64, 20);
			this.AddTagBtn.TabIndex = 25;
			this.AddTagBtn.Text = "Add";
			this.AddTagBtn.Click += new System.EventHandler(this.AddTagBtn_Click);
			// 
			// NewTagLbl
			// 
			this.NewTagLbl.Location = new System.Drawing.Point(8, 20);
			this.NewTagLbl.Name = "NewTagLbl";
			this.NewTagLbl.Size = new System.Drawing.Size(64, 16);
			this.NewTagLbl.TabIndex = 26;
			this.NewTagLbl.Text = "New Tag:";
			// 
			// ZapTagLbl
			// 
			this.ZapTagLbl.Location = new System.Drawing.Point(8, 24);
			this.ZapTagLbl.Name = "ZapTagLbl";
			this.ZapTagLbl.Size = new System.Drawing.Size(68, 16);
			this.ZapTagLbl.TabIndex = 28;
			this.ZapTagLbl.Text = "Tag:";
			// 
			// ZapTagCbx
			// 
			this.ZapTagCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ZapTagCbx.Location = new System.Drawing.Point(76, 20);
			this.ZapTagCbx.Name = "ZapTagCbx";
			this.ZapTagCbx.Size = new System.Drawing.Size(220, 21);
			this.ZapTagCbx.TabIndex = 29;
			// 
			// ZapTagBtn
			// 
			this.ZapTagBtn.Location = new System.Drawing.Point(300, 20);
			this.ZapTagBtn.Name = "ZapTagBtn";
			this.ZapTagBtn.Size = new System.Drawing.Size(64, 20);
			this.ZapTagBtn.TabIndex = 30;
			this.ZapTagBtn.Text = "Zap";
			this.ZapTagBtn.Click += new System.EventHandler(this.ZapTagBtn_Click);
			// 
			// MergeBtn
			// 
			this.MergeBtn.Location = new System.Drawing.Point(300, 68);
			this.MergeBtn.Name = "MergeBtn";
			this.MergeBtn.Size = new System.Drawing.Size(64, 20);
			this.MergeBtn.TabIndex = 33;
			this.MergeBtn.Text = "Merge";
			this.MergeBtn.Click += new System.EventHandler(this.MergeBtn_Click);
			// 
			// MergeToCbx
			// 
			this.MergeToCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MergeToCbx.Location = new System.Drawing.Point(76, 68);
			this.MergeToCbx.Name = "MergeToCbx";
			this.MergeToCbx.Size = new System.Drawing.Size(220, 21);
			this.MergeToCbx.TabIndex = 32;
			// 
			// MergeToLbl
			// 
			this.MergeToLbl.Location = new System.Drawing.Point(8, 72);
			this.MergeToLbl.Name = "MergeToLbl";
			this.MergeToLbl.Size = new System.Drawing.Size(64, 16);
			this.MergeToLbl.TabIndex = 31;
			this.MergeToLbl.Text = "To:";
			// 
			// MergeFromCbx
			// 
			this.MergeFromCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MergeFromCbx.Location = new System.Drawing.Point(76, 40);
			this.MergeFromCbx.Name = "MergeFromCbx";
			this.MergeFromCbx.Size = new System.Drawing.Size(220, 21);
			this.MergeFromCbx.TabIndex = 35;
			// 
			// MergeFromLbl
			// 
			this.MergeFromLbl.Location = new System.Drawing.Point(8, 44);
			this.MergeFromLbl.Name = "MergeFromLbl";
			this.MergeFromLbl.Size = new System.Drawing.Size(64, 16);
			this.MergeFromLbl.TabIndex = 34;
			this.MergeFromLbl.Text = "From:";
			// 
			// CloseBtn
			// 
			this.CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseBtn.Location = new System.Drawing.Point(157, 288);
			this.CloseBtn.Name = "CloseBtn";
			this.CloseBtn.Size = new System.Drawing.Size(64, 20);
			this.CloseBtn.TabIndex = 37;
			this.CloseBtn.Text = "Close";
			this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
			// 
			// IncludeZappedChk
			// 
			this.IncludeZappedChk.Location = new System.Drawing.Point(8, 20);
			this.IncludeZappedChk.Name = "IncludeZappedChk";
			this.IncludeZappedChk.Size = new System.Drawing.Size(164, 16);
			this.IncludeZappedChk.TabIndex = 38;
			this.IncludeZappedChk.Text = "Include Zapped Tags";
			// 
			// MergeGbx
			// 
			this.MergeGbx.Controls.Add(this.MergeToCbx);
			this.MergeGbx.Controls.Add(this.MergeBtn);
			this.MergeGbx.Controls.Add(this.IncludeZappedChk);
			this.MergeGbx.Controls.Add(this.MergeToLbl);
			this.MergeGbx.Controls.Add(this.MergeFromCbx);
			this.MergeGbx.Controls.Add(this.MergeFromLbl);
			this.MergeGbx.Location = new System.Drawing.Point(4, 180);
			this.MergeGbx.Name = "MergeGbx";
			this.MergeGbx.Size = new System.Drawing.Size(372, 100);
			this.MergeGbx.TabIndex = 39;
			this.MergeGbx.TabStop = false;
			this.MergeGbx.Text = "Merge one tag into anouther tag";
			// 
			// ZapATagGbx
			// 
			this.ZapATagGbx.Controls.Add(this.ZapTagLbl);
			this.ZapATagGbx.Controls.Add(this.ZapTagCbx);
			this.ZapATagGbx.Controls.Add(this.ZapTagBtn);
			this.ZapATagGbx.Location = new System.Drawing.Point(4, 120);
			this.ZapATagGbx.Name = "ZapATagGbx";
			this.ZapATagGbx.Size = new System.Drawing.Size(372, 52);
			this.ZapATagGbx.TabIndex = 40;
			this.ZapATagGbx.TabStop = false;
			this.ZapATagGbx.Text = "Zap a Tag";
			// 
			// AddANewTagGbx
			// 
			this.AddANewTagGbx.Controls.Add(this.NewTagLbl);
			this.AddANewTagGbx.Controls.Add(this.NewTagText);
			this.AddANewTagGbx.Controls.Add(this.AddTagBtn);
			this.AddANewTagGbx.Location = new System.Drawing.Point(4, 8);
			this.AddANewTagGbx.Name = "AddANewTagGbx";
			this.AddANewTagGbx.Size = new System.Drawing.Size(372, 48);
			this.AddANewTagGbx.TabIndex = 41;
			this.AddANewTagGbx.TabStop = false;
			this.AddANewTagGbx.Text = "Add a New Tag";
			// 
			// ScanGbx
			// 
			this.ScanGbx.Controls.Add(this.ScanDatabaseBtn);
			this.ScanGbx.Location = new System.Drawing.Point(4, 64);
			this.ScanGbx.Name = "ScanGbx";
			this.ScanGbx.Size = new System.Drawing.Size(372, 48);
			this.ScanGbx.TabIndex = 42;
			this.ScanGbx.TabStop = false;
			this.ScanGbx.Text = "Scan the database to pick an existing tag";
			// 
			// AddTags
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 312);
			this.Controls.Add(this.ScanGbx);
			this.Controls.Add(this.AddANewTagGbx);
			this.Controls.Add(this.ZapATagGbx);
			this.Controls.Add(this.MergeGbx);
			this.Controls.Add(this.CloseBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddTags";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Email Edit Tags";
			this.MergeGbx.ResumeLayout(false);
			this.ZapATagGbx.ResumeLayout(false);
			this.AddANewTagGbx.ResumeLayout(false);
			this.ScanGbx.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Rejects a blank or whitespace-only entry with a message and keeps the dialog open;
        /// otherwise saves the tag and closes the dialog with OK.
        /// </summary>
        private void AddTagBtn_Click(object sender, System.EventArgs e)
        {
            string NewTag = NewTagText.Text;
            if (NewTag != null && NewTag.Trim().Length > 0)
            {
                AddATag(NewTag);
                DialogResult = DialogResult.OK;
            }
            else
                MessageBox.Show(this, "Please enter a Search Tag", "DormeRel Email for ACT!", MessageBoxButtons.OK);
        }
        /// <summary>
        /// Public and static so it can be called without this dialog. Keeps the tags file
        /// most-recent-first: for a file holding A, B, C and input " C ", the tag becomes "C", its
        /// first existing copy is removed and it is inserted at the front, giving C, A, B before
        /// the list is written back. Matching is exact and case-sensitive, so "c" would be kept
        /// alongside "C".
        /// </summary>
        public static void AddATag(string NewTag)
        {
            NewTag = NewTag.Trim();
            ArrayList tags = SendResult.LoadTagsFile();
            // A null result starts a new list so the tag can still be saved.
            if (tags == null)
                tags = new ArrayList();
            if (tags.Contains(NewTag))
                tags.Remove(NewTag);
            tags.Insert(0, NewTag);
            SendResult.StringsToFile(tags);
        }

        private void ScanDatabaseBtn_Click(object sender, System.EventArgs e)
        {
            // TagScan is shown modally and disposed by the using block; when it ends with OK, this
            // dialog also closes with OK.
            using (TagScan Scan = new TagScan(ACTAPP))
            {
                if (Scan.ShowDialog(this) == DialogResult.OK)
                    DialogResult = DialogResult.OK;
            }
        }

        private void ZapTagBtn_Click(object sender, System.EventArgs e)
        {
            // Asks for confirmation first; Cancel returns before anything is shown or changed.
            if (MessageBox.Show(this, "Are you sure you want to ZAP all score data with tag \"" + ZapTagCbx.Text + "\".", "DormeRel Email Edit Tags", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                return;
            // Declared outside the try so the finally block can close the progress window whether
            // the pass finishes, is stopped or throws.
            RepairMsg msgForm = null;
            try
            {
                msgForm = new RepairMsg();
                msgForm.TopMsg = "Zapping History Records";
                msgForm.Show();
                ContactList contactList = ACTAPP.ActFramework.Contacts.GetContacts(null);
                if (contactList != null)
                {
                    int cnt = 0;
                    // IsStop is checked once per contact, so a stop takes effect only after the
                    // current contact's histories are done.
                    for (int ci = 0; ci < contactList.Count && !msgForm.IsStop; ci++)
                    {
                        // Lets pending window messages run, keeping the progress window and this
                        // dialog responsive during the long pass.
                        Application.DoEvents();
                        HistoryList histList = ACTAPP.ActFramework.Histories.GetHistories(null, contactList[ci]);
                        if (histList != null)
                        {
                            for (int hi = 0; hi < histList.Count; hi++)
                            {
                                try
                                {
                                    // Only history records whose Regarding starts with "DormeRel"
                                    // are examined; all others are skipped.
                                    if (histList[hi].Regarding.StartsWith("DormeRel"))
                                    {
                                        string details = histList[hi].Details;
                                        int tagIndex = details.IndexOf("Tag=");
                                        // A Tag= field at index 0 or missing is skipped; Status=
                                        // is searched for only after it, so an earlier status in
                                        // the text is ignored.
                                        if (tagIndex > 0)
                                        {
                                            int statusIndex = details.IndexOf("Status=", tagIndex);
                                            // The compared tag text runs from just after Tag= to
                                            // two characters before Status=, dropping one
                                            // separator character: with Tag= at 10 and Status= at
                                            // 19, it starts at 14 with length 19 - 15 = 4, and
                                            // character 18 is the separator.
                                            if (statusIndex > 0 && details.Substring(tagIndex + 4, statusIndex - (tagIndex + 5)) == ZapTagCbx.Text)
                                            {
                                                int nextCommaIndex = details.IndexOf(',', statusIndex);
                                                // A comma must follow the status field; without one
                                                // the record is left unchanged.
                                                if (nextCommaIndex > 0)
                                                {
                                                    // part1 ends with Tag=, part2 is the tag plus its
                                                    // separator, and part3 runs from Status= up to but
                                                    // not including the comma.
                                                    string part1 = details.Substring(0, tagIndex + 4);
                                                    string part2 = details.Substring(tagIndex + 4, statusIndex - (tagIndex + 4));
                                                    string part3 = details.Substring(statusIndex, nextCommaIndex - statusIndex);
                                                    // Replace acts on every occurrence within each part,
                                                    // so Score= anywhere before the tag is renamed, but
                                                    // Clicks= and Opens= only between Status= and the
                                                    // comma. Afterwards the text holds TagX= instead of
                                                    // Tag=, so a later Zap no longer matches the record.
                                                    part1 = part1.Replace("Score=", "ScoreZAPPED=").Replace("Tag=", "TagX=");
                                                    part3 = part3.Replace("Status=", "StatusX=").Replace("Clicks=", "ClicksX=").Replace("Opens=", "OpensX=");
                                                    // The details from the comma onward are appended
                                                    // unchanged, and Update saves the rewritten record.
                                                    histList[hi].Details = part1 + part2 + part3 + histList[hi].Details.Substring(nextCommaIndex);
                                                    histList[hi].Update();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // A failing record is counted and skipped so one bad history
                                    // does not stop the whole pass. The count is shown at the end.
                                    cnt++;
                                }
                            }
                        }
                    }
                    // cnt counts only per-record failures; an exception outside the record loop
                    // goes to the outer catch instead.
                    if (cnt > 0)
                        MessageBox.Show(this, "There were problems Zapping " + cnt + " history records.  This may be due to a multi user environment where you do not have access to this contact records.", "DormeRel Email Edit Tags");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "There was a problem Zapping history records.\r\n\r\n" + ex.Message, "DormeRel Email Edit Tags");
            }
            finally
            {
                if (msgForm != null)
                {
                    msgForm.Close();
                    msgForm = null;
                }
            }
        }

        private void MergeBtn_Click(object sender, System.EventArgs e)
        {
            // All three inputs are read once before the pass starts.
            bool IncludeZapped = IncludeZappedChk.Checked;
            string FromName = MergeFromCbx.Text;
            // The separator dropped with the old tag text is put back as a space, so the new
            // details read prefix, new tag, space, status field.
            string ToName = MergeToCbx.Text + ' ';
            RepairMsg msgForm = null;
            try
            {
                msgForm = new RepairMsg();
                msgForm.TopMsg = "Merging History Records";
                msgForm.Show();
                ContactList contactList = ACTAPP.ActFramework.Contacts.GetContacts(null);
                // Declared outside the contact check so the tags-file step after the loop can test
                // it.
                int cnt = 0;
                if (contactList != null)
                {
                    for (int ci = 0; ci < contactList.Count && !msgForm.IsStop; ci++)
                    {
                        Application.DoEvents();
                        HistoryList histList = ACTAPP.ActFramework.Histories.GetHistories(null, contactList[ci]);
                        if (histList != null)
                        {
                            for (int hi = 0; hi < histList.Count; hi++)
                            {
                                try
                                {
                                    if (histList[hi].Regarding.StartsWith("DormeRel"))
                                    {
                                        string details = histList[hi].Details;
                                        int tagIndex = details.IndexOf("Tag=");
                                        // tagIndex is moved to the first character of the tag
                                        // value; TagX= is tried only when Include Zapped is
                                        // checked and Tag= is missing or at index 0.
                                        if (tagIndex > 0)
                                            tagIndex += 4;
                                        else if (IncludeZapped) // TagX= is there a ZAPPED
                                        {
                                            tagIndex = details.IndexOf("TagX=");
                                            if (tagIndex > 0)
                                                tagIndex += 5;
                                        }
                                        // Positive only when one of the two fields was found past
                                        // index 0; otherwise the record is skipped.
                                        if (tagIndex > 0)
                                        {
                                            int statIndex = details.IndexOf("Status=", tagIndex);
                                            // A zapped record holds StatusX= rather than Status=,
                                            // so it is looked for when Status= is not found after
                                            // the tag. The two are not tied: a Tag= can pair with
                                            // StatusX= and a TagX= with Status=.
                                            if (statIndex <= 0)
                                                statIndex = details.IndexOf("StatusX=", tagIndex); // there is a ZAPPED
                                            // As in Zap, the character just before the status
                                            // field is excluded: with the tag value at 14 and the
                                            // status at 19, characters 14 to 17 are compared with
                                            // FromName.
                                            if (statIndex > 0 && details.Substring(tagIndex, statIndex - (tagIndex + 1)) == FromName)
                                            {
                                                // The comma only gates the rewrite here; everything
                                                // from the status field onward, comma included, is
                                                // kept.
                                                int nextCommaIndex = details.IndexOf(',', statIndex);
                                                if (nextCommaIndex > 0)
                                                {
                                                    // part1 keeps the Tag= or TagX= prefix, so a zapped
                                                    // record stays zapped and only the tag value
                                                    // changes.
                                                    string part1 = details.Substring(0, tagIndex);
                                                    string part3 = details.Substring(statIndex);
                                                    histList[hi].Details = part1 + ToName + part3;
                                                    histList[hi].Update();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    cnt++;
                                }
                            }
                        }
                    }
                    if (cnt > 0)
                        MessageBox.Show(this, "There were problems Merging " + cnt + " history records.  This may be due to a multi user environment where you do not have access to this contact records.", "DormeRel Email Edit Tags");
                }
                // The source tag is removed from the tags file only when the pass was not stopped,
                // no record failed and the tags differ, so the source tag stays available to run
                // again and a tag merged into itself is kept.
                if (!msgForm.IsStop && cnt == 0 && FromName != MergeToCbx.Text)
                {
                    ArrayList tags = SendResult.LoadTagsFile();
                    tags.Remove(FromName);
                    SendResult.StringsToFile(tags);
                    // The lists are reloaded so the removed source tag leaves every drop-down, and
                    // all three reselect the first tag.
                    LoadTagsLists();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "There was a problem Merging history records.\r\n\r\n" + ex.Message, "DormeRel Email Edit Tags");
            }
            finally
            {
                // Mono ignores Close for a form while another form (this dialog) is modal and
                // active, so the window is disposed.
                if (msgForm != null)
                {
                    msgForm.Dispose();
                    msgForm = null;
                }
            }
        }

        private void CloseBtn_Click(object sender, System.EventArgs e)
        {
            // Only sets DialogResult, which ends the modal dialog with OK, the same result Add and
            // Scan give.
            DialogResult = DialogResult.OK;
        }
	}
}
