/*
 * Shows a dialog that lists surveys with their response counts and saves the responses of the
 * selected survey to a local file. The caller fills the list through AddSurveyItem. On save, the
 * handler takes the first column text of the chosen row and passes it to the owning ScoresForm's
 * DoGSuData. If status "R1" begins with "OK", it writes the "R24_CSV" grid out as comma-separated
 * rows. It may then start an ACT! import and close the dialog.
 */
using System;
using System.Windows.Forms;
using Act.UI;
using Act.UI.Core;
using Act.Shared;
using Act.Shared.Collections;

namespace MINEVAN
{
  public class SurveySelect : Form {

    private System.Windows.Forms.ColumnHeader SurveysCol;
    private System.Windows.Forms.ColumnHeader TotalResponsesCol;
    private System.Windows.Forms.ListView SurveysLst;
    private System.Windows.Forms.SaveFileDialog SurveySaveDlg;
    Act.UI.ActApplication ACTAPP;
    private System.Windows.Forms.Button SaveSurveyBtn;
    private System.Windows.Forms.RadioButton ACTFormatRdo;
    private System.Windows.Forms.RadioButton ExcelFormatRdo;
    private System.Windows.Forms.Button ExitBtn;
    private System.ComponentModel.Container components = null;

    public SurveySelect(ActApplication ACTAPP) {
      this.ACTAPP = ACTAPP;
      InitializeComponent();
    }

    /// Clean up any resources being used.
    protected override void Dispose(bool disposing) {
      if(disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
		
		//Required method for Designer support - do not modify
		//the contents of this method with the code editor.
		private void InitializeComponent() {
      this.SurveysLst = new System.Windows.Forms.ListView();
      this.SurveysCol = new System.Windows.Forms.ColumnHeader();
      this.TotalResponsesCol = new System.Windows.Forms.ColumnHeader();
      this.SurveySaveDlg = new System.Windows.Forms.SaveFileDialog();
      this.SaveSurveyBtn = new System.Windows.Forms.Button();
      this.ACTFormatRdo = new System.Windows.Forms.RadioButton();
      this.ExcelFormatRdo = new System.Windows.Forms.RadioButton();
      this.ExitBtn = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // SurveysLst
      // 
      this.SurveysLst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.SurveysLst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                  this.SurveysCol,
                                                                                  this.TotalResponsesCol});
      this.SurveysLst.FullRowSelect = true;
      this.SurveysLst.GridLines = true;
      this.SurveysLst.Location = new System.Drawing.Point(8, 8);
      this.SurveysLst.MultiSelect = false;
      this.SurveysLst.Name = "SurveysLst";
      this.SurveysLst.Size = new System.Drawing.Size(442, 224);
      this.SurveysLst.TabIndex = 0;
      this.SurveysLst.View = System.Windows.Forms.View.Details;
      // 
      // SurveysCol
      // 
      this.SurveysCol.Text = "Surveys";
      this.SurveysCol.Width = 340;
      // 
      // TotalResponsesCol
      // 
      this.TotalResponsesCol.Text = "Total Responses";
      this.TotalResponsesCol.Width = 95;
      // 
      // SurveySaveDlg
      // 
      this.SurveySaveDlg.DefaultExt = "txt";
      this.SurveySaveDlg.Filter = "Text File (ACT!)|*.txt|CSV File (Excel)|*.csv|All Files|*.*";
      this.SurveySaveDlg.Title = "Save Survey As";
      // 
      // SaveSurveyBtn
      // 
      this.SaveSurveyBtn.Location = new System.Drawing.Point(112, 260);
      this.SaveSurveyBtn.Name = "SaveSurveyBtn";
      this.SaveSurveyBtn.Size = new System.Drawing.Size(252, 24);
      this.SaveSurveyBtn.TabIndex = 1;
      this.SaveSurveyBtn.Text = "Save Selected Survey Responses to Local File";
      this.SaveSurveyBtn.Click += new System.EventHandler(this.SaveSurveyBtn_Click);
      // 
      // ACTFormatRdo
      // 
      this.ACTFormatRdo.Checked = true;
      this.ACTFormatRdo.Location = new System.Drawing.Point(137, 240);
      this.ACTFormatRdo.Name = "ACTFormatRdo";
      this.ACTFormatRdo.Size = new System.Drawing.Size(88, 16);
      this.ACTFormatRdo.TabIndex = 2;
      this.ACTFormatRdo.TabStop = true;
      this.ACTFormatRdo.Text = "ACT! Format";
      // 
      // ExcelFormatRdo
      // 
      this.ExcelFormatRdo.Location = new System.Drawing.Point(233, 240);
      this.ExcelFormatRdo.Name = "ExcelFormatRdo";
      this.ExcelFormatRdo.Size = new System.Drawing.Size(88, 16);
      this.ExcelFormatRdo.TabIndex = 3;
      this.ExcelFormatRdo.Text = "Excel format";
      // 
      // ExitBtn
      // 
      this.ExitBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.ExitBtn.Location = new System.Drawing.Point(374, 260);
      this.ExitBtn.Name = "ExitBtn";
      this.ExitBtn.Size = new System.Drawing.Size(76, 24);
      this.ExitBtn.TabIndex = 4;
      this.ExitBtn.Text = "Exit";
      // 
      // SurveySelect
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.ExitBtn;
      this.ClientSize = new System.Drawing.Size(458, 292);
      this.Controls.Add(this.ExitBtn);
      this.Controls.Add(this.ExcelFormatRdo);
      this.Controls.Add(this.ACTFormatRdo);
      this.Controls.Add(this.SaveSurveyBtn);
      this.Controls.Add(this.SurveysLst);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "SurveySelect";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "DormeRel Survey Response Selection";
      this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// Item must be a ListViewItem, or the cast throws; its first column text is what the save
    /// handler later sends as the survey key.
    /// </summary>
    public void AddSurveyItem(Object Item) {
      SurveysLst.Items.Add((ListViewItem)Item);
    }

    private void SaveSurveyBtn_Click(object sender, System.EventArgs e) {
      string Selected = null;

      //Grab the response data in an event handler
      if (SurveysLst.SelectedItems != null && SurveysLst.SelectedItems.Count>0) {
        Selected = SurveysLst.SelectedItems[0].SubItems[0].Text;
      }
      // With no selection, or an owner that is not a ScoresForm, the click does nothing and shows
      // no message.
      if (Owner is ScoresForm && Selected != null) {
        System.Collections.Hashtable P = ((ScoresForm) Owner).DoGSuData(Selected);
        string FailMsg = (string) P["R1"];
        // A missing R1 or any status not starting with "OK" takes the error branch below.
        if (FailMsg != null && FailMsg.StartsWith("OK")) {
          string[,] Rslt = (string[,]) P["R24_CSV"];
          if (ACTFormatRdo.Checked) {
            // Both formats write identical comma-separated content; only the suggested name and
            // filter index differ.
            SurveySaveDlg.FileName = Selected+".txt";
            SurveySaveDlg.FilterIndex = 1;
          } else {
            SurveySaveDlg.FileName = Selected+".csv";
            SurveySaveDlg.FilterIndex = 2;
          }
          if (SurveySaveDlg.ShowDialog(this) == DialogResult.OK) {
            System.IO.StreamWriter Sw = new System.IO.StreamWriter(SurveySaveDlg.OpenFile());
            // CSVQuote wraps a cell such as a,b in quotes and turns null into an empty field.
            for (int R=0; R<Rslt.GetLength(0); R++) { 
              for (int C=0; C<Rslt.GetLength(1); C++) { 
                if (C != 0) Sw.Write(',');
                Sw.Write(MITETO.MITETOHelper.CSVQuote(Rslt[R,C]));
              }
              Sw.WriteLine();
            }
            Sw.Close();
            if (ACTFormatRdo.Checked && System.Windows.Forms.DialogResult.OK == System.Windows.Forms.MessageBox.Show(this, "Do you want to launch ACT!'s Import feature?\r\nTo Import you must have ACT! database write permission.", "DormeRel Survey - ACT! Import", System.Windows.Forms.MessageBoxButtons.OKCancel)) {
              FENDALIO.FENDALIOInstance.StartImportWithDelay(SurveySaveDlg.FileName);
              // Assigning DialogResult on a modal form closes it, so the caller sees Abort once an
              // import was started.
              DialogResult = System.Windows.Forms.DialogResult.Abort;
            }
          }
        } else {
          if (FailMsg == null) FailMsg = "Unknown error";
          System.Windows.Forms.MessageBox.Show(this, "There was a problem retrieving Survey data.\r\n\r\n" + FailMsg, "DormeRel Email Surveys", MessageBoxButtons.OK);
        }
      }

    }


  } //end class SurveySelect

} //end namespace MINEVAN
