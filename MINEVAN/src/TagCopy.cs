/*
 * A Windows Forms dialog for an ACT application that builds a Tag/Status search string from two
 * drop-downs and a check box, and shows that string in a label. It can also rewrite DormeRel
 * history records, open a tag editor, and show or hide a hint area by resizing itself. State
 * shared between handlers is TagCopyMinObj, a small companion window that exists only while the
 * dialog is minimized, and the CLHint entry in FENDALIO.Parms, which is saved each time the hint
 * is toggled.
 */
using System;

using Act.Shared.Collections;
using Act.Framework.Contacts;
using Act;

using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	public partial class TagCopy : System.Windows.Forms.Form
	{
        private static Act.UI.IDialog id = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox TagSel;
		private System.Windows.Forms.Button CloseBtn;
		private System.Windows.Forms.Button CopyClipBtn;
      	private System.Windows.Forms.Label HelpLbl;
        private System.Windows.Forms.ComboBox FilterSel;
        private System.Windows.Forms.Label FilterLbl;
        private System.Windows.Forms.Label SearchStringLbl;
        private System.Windows.Forms.Label SearchStringDyn;
        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.Label HelpLbl1;
        private System.Windows.Forms.Label HelpLbl2;
        private System.Windows.Forms.Label HelpLbl3;
        private System.Windows.Forms.Label Help2Lbl;
        private System.Windows.Forms.Label RepairLbl;
        private System.Windows.Forms.Button RepairBtn;
		private System.Collections.Hashtable Parms;
        private System.Windows.Forms.Button AddTagsBtn;
        private System.Windows.Forms.Label HelpLbl5;
        private System.Windows.Forms.Label HelpLbl6;
        private System.Windows.Forms.Label HelpLbl7;
        private System.Windows.Forms.Label HelpLbl8;
        private System.Windows.Forms.Button HintBtn;
        private System.Windows.Forms.Label HelpLbl4x;
        private System.Windows.Forms.Label ZappedOnlyLbl;
        private System.Windows.Forms.CheckBox ZappedOnlyChk;
        private Act.UI.ActApplication ACTAPP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Only read: the companion window is placed at Left = LeftSave + 296, which is 896 with
        /// this value.
        /// </summary>
        int LeftSave = 600;
        /// <summary>
        /// Non-null only while this form is minimized. It is created in TagCopy_Move and cleared on
        /// restore, on close, or in TagCopyMin_Closed.
        /// </summary>
        TagCopyMin TagCopyMinObj = null;
        private System.Windows.Forms.Label UseCurrentLookupLbl;
        private System.Windows.Forms.CheckBox UseCurrentLookupCbx;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TagCopy(System.Collections.Hashtable Parms, Act.UI.ActApplication APP)
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
			this.Parms = Parms;
            this.ACTAPP = APP;
			LoadTagsList();

            // Keep "Do not include" at index 0, because GetSearchString treats index 0 as no
            // status filter.
            FilterSel.Items.Add("Do not include");
            FilterSel.Items.Add("NoResult");
            FilterSel.Items.Add("Opened");
            FilterSel.Items.Add("Opened Once");
            FilterSel.Items.Add("Opened Warm");
            FilterSel.Items.Add("Opened Medium");
            FilterSel.Items.Add("Opened Hot");
            FilterSel.Items.Add("Suppressed");
            FilterSel.Items.Add("Invalid");
            FilterSel.Items.Add("Failed");
            FilterSel.Items.Add("Duplicate");
            FilterSel.Items.Add("Bounced");
			FilterSel.SelectedIndex = 0;
			TagSel_SelectedIndexChanged(null,EventArgs.Empty);
			// This reads FENDALIO.Parms, not the table passed in. When CLHint is unset or "On",
			// the hint is shown: HelpLbl1 starts hidden, so HintBtn_Click makes it visible and
			// enlarges the form.
			string CLHint = (string)FENDALIO.Parms["CLHint"];
			if (CLHint == null || CLHint == "On")
                HintBtn_Click(null,EventArgs.Empty);
		}

		/// <summary>
		/// "None" at index 0 is the no-tag choice. The first real tag is selected when one exists;
		/// a null list leaves only "None".
		/// </summary>
		private void LoadTagsList()
		{
			TagSel.Items.Clear();
			TagSel.Items.Add("None");
			System.Collections.ArrayList TagArray = SendResult.LoadTagsFile();
			if (TagArray != null)
			{
				foreach (string Tag in TagArray)
					TagSel.Items.Add(Tag);
			}
			TagSel.SelectedIndex = (TagSel.Items.Count > 1) ? 1 : 0;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TagCopy));
			this.label1 = new System.Windows.Forms.Label();
			this.TagSel = new System.Windows.Forms.ComboBox();
			this.FilterSel = new System.Windows.Forms.ComboBox();
			this.FilterLbl = new System.Windows.Forms.Label();
			this.CloseBtn = new System.Windows.Forms.Button();
			this.CopyClipBtn = new System.Windows.Forms.Button();
			this.HelpLbl = new System.Windows.Forms.Label();
			this.SearchStringLbl = new System.Windows.Forms.Label();
			this.SearchStringDyn = new System.Windows.Forms.Label();
			this.HelpBtn = new System.Windows.Forms.Button();
			this.HelpLbl1 = new System.Windows.Forms.Label();
			this.HelpLbl2 = new System.Windows.Forms.Label();
			this.HelpLbl3 = new System.Windows.Forms.Label();
			this.HelpLbl5 = new System.Windows.Forms.Label();
			this.HelpLbl6 = new System.Windows.Forms.Label();
			this.HelpLbl7 = new System.Windows.Forms.Label();
			this.Help2Lbl = new System.Windows.Forms.Label();
			this.HelpLbl8 = new System.Windows.Forms.Label();
			this.RepairLbl = new System.Windows.Forms.Label();
			this.RepairBtn = new System.Windows.Forms.Button();
			this.AddTagsBtn = new System.Windows.Forms.Button();
			this.HintBtn = new System.Windows.Forms.Button();
			this.HelpLbl4x = new System.Windows.Forms.Label();
			this.ZappedOnlyLbl = new System.Windows.Forms.Label();
			this.ZappedOnlyChk = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.UseCurrentLookupLbl = new System.Windows.Forms.Label();
			this.UseCurrentLookupCbx = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 21);
			this.label1.TabIndex = 1;
			this.label1.Text = "Your Search Tags";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// TagSel
			// 
			this.TagSel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.TagSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TagSel.Location = new System.Drawing.Point(136, 8);
			this.TagSel.Name = "TagSel";
			this.TagSel.Size = new System.Drawing.Size(308, 21);
			this.TagSel.TabIndex = 2;
			this.TagSel.SelectedIndexChanged += new System.EventHandler(this.TagSel_SelectedIndexChanged);
			// 
			// FilterSel
			// 
			this.FilterSel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.FilterSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FilterSel.Location = new System.Drawing.Point(136, 40);
			this.FilterSel.Name = "FilterSel";
			this.FilterSel.Size = new System.Drawing.Size(308, 21);
			this.FilterSel.TabIndex = 4;
			this.FilterSel.SelectedIndexChanged += new System.EventHandler(this.TagSel_SelectedIndexChanged);
			// 
			// FilterLbl
			// 
			this.FilterLbl.Location = new System.Drawing.Point(4, 40);
			this.FilterLbl.Name = "FilterLbl";
			this.FilterLbl.Size = new System.Drawing.Size(128, 21);
			this.FilterLbl.TabIndex = 3;
			this.FilterLbl.Text = "Status Words";
			this.FilterLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// CloseBtn
			// 
			this.CloseBtn.Location = new System.Drawing.Point(372, 148);
			this.CloseBtn.Name = "CloseBtn";
			this.CloseBtn.Size = new System.Drawing.Size(72, 24);
			this.CloseBtn.TabIndex = 5;
			this.CloseBtn.Text = "Close";
			this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
			// 
			// CopyClipBtn
			// 
			this.CopyClipBtn.Location = new System.Drawing.Point(4, 120);
			this.CopyClipBtn.Name = "CopyClipBtn";
			this.CopyClipBtn.Size = new System.Drawing.Size(184, 24);
			this.CopyClipBtn.TabIndex = 6;
			this.CopyClipBtn.Text = "Create DormeRel Call List";
			this.CopyClipBtn.Click += new System.EventHandler(this.CopyClipBtn_Click);
			// 
			// HelpLbl
			// 
			this.HelpLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl.Location = new System.Drawing.Point(28, 452);
			this.HelpLbl.Name = "HelpLbl";
			this.HelpLbl.Size = new System.Drawing.Size(416, 16);
			this.HelpLbl.TabIndex = 7;
			this.HelpLbl.Text = "c. Click the top of the Data column again to get a prioritized list contacts by s" +
				"core";
			// 
			// SearchStringLbl
			// 
			this.SearchStringLbl.Location = new System.Drawing.Point(4, 96);
			this.SearchStringLbl.Name = "SearchStringLbl";
			this.SearchStringLbl.Size = new System.Drawing.Size(128, 16);
			this.SearchStringLbl.TabIndex = 8;
			this.SearchStringLbl.Text = "Search String:";
			this.SearchStringLbl.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// SearchStringDyn
			// 
			this.SearchStringDyn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SearchStringDyn.Location = new System.Drawing.Point(136, 96);
			this.SearchStringDyn.Name = "SearchStringDyn";
			this.SearchStringDyn.Size = new System.Drawing.Size(308, 16);
			this.SearchStringDyn.TabIndex = 9;
			this.SearchStringDyn.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// HelpBtn
			// 
			this.HelpBtn.Location = new System.Drawing.Point(292, 148);
			this.HelpBtn.Name = "HelpBtn";
			this.HelpBtn.Size = new System.Drawing.Size(72, 24);
			this.HelpBtn.TabIndex = 10;
			this.HelpBtn.Text = "Help";
			this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
			// 
			// HelpLbl1
			// 
			this.HelpLbl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl1.Location = new System.Drawing.Point(4, 184);
			this.HelpLbl1.Name = "HelpLbl1";
			this.HelpLbl1.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl1.TabIndex = 11;
			this.HelpLbl1.Text = "1) Select a Search Tag";
			this.HelpLbl1.Visible = false;
			// 
			// HelpLbl2
			// 
			this.HelpLbl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl2.Location = new System.Drawing.Point(4, 200);
			this.HelpLbl2.Name = "HelpLbl2";
			this.HelpLbl2.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl2.TabIndex = 12;
			this.HelpLbl2.Text = "2) Select a Status Word only if you want to narrow the search";
			// 
			// HelpLbl3
			// 
			this.HelpLbl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl3.Location = new System.Drawing.Point(4, 216);
			this.HelpLbl3.Name = "HelpLbl3";
			this.HelpLbl3.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl3.TabIndex = 13;
			this.HelpLbl3.Text = "3) Click on \"Create DormeRel Call List\"";
			// 
			// HelpLbl5
			// 
			this.HelpLbl5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl5.Location = new System.Drawing.Point(4, 264);
			this.HelpLbl5.Name = "HelpLbl5";
			this.HelpLbl5.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl5.TabIndex = 14;
			this.HelpLbl5.Text = "When done with contact actions:";
			// 
			// HelpLbl6
			// 
			this.HelpLbl6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl6.Location = new System.Drawing.Point(4, 280);
			this.HelpLbl6.Name = "HelpLbl6";
			this.HelpLbl6.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl6.TabIndex = 15;
			this.HelpLbl6.Text = "1) Click \"Zap Contact's Score History\" to remove it from future searches";
			// 
			// HelpLbl7
			// 
			this.HelpLbl7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl7.Location = new System.Drawing.Point(28, 420);
			this.HelpLbl7.Name = "HelpLbl7";
			this.HelpLbl7.Size = new System.Drawing.Size(416, 16);
			this.HelpLbl7.TabIndex = 16;
			this.HelpLbl7.Text = "a. Click \"Find Now\"";
			// 
			// Help2Lbl
			// 
			this.Help2Lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Help2Lbl.Location = new System.Drawing.Point(128, 352);
			this.Help2Lbl.Name = "Help2Lbl";
			this.Help2Lbl.Size = new System.Drawing.Size(112, 16);
			this.Help2Lbl.TabIndex = 17;
			this.Help2Lbl.Text = "DormeRel Call List";
			// 
			// HelpLbl8
			// 
			this.HelpLbl8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl8.Location = new System.Drawing.Point(28, 436);
			this.HelpLbl8.Name = "HelpLbl8";
			this.HelpLbl8.Size = new System.Drawing.Size(416, 16);
			this.HelpLbl8.TabIndex = 18;
			this.HelpLbl8.Text = "b. Click the top of the Data column to sort the list";
			// 
			// RepairLbl
			// 
			this.RepairLbl.Location = new System.Drawing.Point(76, 380);
			this.RepairLbl.Name = "RepairLbl";
			this.RepairLbl.Size = new System.Drawing.Size(272, 28);
			this.RepairLbl.TabIndex = 19;
			this.RepairLbl.Text = "Note: If you edit score history records it will effect the sort sequence invisibl" +
				"y.  Press repair and then resort.";
			// 
			// RepairBtn
			// 
			this.RepairBtn.Location = new System.Drawing.Point(212, 148);
			this.RepairBtn.Name = "RepairBtn";
			this.RepairBtn.Size = new System.Drawing.Size(72, 24);
			this.RepairBtn.TabIndex = 20;
			this.RepairBtn.Text = "Repair";
			this.RepairBtn.Click += new System.EventHandler(this.RepairBtn_Click);
			// 
			// AddTagsBtn
			// 
			this.AddTagsBtn.Location = new System.Drawing.Point(132, 148);
			this.AddTagsBtn.Name = "AddTagsBtn";
			this.AddTagsBtn.Size = new System.Drawing.Size(72, 24);
			this.AddTagsBtn.TabIndex = 21;
			this.AddTagsBtn.Text = "Edit Tags";
			this.AddTagsBtn.Click += new System.EventHandler(this.AddTagsBtn_Click);
			// 
			// HintBtn
			// 
			this.HintBtn.Location = new System.Drawing.Point(4, 148);
			this.HintBtn.Name = "HintBtn";
			this.HintBtn.Size = new System.Drawing.Size(72, 24);
			this.HintBtn.TabIndex = 22;
			this.HintBtn.Text = "Hint On";
			this.HintBtn.Click += new System.EventHandler(this.HintBtn_Click);
			// 
			// HelpLbl4x
			// 
			this.HelpLbl4x.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelpLbl4x.Location = new System.Drawing.Point(4, 232);
			this.HelpLbl4x.Name = "HelpLbl4x";
			this.HelpLbl4x.Size = new System.Drawing.Size(438, 16);
			this.HelpLbl4x.TabIndex = 23;
			this.HelpLbl4x.Text = "4) Double click on a contact in the list to display the Contact Detail";
			// 
			// ZappedOnlyLbl
			// 
			this.ZappedOnlyLbl.Location = new System.Drawing.Point(4, 72);
			this.ZappedOnlyLbl.Name = "ZappedOnlyLbl";
			this.ZappedOnlyLbl.Size = new System.Drawing.Size(128, 16);
			this.ZappedOnlyLbl.TabIndex = 24;
			this.ZappedOnlyLbl.Text = "Show Zapped Only";
			this.ZappedOnlyLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// ZappedOnlyChk
			// 
			this.ZappedOnlyChk.Location = new System.Drawing.Point(136, 72);
			this.ZappedOnlyChk.Name = "ZappedOnlyChk";
			this.ZappedOnlyChk.Size = new System.Drawing.Size(88, 16);
			this.ZappedOnlyChk.TabIndex = 25;
			this.ZappedOnlyChk.CheckedChanged += new System.EventHandler(this.TagSel_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(4, 296);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(438, 16);
			this.label2.TabIndex = 26;
			this.label2.Text = "2) Click \"Return to DormeRel Call List\" ";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Location = new System.Drawing.Point(4, 312);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(438, 16);
			this.label3.TabIndex = 27;
			this.label3.Text = "3) Click \"Create a DormeRel Call List\" to create a new list without the Zapped c" +
				"ontact";
			// 
			// UseCurrentLookupLbl
			// 
			this.UseCurrentLookupLbl.Location = new System.Drawing.Point(244, 72);
			this.UseCurrentLookupLbl.Name = "UseCurrentLookupLbl";
			this.UseCurrentLookupLbl.Size = new System.Drawing.Size(108, 16);
			this.UseCurrentLookupLbl.TabIndex = 28;
			this.UseCurrentLookupLbl.Text = "Use Current Lookup";
			this.UseCurrentLookupLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// UseCurrentLookupCbx
			// 
			this.UseCurrentLookupCbx.Location = new System.Drawing.Point(356, 72);
			this.UseCurrentLookupCbx.Name = "UseCurrentLookupCbx";
			this.UseCurrentLookupCbx.Size = new System.Drawing.Size(88, 16);
			this.UseCurrentLookupCbx.TabIndex = 29;
			// 
			// TagCopy
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(446, 176);
			this.Controls.Add(this.UseCurrentLookupCbx);
			this.Controls.Add(this.UseCurrentLookupLbl);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ZappedOnlyChk);
			this.Controls.Add(this.ZappedOnlyLbl);
			this.Controls.Add(this.HelpLbl4x);
			this.Controls.Add(this.HintBtn);
			this.Controls.Add(this.AddTagsBtn);
			this.Controls.Add(this.RepairBtn);
			this.Controls.Add(this.RepairLbl);
			this.Controls.Add(this.HelpLbl8);
			this.Controls.Add(this.Help2Lbl);
			this.Controls.Add(this.HelpLbl7);
			this.Controls.Add(this.HelpLbl6);
			this.Controls.Add(this.HelpLbl5);
			this.Controls.Add(this.HelpLbl3);
			this.Controls.Add(this.HelpLbl2);
			this.Controls.Add(this.HelpLbl1);
			this.Controls.Add(this.HelpBtn);
			this.Controls.Add(this.SearchStringDyn);
			this.Controls.Add(this.SearchStringLbl);
			this.Controls.Add(this.HelpLbl);
			this.Controls.Add(this.CopyClipBtn);
			this.Controls.Add(this.CloseBtn);
			this.Controls.Add(this.FilterSel);
			this.Controls.Add(this.FilterLbl);
			this.Controls.Add(this.TagSel);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "TagCopy";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Create DormeRel Call List";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.TagCopy_Load);
			this.Move += new System.EventHandler(this.TagCopy_Move);
			this.Resize += new System.EventHandler(this.TagCopy_Move);
			this.Closed += new System.EventHandler(this.TagCopy_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Minimizes this form when the form held in the static field is minimized and restores it
		/// to Normal otherwise. Nothing happens when that field is not a Form.
		/// </summary>
		private void SearchWindow_Move( object sender, EventArgs e )
		{
			Form Frm = id as Form;
			if( Frm != null )
				WindowState = ( Frm.WindowState == FormWindowState.Minimized ) ? FormWindowState.Minimized : FormWindowState.Normal;
		}
		
		/// <summary>
		/// Example: tag "Spring" with status "Opened Hot" gives "Tag=Spring Status=Opened Hot", or
		/// "TagX=Spring StatusX=Opened Hot" when Zapped Only is checked. A tag alone keeps a
		/// trailing space, and both at index 0 give an empty string.
		/// </summary>
		private string GetSearchString()
		{
            string Filter = string.Empty;
            if (TagSel.SelectedIndex != 0)
            {
                if (ZappedOnlyChk.Checked)
                    Filter += "TagX=" + TagSel.Text + " ";
                else
                    Filter += "Tag=" + TagSel.Text + " ";
            }
            if (FilterSel.SelectedIndex != 0)
            {
                if (ZappedOnlyChk.Checked)
                    Filter += "StatusX=" + FilterSel.Text;
                else
                    Filter += "Status=" + FilterSel.Text;
            }
            return Filter;
		}

		private void CloseBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Shared by TagSel, FilterSel and ZappedOnlyChk. A 45-character string is shown as its
		/// first 38 characters plus "...".
		/// </summary>
		private void TagSel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string Filter = GetSearchString();
			if (Filter.Length > 38)
				Filter = Filter.Substring(0,38) + "...";
			SearchStringDyn.Text = Filter;
		}

		private void HelpBtn_Click(object sender, System.EventArgs e)
		{
			// The help page address is built from the SPEServer entry of the Parms table given to
			// the constructor.
			FENDALIO.OpenPage("http://" + (string)Parms["SPEServer"] + "/editor/helpfiles/pluginhelp/ActCallListHelpV7.htm");
		}

		private void TagCopy_Load(object sender, System.EventArgs e)
		{
			// Moves the form left by half its width and down by half its height from its centered
			// start position.
			Location = new Point(Location.X - (Size.Width / 2),Location.Y + (Size.Height / 2));
		}

		private void RepairBtn_Click(object sender, System.EventArgs e)
		{
			string Search = GetSearchString();
			RepairMsg RM = null;
			try
			{
				RM = new RepairMsg();
				RM.Show();

				Act.Framework.Contacts.ContactList conList = ACTAPP.ActFramework.Contacts.GetContacts( null );

				if (conList != null)
				{
					//First get the interval
					float Scale = ( 100 / conList.Count );

					float Display = 0;
					int Probs = 0;
					int Fixed = 0;

					//go through every contact	
					for( int i = 0; i < conList.Count && ( Fixed < 1000 && !RM.IsStop ); i++ )
					{
						// Lets the RepairMsg window process input so that IsStop can change during
						// the scan.
						Application.DoEvents();
						Display += Scale;

						Act.Framework.Histories.HistoryList histList = ACTAPP.ActFramework.Histories.GetHistories( null, conList[ i ] ); 

						if( histList != null )
						{
							for( int j = 0; j < histList.Count && Fixed < 1000; j++ )
							{ 
								try
								{								
									if (histList[j].Regarding.StartsWith("DormeRel") )
									{
										int offset = histList[j].Details.IndexOf("Score");
										// Requiring offset > 0 skips records that already begin
										// with "Score", so a record that has been repaired is not
										// rewritten again. The search string, when there is one,
										// must also appear after the start of Details.
										if (offset > 0 && (Search.Length == 0 || histList[j].Details.IndexOf(Search) > 0) )
										{
											// Example: Details "abc Score 5\par\r\n}" become
											// "Score 5". Text before "Score" and the trailing RTF
											// close are cut off.
											string New = histList[ j ].Details.Substring(offset);
											offset = New.LastIndexOf(@"\par" + "\r\n}");
											if (offset > 0)
												New = New.Substring(0,offset);
											histList[ j ].Details = New;
											histList[ j ].Update();
											Fixed++;
										}
									}
								}
								catch
								{
									// A failure on one record is counted and the loop moves on to
									// the next record; the count is shown at the end.
									Probs++;
								}
							}
						}
					}
					if (Probs > 0)
						MessageBox.Show(this, "There were problems Repairing " + Probs + " history records.  This may be due to a multi user environment where you do not have access to this contact records.", "DormeRel Email for ACT!");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "There was a problem Repairing history records.\r\n\r\n" + ex.Message, "DormeRel Email for ACT!");
			}
			finally
			{
				// Runs on every path, so the progress window is closed even after an error.
				if( RM != null )
				{
					RM.Close();
					RM = null;
				}
			}

		}

		/// <summary>
		/// The editor is modal. The tag list is reloaded afterwards so edits appear, which also
		/// resets the selection to the first tag.
		/// </summary>
		private void AddTagsBtn_Click(object sender, System.EventArgs e)
		{
			AddTags AT = new AddTags( ACTAPP );
			AT.ShowDialog(this);
			AT.Dispose();
			LoadTagsList();
		}

		/// <summary>
		/// Only HelpLbl1 changes visibility. The other help labels sit below the 176-pixel client
		/// area and appear because the height becomes 364, and they are hidden again at 208.
		/// </summary>
		private void HintBtn_Click(object sender, System.EventArgs e)
		{
			bool Visible = !HelpLbl1.Visible;
			HelpLbl1.Visible = Visible; 

			if (Visible)
			{
				FENDALIO.Parms["CLHint"] = "On";
				HintBtn.Text = "Hint Off";
				Size = new Size(Size.Width,364);
			}
			else
			{
				FENDALIO.Parms["CLHint"] = "Off";
				HintBtn.Text = "Hint On";
				Size = new Size(Size.Width,208);
			}
			// Persists the choice so the constructor restores the same hint state next time.
			FENDALIO.SaveParms();
		}

		/// <summary>
		/// Closes the companion window and, when the static field holds a Form, closes that form
		/// too and clears the field.
		/// </summary>
		private void TagCopy_Closed(object sender, System.EventArgs e)
		{
			if (TagCopyMinObj != null)
			{
				TagCopyMinObj.Close();
				TagCopyMinObj = null;
			}			
            if (id != null)
            {
                Form Frm2 = id as Form;
                if (Frm2 != null)
                {
                    Frm2.Close();
                    id = null;
                }
            }
		}
		/// <summary>
		/// Passes this form and the ACT application to ScoresForm.ZapContact.
		/// </summary>
		public void TagCopyMin_Zap ()
		{
			ScoresForm.ZapContact(this, ACTAPP);
		}

		/// <summary>
		/// Clearing the reference lets the next minimize create a fresh companion. The form held in
		/// the static field is then maximized.
		/// </summary>
		public void TagCopyMin_Closed()
		{
			TagCopyMinObj = null;
			Form Frm = id as Form;
			if ( Frm != null )
			     Frm.WindowState = FormWindowState.Maximized;
		}
		/// <summary>
		/// Handles both Move and Resize. At most one companion exists: it is created at Top 3 on
		/// minimize and closed on any other window state.
		/// </summary>
		private void TagCopy_Move(object sender, System.EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized && TagCopyMinObj == null)
			{
				TagCopyMinObj = new TagCopyMin(this);
				TagCopyMinObj.Top = 3;
				TagCopyMinObj.Left = LeftSave + 296;
				TagCopyMinObj.Show();
			}
			else if (WindowState != FormWindowState.Minimized && TagCopyMinObj != null)
			{
				TagCopyMinObj.Close();
				TagCopyMinObj = null;
			}
		}
    }
}
