using System;
using System.Windows.Forms;

namespace MINEVAN {
    public partial class SendForm {
        /// <summary>
        /// Lets the user pick campaigns from the server's list and writes their scores into the
        /// contacts' history records, as Choose Scores does in the scores window.
        /// </summary>
        private void GetScoresBtn_Click(object sender, System.EventArgs e) {
            ScoresForm.GetScores(this, ACTAPP, true, new ScoresForm.ListRequest(DoGSLIST), new ScoresForm.ScoreRequest(DoSCORE),
                delegate(string CPID, string CPName, string UpdCount) { return new ScoreUpdData(CPID, CPName, UpdCount); });
        }
    }
}
