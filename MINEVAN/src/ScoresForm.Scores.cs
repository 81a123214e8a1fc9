using System;
using System.Collections;
using System.Windows.Forms;

namespace MINEVAN
{
	public partial class ScoresForm
	{
		/// <summary>
		/// The form's own GSLIST request.
		/// </summary>
		internal delegate Hashtable ListRequest();
		/// <summary>
		/// The form's own SCORE request; it takes the form's own ScoreUpdData items.
		/// </summary>
		internal delegate Hashtable ScoreRequest(object[] Campaigns);
		/// <summary>
		/// Makes one of the form's own ScoreUpdData items.
		/// </summary>
		internal delegate ListViewItem ScoreItemMaker(string CPID, string CPName, string UpdCount);

		/// <summary>
		/// Get All Scores fetches every campaign; Choose Scores lets the user pick the campaigns.
		/// </summary>
		private void GetScoresBtn_Click(object sender, System.EventArgs e)
		{
			GetScores(this, ACTAPP, sender == ChooseBtn, new ListRequest(DoGSLIST), new ScoreRequest(DoSCORE),
				delegate(string CPID, string CPName, string UpdCount) { return new ScoreUpdData(CPID, CPName, UpdCount); });
		}

		/// <summary>
		/// Fetches the scores of all campaigns, or of those the user picks from the server's list,
		/// and writes them into the contacts' history records, then tells the user how many records
		/// were updated. Shared by the scores window and the send window.
		/// </summary>
		internal static void GetScores(IWin32Window owner, Act.UI.ActApplication APP, bool Choose, ListRequest DoGSLIST, ScoreRequest DoSCORE, ScoreItemMaker NewItem)
		{
			FlashMsg fm = null;
			try
			{
				fm = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Retrieving scores from the DormeRel Email server....", owner);
				fm.PercentDone = 10;
				object[] Campaigns;
				Hashtable DATA;
				string Resp;
				if (Choose)
				{
					DATA = DoGSLIST();
					Resp = DATA == null ? null : (string)DATA["R1"];
					if (Resp == null || !Resp.StartsWith("OK"))
					{
						MessageBox.Show(owner, "There was a problem retrieving the score list.\r\n\r\n" + ((Resp==null) ? "Unknown error" : Resp), WindowTitle);
						return;
					}
					fm.Close();
					fm = null;
					// Row 0 of the reply is the header row: CampaignID, Name, Updates.
					string[,] Items = (string[,])DATA["R21_CSV"];
					UpdateSelect us = new UpdateSelect();
					for (int i = 1; i < Items.GetLength(0); i++)
						us.AddUpdateItem(NewItem(Items[i, 0], Items[i, 1], Items[i, 2]));
					if (us.ShowDialog(owner) != DialogResult.OK)
						return;
					Campaigns = us.SelectedItems;
					if (Campaigns.Length == 0)
						return;
					fm = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Retrieving scores from the DormeRel Email server....", owner);
				}
				else
					Campaigns = new object[] { NewItem("ALL", "All", String.Empty) };
				fm.PercentDone = 30;
				DATA = DoSCORE(Campaigns);
				Resp = DATA == null ? null : (string)DATA["R1"];
				if (Resp == null || !Resp.StartsWith("OK"))
				{
					MessageBox.Show(owner, "There was a problem retrieving scores.\r\n\r\n" + ((Resp==null) ? "Unknown error" : Resp), WindowTitle);
					return;
				}
				// Row 0 of the reply is the header row: ContactID, CampaignID, Score, Status,
				// Clicks, Opens.
				string[,] Scores = (string[,])DATA["R21_CSV"];
				int Updated = 0;
				int ErrCount = 0;
				for (int i = 1; i < Scores.GetLength(0); i++)
				{
					fm.PercentDone = 30 + (70 * i) / Scores.GetLength(0);
					Application.DoEvents();
					try
					{
						Act.Framework.Contacts.ContactList cl = APP.ActFramework.Contacts.GetContactsByID(null, new Guid[] { new Guid(Scores[i, 0]) });
						if (cl == null || cl.Count == 0)
							continue;
						Act.Framework.Histories.HistoryList h = APP.ActFramework.Histories.GetHistories(null, cl[0]);
						for (int j = 0; h != null && j < h.Count; j++)
						{
							string Details = SetScore(h[j].Regarding, h[j].Details, Scores[i, 1], Scores[i, 2], Scores[i, 3], Scores[i, 4], Scores[i, 5]);
							if (Details != null)
							{
								h[j].Details = Details;
								h[j].Update();
								Updated++;
							}
						}
					}
					catch {ErrCount++;}
				}
				fm.PercentDone = 100;
				fm.Close();
				fm = null;
				MessageBox.Show(owner, Updated + " history records were updated with new scores." + (ErrCount > 0 ? "\r\n\r\nThere were problems updating the history of " + ErrCount + " contacts." : String.Empty), WindowTitle);
			}
			catch (Exception ex)
			{
				if (fm != null)
				{
					fm.Close();
					fm = null;
				}
				MessageBox.Show(owner, "There was a problem retrieving scores.\r\n\r\nPlease check your internet connection and security settings.\r\n\r\n" + ex.Message, WindowTitle);
			}
			finally
			{
				if (fm != null)
				{
					fm.Close();
					fm = null;
				}
			}
		}

		/// <summary>
		/// Gives the record's details with the new score data, or null when the record is not a
		/// DormeRel record of that campaign that still has "Score=" (zapped records keep theirs).
		/// For example "Score=000 Tag=Spring Status=NoResult Clicks=00 Opens=00, ..." with score 7,
		/// Opened Once, 1 click and 2 opens gives "Score=007 Tag=Spring Status=Opened Once
		/// Clicks=01 Opens=02, ...".
		/// </summary>
		internal static string SetScore(string Regarding, string Details, string CampaignID, string Score, string Status, string Clicks, string Opens)
		{
			if (!Regarding.StartsWith("DormeRel") || Details.IndexOf(CampaignID) < 0 || Details.IndexOf("Score=") < 0)
				return null;
			Details = SetValue(Details, "Score=", int.Parse(Score).ToString("000"), " ");
			Details = SetValue(Details, "Status=", Status, " Clicks=");
			Details = SetValue(Details, "Clicks=", int.Parse(Clicks).ToString("00"), " Opens=");
			return SetValue(Details, "Opens=", int.Parse(Opens).ToString("00"), ",");
		}

		/// <summary>
		/// Replaces the value after Key up to EndMark (or the end of the text).
		/// </summary>
		private static string SetValue(string Details, string Key, string Value, string EndMark)
		{
			int Start = Details.IndexOf(Key);
			if (Start < 0)
				return Details;
			Start += Key.Length;
			int End = Details.IndexOf(EndMark, Start);
			if (End < 0)
				End = Details.Length;
			return Details.Substring(0, Start) + Value + Details.Substring(End);
		}
	}
}
