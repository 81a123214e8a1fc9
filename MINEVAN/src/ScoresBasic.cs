/*
 * Shows a small fixed dialog of buttons that open web pages on the server named by
 * FENDALIO.Parms["SPEServer"]. Each link button passes a URL to FENDALIO.OpenPage and then closes
 * the form. Cancel only closes it. The constructor needs an account in FENDALIO.Parms and keeps
 * the form on top only for a while after FENDALIO.LoadTime. Closing the form clears the shared
 * FENDALIO.TheSPEForm reference.
 */
using System;
using System.Windows.Forms;
using Act.UI;
using System.Drawing;
using MITETO;
using Act.Shared.Collections;
using System.Diagnostics;
using Act.Framework;

namespace MINEVAN
    {
    public class ScoresBasic : System.Windows.Forms.Form
	{
        private const string WindowTitle = "DormeRel Email Scores";

        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.PictureBox LogoImg;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Label ZapLbl;
        private System.Windows.Forms.Label TitleLbl;
        private System.Windows.Forms.Button OnlineReportsBtn;
        private System.Windows.Forms.Label OnlineReportsLbl;
        private System.Windows.Forms.Button ProHelpBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        private ActApplication ACTAPP;

		public ScoresBasic(ActApplication APP)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            ACTAPP = APP;

            // This throws after InitializeComponent has already built the controls, so callers
            // must catch ApplicationException, because no form comes back when "Account" is
            // missing.
            if (FENDALIO.Parms["Account"] == null)
                {
                throw new System.ApplicationException("Account not setup yet!");
                }

            TimeSpan ElapsedTime = DateTime.Now.Subtract(FENDALIO.LoadTime);
            // With a TopTimeOut of 30 seconds, a form opened 10 seconds after LoadTime is TopMost,
            // but one opened at 40 seconds is not.
            if (ElapsedTime<FENDALIO.TopTimeOut)
                {
                this.TopMost = true;
                }

		}



		#region Windows Form Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>




        private void InitializeComponent()
            {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScoresBasic));
            this.HelpBtn = new System.Windows.Forms.Button();
            this.LogoImg = new System.Windows.Forms.PictureBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.ProHelpBtn = new System.Windows.Forms.Button();
            this.ZapLbl = new System.Windows.Forms.Label();
            this.TitleLbl = new System.Windows.Forms.Label();
            this.OnlineReportsBtn = new System.Windows.Forms.Button();
            this.OnlineReportsLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // HelpBtn
            // 
            this.HelpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.HelpBtn.Location = new System.Drawing.Point(320, 148);
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.Size = new System.Drawing.Size(72, 24);
            this.HelpBtn.TabIndex = 23;
            this.HelpBtn.Text = "Help";
            this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
            // 
            // LogoImg
            // 
            this.LogoImg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LogoImg.Image = ((System.Drawing.Bitmap)(resources.GetObject("LogoImg.Image")));
            this.LogoImg.Location = new System.Drawing.Point(4, 128);
            this.LogoImg.Name = "LogoImg";
            this.LogoImg.Size = new System.Drawing.Size(250, 48);
            this.LogoImg.TabIndex = 24;
            this.LogoImg.TabStop = false;
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(400, 148);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(72, 24);
            this.CancelBtn.TabIndex = 22;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ProHelpBtn
            // 
            this.ProHelpBtn.Location = new System.Drawing.Point(12, 84);
            this.ProHelpBtn.Name = "ProHelpBtn";
            this.ProHelpBtn.Size = new System.Drawing.Size(180, 36);
            this.ProHelpBtn.TabIndex = 25;
            this.ProHelpBtn.Text = "Learn about DormeRel Email Pro";
            this.ProHelpBtn.Click += new System.EventHandler(this.ProHelpBtn_Click);
            // 
            // ZapLbl
            // 
            this.ZapLbl.Location = new System.Drawing.Point(196, 84);
            this.ZapLbl.Name = "ZapLbl";
            this.ZapLbl.Size = new System.Drawing.Size(272, 36);
            this.ZapLbl.TabIndex = 30;
            this.ZapLbl.Text = "Bring score data back to ACT, Scheduled Send and many more features";
            this.ZapLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TitleLbl
            // 
            this.TitleLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.TitleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TitleLbl.Location = new System.Drawing.Point(12, 4);
            this.TitleLbl.Name = "TitleLbl";
            this.TitleLbl.Size = new System.Drawing.Size(456, 28);
            this.TitleLbl.TabIndex = 35;
            this.TitleLbl.Text = "DormeRel Score Reports";
            this.TitleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // OnlineReportsBtn
            // 
            this.OnlineReportsBtn.Location = new System.Drawing.Point(12, 40);
            this.OnlineReportsBtn.Name = "OnlineReportsBtn";
            this.OnlineReportsBtn.Size = new System.Drawing.Size(180, 36);
            this.OnlineReportsBtn.TabIndex = 36;
            this.OnlineReportsBtn.Text = "Online Reports";
            this.OnlineReportsBtn.Click += new System.EventHandler(this.OnlineReportsBtn_Click);
            // 
            // OnlineReportsLbl
            // 
            this.OnlineReportsLbl.Location = new System.Drawing.Point(196, 40);
            this.OnlineReportsLbl.Name = "OnlineReportsLbl";
            this.OnlineReportsLbl.Size = new System.Drawing.Size(272, 36);
            this.OnlineReportsLbl.TabIndex = 37;
            this.OnlineReportsLbl.Text = "Score, Open-Click and status reports";
            this.OnlineReportsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ScoresBasic
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(478, 180);
            this.Controls.Add(this.OnlineReportsLbl);
            this.Controls.Add(this.OnlineReportsBtn);
            this.Controls.Add(this.TitleLbl);
            this.Controls.Add(this.ZapLbl);
            this.Controls.Add(this.ProHelpBtn);
            this.Controls.Add(this.HelpBtn);
            this.Controls.Add(this.LogoImg);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ScoresBasic";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DormeRel Scores";
            this.Closed += new System.EventHandler(this.ScoresBasic_Closed);
            this.ResumeLayout(false);

            }

		#endregion
        /// <summary>
        /// This runs on every close, whichever button caused it, so the shared reference never
        /// points at a closed form.
        /// </summary>
        private void ScoresBasic_Closed(object sender, System.EventArgs e)
            {
            FENDALIO.TheSPEForm = null;
            }
        private void OnlineReportsBtn_Click(object sender, System.EventArgs e)
            {
            // The URL joins the SPEServer, Account, UserID and Extra values, and Extra goes
            // through MITETOHelper.EncryptPassword first. A null entry in the concatenation adds
            // empty text.
            FENDALIO.OpenPage("http://"+(string)FENDALIO.Parms["SPEServer"]+"/SpeBasicV7.aspx?Acc="+(string)FENDALIO.Parms["Account"]+"&Uid="+(string)FENDALIO.Parms["UserID"]+"&Code="+MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"])+"&Action=Reports&Source=Act2005&Ver="+FENDALIO.PIVersion);
            Close();        
            }

        private void ProHelpBtn_Click(object sender, System.EventArgs e)
            {
            FENDALIO.OpenPage("http://"+(string)FENDALIO.Parms["SPEServer"]+"/editor/helpfiles/pluginhelp/LearnDormeRelPro.htm");
            Close();        
            }

        private void HelpBtn_Click(object sender, System.EventArgs e)
            {
            FENDALIO.OpenPage("http://"+(string)FENDALIO.Parms["SPEServer"]+"/editor/helpfiles/pluginhelp/ActReportHelpV7.htm");
            Close();        
            }
        /// <summary>
        /// DialogResult.Cancel alone closes the form only when it is shown modally, so Close() also
        /// covers modeless use.
        /// </summary>
        private void CancelBtn_Click(object sender, System.EventArgs e)
            {
            Close();        
            }
        }
    }
