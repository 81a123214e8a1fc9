using System;
using System.Windows.Forms;

namespace MINEVAN
{
	public partial class TagCopy
	{
		/// <summary>
		/// Puts the search string on the clipboard and opens the host's keyword search with it,
		/// over all contacts or the current lookup. This window then minimizes, which brings up
		/// the small Zap window, and follows the search window's minimized state.
		/// </summary>
		private void CopyClipBtn_Click(object sender, System.EventArgs e)
		{
			string Search = GetSearchString();
			Clipboard.SetDataObject(Search, true);
			id = ACTAPP.UILookupManager.ShowKeywordSearch(Search, UseCurrentLookupCbx.Checked);
			Form Frm = id as Form;
			if (Frm != null)
			{
				// Mono raises Resize, not Move, when a window is minimized.
				Frm.Move += new EventHandler(SearchWindow_Move);
				Frm.Resize += new EventHandler(SearchWindow_Move);
			}
			LeftSave = Left;
			WindowState = FormWindowState.Minimized;
		}
	}
}
