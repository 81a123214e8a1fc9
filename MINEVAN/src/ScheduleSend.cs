/*
 * A modal dialog with separate date and time pickers whose DialogResult buttons close it with OK
 * or Cancel, Enter and Escape doing the same; the caller reads Value after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// Asks for the day and time a scheduled send goes out; both pickers start at the present.
	/// </summary>
	public class ScheduleSend : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MsgLbl;
		private System.Windows.Forms.DateTimePicker DatePick;
		private System.Windows.Forms.DateTimePicker TimePick;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The date of the date picker with the time of day of the time picker.
		/// </summary>
		public DateTime Value
		{
			// Only the day of DatePick and the clock time of TimePick count: a date picker at day
			// D, 09:12, and a time picker at 14:30 give day D at 14:30.
			get { return DatePick.Value.Date + TimePick.Value.TimeOfDay; }
		}

		public ScheduleSend()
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScheduleSend));
			this.MsgLbl = new System.Windows.Forms.Label();
			this.DatePick = new System.Windows.Forms.DateTimePicker();
			this.TimePick = new System.Windows.Forms.DateTimePicker();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MsgLbl
			// 
			this.MsgLbl.Location = new System.Drawing.Point(8, 8);
			this.MsgLbl.Name = "MsgLbl";
			this.MsgLbl.Size = new System.Drawing.Size(252, 16);
			this.MsgLbl.TabIndex = 0;
			this.MsgLbl.Text = "Send this email on:";
			// 
			// DatePick
			// 
			this.DatePick.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.DatePick.Location = new System.Drawing.Point(8, 32);
			this.DatePick.Name = "DatePick";
			this.DatePick.Size = new System.Drawing.Size(124, 20);
			this.DatePick.TabIndex = 1;
			// 
			// TimePick
			// 
			this.TimePick.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.TimePick.Location = new System.Drawing.Point(140, 32);
			this.TimePick.Name = "TimePick";
			this.TimePick.ShowUpDown = true;
			this.TimePick.Size = new System.Drawing.Size(120, 20);
			this.TimePick.TabIndex = 2;
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Location = new System.Drawing.Point(92, 64);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(80, 24);
			this.OKBtn.TabIndex = 3;
			this.OKBtn.Text = "OK";
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(180, 64);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(80, 24);
			this.CancelBtn.TabIndex = 4;
			this.CancelBtn.Text = "Cancel";
			// 
			// ScheduleSend
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(268, 96);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.TimePick);
			this.Controls.Add(this.DatePick);
			this.Controls.Add(this.MsgLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScheduleSend";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DormeRel Schedule Send";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
