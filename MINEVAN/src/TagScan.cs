/*
 * Builds a pick list of tags from recent contact history records and saves the picked ones to the
 * tags file. The whole scan runs inside the constructor, so the form is filled before it is shown.
 * While the scan runs, a TagScanMsg progress window is open, and DoEvents keeps it responsive so
 * its Stop flag can end the loop early.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Act.Shared.Collections;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.UI;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for TagScan.
	/// </summary>
	public class TagScan : System.Windows.Forms.Form
	{
        #region Data
        private System.Windows.Forms.ListBox TagList;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button AddSelTagsBtn;
        private System.Windows.Forms.Label SelectTagsLbl;

        private ActApplication ACTAPP;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructor and Destructor

        public TagScan(ActApplication APP)
        {
            InitializeComponent();
            ACTAPP = APP;
            TagScanMsg TagMsg = null;
            try
            {
                // Show the long running time message
                TagMsg = new TagScanMsg();
                TagMsg.Show();

                // Scan every Act! contact's history and collect its tags
                ContactList Contacts = ACTAPP.ActFramework.Contacts.GetContacts(null);
                if (Contacts != null)
                {
                    // Only records edited within the last 60 days count.
                    DateTime cutDate = DateTime.Now.AddDays(-60);
                    for (int ContactCount = 0; ContactCount < Contacts.Count && !TagMsg.IsStop; ContactCount++)
                    {
                        // Pumps pending messages once per contact, which is the only point where a
                        // Stop click can be handled before the IsStop test.
                        System.Windows.Forms.Application.DoEvents();
                        HistoryList Histories = ACTAPP.ActFramework.Histories.GetHistories(null, Contacts[ContactCount]);
                        if (Histories != null)
                        {
                            for (int HistoryCount = 0; HistoryCount < Histories.Count; HistoryCount++)
                            {
                                try
                                {
                                    // A history qualifies only if its Regarding starts with
                                    // "DormeRel" and it holds "Score" somewhere in its Details.
                                    if (Histories[HistoryCount].Regarding.StartsWith("DormeRel") && Histories[HistoryCount].EditDate > cutDate)
                                    {
                                        string Details = Histories[HistoryCount].Details;
                                        int ScoreLoc = Details.IndexOf("Score");
                                        if (ScoreLoc >= 0)
                                        {
                                            // The tag is the text between " Tag=" and the next "
                                            // Status" after it. For "Score 3 Tag=Spring Status
                                            // ok", the substring starts 5 characters past " Tag=",
                                            // which is its length, and yields "Spring". A record
                                            // missing either marker is skipped by continue, which
                                            // moves to the next history.
                                            int TagKeyLoc = Details.IndexOf(" Tag=");
                                            if (TagKeyLoc < 0) continue;
                                            int TagStatLoc = Details.IndexOf(" Status", TagKeyLoc);
                                            if (TagStatLoc < 0) continue;
                                            string TagValue = Details.Substring(TagKeyLoc + 5, TagStatLoc - TagKeyLoc - 5);
                                            // Contains keeps each tag listed once across all
                                            // contacts; the list box is Sorted, so the tags appear
                                            // in alphabetical order.
                                            if (!TagList.Items.Contains(TagValue))
                                                TagList.Items.Add(TagValue);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // This runs when the scan ends, fails or is stopped, so the progress window always
                // closes. Tags found so far stay listed. Mono ignores Close for a form while
                // another form (Edit Tags) is modal and active, so the window is disposed.
                if (TagMsg != null)
                {
                    TagMsg.Dispose();
                    TagMsg = null;
                }
            }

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
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TagList = new System.Windows.Forms.ListBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.AddSelTagsBtn = new System.Windows.Forms.Button();
            this.SelectTagsLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TagList
            // 
            this.TagList.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.TagList.HorizontalScrollbar = true;
            this.TagList.Location = new System.Drawing.Point(4, 24);
            this.TagList.Name = "TagList";
            this.TagList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.TagList.Size = new System.Drawing.Size(284, 238);
            this.TagList.Sorted = true;
            this.TagList.TabIndex = 0;
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(204, 272);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(84, 24);
            this.CancelBtn.TabIndex = 1;
            this.CancelBtn.Text = "Cancel";
            // 
            // AddSelTagsBtn
            // 
            this.AddSelTagsBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.AddSelTagsBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AddSelTagsBtn.Location = new System.Drawing.Point(56, 272);
            this.AddSelTagsBtn.Name = "AddSelTagsBtn";
            this.AddSelTagsBtn.Size = new System.Drawing.Size(140, 24);
            this.AddSelTagsBtn.TabIndex = 2;
            this.AddSelTagsBtn.Text = "Add Selected Tags";
            this.AddSelTagsBtn.Click += new System.EventHandler(this.AddSelTagsBtn_Click);
            // 
            // SelectTagsLbl
            // 
            this.SelectTagsLbl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.SelectTagsLbl.Location = new System.Drawing.Point(4, 4);
            this.SelectTagsLbl.Name = "SelectTagsLbl";
            this.SelectTagsLbl.Size = new System.Drawing.Size(284, 16);
            this.SelectTagsLbl.TabIndex = 3;
            this.SelectTagsLbl.Text = "Select tags to add to your list.";
            // 
            // TagScan
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(292, 298);
            this.Controls.Add(this.SelectTagsLbl);
            this.Controls.Add(this.AddSelTagsBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.TagList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TagScan";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DormeRel Email Add Search Tags";
            this.ResumeLayout(false);

        }
        #endregion

        #region EventHandlers
        private void AddSelTagsBtn_Click(object sender, System.EventArgs e)
        {
            ListBox.SelectedObjectCollection SelectedTags = this.TagList.SelectedItems;
            if (SelectedTags.Count > 0)
            {
                // A null result is treated as an empty list, so a missing file still gets the
                // selected tags written.
                ArrayList Tags = SendResult.LoadTagsFile();
                if (Tags == null)
                    Tags = new ArrayList();

                // Each selected tag is first removed if present and then inserted at index 0, so
                // it appears once and at the front. Selections are walked in list order, so
                // picking "A" then "B" gives B, A, then the older entries.
                foreach (String SelectedTag in SelectedTags)
                {
                    // remvoe from the list
                    if (Tags.Contains( SelectedTag ))
                        Tags.Remove( SelectedTag );

                    // insert at top of the stack
                    Tags.Insert(0, SelectedTag);
                }

                SendResult.StringsToFile(Tags);
            }
            // The form reports OK whether or not anything was selected or saved.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #endregion
	}
}
