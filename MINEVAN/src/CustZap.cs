/*
 * A modal options dialog whose buttons report the user's choice through DialogResult: Zap returns
 * OK, Un Zap returns Retry and Cancel returns Cancel. The constructor fills the tag list from
 * SendResult.LoadTagsFile, and the group list is filled only when the group option is first
 * toggled. Three groups of check boxes are kept consistent by their CheckedChanged handlers. Each
 * handler sets the other boxes' Checked values, which raises their handlers in turn. The chain
 * ends once a box is set to the value it already has.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace MINEVAN
{
	public class CustZap : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox SelectCtsBox;
		private System.Windows.Forms.GroupBox SelectDateRangeBox;
		private System.Windows.Forms.GroupBox SelectScoreRangeBox;
		private System.Windows.Forms.Button ZapBtn;
		private System.Windows.Forms.Button UnZapBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.CheckBox AllContactsChk;
		private System.Windows.Forms.CheckBox TagChk;
		private System.Windows.Forms.CheckBox GroupChk;
		private System.Windows.Forms.ComboBox TagChoice;
		private System.Windows.Forms.ComboBox GroupChoice;
		private System.Windows.Forms.MonthCalendar PriorDate;
		private System.Windows.Forms.MonthCalendar AfterDate;
		private System.Windows.Forms.CheckBox AllDatesChk;
		private System.Windows.Forms.CheckBox PriorChk;
		private System.Windows.Forms.CheckBox AfterChk;
		private System.Windows.Forms.DateTimePicker AfterTime;
		private System.Windows.Forms.DateTimePicker PriorTime;
		private System.Windows.Forms.CheckBox AllScoresChk;
		private System.Windows.Forms.CheckBox Range;
		private System.Windows.Forms.Label ToLbl;
		private System.Windows.Forms.Label HelpLbl;
		/// <summary>
		/// Both score boxes allow -10 to 9999, because the sign bit in the flags word of the
		/// designer's Minimum makes it -10. ScoreTo starts at 50.
		/// </summary>
		private System.Windows.Forms.NumericUpDown ScoreTo;
		private System.Windows.Forms.NumericUpDown ScoreFrom;
    private Label label1;
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label5;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Set on the first GroupChk toggle so that groups are added to GroupChoice once rather than on
    /// every toggle.
    /// </summary>
    private bool GroupChoiceLoaded = false;

		public CustZap()
		{
      // 
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Add the tags to the tags list box
      ArrayList TagsArray = SendResult.LoadTagsFile();
      // A null list leaves TagChoice empty instead of throwing in the loop.
      if (TagsArray != null)
      {
        foreach (string TagLine in TagsArray)
        {
          TagChoice.Items.Add(TagLine);
        }
      }

      // Select the first item in the list
      if (TagChoice.Items.Count > 0)
      {
        // Preselecting the first tag means that enabling TagChoice later still shows a selection.
        TagChoice.SelectedIndex = 0;
      }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

    #region Forms Designer

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SelectCtsBox = new System.Windows.Forms.GroupBox();
      this.GroupChoice = new System.Windows.Forms.ComboBox();
      this.TagChoice = new System.Windows.Forms.ComboBox();
      this.GroupChk = new System.Windows.Forms.CheckBox();
      this.TagChk = new System.Windows.Forms.CheckBox();
      this.AllContactsChk = new System.Windows.Forms.CheckBox();
      this.SelectDateRangeBox = new System.Windows.Forms.GroupBox();
      this.PriorTime = new System.Windows.Forms.DateTimePicker();
      this.AfterTime = new System.Windows.Forms.DateTimePicker();
      this.AfterChk = new System.Windows.Forms.CheckBox();
      this.PriorChk = new System.Windows.Forms.CheckBox();
      this.AllDatesChk = new System.Windows.Forms.CheckBox();
      this.AfterDate = new System.Windows.Forms.MonthCalendar();
      this.PriorDate = new System.Windows.Forms.MonthCalendar();
      this.SelectScoreRangeBox = new System.Windows.Forms.GroupBox();
      this.ToLbl = new System.Windows.Forms.Label();
      this.ScoreTo = new System.Windows.Forms.NumericUpDown();
      this.ScoreFrom = new System.Windows.Forms.NumericUpDown();
      this.Range = new System.Windows.Forms.CheckBox();
      this.AllScoresChk = new System.Windows.Forms.CheckBox();
      this.ZapBtn = new System.Windows.Forms.Button();
      this.UnZapBtn = new System.Windows.Forms.Button();
      this.CancelBtn = new System.Windows.Forms.Button();
      this.HelpLbl = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.SelectCtsBox.SuspendLayout();
      this.SelectDateRangeBox.SuspendLayout();
      this.SelectScoreRangeBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ScoreTo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ScoreFrom)).BeginInit();
      this.SuspendLayout();
      // 
      // SelectCtsBox
      // 
      this.SelectCtsBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.SelectCtsBox.Controls.Add(this.GroupChoice);
      this.SelectCtsBox.Controls.Add(this.TagChoice);
      this.SelectCtsBox.Controls.Add(this.GroupChk);
      this.SelectCtsBox.Controls.Add(this.TagChk);
      this.SelectCtsBox.Controls.Add(this.AllContactsChk);
      this.SelectCtsBox.Location = new System.Drawing.Point(8, 104);
      this.SelectCtsBox.Name = "SelectCtsBox";
      this.SelectCtsBox.Size = new System.Drawing.Size(544, 108);
      this.SelectCtsBox.TabIndex = 0;
      this.SelectCtsBox.TabStop = false;
      this.SelectCtsBox.Text = "Select Contacts";
      // 
      // GroupChoice
      // 
      this.GroupChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.GroupChoice.Enabled = false;
      this.GroupChoice.Location = new System.Drawing.Point(258, 79);
      this.GroupChoice.Name = "GroupChoice";
      this.GroupChoice.Size = new System.Drawing.Size(244, 21);
      this.GroupChoice.TabIndex = 4;
      // 
      // TagChoice
      // 
      this.TagChoice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.TagChoice.Enabled = false;
      this.TagChoice.Location = new System.Drawing.Point(258, 51);
      this.TagChoice.MaxDropDownItems = 12;
      this.TagChoice.Name = "TagChoice";
      this.TagChoice.Size = new System.Drawing.Size(244, 21);
      this.TagChoice.TabIndex = 3;
      // 
      // GroupChk
      // 
      this.GroupChk.Location = new System.Drawing.Point(42, 80);
      this.GroupChk.Name = "GroupChk";
      this.GroupChk.Size = new System.Drawing.Size(204, 20);
      this.GroupChk.TabIndex = 2;
      this.GroupChk.Text = "Score History within the Group";
      this.GroupChk.CheckedChanged += new System.EventHandler(this.GroupChk_CheckedChanged);
      // 
      // TagChk
      // 
      this.TagChk.Location = new System.Drawing.Point(42, 52);
      this.TagChk.Name = "TagChk";
      this.TagChk.Size = new System.Drawing.Size(204, 20);
      this.TagChk.TabIndex = 1;
      this.TagChk.Text = "Score History with the Search Tag";
      this.TagChk.CheckedChanged += new System.EventHandler(this.TagChk_CheckedChanged);
      // 
      // AllContactsChk
      // 
      this.AllContactsChk.Checked = true;
      this.AllContactsChk.CheckState = System.Windows.Forms.CheckState.Checked;
      this.AllContactsChk.Location = new System.Drawing.Point(42, 24);
      this.AllContactsChk.Name = "AllContactsChk";
      this.AllContactsChk.Size = new System.Drawing.Size(204, 20);
      this.AllContactsChk.TabIndex = 0;
      this.AllContactsChk.Text = "All Contacts Score History or";
      this.AllContactsChk.CheckedChanged += new System.EventHandler(this.AllContactsChk_CheckedChanged);
      // 
      // SelectDateRangeBox
      // 
      this.SelectDateRangeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.SelectDateRangeBox.Controls.Add(this.PriorTime);
      this.SelectDateRangeBox.Controls.Add(this.AfterTime);
      this.SelectDateRangeBox.Controls.Add(this.AfterChk);
      this.SelectDateRangeBox.Controls.Add(this.PriorChk);
      this.SelectDateRangeBox.Controls.Add(this.AllDatesChk);
      this.SelectDateRangeBox.Controls.Add(this.AfterDate);
      this.SelectDateRangeBox.Controls.Add(this.PriorDate);
      this.SelectDateRangeBox.Location = new System.Drawing.Point(8, 224);
      this.SelectDateRangeBox.Name = "SelectDateRangeBox";
      this.SelectDateRangeBox.Size = new System.Drawing.Size(544, 260);
      this.SelectDateRangeBox.TabIndex = 1;
      this.SelectDateRangeBox.TabStop = false;
      this.SelectDateRangeBox.Text = "Select Date Range";
      // 
      // PriorTime
      // 
      this.PriorTime.CustomFormat = "h:mm tt";
      this.PriorTime.Enabled = false;
      this.PriorTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.PriorTime.Location = new System.Drawing.Point(91, 232);
      this.PriorTime.Name = "PriorTime";
      this.PriorTime.ShowUpDown = true;
      this.PriorTime.Size = new System.Drawing.Size(81, 20);
      this.PriorTime.TabIndex = 6;
      // 
      // AfterTime
      // 
      this.AfterTime.CustomFormat = "h:mm tt";
      this.AfterTime.Enabled = false;
      this.AfterTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.AfterTime.Location = new System.Drawing.Point(373, 232);
      this.AfterTime.Name = "AfterTime";
      this.AfterTime.ShowUpDown = true;
      this.AfterTime.Size = new System.Drawing.Size(81, 20);
      this.AfterTime.TabIndex = 5;
      // 
      // AfterChk
      // 
      this.AfterChk.Location = new System.Drawing.Point(324, 52);
      this.AfterChk.Name = "AfterChk";
      this.AfterChk.Size = new System.Drawing.Size(152, 20);
      this.AfterChk.TabIndex = 4;
      this.AfterChk.Text = "After the date and time";
      this.AfterChk.CheckedChanged += new System.EventHandler(this.AfterChk_CheckedChanged);
      // 
      // PriorChk
      // 
      this.PriorChk.Location = new System.Drawing.Point(42, 52);
      this.PriorChk.Name = "PriorChk";
      this.PriorChk.Size = new System.Drawing.Size(160, 20);
      this.PriorChk.TabIndex = 3;
      this.PriorChk.Text = "Prior to the date and time";
      this.PriorChk.CheckedChanged += new System.EventHandler(this.PriorChk_CheckedChanged);
      // 
      // AllDatesChk
      // 
      this.AllDatesChk.Checked = true;
      this.AllDatesChk.CheckState = System.Windows.Forms.CheckState.Checked;
      this.AllDatesChk.Location = new System.Drawing.Point(42, 24);
      this.AllDatesChk.Name = "AllDatesChk";
      this.AllDatesChk.Size = new System.Drawing.Size(132, 20);
      this.AllDatesChk.TabIndex = 2;
      this.AllDatesChk.Text = "All Dates or";
      this.AllDatesChk.CheckedChanged += new System.EventHandler(this.AllDatesChk_CheckedChanged);
      // 
      // AfterDate
      // 
      this.AfterDate.Enabled = false;
      this.AfterDate.Location = new System.Drawing.Point(324, 72);
      this.AfterDate.MaxSelectionCount = 1;
      this.AfterDate.Name = "AfterDate";
      this.AfterDate.ShowTodayCircle = false;
      this.AfterDate.TabIndex = 1;
      this.AfterDate.TitleBackColor = System.Drawing.SystemColors.ControlDark;
      // 
      // PriorDate
      // 
      this.PriorDate.Enabled = false;
      this.PriorDate.Location = new System.Drawing.Point(42, 72);
      this.PriorDate.MaxSelectionCount = 1;
      this.PriorDate.Name = "PriorDate";
      this.PriorDate.ShowTodayCircle = false;
      this.PriorDate.TabIndex = 0;
      this.PriorDate.TitleBackColor = System.Drawing.SystemColors.ControlDark;
      // 
      // SelectScoreRangeBox
      // 
      this.SelectScoreRangeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.SelectScoreRangeBox.Controls.Add(this.ToLbl);
      this.SelectScoreRangeBox.Controls.Add(this.ScoreTo);
      this.SelectScoreRangeBox.Controls.Add(this.ScoreFrom);
      this.SelectScoreRangeBox.Controls.Add(this.Range);
      this.SelectScoreRangeBox.Controls.Add(this.AllScoresChk);
      this.SelectScoreRangeBox.Location = new System.Drawing.Point(8, 496);
      this.SelectScoreRangeBox.Name = "SelectScoreRangeBox";
      this.SelectScoreRangeBox.Size = new System.Drawing.Size(544, 80);
      this.SelectScoreRangeBox.TabIndex = 2;
      this.SelectScoreRangeBox.TabStop = false;
      this.SelectScoreRangeBox.Text = "Select Score Range";
      // 
      // ToLbl
      // 
      this.ToLbl.Location = new System.Drawing.Point(212, 52);
      this.ToLbl.Name = "ToLbl";
      this.ToLbl.Size = new System.Drawing.Size(24, 20);
      this.ToLbl.TabIndex = 4;
      this.ToLbl.Text = "To:";
      this.ToLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ScoreTo
      // 
      this.ScoreTo.Enabled = false;
      this.ScoreTo.Location = new System.Drawing.Point(236, 52);
      this.ScoreTo.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
      this.ScoreTo.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
      this.ScoreTo.Name = "ScoreTo";
      this.ScoreTo.Size = new System.Drawing.Size(52, 20);
      this.ScoreTo.TabIndex = 3;
      this.ScoreTo.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
      // 
      // ScoreFrom
      // 
      this.ScoreFrom.Enabled = false;
      this.ScoreFrom.Location = new System.Drawing.Point(152, 52);
      this.ScoreFrom.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
      this.ScoreFrom.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
      this.ScoreFrom.Name = "ScoreFrom";
      this.ScoreFrom.Size = new System.Drawing.Size(52, 20);
      this.ScoreFrom.TabIndex = 2;
      // 
      // Range
      // 
      this.Range.Location = new System.Drawing.Point(42, 52);
      this.Range.Name = "Range";
      this.Range.Size = new System.Drawing.Size(110, 20);
      this.Range.TabIndex = 1;
      this.Range.Text = "Range        From:";
      this.Range.CheckedChanged += new System.EventHandler(this.Range_CheckedChanged);
      // 
      // AllScoresChk
      // 
      this.AllScoresChk.Checked = true;
      this.AllScoresChk.CheckState = System.Windows.Forms.CheckState.Checked;
      this.AllScoresChk.Location = new System.Drawing.Point(42, 24);
      this.AllScoresChk.Name = "AllScoresChk";
      this.AllScoresChk.Size = new System.Drawing.Size(94, 20);
      this.AllScoresChk.TabIndex = 0;
      this.AllScoresChk.Text = "All Scores";
      this.AllScoresChk.CheckedChanged += new System.EventHandler(this.AllScoresChk_CheckedChanged);
      // 
      // ZapBtn
      // 
      this.ZapBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ZapBtn.Location = new System.Drawing.Point(50, 632);
      this.ZapBtn.Name = "ZapBtn";
      this.ZapBtn.Size = new System.Drawing.Size(80, 24);
      this.ZapBtn.TabIndex = 3;
      this.ZapBtn.Text = "Zap";
      this.ZapBtn.Click += new System.EventHandler(this.ZapBtn_Click);
      // 
      // UnZapBtn
      // 
      this.UnZapBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.UnZapBtn.Location = new System.Drawing.Point(146, 632);
      this.UnZapBtn.Name = "UnZapBtn";
      this.UnZapBtn.Size = new System.Drawing.Size(80, 24);
      this.UnZapBtn.TabIndex = 4;
      this.UnZapBtn.Text = "Un Zap";
      this.UnZapBtn.Click += new System.EventHandler(this.UnZapBtn_Click);
      // 
      // CancelBtn
      // 
      this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.CancelBtn.Location = new System.Drawing.Point(430, 632);
      this.CancelBtn.Name = "CancelBtn";
      this.CancelBtn.Size = new System.Drawing.Size(80, 24);
      this.CancelBtn.TabIndex = 5;
      this.CancelBtn.Text = "Cancel";
      // 
      // HelpLbl
      // 
      this.HelpLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.HelpLbl.Location = new System.Drawing.Point(8, 8);
      this.HelpLbl.Name = "HelpLbl";
      this.HelpLbl.Size = new System.Drawing.Size(544, 16);
      this.HelpLbl.TabIndex = 6;
      this.HelpLbl.Text = "Use this tool to turn on and off portions of the DormeRel Email Score within con" +
          "tact history.";
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(8, 28);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(544, 16);
      this.label1.TabIndex = 7;
      this.label1.Text = "ZAP changes the contact history record";
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label2.Location = new System.Drawing.Point(8, 44);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(544, 16);
      this.label2.TabIndex = 8;
      this.label2.Text = "From    Score=00 Tag=Name Status=Opened Clicks=01 Opens=01";
      // 
      // label3
      // 
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label3.Location = new System.Drawing.Point(8, 60);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(544, 16);
      this.label3.TabIndex = 9;
      this.label3.Text = "To:       ScoreZAPPED=00 TagX=Name StatusX=Opened ClicksX=01 OpensX=01";
      // 
      // label4
      // 
      this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label4.Location = new System.Drawing.Point(8, 80);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(544, 16);
      this.label4.TabIndex = 10;
      this.label4.Text = "Un ZAP returns the original format";
      // 
      // label5
      // 
      this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label5.ForeColor = System.Drawing.Color.Red;
      this.label5.Location = new System.Drawing.Point(8, 588);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(544, 32);
      this.label5.TabIndex = 11;
      this.label5.Text = "Under construction!!! The controls above will have no effect. The Zap and Un Zap " +
          "buttons will affect all contacts and all history records no mater what is select" +
          "ed above!";
      // 
      // CustZap
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(560, 666);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.HelpLbl);
      this.Controls.Add(this.CancelBtn);
      this.Controls.Add(this.UnZapBtn);
      this.Controls.Add(this.ZapBtn);
      this.Controls.Add(this.SelectScoreRangeBox);
      this.Controls.Add(this.SelectDateRangeBox);
      this.Controls.Add(this.SelectCtsBox);
      this.Name = "CustZap";
      this.Text = "Custom Score Zapper";
      this.SelectCtsBox.ResumeLayout(false);
      this.SelectDateRangeBox.ResumeLayout(false);
      this.SelectScoreRangeBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ScoreTo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ScoreFrom)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
    private void ZapBtn_Click(object sender, System.EventArgs e)
    {
      // Setting DialogResult on a form shown modally closes it and returns this value to the
      // caller.
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Un Zap returns Retry so that the caller can tell it apart from OK and Cancel.
    /// </summary>
    private void UnZapBtn_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Retry;
    }

    private void AllContactsChk_CheckedChanged(object sender, System.EventArgs e)
    {
      if (AllContactsChk.Checked)
      {
        // The chained assignment sets TagChk first, and each change runs that box's handler, which
        // may briefly recompute AllContactsChk.
        GroupChk.Checked = TagChk.Checked = false;
      }
      else
      {
        // Unchecking "all" with neither filter set falls back to the tag filter. TagChk's handler
        // then leaves AllContactsChk false.
        if (!GroupChk.Checked && !TagChk.Checked)
        {
          TagChk.Checked = true;
        }
      }
    }

    private void TagChk_CheckedChanged(object sender, System.EventArgs e)
    {
      TagChoice.Enabled = TagChk.Checked;
      // "All contacts" stays checked exactly when neither filter is checked.
      AllContactsChk.Checked = ((!GroupChk.Checked) && (!TagChk.Checked));
    }

    private void GroupChk_CheckedChanged(object sender, System.EventArgs e)
    {
      GroupChoice.Enabled = GroupChk.Checked;
      AllContactsChk.Checked = ((!GroupChk.Checked) && (!TagChk.Checked));
      if (!GroupChoiceLoaded)
      {
        GroupChoiceLoaded = true;
        // AddGroupsToLB is given the combo box to fill. Because of the flag, groups load on the
        // first toggle, whether that toggle checks or unchecks GroupChk.
        SendForm.ActiveSendForm.AddGroupsToLB(GroupChoice);
      }
    }

    private void AllDatesChk_CheckedChanged(object sender, System.EventArgs e)
    {
      if (AllDatesChk.Checked)
      {
        PriorChk.Checked = AfterChk.Checked = false;
      }
      else
      {
        // This works like the contacts group: with neither bound chosen, "prior to" becomes the
        // default.
        if (!PriorChk.Checked && !AfterChk.Checked)
        {
          PriorChk.Checked = true;
        }
      }
    }

    private void PriorChk_CheckedChanged(object sender, System.EventArgs e)
    {
      // The calendar and time picker follow the check box, so a bound can be edited only while it
      // is selected.
      PriorDate.Enabled = PriorTime.Enabled = PriorChk.Checked;
      AllDatesChk.Checked = ((!PriorChk.Checked) && (!AfterChk.Checked));
    }

    private void AfterChk_CheckedChanged(object sender, System.EventArgs e)
    {
      AfterDate.Enabled = AfterTime.Enabled = AfterChk.Checked;
      AllDatesChk.Checked = ((!PriorChk.Checked) && (!AfterChk.Checked));
    }

    private void AllScoresChk_CheckedChanged(object sender, System.EventArgs e)
    {
      // AllScoresChk and Range are kept as exact opposites, and each handler sets the other one.
      Range.Checked = !AllScoresChk.Checked;
    }

    private void Range_CheckedChanged(object sender, System.EventArgs e)
    {
      ScoreFrom.Enabled = ScoreTo.Enabled = Range.Checked;
      // Unchecking Range rechecks AllScoresChk, which re-sets Range to false with no further
      // event.
      AllScoresChk.Checked = !Range.Checked;
    }
	}
}
