/*
 * Shows a fixed dialog in which the user checks which email batches get a Results update. Items
 * come in through AddUpdateItem, and the checked ones are read back through SelectedItems. Submit
 * closes the dialog with OK and Cancel closes it with Cancel. Score Help opens a help page and
 * closes it with Retry. The list view's Enabled flag is the state AddUpdateItem uses to tell
 * whether the first item has arrived yet.
 */
using System;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Summary description for UpdateSelect.
	/// </summary>
	public class UpdateSelect : System.Windows.Forms.Form
	{
		#region Data
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Label MsgLbl;
        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.ListView UpdateSelectLstV;
		private System.Windows.Forms.ColumnHeader UpdateSelectLstVC1;
		private System.Windows.Forms.ColumnHeader UpdateSelectLstVC2;
		private System.Windows.Forms.ColumnHeader FllerCol;
		private System.Windows.Forms.Button ToggleAllBtn;
		private System.ComponentModel.Container components = null;
        #endregion

        #region Constructor and Destructor
		public UpdateSelect()
		{
			InitializeComponent();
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

		/// <summary>
		/// The list view is created disabled, with check boxes and three columns, the first an
		/// unlabeled 21-pixel filler. Enter submits through AcceptButton, Escape cancels through
		/// CancelButton, and the control box is hidden, so the buttons are the way out.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UpdateSelect));
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.MsgLbl = new System.Windows.Forms.Label();
			this.HelpBtn = new System.Windows.Forms.Button();
			this.UpdateSelectLstV = new System.Windows.Forms.ListView();
			this.FllerCol = new System.Windows.Forms.ColumnHeader();
			this.UpdateSelectLstVC1 = new System.Windows.Forms.ColumnHeader();
			this.UpdateSelectLstVC2 = new System.Windows.Forms.ColumnHeader();
			this.ToggleAllBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// OKBtn
			// 
			this.OKBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Location = new System.Drawing.Point(149, 273);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(80, 24);
			this.OKBtn.TabIndex = 1;
			this.OKBtn.Text = "Submit";
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(261, 273);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(80, 24);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";
			// 
			// MsgLbl
			// 
			this.MsgLbl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.MsgLbl.Location = new System.Drawing.Point(8, 4);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(474, 20);
			this.MsgLbl.TabIndex = 3;
			this.MsgLbl.Text = "Select email batch for Results update";
			this.MsgLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HelpBtn
			// 
			this.HelpBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.HelpBtn.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.HelpBtn.Location = new System.Drawing.Point(404, 273);
			this.HelpBtn.Name = "HelpBtn";
			this.HelpBtn.Size = new System.Drawing.Size(80, 24);
			this.HelpBtn.TabIndex = 4;
			this.HelpBtn.Text = "Score Help";
			this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
			// 
			// UpdateSelectLstV
			// 
			this.UpdateSelectLstV.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.UpdateSelectLstV.CheckBoxes = true;
			this.UpdateSelectLstV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.FllerCol,
																								this.UpdateSelectLstVC1,
																								this.UpdateSelectLstVC2});
			this.UpdateSelectLstV.Enabled = false;
			this.UpdateSelectLstV.GridLines = true;
			this.UpdateSelectLstV.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.UpdateSelectLstV.Location = new System.Drawing.Point(4, 28);
			this.UpdateSelectLstV.Name = "UpdateSelectLstV";
			this.UpdateSelectLstV.Size = new System.Drawing.Size(484, 236);
			this.UpdateSelectLstV.TabIndex = 6;
			this.UpdateSelectLstV.View = System.Windows.Forms.View.Details;
			// 
			// FllerCol
			// 
			this.FllerCol.Text = "";
			this.FllerCol.Width = 21;
			// 
			// UpdateSelectLstVC1
			// 
			this.UpdateSelectLstVC1.Text = "Email time and Subject";
			this.UpdateSelectLstVC1.Width = 404;
			// 
			// UpdateSelectLstVC2
			// 
			this.UpdateSelectLstVC2.Text = "Updates";
			this.UpdateSelectLstVC2.Width = 54;
			// 
			// ToggleAllBtn
			// 
			this.ToggleAllBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ToggleAllBtn.Location = new System.Drawing.Point(4, 273);
			this.ToggleAllBtn.Name = "ToggleAllBtn";
			this.ToggleAllBtn.Size = new System.Drawing.Size(80, 24);
			this.ToggleAllBtn.TabIndex = 7;
			this.ToggleAllBtn.Text = "Toggle All";
			this.ToggleAllBtn.Click += new System.EventHandler(this.ToggleAllBtn_Click);
			// 
			// UpdateSelect
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(490, 304);
			this.ControlBox = false;
			this.Controls.Add(this.ToggleAllBtn);
			this.Controls.Add(this.UpdateSelectLstV);
			this.Controls.Add(this.HelpBtn);
			this.Controls.Add(this.MsgLbl);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateSelect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Email for ACT!";
			this.ResumeLayout(false);

		}

        #region Public methods
        public void AddUpdateItem(object Item)
        {
            // The list starts disabled. The first added item enables it and clears whatever it
            // held, so later items are appended.
            if (!UpdateSelectLstV.Enabled)
            {
                UpdateSelectLstV.Enabled = true;
                UpdateSelectLstV.Items.Clear();
            }
            // Item must be a ListViewItem, or the cast throws.
            UpdateSelectLstV.Items.Add((ListViewItem)Item);
        }
        #endregion

        #region Event Handlers
        private void ToggleAllBtn_Click(object sender, System.EventArgs e)
		{
			bool SetTo = true;
			// If every item is checked, all are unchecked; otherwise all are checked. An empty
			// list counts as all checked and leaves nothing to change.
			if (this.UpdateSelectLstV.CheckedIndices.Count == this.UpdateSelectLstV.Items.Count)
			{
				SetTo = false;
			}

			foreach(ListViewItem listViewItem in this.UpdateSelectLstV.Items)
			{
				listViewItem.Checked = SetTo;
			}
		}

		/// <summary>
		/// The button carries DialogResult.Retry, so a click also closes the modal dialog with
		/// Retry.
		/// </summary>
		private void HelpBtn_Click(object sender, System.EventArgs e)
		{
			// The host part of the address comes from the "SPEServer" entry of FENDALIO.Parms.
			FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"] +
				"/editor/helpfiles/pluginhelp/ActResultsHelpV7.htm");
		}
        #endregion

        #region Properties
        /// <summary>
        /// This returns a new array of the checked ListViewItems, so it does not depend on the
        /// CheckedItems collection once the dialog closes.
        /// </summary>
        public object[] SelectedItems
        {
            get
            {
                // This copy is done to clone the checked items.
                Object[] Values = new Object[this.UpdateSelectLstV.CheckedItems.Count];
                UpdateSelectLstV.CheckedItems.CopyTo(Values, 0);
                return Values;
            }
        }
        #endregion
    }
}
