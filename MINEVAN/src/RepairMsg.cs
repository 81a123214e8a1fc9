using System;
using System.Windows.Forms;

namespace MINEVAN
{
	/// <summary>
	/// The progress window shown while history records are repaired, zapped or merged: the tag
	/// scan's window with its own first line. The pass polls IsStop and closes the window when it
	/// ends.
	/// </summary>
	public class RepairMsg : TagScanMsg
	{
		/// <summary>
		/// The first line names the action, e.g. "Zapping History Records".
		/// </summary>
		public string TopMsg
		{
			get { return Controls["MsgLine1"].Text; }
			set { Controls["MsgLine1"].Text = value; }
		}

		public RepairMsg()
		{
			TopMsg = "Repairing History Records";
			Name = "RepairMsg";
			Text = "DormeRel Email Call List";
		}
	}
}
