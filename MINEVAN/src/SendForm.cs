/*
 * Runs a dialog that signs in to a remote mail service with the stored account settings, lists the
 * server's templates, and sends a templated email to ACT! contacts. The constructor posts a GTEM
 * request, may follow a server redirect, fills the template list from the reply and writes it to a
 * CSV file. It then snapshots the current contact and the contact field names. On send, recipients
 * come from the current contact, the current lookup, all contacts, a group or a company. They are
 * pushed through four POSTs in a fixed order: salutation, create, chunked add, then send or
 * schedule. Every request is built in the shared SendHash, and a successful send writes one ACT!
 * history entry per contact. Settings are saved to the parameter file on close unless the user
 * cancelled.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Globalization;
using Microsoft.Win32;
using MITETO;

using Act.UI;
using Act.Shared.Collections;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Groups;
using Act.Framework.Companies;
using Act.Framework.Entities;
using Act.Framework.Histories;

namespace MINEVAN {
    public partial class SendForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label CurrentContact;
        private System.Windows.Forms.RadioButton SendCurrent;
        private System.Windows.Forms.RadioButton SendLookup;
        private System.Windows.Forms.RadioButton SendAll;
        private System.Windows.Forms.RadioButton SendGroup;
        private System.Windows.Forms.ComboBox GroupSel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Subject line. Its text is restored from Parms["Subject"] and sent as field S4 with each
        /// create, add and send request; spell checking is attached in InitializeComponent.
        /// </summary>
        private Zallavio.RapidSpell.AYTTextBox EmailSubject;
        private System.Windows.Forms.ComboBox EmailTemplate;
        private System.Windows.Forms.Button PreviewTemplate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox SwiftNotify;
        private System.Windows.Forms.CheckBox CopyToYourself;
        private System.Windows.Forms.Button SendBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button AccountBtn;
        private System.Windows.Forms.Button EditTemplate;
        private System.Windows.Forms.PictureBox LogoImg;
        private System.Windows.Forms.Button ReportsBtn;
        private System.Windows.Forms.ComboBox CompanySel;
        private System.Windows.Forms.RadioButton SendCompany;
        private System.Windows.Forms.Button PurchaseBtn;
        private System.Windows.Forms.Label ServerMsg;
        private System.Windows.Forms.Button NewBtn;
        private System.Windows.Forms.Button HelpBtn;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Host application handle; every contact, group, company and history call goes through it.
        /// </summary>
        Act.UI.ActApplication ACTAPP;

        /// <summary>
        /// Filled by GetCurrentContact and read by SendEmail in current-contact mode, so it must be
        /// refreshed before use.
        /// </summary>
        string CurrentFirstName;
        string CurrentEmail;
        /// <summary>
        /// ID of the current contact, sent as column 0 of its CSV row.
        /// </summary>
        Guid CurrentGUID;
        /// <summary>
        /// Personal message box. Its text goes to the server as field S11 and is enabled only while
        /// the selected template's Sal flag is true.
        /// </summary>
        Zallavio.RapidSpell.AYTTextBox SalutationSC;
        Zallavio.RapidSpell.RapidSpellAsYouType rapidSpellAsYouType1;
        Zallavio.RapidSpell.RapidSpellAsYouType rapidSpellAsYouType2;
        /// <summary>
        /// Set only by the Cancel button. When true, SendForm_Closed skips SaveParms, so the edited
        /// subject, message and template choice are not stored.
        /// </summary>
        bool CancleFlag = false;
        /// <summary>
        /// Set by EditTemplate_Click so that SaveParms removes HiTemplateName instead of storing
        /// the current template name.
        /// </summary>
        bool ClearHiTemplateName = false;

        private Button HighImpacteMailBtn;
        /// <summary>
        /// Starts true only if the local registry key is found. The server reply can turn it off,
        /// and it decides whether the import button opens a file picker or a web page.
        /// </summary>
        bool HighImpacteMailEnabled = false;

        /// <summary>
        /// Points to the most recently constructed form; it is set before any step that can throw,
        /// so it may refer to a form whose constructor failed.
        /// </summary>
        public static SendForm ActiveSendForm = null;

        private static readonly string WindowTitle = "DormeRel Email for ACT!";
        /// <summary>
        /// AddDB divides these cell budgets by the column count, so each chunk holds about 500 to
        /// 5000 CSV cells.
        /// </summary>
        private static readonly int MinFieldsPerChunk = 500;
        private static readonly int MaxFieldsPerChunk = 5000;

        /// <summary>
        /// Combo box entry for one server template. Sal means the template takes the personal
        /// message, and Sel marks the server's default choice.
        /// </summary>
        private class TemplateItem {
            public bool Sal;
            public bool Sel;
            private string Name;
            /// <summary>
            /// Strips optional prefixes in a fixed order: "salutation,SpeActive,Spring" gives Sal
            /// and Sel true and name "Spring", while "SpeActive,salutation,X" gives only Sel true
            /// and the name "salutation,X".
            /// </summary>
            public TemplateItem(string TemplateStr) {
                if (TemplateStr.StartsWith("salutation,")) {
                    Sal = true;
                    Name = TemplateStr.Substring(11);
                } else {
                    Sal = false;
                    Name = TemplateStr;
                }
                if (Name.StartsWith("SpeActive,")) {
                    Sel = true;
                    Name = Name.Substring(10);
                } else {
                    Sel = false;
                }
            }
            /// <summary>
            /// Used for rows parsed from the server CSV and for templates added after an upload.
            /// </summary>
            public TemplateItem(string Name, bool Sal, bool Sel) {
                this.Name = Name;
                this.Sal = Sal;
                this.Sel = Sel;
            }
            /// <summary>
            /// The combo box displays this name, and EmailTemplate.Text, the preview URL and the
            /// edit URL all take their template name from it.
            /// </summary>
            public override string ToString() {
                return this.Name;
            }
        };
        /// <summary>
        /// Contact field descriptors read once in the constructor; AddTargetData matches CSV column
        /// headers against their display names.
        /// </summary>
        Act.Framework.Contacts.ContactFieldDescriptor[] FieldDes;
        /// <summary>
        /// One-column table whose row 0 is the header "FieldName", followed by one row per contact
        /// field display name; SetFieldsOnServer sends it as S15_CSV.
        /// </summary>
        private string[,] DBFields;
        /// <summary>
        /// Table prefix joined to column names such as BUSINESS_EMAIL to look up field descriptors.
        /// </summary>
        private readonly string FieldNameBase = "TBL_CONTACT.";
        /// <summary>
        /// Single shared request buffer. Every request method clears and refills it before posting,
        /// so only one request can be under construction at a time, and keys take forms such as
        /// "S1", "S14_CSV" or "S3_2".
        /// </summary>
        private Hashtable SendHash = new Hashtable();

        /// <summary>
        /// Lazy-load flags so groups and companies are fetched from ACT! only the first time their
        /// radio button is checked.
        /// </summary>
        bool GotGroups = false;
        bool GotCompanys = false;
        private Button ScheduleSendBtn;
        private Button GetScoresBtn;
        /// <summary>
        /// Parsed from reply field R18 in the constructor; it stays 0 when the field is missing or
        /// not an integer.
        /// </summary>
        int ScoreUpdateCount = 0;

        /// <summary>
        /// One send target. A null email or first name is stored as an empty string, so CSV cells
        /// and confirmation lines never hold null.
        /// </summary>
        private class RecipientInfo {
            public Guid RecGUID;
            public string Email;
            public string FirstName;
            public RecipientInfo(Guid RecGUID, string Email, string FirstName) {
                this.RecGUID = RecGUID;
                this.Email = Email == null ? string.Empty : Email;
                this.FirstName = FirstName == null ? string.Empty : FirstName;
            }
        };

        /// <summary>
        /// List view row whose first column is blank, then the campaign name and update count. CPID
        /// "ALL" has special meaning in DoSCORE.
        /// </summary>
        private class ScoreUpdData : ListViewItem {
            public string CPID;
            public string CPName;
            public string UpdCount;
            public ScoreUpdData(string CPID, string CPName, string UpdCount)
            : base(new string[] { string.Empty, CPName, UpdCount }) {
                this.CPID = CPID;
                this.CPName = CPName;
                this.UpdCount = UpdCount;
            }
            /// <summary>
            /// Name "Spring" with count "3" shows as "Spring (3)"; an empty count shows only the
            /// name.
            /// </summary>
            public override string ToString() {
                if (UpdCount.Length == 0)
                    return this.CPName;
                else
                    return this.CPName + " (" + this.UpdCount + ")";
            }
        }

        /// <summary>
        /// Builds the form and signs in before it can be shown. It throws ApplicationException with
        /// "No account found", "Retry" or "Cancled" to abort, so the caller must catch and not show
        /// the form.
        /// </summary>
        public SendForm(ActApplication APP) {
            ActiveSendForm = this;
            ACTAPP = APP;

            InitializeComponent();

            // Default recipient mode; GetCurrentContact later switches to lookup mode when the
            // current contact has no email.
            this.SendCurrent.Checked = true;

            // Restores the last subject and message saved by SaveParms; missing keys give empty
            // text.
            this.EmailSubject.Text = FENDALIO.Parms["Subject"] == null ? string.Empty : (string)FENDALIO.Parms["Subject"];
            this.SalutationSC.Text = FENDALIO.Parms["Salutation"] == null ? string.Empty : (string)FENDALIO.Parms["Salutation"];

            RegistryKey aKey;

            // Optional integration check. The presence of the registry key enables the import
            // button, and a ProductID of either listed value under the edition subkey suppresses
            // the one-time notice.
            if (FENDALIO.HighImpacteMailSupported) {
                // Any exception in this registry block is ignored, leaving the button and
                // HighImpacteMailEnabled as set up to that point.
                try {
                    aKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\KMT Software\High Impact eMail 3.0");
                    if (aKey != null) {
                        HighImpacteMailEnabled = true;
                        aKey.Close();
                        if ((string)FENDALIO.Parms["HIEVerNoShow"] != "true") {
                            bool ShowHIEVerNot = true;
                            aKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\KMT Software\High Impact eMail 3.0\Edition\Pro");
                            if (aKey != null) {
                                string ProdID = (string)aKey.GetValue("ProductID", "xxx");
                                if (ProdID == "203" || ProdID == "204") {
                                    ShowHIEVerNot = false;
                                }
                                aKey.Close();
                            }
                            // The notice appears only once an account exists. Ticking its opt-out
                            // stores "HIEVerNoShow", and SaveParms also writes the current subject
                            // and message at that moment.
                            if (ShowHIEVerNot && FENDALIO.Parms["Account"] != null) {
                                HIEVerNotify HIEVerNotif = new HIEVerNotify();
                                HIEVerNotif.ShowDialog();
                                if (HIEVerNotif.NoShowAgainChecked) {
                                    FENDALIO.Parms["HIEVerNoShow"] = "true";
                                    SaveParms();
                                }
                            }
                        }
                    } else {
                        this.HighImpacteMailBtn.Visible = false;
                    }
                } catch {
                }
            } else {
                this.HighImpacteMailBtn.Visible = false;
            }

            // If no account is stored, the setup dialog runs. It either stores an account or
            // throws; the second test catches a dialog that returned OK with a null account.
            if (FENDALIO.Parms["Account"] == null) {
                AccountSetupCode();
            }
            if (FENDALIO.Parms["Account"] == null) {
                throw new System.ApplicationException("No account found");
            }

            // The progress window stays open during the sign-in request, which can take up to two
            // attempts plus a redirect.
            FlashMsg FM = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Accessing your DormeRel Email account...");
            FM.PercentDone = 10;

            // Returns the reply Hashtable on success; otherwise an error string, or null when no
            // reply came and no exception was raised.
            object AccountStatus = DoGTEM(FM);
            FM.PercentDone = 90;

            FM.PercentDone = 100;
            FM.Close();
            FM = null;
            if (AccountStatus is Hashtable) {
                Hashtable ResponseParms = (Hashtable)AccountStatus;

                object Sel = null, SelOv = null;
                // Reply field R1 must begin with "OK" for the sign-in to count; any other value
                // goes to the error branch.
                string S = (string)ResponseParms["R1"];
                if (S != null && S.StartsWith("OK")) {
                    S = (string)ResponseParms["R3"];
                    // Optional server message in R3. For
                    // "SpeServerMessage,SpePurchase,Renew<br>now", the Purchase button is shown
                    // and the label reads "Renew", a line break, then "now".
                    if (S != null && S.StartsWith("SpeServerMessage,")) {
                        S = S.Substring(17);
                        if (S.StartsWith("SpePurchase,")) {
                            S = S.Substring(12);
                            this.PurchaseBtn.Visible = true;
                        }
                        this.ServerMsg.Text = S.Replace("<br>", "\n");
                    }
                    // R4 lists enabled features. Without "HIE", or if the user disabled it, the
                    // import button is hidden and the integration flag cleared.
                    S = (string)ResponseParms["R4"];
                    bool HIEDisabled = FENDALIO.Parms["HIEDisable"] != null
                        && ((string)FENDALIO.Parms["HIEDisable"]).StartsWith("t");
                    if (S == null || S.IndexOf("HIE") < 0 || HIEDisabled) {
                        this.HighImpacteMailBtn.Visible = false;
                        this.HighImpacteMailEnabled = false;
                    }
                    // With "SPE" present but no usable local integration, the same button returns
                    // as "Import"; with the flag false, its click opens the server's import page.
                    if (S != null && S.IndexOf("SPE") >= 0) {
                        if (HIEDisabled || !HighImpacteMailEnabled) {
                            this.HighImpacteMailBtn.Text = "Import";
                            this.HighImpacteMailBtn.Visible = true;
                            HighImpacteMailEnabled = false;
                        }
                    }
                    // The product level in R7 is saved only when it differs from the stored value,
                    // to avoid rewriting the parameter file.
                    S = (string)ResponseParms["R7"];
                    if (S != null && !S.Equals(FENDALIO.Parms["ProdLvl"])) {
                        FENDALIO.Parms["ProdLvl"] = S;
                        SaveParms();
                    }
                    ScoreUpdateCount = 0;
                    S = (string)ResponseParms["R18"];
                    if (S != null) {
                        try {
                            ScoreUpdateCount = int.Parse(S);
                        } catch {
                        }
                    }
                    // Rewrites the template cache from scratch with a header row, then one row per
                    // template: the quoted name and its salutation flag.
                    StreamWriter FileXML = new StreamWriter(FENDALIO.TemplateFile, false);
                    FileXML.WriteLine("Template Name,Salutation Code");
                    // R2_CSV row 0 is a header and is skipped; columns are name, salutation flag
                    // and default flag. bool.Parse throws on any text other than true or false,
                    // and that exception leaves the constructor.
                    string[,] Res = (string[,])ResponseParms["R2_CSV"];
                    if (Res != null) {
                        for (int T = 1; T < Res.GetLength(0); T++) {
                            TemplateItem TI = new TemplateItem(Res[T, 0], bool.Parse(Res[T, 1]), bool.Parse(Res[T, 2]));
                            EmailTemplate.Items.Add(TI);
                            if (TI.Sel) {
                                Sel = TI;
                            }
                            FileXML.WriteLine(MITETOHelper.CSVQuote(Res[T, 0]) + "," + Res[T, 1]);
                            // A template name saved earlier by SaveParms takes priority over the
                            // server's default.
                            if (TI.ToString() == (string)FENDALIO.Parms["HiTemplateName"]) {
                                SelOv = TI;
                            }

                        }
                    }
                    FileXML.Close();
                } else {
                    // After showing the server's text, the setup dialog runs. "Retry" is thrown
                    // even when setup succeeds, so the caller must build a new form to sign in
                    // with the new account.
                    MessageBox.Show(ACTAPP, "There was an error retrieving account information from the DormeRel Email " +
                        "server.\nCheck your account information and try again.\n\n" +
                        (S == null ? "" : S), WindowTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    AccountSetupCode();
                    throw new System.ApplicationException("Retry");
                }
                // Picks the saved template, else the server default, else index 0. IndexOf(null)
                // returns -1 and Math.Max lifts it to 0; because the combo is Sorted, indexes
                // follow sorted order.
                if (EmailTemplate.Items.Count > 0) {
                    EmailTemplate.SelectedIndex = Math.Max(0, EmailTemplate.Items.IndexOf(SelOv != null ? SelOv : Sel));
                    // Sets the message box state directly, as EmailTemplate_SelectedIndexChanged
                    // does on every later change.
                    this.SalutationSC.Enabled = ((TemplateItem)this.EmailTemplate.SelectedItem).Sal;
                }
                // Scheduled sending is offered only in the Pro edition.
                if (!FENDALIO.Pro) {
                    this.ScheduleSendBtn.Visible = false;
                }
            } else {
                // Shows DoGTEM's error string when there is one; a null result gets the generic
                // connection message.
                MessageBox.Show(ACTAPP, (AccountStatus is string) ? (string)AccountStatus : "There was an error retrieving account information from the DormeRel Email " +
                    "server.\nCheck your Internet connection and account information and try again.", WindowTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new System.ApplicationException("Cancled");
            }
            // Runs after sign-in so the current-contact label and mode reflect the contact
            // selected in ACT! at open time.
            GetCurrentContact();

            // Builds DBFields from the same descriptor array that AddTargetData later searches.
            FieldDes = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptors();
            DBFields = new string[FieldDes.Length + 1, 1];
            DBFields[0, 0] = "FieldName";
            for (int x = 0; x < FieldDes.Length; x++) {
                DBFields[x + 1, 0] = FieldDes[x].DisplayName;
            }
            // The form is kept on top only while the time since load is under FENDALIO.TopTimeOut.
            TimeSpan SinceLoad = DateTime.Now.Subtract(FENDALIO.LoadTime);
            if (SinceLoad < FENDALIO.TopTimeOut) {
                this.TopMost = true;
            }
        }
        /// <summary>
        /// Shows the account setup dialog and returns only when it ends with OK, after storing and
        /// saving the account, user ID and password. Retry opens the account sign-up page; Retry
        /// and every other result throw "Cancled".
        /// </summary>
        private void AccountSetupCode() {
            AccountSetup AccSetup = new AccountSetup((string)FENDALIO.Parms["Account"],
                (string)FENDALIO.Parms["UserID"], (string)FENDALIO.Parms["Extra"]);
            DialogResult Result = AccSetup.ShowDialog();
            if (Result == DialogResult.OK) {
                FENDALIO.Parms["Account"] = AccSetup.Account;
                FENDALIO.Parms["UserID"] = AccSetup.UserID;
                FENDALIO.Parms["Extra"] = AccSetup.Password;
                SaveParms();
                return;
            } else if (Result == DialogResult.Retry) {
                FENDALIO.FENDALIOInstance.OpenURLWithDelay("http://" + (string)FENDALIO.Parms["SPEServer"]
                    + "/SpeBuildAccountV7.aspx?From=Act2005&Ver=" + FENDALIO.PIVersion
                    + "&SourceId=" + FENDALIO.PromoCode);
            }
            throw new System.ApplicationException("Cancled");
        }
        /// <summary>
        /// Sends the GTEM sign-in request. The first try uses a 7 s timeout; on any exception it
        /// waits 2 s and tries again with 30 s. If reply field R5 names a different server, the new
        /// server is saved and one more round runs, and that round's R5 is not followed, so there
        /// are at most two rounds.
        /// </summary>
        private object DoGTEM(FlashMsg fm) {
            Hashtable Resp = null;
            string Error = null;
            bool Retry = false;
            do {
                try {
                    ClearSendFields();
                    AddSendField('S', 1, "GTEM");
                    AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
                    AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
                    AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
                    AddSendField('S', 12, FENDALIO.PIVersion);
                    Resp = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                        + (string)FENDALIO.Parms["SPEServer"] + "/"
                        + (string)FENDALIO.Parms["SPEPath"], SendHash,
                        7000);
                } catch {
                    try {
                        fm.PercentDone = 25;
                        System.Threading.Thread.Sleep(2000);
                        fm.PercentDone = 30;
                        Resp = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix + (string)FENDALIO.Parms["SPEServer"] + "/"
                            + (string)FENDALIO.Parms["SPEPath"], SendHash, 30000);
                        fm.PercentDone = 50;
                    } catch {
                        Error = "Could not connect to the SPE " +
                            "server, please check your security settings.";
                    }
                }
                // Retry is true only on the round after a redirect. Clearing it ends the loop
                // without checking R5 again, which prevents endless redirects.
                if (Retry) {
                    Retry = false;
                } else if (Resp != null && Resp["R5"] != null && ((string)Resp["R5"]).Trim().Length > 0
                    && (string)Resp["R5"] != (string)FENDALIO.Parms["SPEServer"]) {
                    MITETOHelper.SupperSimpleLog("R5 says server is diffrent trying again with new server: " + (string)Resp["R5"]);
                    MITETOHelper.SupperSimpleLog("Orj server was: " + FENDALIO.Parms["SPEServer"]);
                    FENDALIO.Parms["SPEServer"] = (string)Resp["R5"];
                    SaveParms();
                    Retry = true;
                    fm.PercentDone = 70;
                }
            } while (Retry);
            // The caller tells success from failure by type: a Hashtable means a reply, anything
            // else is an error.
            return Resp == null ? (object)Error : Resp;
        }

        /// <summary>
        /// Builds and posts a GSLIST request with the account fields and a 30 s timeout. Any
        /// exception is swallowed and gives null, as does an empty reply.
        /// </summary>
        private Hashtable DoGSLIST() {
            Hashtable Resp = null;
            try {
                ClearSendFields();
                AddSendField('S', 1, "GSLIST");
                AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
                AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
                AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
                AddSendField('S', 12, FENDALIO.PIVersion);
                Resp = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                    + (string)FENDALIO.Parms["SPEServer"] + "/"
                    + (string)FENDALIO.Parms["SPEPath"], SendHash, 30000);
            } catch {
            }
            return Resp;
        }

        /// <summary>
        /// Posts a SCORE request for the chosen campaigns. Any item with CPID "ALL" makes the table
        /// hold just "ALL"; otherwise items A and B give the rows "Campaigns", "A", "B". An item
        /// that is not a ScoreUpdData throws, and that exception, like every other here, results in
        /// null.
        /// </summary>
        private Hashtable DoSCORE(object[] Campaigns) {
            Hashtable Resp = null;
            try {
                ClearSendFields();
                AddSendField('S', 1, "SCORE");
                AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
                AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
                AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
                AddSendField('S', 12, FENDALIO.PIVersion);
                AddSendField('S', 21, "0");
                string[,] CampaignCSV = null;
                foreach (ScoreUpdData SUD in Campaigns) {
                    if (SUD.CPID == "ALL") {
                        CampaignCSV = new string[2, 1];
                        CampaignCSV[1, 0] = "ALL";
                        break;
                    }
                }
                if (CampaignCSV == null) {
                    CampaignCSV = new string[Campaigns.Length + 1, 1];
                    for (int x = 0; x < Campaigns.Length; x++) {
                        CampaignCSV[x + 1, 0] = ((ScoreUpdData)Campaigns[x]).CPID;
                    }
                }
                CampaignCSV[0, 0] = "Campaigns";
                SendHash["S21_CSV"] = CampaignCSV;
                Resp = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                    + (string)FENDALIO.Parms["SPEServer"] + "/"
                    + (string)FENDALIO.Parms["SPEPath"], SendHash, 30000);
            } catch {
            }
            return Resp;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must be called at the start of every request, since SendHash keeps keys from the
        /// previous one.
        /// </summary>
        private void ClearSendFields() {
            SendHash.Clear();
        }

        /// <summary>
        /// Encodes the current request fields with the same encoder SaveParms uses for the
        /// parameter file.
        /// </summary>
        private string GetSendBufferStr() {
            return MITETOHelper.EncodeParms(SendHash);
        }

        /// <summary>
        /// Key is the class letter plus the number, so ('S', 12, v) stores v under "S12"; a
        /// repeated key overwrites the earlier value.
        /// </summary>
        private void AddSendField(char Class, int Num, string Field) {
            SendHash[Class + Num.ToString()] = Field;
        }

        /// <summary>
        /// Two-number form: ('S', 3, 2, v) stores under "S3_2".
        /// </summary>
        private void AddSendField(char Class, int Num1, int Num2, string Field) {
            SendHash[Class + Num1.ToString() + "_" + Num2.ToString()] = Field;
        }

        /// <summary>
        /// Adds one chunk of recipients as a CSV table under key Class+Num+"_CSV". Row 0 copies the
        /// Fields header, and each later row holds the GUID, the email, then every further column
        /// filled from the contact field whose display name matches the header. Fields must have at
        /// least two columns.
        /// </summary>
        private void AddTargetData(char Class, int Num, ArrayList Targets, int StartIndex, int Count, string[,] Fields) {
            // Clips the chunk at the end of the list. With 1200 targets, start 1000 and count 500,
            // Count becomes 200 and the table has 201 rows.
            if (StartIndex + Count > Targets.Count) {
                Count = Targets.Count - StartIndex;
            }
            int FieldCount = Fields.GetLength(1);
            string[,] CSV = new string[Count + 1, FieldCount];
            for (int x = 0; x < FieldCount; x++) {
                CSV[0, x] = Fields[0, x];
            }
            // Per-column cache of matched descriptors, filled on first use so each header is
            // searched for once per chunk.
            ContactFieldDescriptor[] IndexDes = new ContactFieldDescriptor[FieldCount];
            // Count now holds the exclusive end index, not a length; the loop walks StartIndex up
            // to it.
            Count += StartIndex;
            for (int y = 1; StartIndex < Targets.Count && StartIndex < Count; StartIndex++, y++) {
                RecipientInfo Recipient = (RecipientInfo)Targets[StartIndex];
                CSV[y, 0] = Recipient.RecGUID.ToString();
                CSV[y, 1] = Recipient.Email;
                if (FieldCount > 2) {
                    Guid[] IDList = new Guid[1];
                    IDList[0] = Recipient.RecGUID;
                    // Loads the contact by ID each row, so this costs one ACT! call per recipient
                    // whenever extra columns are present.
                    ContactList CList = ACTAPP.ActFramework.Contacts.GetContactsByID(null, IDList);
                    for (int x = 2; x < FieldCount; x++) {
                        if (IndexDes[x] == null) {
                            // Matching ignores spaces and case, so a header "First Name" matches a
                            // field whose display name is "FirstName".
                            string FieldDN = Fields[0, x].Replace(" ", "").ToUpper();
                            if (IndexDes[x] == null) {
                                foreach (ContactFieldDescriptor CFD in FieldDes) {
                                    if (CFD.DisplayName.Replace(" ", "").ToUpper() == FieldDN) {
                                        IndexDes[x] = CFD;
                                        break;
                                    }
                                }
                            }
                        }
                        // A column with no matching field, or a read that throws, is sent as an
                        // empty string.
                        object OBJ = string.Empty;
                        try {
                            if (IndexDes[x] != null) {
                                OBJ = IndexDes[x].GetValue(CList[0]);
                            }
                        } catch {
                        }
                        if (OBJ == null) {
                            OBJ = string.Empty;
                        } else if (OBJ is System.DateTime) {
                            // Dates are written with the current culture's short date pattern "d",
                            // so the text depends on the user's locale.
                            OBJ = ((System.DateTime)OBJ).ToString("d");
                        }
                        CSV[y, x] = OBJ.ToString();
                    }
                }
            }
            SendHash[Class + Num.ToString() + "_CSV"] = CSV;
        }

        /// <summary>
        /// Opens a GET to a path on the stored server with a 30 s timeout and returns a reader over
        /// the body, or null on any failure. The caller owns and must close the reader.
        /// </summary>
        private StreamReader DoHttpGET(string Path) {
            StreamReader StrR = null;
            try {
                HttpWebRequest HTTP = (HttpWebRequest)WebRequest.Create("http://" + (string)FENDALIO.Parms["SPEServer"] + "/" + Path);
                HTTP.Timeout = 30000;
                HTTP.Method = "GET";
                HttpWebResponse WebResponse = (HttpWebResponse)HTTP.GetResponse();
                Stream SResponse = WebResponse.GetResponseStream();
                StrR = new StreamReader(SResponse);
            } catch {
            }
            return StrR;
        }


        /// <summary>
        /// Creates, positions and wires all controls. The two spell checkers attach to the message
        /// box and the subject box and share the same user dictionary file.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendForm));
            this.label1 = new System.Windows.Forms.Label();
            this.CurrentContact = new System.Windows.Forms.Label();
            this.SendCurrent = new System.Windows.Forms.RadioButton();
            this.SendLookup = new System.Windows.Forms.RadioButton();
            this.SendAll = new System.Windows.Forms.RadioButton();
            this.SendGroup = new System.Windows.Forms.RadioButton();
            this.GroupSel = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.EmailSubject = new Zallavio.RapidSpell.AYTTextBox();
            this.EmailTemplate = new System.Windows.Forms.ComboBox();
            this.PreviewTemplate = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.SwiftNotify = new System.Windows.Forms.CheckBox();
            this.CopyToYourself = new System.Windows.Forms.CheckBox();
            this.SendBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.AccountBtn = new System.Windows.Forms.Button();
            this.EditTemplate = new System.Windows.Forms.Button();
            this.LogoImg = new System.Windows.Forms.PictureBox();
            this.ReportsBtn = new System.Windows.Forms.Button();
            this.CompanySel = new System.Windows.Forms.ComboBox();
            this.SendCompany = new System.Windows.Forms.RadioButton();
            this.PurchaseBtn = new System.Windows.Forms.Button();
            this.ServerMsg = new System.Windows.Forms.Label();
            this.NewBtn = new System.Windows.Forms.Button();
            this.HelpBtn = new System.Windows.Forms.Button();
            this.SalutationSC = new Zallavio.RapidSpell.AYTTextBox();
            this.rapidSpellAsYouType1 = new Zallavio.RapidSpell.RapidSpellAsYouType(this.components);
            this.rapidSpellAsYouType2 = new Zallavio.RapidSpell.RapidSpellAsYouType(this.components);
            this.HighImpacteMailBtn = new System.Windows.Forms.Button();
            this.ScheduleSendBtn = new System.Windows.Forms.Button();
            this.GetScoresBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(212, 8);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Current Contact:";
            this.label1.Size = new System.Drawing.Size(88, 16);
            // 
            // CurrentContact
            // 
            this.CurrentContact.Location = new System.Drawing.Point(308, 8);
            this.CurrentContact.Name = "CurrentContact";
            this.CurrentContact.TabIndex = 1;
            this.CurrentContact.Size = new System.Drawing.Size(152, 16);
            // 
            // SendCurrent
            // 
            this.SendCurrent.Location = new System.Drawing.Point(212, 28);
            this.SendCurrent.Name = "SendCurrent";
            this.SendCurrent.Size = new System.Drawing.Size(140, 20);
            this.SendCurrent.TabIndex = 2;
            this.SendCurrent.Text = "Send to current contact";
            this.SendCurrent.Click += new System.EventHandler(this.SendCurrent_Click);
            // 
            // SendLookup
            // 
            this.SendLookup.Location = new System.Drawing.Point(212, 52);
            this.SendLookup.Name = "SendLookup";
            this.SendLookup.Size = new System.Drawing.Size(140, 20);
            this.SendLookup.TabIndex = 3;
            this.SendLookup.Text = "Send to current look up";
            // 
            // SendAll
            // 
            this.SendAll.Location = new System.Drawing.Point(212, 76);
            this.SendAll.Name = "SendAll";
            this.SendAll.Size = new System.Drawing.Size(140, 20);
            this.SendAll.TabIndex = 4;
            this.SendAll.Text = "Send to All Contacts";
            // 
            // SendGroup
            // 
            this.SendGroup.Location = new System.Drawing.Point(212, 100);
            this.SendGroup.Name = "SendGroup";
            this.SendGroup.Size = new System.Drawing.Size(140, 20);
            this.SendGroup.TabIndex = 5;
            this.SendGroup.Text = "Selected group";
            this.SendGroup.CheckedChanged += new System.EventHandler(this.SendGroup_CheckedChanged);
            // 
            // GroupSel
            // 
            this.GroupSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GroupSel.Enabled = false;
            this.GroupSel.Location = new System.Drawing.Point(212, 120);
            this.GroupSel.MaxDropDownItems = 10;
            this.GroupSel.Name = "GroupSel";
            this.GroupSel.TabIndex = 6;
            this.GroupSel.Size = new System.Drawing.Size(260, 21);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 264);
            this.label2.Name = "label2";
            this.label2.TabIndex = 7;
            this.label2.Text = "Email Subject:";
            this.label2.Size = new System.Drawing.Size(100, 16);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 204);
            this.label3.Name = "label3";
            this.label3.TabIndex = 8;
            this.label3.Text = "Email Template:";
            this.label3.Size = new System.Drawing.Size(100, 16);
            // 
            // EmailSubject
            // 
            this.EmailSubject.Location = new System.Drawing.Point(140, 260);
            this.EmailSubject.Name = "EmailSubject";
            this.EmailSubject.ShowCutCopyPasteContextMenu = false;
            this.EmailSubject.Size = new System.Drawing.Size(324, 20);
            this.EmailSubject.TabIndex = 13;
            this.EmailSubject.Text = "";
            // 
            // EmailTemplate
            // 
            this.EmailTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EmailTemplate.Location = new System.Drawing.Point(140, 200);
            this.EmailTemplate.Name = "EmailTemplate";
            this.EmailTemplate.Size = new System.Drawing.Size(332, 21);
            this.EmailTemplate.Sorted = true;
            this.EmailTemplate.TabIndex = 9;
            this.EmailTemplate.SelectedIndexChanged += new System.EventHandler(this.EmailTemplate_SelectedIndexChanged);
            // 
            // PreviewTemplate
            // 
            this.PreviewTemplate.Location = new System.Drawing.Point(368, 228);
            this.PreviewTemplate.Name = "PreviewTemplate";
            this.PreviewTemplate.TabIndex = 12;
            this.PreviewTemplate.Text = "Preview Template";
            this.PreviewTemplate.Size = new System.Drawing.Size(104, 24);
            this.PreviewTemplate.Click += new System.EventHandler(this.PreviewTemplate_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 292);
            this.label4.Name = "label4";
            this.label4.TabIndex = 13;
            this.label4.Text = "Personal Message";
            this.label4.Size = new System.Drawing.Size(104, 16);
            // 
            // SwiftNotify
            // 
            this.SwiftNotify.Location = new System.Drawing.Point(89, 396);
            this.SwiftNotify.Name = "SwiftNotify";
            this.SwiftNotify.TabIndex = 16;
            this.SwiftNotify.Text = "\"SwiftNotify\"";
            this.SwiftNotify.Size = new System.Drawing.Size(120, 20);
            // 
            // CopyToYourself
            // 
            this.CopyToYourself.Location = new System.Drawing.Point(269, 396);
            this.CopyToYourself.Name = "CopyToYourself";
            this.CopyToYourself.TabIndex = 17;
            this.CopyToYourself.Text = "Copy To Yourself";
            this.CopyToYourself.Size = new System.Drawing.Size(120, 20);
            // 
            // SendBtn
            // 
            this.SendBtn.Location = new System.Drawing.Point(61, 420);
            this.SendBtn.Name = "SendBtn";
            this.SendBtn.TabIndex = 18;
            this.SendBtn.Text = "Send Now";
            this.SendBtn.Size = new System.Drawing.Size(96, 24);
            this.SendBtn.Click += new System.EventHandler(this.SendBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Location = new System.Drawing.Point(333, 420);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.TabIndex = 19;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Size = new System.Drawing.Size(84, 24);
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // AccountBtn
            // 
            this.AccountBtn.Location = new System.Drawing.Point(400, 472);
            this.AccountBtn.Name = "AccountBtn";
            this.AccountBtn.TabIndex = 21;
            this.AccountBtn.Text = "Account";
            this.AccountBtn.Size = new System.Drawing.Size(72, 24);
            this.AccountBtn.Click += new System.EventHandler(this.AccountBtn_Click);
            // 
            // EditTemplate
            // 
            this.EditTemplate.Location = new System.Drawing.Point(256, 228);
            this.EditTemplate.Name = "EditTemplate";
            this.EditTemplate.TabIndex = 11;
            this.EditTemplate.Text = "Edit";
            this.EditTemplate.Size = new System.Drawing.Size(104, 24);
            this.EditTemplate.Click += new System.EventHandler(this.EditTemplate_Click);
            //
            // LogoImg
            // 
            this.LogoImg.Image = ((System.Drawing.Image)(resources.GetObject("LogoImg.Image")));
            this.LogoImg.Location = new System.Drawing.Point(4, 452);
            this.LogoImg.Name = "LogoImg";
            this.LogoImg.Size = new System.Drawing.Size(250, 48);
            this.LogoImg.TabIndex = 21;
            this.LogoImg.TabStop = false;
            // 
            // ReportsBtn
            // 
            this.ReportsBtn.Location = new System.Drawing.Point(364, 68);
            this.ReportsBtn.Name = "ReportsBtn";
            this.ReportsBtn.TabIndex = 10;
            this.ReportsBtn.Text = "Reports";
            this.ReportsBtn.Size = new System.Drawing.Size(104, 24);
            this.ReportsBtn.Visible = false;
            this.ReportsBtn.Click += new System.EventHandler(this.ReportsBtn_Click);
            // 
            // CompanySel
            // 
            this.CompanySel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CompanySel.Enabled = false;
            this.CompanySel.Location = new System.Drawing.Point(212, 168);
            this.CompanySel.Name = "CompanySel";
            this.CompanySel.TabIndex = 8;
            this.CompanySel.Size = new System.Drawing.Size(260, 21);
            // 
            // SendCompany
            // 
            this.SendCompany.Location = new System.Drawing.Point(212, 148);
            this.SendCompany.Name = "SendCompany";
            this.SendCompany.Size = new System.Drawing.Size(140, 20);
            this.SendCompany.TabIndex = 7;
            this.SendCompany.Text = "Selected Company";
            this.SendCompany.CheckedChanged += new System.EventHandler(this.SendCompany_CheckedChanged);
            // 
            // PurchaseBtn
            // 
            this.PurchaseBtn.Location = new System.Drawing.Point(60, 8);
            this.PurchaseBtn.Name = "PurchaseBtn";
            this.PurchaseBtn.Size = new System.Drawing.Size(92, 24);
            this.PurchaseBtn.Visible = false;
            this.PurchaseBtn.TabIndex = 1;
            this.PurchaseBtn.Text = "Purchase";
            this.PurchaseBtn.Click += new System.EventHandler(this.PurchaseBtn_Click);
            // 
            // ServerMsg
            // 
            this.ServerMsg.Location = new System.Drawing.Point(8, 40);
            this.ServerMsg.Name = "ServerMsg";
            this.ServerMsg.Size = new System.Drawing.Size(196, 152);
            this.ServerMsg.TabIndex = 26;
            // 
            // NewBtn
            // 
            this.NewBtn.Location = new System.Drawing.Point(144, 284);
            this.NewBtn.Name = "NewBtn";
            this.NewBtn.TabIndex = 15;
            this.NewBtn.Text = "Clear";
            this.NewBtn.Size = new System.Drawing.Size(84, 24);
            this.NewBtn.Click += new System.EventHandler(this.NewBtn_Click);
            // 
            // HelpBtn
            // 
            this.HelpBtn.Location = new System.Drawing.Point(320, 472);
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.TabIndex = 20;
            this.HelpBtn.Text = "Help";
            this.HelpBtn.Size = new System.Drawing.Size(72, 24);
            this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
            // 
            // SalutationSC
            // 
            this.SalutationSC.AcceptsReturn = true;
            this.SalutationSC.Location = new System.Drawing.Point(16, 312);
            this.SalutationSC.Multiline = true;
            this.SalutationSC.Name = "SalutationSC";
            this.SalutationSC.Size = new System.Drawing.Size(444, 76);
            this.SalutationSC.TabIndex = 14;
            this.SalutationSC.ScrollBars = ScrollBars.Vertical;
            this.SalutationSC.Text = "";
            this.SalutationSC.ShowCutCopyPasteContextMenu = false;
            // 
            // rapidSpellAsYouType1
            // 
            this.rapidSpellAsYouType1.AddMenuText = "Add";
            this.rapidSpellAsYouType1.CheckAsYouType = true;
            this.rapidSpellAsYouType1.CheckCompoundWords = false;
            this.rapidSpellAsYouType1.ConsiderationRange = 80;
            this.rapidSpellAsYouType1.DictFilePath = null;
            this.rapidSpellAsYouType1.GUILanguage = Zallavio.RapidSpell.LanguageType.ENGLISH;
            this.rapidSpellAsYouType1.IgnoreAllMenuText = "Ignore All";
            this.rapidSpellAsYouType1.IgnoreCapitalizedWords = false;
            this.rapidSpellAsYouType1.IgnoreWordsWithDigits = true;
            this.rapidSpellAsYouType1.IncludeUserDictionaryInSuggestions = true;
            this.rapidSpellAsYouType1.LanguageParser = Zallavio.RapidSpell.LanguageType.ENGLISH;
            this.rapidSpellAsYouType1.LookIntoHyphenatedText = true;
            this.rapidSpellAsYouType1.SeparateHyphenWords = false;
            this.rapidSpellAsYouType1.ShowAddMenuOption = true;
            this.rapidSpellAsYouType1.ShowSuggestionsContextMenu = true;
            this.rapidSpellAsYouType1.SuggestionsMethod = Zallavio.RapidSpell.SuggestionsMethodType.HashingSuggestions;
            this.rapidSpellAsYouType1.SuggestSplitWords = true;
            this.rapidSpellAsYouType1.TextComponent = this.SalutationSC;
            this.rapidSpellAsYouType1.UnderlineColor = System.Drawing.Color.Red;
            this.rapidSpellAsYouType1.UnderlineStyle = Zallavio.RapidSpell.UnderlineStyle.Wavy;
            this.rapidSpellAsYouType1.UserDictionaryFile = "speudict.txt";
            // 
            // rapidSpellAsYouType2
            // 
            this.rapidSpellAsYouType2.AddMenuText = "Add";
            this.rapidSpellAsYouType2.CheckAsYouType = true;
            this.rapidSpellAsYouType2.CheckCompoundWords = false;
            this.rapidSpellAsYouType2.ConsiderationRange = 80;
            this.rapidSpellAsYouType2.DictFilePath = null;
            this.rapidSpellAsYouType2.GUILanguage = Zallavio.RapidSpell.LanguageType.ENGLISH;
            this.rapidSpellAsYouType2.IgnoreAllMenuText = "Ignore All";
            this.rapidSpellAsYouType2.IgnoreCapitalizedWords = false;
            this.rapidSpellAsYouType2.IgnoreWordsWithDigits = true;
            this.rapidSpellAsYouType2.IncludeUserDictionaryInSuggestions = true;
            this.rapidSpellAsYouType2.LanguageParser = Zallavio.RapidSpell.LanguageType.ENGLISH;
            this.rapidSpellAsYouType2.LookIntoHyphenatedText = true;
            this.rapidSpellAsYouType2.SeparateHyphenWords = false;
            this.rapidSpellAsYouType2.ShowAddMenuOption = true;
            this.rapidSpellAsYouType2.ShowSuggestionsContextMenu = true;
            this.rapidSpellAsYouType2.SuggestionsMethod = Zallavio.RapidSpell.SuggestionsMethodType.HashingSuggestions;
            this.rapidSpellAsYouType2.SuggestSplitWords = true;
            this.rapidSpellAsYouType2.TextComponent = this.EmailSubject;
            this.rapidSpellAsYouType2.UnderlineColor = System.Drawing.Color.Red;
            this.rapidSpellAsYouType2.UnderlineStyle = Zallavio.RapidSpell.UnderlineStyle.Wavy;
            this.rapidSpellAsYouType2.UserDictionaryFile = "speudict.txt";
            // 
            // HighImpacteMailBtn
            // 
            this.HighImpacteMailBtn.Location = new System.Drawing.Point(140, 228);
            this.HighImpacteMailBtn.Name = "HighImpacteMailBtn";
            this.HighImpacteMailBtn.Size = new System.Drawing.Size(104, 24);
            this.HighImpacteMailBtn.TabIndex = 27;
            this.HighImpacteMailBtn.Text = "High Impact eMail";
            this.HighImpacteMailBtn.Click += new System.EventHandler(this.HighImpacteMailBtn_Click);
            // 
            // ScheduleSendBtn
            // 
            this.ScheduleSendBtn.Location = new System.Drawing.Point(197, 420);
            this.ScheduleSendBtn.Name = "ScheduleSendBtn";
            this.ScheduleSendBtn.Size = new System.Drawing.Size(96, 24);
            this.ScheduleSendBtn.TabIndex = 28;
            this.ScheduleSendBtn.Text = "Schedule Send";
            this.ScheduleSendBtn.Click += new System.EventHandler(this.ScheduleSendBtn_Click);
            // 
            // GetScoresBtn
            // 
            this.GetScoresBtn.Location = new System.Drawing.Point(364, 36);
            this.GetScoresBtn.Name = "GetScoresBtn";
            this.GetScoresBtn.Size = new System.Drawing.Size(104, 24);
            this.GetScoresBtn.TabIndex = 29;
            this.GetScoresBtn.Text = "Scores";
            this.GetScoresBtn.Visible = false;
            this.GetScoresBtn.Click += new System.EventHandler(this.GetScoresBtn_Click);
            // 
            // SendForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(478, 504);
            this.Controls.Add(this.GetScoresBtn);
            this.Controls.Add(this.ScheduleSendBtn);
            this.Controls.Add(this.HighImpacteMailBtn);
            this.Controls.Add(this.SalutationSC);
            this.Controls.Add(this.EmailSubject);
            this.Controls.Add(this.HelpBtn);
            this.Controls.Add(this.NewBtn);
            this.Controls.Add(this.ServerMsg);
            this.Controls.Add(this.PurchaseBtn);
            this.Controls.Add(this.CompanySel);
            this.Controls.Add(this.SendCompany);
            this.Controls.Add(this.ReportsBtn);
            this.Controls.Add(this.LogoImg);
            this.Controls.Add(this.EditTemplate);
            this.Controls.Add(this.AccountBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.SendBtn);
            this.Controls.Add(this.CopyToYourself);
            this.Controls.Add(this.SwiftNotify);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.PreviewTemplate);
            this.Controls.Add(this.EmailTemplate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.GroupSel);
            this.Controls.Add(this.SendGroup);
            this.Controls.Add(this.SendAll);
            this.Controls.Add(this.SendLookup);
            this.Controls.Add(this.SendCurrent);
            this.Controls.Add(this.CurrentContact);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SendForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DormeRel Email for ACT!";
            this.Closed += new System.EventHandler(this.SendForm_Closed);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Stores the current personal message on the server with an SSAL request. A reply whose R1
        /// is not "OK" is shown to the user; a null reply is ignored without notice.
        /// </summary>
        private void SetSalOnServer() {
            ClearSendFields();
            AddSendField('S', 1, "SSAL");
            AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
            AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
            AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);

            AddSendField('S', 11, SalutationSC.Text);
            AddSendField('S', 6, "ACT");
            AddSendField('S', 12, FENDALIO.PIVersion);

            Hashtable XMLResult = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                + (string)FENDALIO.Parms["SPEServer"] + "/"
                + (string)FENDALIO.Parms["SPEPath"], SendHash,
                                                          30000);
            if (XMLResult != null) {
                string S = (string)XMLResult["R1"];
                if (S != null && S.StartsWith("OK")) {
                    return;
                } else {
                    MessageBox.Show(this,
                                    S == null ? "Unknown communication error." : S,
                                    WindowTitle, MessageBoxButtons.OK);
                }
            }
        }
        /// <summary>
        /// Uploads the contact field name table as S15_CSV in an SDBF request, so the server's
        /// editor knows which fields can be merged. It reports errors the same way as
        /// SetSalOnServer.
        /// </summary>
        private void SetFieldsOnServer() {
            ClearSendFields();
            AddSendField('S', 1, "SDBF");
            AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
            AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
            AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
            AddSendField('S', 6, "ACT");
            AddSendField('S', 12, FENDALIO.PIVersion);
            SendHash["S15_CSV"] = DBFields;

            Hashtable XMLResult = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                + (string)FENDALIO.Parms["SPEServer"]
                + "/"
                + (string)FENDALIO.Parms["SPEPath"],
                SendHash, 30000);
            if (XMLResult != null) {
                string S = (string)XMLResult["R1"];
                if (S != null && S.StartsWith("OK")) {
                    return;
                } else {
                    MessageBox.Show(this,
                                    S == null ? "Unknown communication error." : S,
                                    WindowTitle, MessageBoxButtons.OK);
                }
            }
        }


        private void CancelBtn_Click(object sender, System.EventArgs e) {
            CancleFlag = true;
            Close();
        }

        /// <summary>
        /// First step of a send. It posts CEATEDB with the subject, template, options, message and
        /// recipient total, and returns the R2_CSV table whose header row defines the columns AddDB
        /// must fill. A non-"OK" R1 throws with the server's text, which SendEmail catches.
        /// </summary>
        private string[,] CreateDB(int Total) {
            ClearSendFields();
            AddSendField('S', 1, "CEATEDB");
            AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
            AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
            AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
            AddSendField('S', 4, this.EmailSubject.Text);
            AddSendField('S', 5, this.EmailTemplate.Text);
            AddSendField('S', 6, "ACT");
            // Checkboxes are sent only when ticked; an unticked option is left out of the request
            // rather than sent as false.
            if (this.SwiftNotify.Checked) {
                AddSendField('S', 9, "isChecked");
            }
            if (this.CopyToYourself.Checked) {
                AddSendField('S', 7, "isChecked");
            }
            AddSendField('S', 11, SalutationSC.Text);
            AddSendField('S', 12, FENDALIO.PIVersion);
            AddSendField('S', 13, Total.ToString());

            Hashtable XMLResult = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                + (string)FENDALIO.Parms["SPEServer"] + "/"
                + (string)FENDALIO.Parms["SPEPath"], SendHash);
            string S = (string)XMLResult["R1"];
            string[,] Ret = (string[,])XMLResult["R2_CSV"];
            if (!S.StartsWith("OK")) {
                throw new ApplicationException(S);
            }
            return Ret;
        }

        /// <summary>
        /// Uploads recipients in chunks. With 4 columns, the encode block is 2000/4 = 500, the
        /// minimum chunk 125 and the maximum 1250. For 1200 recipients: (1200/500+1)*125 = 375 per
        /// chunk, giving 4 chunks and a progress step of 80/4 = 20.
        /// </summary>
        private void AddDB(ArrayList RecipientList, FlashMsg fm, string[,] Fields) {
            int MaxIndex = Fields.GetLength(1);
            int EmailsPerEncodeBlock = 2000 / MaxIndex;
            int MinimumChunk = (MinFieldsPerChunk / MaxIndex);
            int MaxChunk = (MaxFieldsPerChunk / MaxIndex);
            int EmailsPerChunk = ((RecipientList.Count / EmailsPerEncodeBlock + 1) * MinimumChunk);
            if (EmailsPerChunk > MaxChunk) {
                EmailsPerChunk = MaxChunk;
            }
            int i;
            int Chunks = RecipientList.Count / EmailsPerChunk + ((RecipientList.Count % EmailsPerChunk) > 0 ? 1 : 0);
            int FullStep = 80 / Chunks;
            for (i = 0; i < RecipientList.Count; i += EmailsPerChunk) {
                ClearSendFields();
                AddSendField('S', 1, "ADD2DB");
                AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
                AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
                AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
                AddSendField('S', 4, this.EmailSubject.Text);
                AddSendField('S', 5, this.EmailTemplate.Text);
                AddSendField('S', 6, "ACT");
                if (this.SwiftNotify.Checked) {
                    AddSendField('S', 9, "isChecked");
                }
                if (this.CopyToYourself.Checked) {
                    AddSendField('S', 7, "isChecked");
                }
                AddSendField('S', 11, SalutationSC.Text);
                AddSendField('S', 12, FENDALIO.PIVersion);
                // S13 carries the chunk's starting offset, 0, 375, 750 and so on, so the server
                // can place each chunk.
                AddSendField('S', 13, i.ToString());
                AddTargetData('S', 14, RecipientList, i, EmailsPerChunk, Fields);

                Hashtable XMLResult = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                    + (string)FENDALIO.Parms["SPEServer"] + "/"
                    + (string)FENDALIO.Parms["SPEPath"], SendHash);

                string S = (string)XMLResult["R1"];
                // Any chunk the server rejects stops the upload and throws into SendEmail's
                // handler; chunks already sent stay on the server.
                if (!S.StartsWith("OK")) {
                    throw new ApplicationException(S);
                }
                fm.PercentDone += FullStep;
            }
        }

        /// <summary>
        /// Final send step. DateTime.MinValue means send now; any other time becomes SCHEDULE, with
        /// date and time in invariant formats, so 15:05 is sent as "03:05PM". The raw reply is
        /// returned for the caller to read.
        /// </summary>
        private Hashtable SendDB(int Total, DateTime SceduleTime) {
            ClearSendFields();
            if (SceduleTime == DateTime.MinValue) {
                AddSendField('S', 1, "SEND");
            } else {
                AddSendField('S', 1, "SCHEDULE");
                AddSendField('S', 32, SceduleTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
                AddSendField('S', 33, SceduleTime.ToString("hh:mmtt", CultureInfo.InvariantCulture));
            }
            AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
            AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
            AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
            AddSendField('S', 4, this.EmailSubject.Text);
            AddSendField('S', 5, this.EmailTemplate.Text);
            AddSendField('S', 6, "ACT");
            if (this.SwiftNotify.Checked) {
                AddSendField('S', 9, "isChecked");
            }
            if (this.CopyToYourself.Checked) {
                AddSendField('S', 7, "isChecked");
            }
            AddSendField('S', 11, SalutationSC.Text);
            AddSendField('S', 12, FENDALIO.PIVersion);
            AddSendField('S', 13, Total.ToString());
            return MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                + (string)FENDALIO.Parms["SPEServer"] + "/"
                + (string)FENDALIO.Parms["SPEPath"], SendHash);
        }
        /// <summary>
        /// Builds a STATUS request for one campaign and info type and returns the raw reply.
        /// </summary>
        private Hashtable StatusDB(string CampaignID, string InfoType) {
            ClearSendFields();
            AddSendField('S', 1, "STATUS");
            AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
            AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
            AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
            AddSendField('S', 6, "ACT");
            AddSendField('S', 12, FENDALIO.PIVersion);
            AddSendField('S', 15, CampaignID);
            AddSendField('S', 16, InfoType);
            AddSendField('S', 17, "0");

            return MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                + (string)FENDALIO.Parms["SPEServer"] + "/"
                + (string)FENDALIO.Parms["SPEPath"], SendHash);
        }

        /// <summary>
        /// DateTime.MinValue is the marker SendDB uses for immediate sending.
        /// </summary>
        private void SendBtn_Click(object sender, System.EventArgs e) {
            SendEmail(DateTime.MinValue);
        }

        /// <summary>
        /// Collects recipients for the chosen mode and confirms with the user. It then runs
        /// salutation, create, chunked add and send, and writes ACT! history for each contact. Any
        /// exception in these steps is shown and leaves the form open; a finished attempt closes
        /// it.
        /// </summary>
        private void SendEmail(DateTime SceduleTime) {
            // A blank or whitespace-only subject stops the send before any contact or server work.
            if (this.EmailSubject.Text == null || this.EmailSubject.Text.Trim().Length == 0) {
                MessageBox.Show(this, "Please enter a subject.", WindowTitle, MessageBoxButtons.OK);
                this.EmailSubject.Focus();
            } else {
                ArrayList RecipientList = new ArrayList();
                ContactFieldDescriptor FieldDes = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "BUSINESS_EMAIL", true);
                ContactFieldDescriptor FieldDesPer = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "PERSONAL_EMAIL", true);
                ContactFieldDescriptor FieldDesFirst = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "FIRSTNAME", true);
                FlashMsg FM = null;
                // Text shown in the confirmation dialogs: "Now", or the scheduled date and time.
                string SWhen = SceduleTime == DateTime.MinValue ? "Now" : SceduleTime.ToString("M/d/yyyy, hh:mmtt");
                try {
                    if (this.SendCurrent.Checked) {
                        GetCurrentContact();
                        // The email must contain '@' after its first character; otherwise nothing
                        // is sent.
                        if (CurrentEmail != null && CurrentEmail.IndexOf('@') > 0) {
                            SendOneConf SO = new SendOneConf();
                            SO.To = CurrentEmail;
                            SO.Subject = this.EmailSubject.Text;
                            SO.Template = this.EmailTemplate.Text;
                            SO.SendWhen = SWhen;
                            SO.Account = (string)FENDALIO.Parms["Account"];
                            SO.UserID = (string)FENDALIO.Parms["UserID"];
                            RecipientList.Add(new RecipientInfo(CurrentGUID, CurrentEmail, CurrentFirstName));
                            DialogResult Res = SO.ShowDialog(this);
                            if (Res != DialogResult.OK) {
                                return;
                            }
                        } else {
                            MessageBox.Show(this, "No Email addresses have been selected.", WindowTitle, MessageBoxButtons.OK);
                            return;
                        }
                    } else {
                        // These modes change ACT!'s current lookup so that CurrentContactList
                        // holds the target contacts; lookup mode uses whatever list is already
                        // current.
                        if (this.SendAll.Checked) {
                            ACTAPP.UIContactManager.ShowAllContacts();
                        } else if (this.SendGroup.Checked) {
                            Group G = (Group)this.GroupSel.Items[this.GroupSel.SelectedIndex];
                            ACTAPP.UILookupManager.LookupGroup(G);
                            this.ACTAPP.UIContactManager.ShowDetailView();
                        } else if (this.SendCompany.Checked) {
                            Company C = (Company)this.CompanySel.Items[this.CompanySel.SelectedIndex];
                            ACTAPP.UILookupManager.LookupCompany(C);
                            this.ACTAPP.UIContactManager.ShowDetailView();
                        }
                        // Every contact in the list is added, even one with no email. The business
                        // address is used first, with the personal address when the business one
                        // is empty or lacks '@'.
                        int SC = ACTAPP.ApplicationState.CurrentContactList.Count;
                        for (int Idx = 0; Idx < SC; Idx++) {
                            Act.Framework.Contacts.Contact CT = ACTAPP.ApplicationState.CurrentContactList[Idx];
                            string EMail = (string)FieldDes.GetValue(CT);
                            if (EMail == null || EMail.IndexOf('@') < 0) {
                                EMail = (string)FieldDesPer.GetValue(CT);
                            }
                            string FirstName = (string)FieldDesFirst.GetValue(CT);
                            RecipientList.Add(new RecipientInfo(CT.ID, EMail, FirstName));
                        }
                        if (RecipientList.Count < 1) {
                            MessageBox.Show(this, "No Email addresses have been selected.", WindowTitle, MessageBoxButtons.OK);
                            return;
                        } else if (RecipientList.Count > 100) {
                            SendManyConf SM = new SendManyConf();
                            SM.Subject = this.EmailSubject.Text;
                            SM.Template = this.EmailTemplate.Text;
                            SM.EmailCount = RecipientList.Count;
                            SM.SendWhen = SWhen;
                            SM.Account = (string)FENDALIO.Parms["Account"];
                            SM.UserID = (string)FENDALIO.Parms["UserID"];
                            DialogResult Res = SM.ShowDialog(this);
                            if (Res != DialogResult.OK) {
                                return;
                            }
                        } else {
                            SendConf SC2 = new SendConf();
                            SC2.Subject = this.EmailSubject.Text;
                            SC2.Template = this.EmailTemplate.Text;
                            SC2.SendWhen = SWhen;
                            SC2.Account = (string)FENDALIO.Parms["Account"];
                            SC2.UserID = (string)FENDALIO.Parms["UserID"];
                            foreach (RecipientInfo Recipient in RecipientList) {
                                SC2.AddConfEmail(Recipient.Email + ", " + Recipient.FirstName);
                            }
                            DialogResult Res = SC2.ShowDialog(this);
                            if (Res != DialogResult.OK) {
                                return;
                            }
                        }
                    }
                    FM = FlashMsg.CreateAndShow("DormeRel Email for ACT!",
                                                "Sending email through the DormeRel Email server....",
                                                this);
                    // The server calls must run in this order; each builds on the state left by
                    // the previous one.
                    SetSalOnServer();
                    string[,] Fields = CreateDB(RecipientList.Count);
                    AddDB(RecipientList, FM, Fields);
                    Hashtable XMLResult = SendDB(RecipientList.Count, SceduleTime);
                    string S = (string)XMLResult["R1"];
                    FM.PercentDone = 100;
                    FM.Close();
                    FM = null;
                    if (S.StartsWith("OK")) {
                        // Text after "OK" is the server's confirmation. When it is shorter than 5
                        // characters, a default message is used.
                        string SXML = S.Substring(2).Trim();
                        if (SXML.Length < 5) {
                            SXML = "Your DormeRel Email has been sent.";
                        }
                        // R3 holds the campaign's view link; it is used below for the campaign ID
                        // and the per-contact link.
                        string SPages = XMLResult["R3"] == null ? null : (string)XMLResult["R3"];
                        Form SRes;
                        if (FENDALIO.Pro) {
                            SendResult ProResult = new SendResult(
                                FENDALIO.Parms,
                                EmailSubject.Text);
                            ProResult.SetMessage(SXML);
                            ProResult.SetCheckState(
                                (string)FENDALIO.Parms["HistoryState"]);
                            SRes = ProResult;
                        } else {
                            SendResultBasic BasicResult = new SendResultBasic();
                            BasicResult.SetMessage(SXML);
                            BasicResult.SetCheckState(
                                (string)FENDALIO.Parms["HistoryState"]);
                            SRes = BasicResult;
                        }
                        // History is written only when the result dialog closes with OK; the
                        // dialog's tick-box state is kept in Parms["HistoryState"].
                        if (SRes.ShowDialog(this) == DialogResult.OK) {
                            string HistTag = string.Empty;
                            bool HistAddTemplateName;
                            bool HistAddSubject;
                            bool HistAddLink;
                            if (SRes is SendResult) {
                                SendResult ProDone = (SendResult)SRes;
                                FENDALIO.Parms["HistoryState"] = ProDone.GetCheckState();
                                HistTag = ProDone.HistTag;
                                if (HistTag == null) {
                                    HistTag = string.Empty;
                                }
                                HistAddTemplateName = ProDone.IsTemplateNameChk;
                                HistAddSubject = ProDone.IsSubjectChk;
                                HistAddLink = ProDone.IsLinkChk;
                            } else {
                                SendResultBasic BasicDone = (SendResultBasic)SRes;
                                FENDALIO.Parms["HistoryState"] = BasicDone.GetCheckState();
                                HistAddTemplateName = BasicDone.IsTemplateNameChk;
                                HistAddSubject = BasicDone.IsSubjectChk;
                                HistAddLink = BasicDone.IsLinkChk;
                            }
                            string HistDetails = string.Empty;
                            if (SRes is SendResult) {
                                // Only the Pro result dialog adds a placeholder score and status
                                // line, with the tag chosen by the user.
                                HistDetails = "Score=000 Tag=" + HistTag + " Status=NoResult Clicks=00 Opens=00";
                            }
                            if (HistAddTemplateName) {
                                if (HistDetails.Length > 0) {
                                    HistDetails += ", ";
                                }
                                HistDetails += "Template: " + this.EmailTemplate.Text;
                            }
                            if (HistAddSubject) {
                                if (HistDetails.Length > 0) {
                                    HistDetails += ", ";
                                }
                                HistDetails += "Subject: " + this.EmailSubject.Text;
                            }
                            if (SPages != null) {
                                if (HistDetails.Length > 0) {
                                    HistDetails += ", ";
                                }
                                int HTag;
                                // The campaign ID is found by searching the link, ignoring case,
                                // for the user ID plus "/". It takes 14 characters when the next
                                // one is 'I', else 13. With user ID "ab" and link
                                // "x/ab/C123456789012&y", the result is "C123456789012".
                                if ((HTag = SPages.ToLower().IndexOf(((string)FENDALIO.Parms["UserID"]).ToLower() + "/")) >= 0) {
                                    HistDetails += SPages.Substring(HTag + ((string)FENDALIO.Parms["UserID"]).Length + 1, SPages[HTag + ((string)FENDALIO.Parms["UserID"]).Length + 1] == 'I' ? 14 : 13);
                                }
                            } else {
                                HistDetails += ", ERROR no Campaign ID!!!";
                            }
                            if (HistAddLink) {
                                if (HistDetails.Length > 0) {
                                    HistDetails += ", ";
                                }
                                // The link ends in "&Inx=" so each contact's own index can be
                                // appended below.
                                HistDetails += SPages != null ?
                                    SPages + "&Inx="
                                    : "ERROR no view link!!!";
                            }
                            string HistReason = SceduleTime == DateTime.MinValue ? "DormeRel email" : "DormeRel email Scheduled";
                            if (SceduleTime != DateTime.MinValue) {
                                HistReason += " For " + SceduleTime.ToString("htt MMM d, yyyy");
                            }
                            int HisErrCount = 0;
                            // In current-contact mode the link index is "0", matching that
                            // contact's single row.
                            if (SendCurrent.Checked) {
                                Act.Framework.Contacts.Contact CurrentContact2 = ACTAPP.ApplicationState.CurrentContact;
                                string HistDetails2 = HistDetails;
                                if (HistAddLink) {
                                    HistDetails2 += "0";
                                }
                                if (!WriteHistory(CurrentContact2, HistReason, HistDetails2)) {
                                    HisErrCount++;
                                }
                            } else {
                                FM = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Writing to ACT! History....");
                                // Walks the same CurrentContactList, in the same order used to
                                // build RecipientList, so each Idx matches the recipient's row
                                // position sent in AddDB.
                                for (int Idx = 0;
                                    Idx < ACTAPP.ApplicationState.CurrentContactList.Count;
                                    Idx++) {
                                    Act.Framework.Contacts.Contact CT = ACTAPP.ApplicationState.CurrentContactList[Idx];
                                    string HistDetails2 = HistDetails;
                                    if (HistAddLink) {
                                        HistDetails2 += Idx.ToString();
                                    }
                                    if (!WriteHistory(CT, HistReason, HistDetails2)) {
                                        HisErrCount++;
                                    }
                                    // Progress rises only when the integer percent grows; for 400
                                    // contacts, Idx 3 gives 0 and Idx 4 gives 1.
                                    int Per = (Idx * 100) / ACTAPP.ApplicationState.CurrentContactList.Count;
                                    if (Per > FM.PercentDone) {
                                        FM.PercentDone = Per;
                                    }
                                    // Processes pending window messages so the progress window
                                    // repaints during long history loops.
                                    Application.DoEvents();
                                }
                                FM.PercentDone = 100;
                                FM.Close();
                                FM = null;
                            }
                            if (HisErrCount > 0) {
                                MessageBox.Show(this,
                                    "There was a problem writing "
                                    + HisErrCount + " of the history " +
                                    "entries.  This can happen when a " +
                                    "new contact has not been fully created" +
                                    " by ACT!" +
                                    ".  To avoid " +
                                    "this move to a different contact after " +
                                    "creating a new contact.", WindowTitle,
                                                MessageBoxButtons.OK);
                            }
                        }
                    } else {
                        // A non-OK reply from the final step is shown, and the form still closes
                        // below.
                        MessageBox.Show(this, "There was a problem sending your Dormerel Email.\r\n" + S, WindowTitle, MessageBoxButtons.OK);
                    }
                    if (FM != null) {
                        FM.Close();
                    }
                    Close();
                } catch (System.Exception E) {
                    if (FM != null) {
                        FM.Close();
                        FM = null;
                    }
                    MessageBox.Show(this, "There was a problem sending your Dormerel Email.\r\n\r\n" + E.Message, WindowTitle, MessageBoxButtons.OK);
                }
            }
        }
        /// <summary>
        /// Adds an email-type history entry dated now to the contact. Any exception gives false
        /// instead of throwing, so SendEmail can count failures and keep going.
        /// </summary>
        private bool WriteHistory(Act.Framework.Contacts.Contact Ct, string Reason, string Details) {
            bool Result = true;
            try {
                ACTAPP.ActFramework.Histories.CreateHistory
                    (
                    Ct,
                    Guid.Empty,
                    new Act.Framework.Histories.HistoryType(Act.Framework.Histories.SystemHistoryType.eMail),
                    false,
                    DateTime.Now,
                    DateTime.Now,
                    Reason,
                    Details
                    );
            } catch {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Writes the current subject, message and template choice into Parms, then rewrites the
        /// whole parameter file with every stored setting.
        /// </summary>
        private void SaveParms() {
            FENDALIO.Parms["Subject"] = EmailSubject.Text;
            FENDALIO.Parms["Salutation"] = SalutationSC.Text;
            if (ClearHiTemplateName) {
                FENDALIO.Parms.Remove("HiTemplateName");
            } else {
                FENDALIO.Parms["HiTemplateName"] = EmailTemplate.Text;
            }
            StreamWriter FileXML = new StreamWriter(FENDALIO.ParmFile, false);
            FileXML.Write(MITETOHelper.EncodeParms(FENDALIO.Parms));
            FileXML.Close();
        }

        /// <summary>
        /// Keeps the message box usable only for templates that take a salutation.
        /// </summary>
        private void EmailTemplate_SelectedIndexChanged(object sender, System.EventArgs e) {
            this.SalutationSC.Enabled = ((TemplateItem)this.EmailTemplate.SelectedItem).Sal;
        }

        /// <summary>
        /// Uploads the contact field names first so the editor can offer them. It then opens the
        /// editor page for the selected template, passing the stored password through
        /// MITETOHelper.EncryptPassword, and closes the form. The Closed handler then saves without
        /// HiTemplateName.
        /// </summary>
        private void EditTemplate_Click(object sender, System.EventArgs e) {
            SetFieldsOnServer();
            FENDALIO.FENDALIOInstance.OpenURLWithDelay("http://" + (string)FENDALIO.Parms["SPEServer"]
                + "/SpeBasicV7.aspx?Acc=" + (string)FENDALIO.Parms["Account"] + "&Uid=" +
                                                       (string)FENDALIO.Parms["UserID"] +
                                                       "&Code=" + MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"]) +
                                                       "&Temp=" + EmailTemplate.SelectedItem +
                                                       "&Action=Edit&Source=Act2005&Ver=" + FENDALIO.PIVersion);
            ClearHiTemplateName = true;
            Close();
        }

        /// <summary>
        /// Turns TopMost off so the opened page can come to the front. For salutation templates,
        /// the current message is stored on the server first, so the preview includes it.
        /// </summary>
        private void PreviewTemplate_Click(object sender, System.EventArgs e) {
            if (this.TopMost) {
                this.TopMost = false;
            }
            TemplateItem Template = (TemplateItem)this.EmailTemplate.SelectedItem;
            if (Template.Sal) {
                SetSalOnServer();
            }
            FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"]
                + "/SpeEmailTemplateViewerV7.aspx?PageName="
                + (string)FENDALIO.Parms["Account"] + "&SpeUserID="
                + (string)FENDALIO.Parms["UserID"] + "&TemplateName=" + Template
                + (Template.Sal ? "&Sal=Yes" : "") + "&From=Act2005&Ver=" + FENDALIO.PIVersion);
        }

        /// <summary>
        /// Closes the form after the account dialog saved new settings or opened the sign-up page,
        /// so the next form signs in fresh.
        /// </summary>
        private void AccountBtn_Click(object sender, System.EventArgs e) {
            if (GetAccountInfoFromUser(this)) {
                Close();
            }
        }

        /// <summary>
        /// Shows the account dialog with the stored values. OK saves the account, user ID, password
        /// and the HIE opt-out as "t" or "f". Retry opens the sign-up page; both return true, and
        /// any other result returns false.
        /// </summary>
        private bool GetAccountInfoFromUser(IWin32Window Parent) {
            bool HIEDisabled = false;
            if (FENDALIO.Parms["HIEDisable"] != null
                && ((string)FENDALIO.Parms["HIEDisable"]).StartsWith("t")) {
                HIEDisabled = true;
            }
            AccountInfo AccInf = new AccountInfo((string)FENDALIO.Parms["Account"], (string)FENDALIO.Parms["UserID"],
                (string)FENDALIO.Parms["Extra"], HIEDisabled);
            DialogResult Result = AccInf.ShowDialog(Parent);
            if (Result == DialogResult.OK) {
                FENDALIO.Parms["Account"] = AccInf.Account;
                FENDALIO.Parms["UserID"] = AccInf.UserID;
                FENDALIO.Parms["Extra"] = AccInf.Password;
                FENDALIO.Parms["HIEDisable"] = AccInf.HIEDisable ? "t" : "f";
                SaveParms();
                return true;
            } else if (Result == DialogResult.Retry) {
                FENDALIO.FENDALIOInstance.OpenURLWithDelay("http://" + (string)FENDALIO.Parms["SPEServer"]
                    + "/SpeBuildAccountV7.aspx?From=Act2005&Ver=" + FENDALIO.PIVersion
                    + "&SourceId=" + FENDALIO.PromoCode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enables the group list with the radio button and fills it the first time only.
        /// </summary>
        private void SendGroup_CheckedChanged(object sender, System.EventArgs e) {
            if (this.SendGroup.Checked) {
                this.GroupSel.Enabled = true;
                if (!GotGroups) {
                    GotGroups = true;
                    AddGroupsToLB(this.GroupSel);
                }
            } else {
                this.GroupSel.Enabled = false;
            }
        }


        /// <summary>
        /// Lists each top-level group followed at once by the subgroups GetSubGroups returns for
        /// it. The current group is selected by name, and the last match wins when names repeat.
        /// With no current group, the first item is selected.
        /// </summary>
        public void AddGroupsToLB(ComboBox LB) {
            GroupList GrpList = ACTAPP.ActFramework.Groups.GetGroups(null);
            if (GrpList.Count > 0) {
                Group CurGroup = ACTAPP.ApplicationState.CurrentGroup;
                foreach (Group G in GrpList) {
                    if (G.ParentID == Guid.Empty) {
                        LB.Items.Add(G);
                        if (CurGroup != null && CurGroup.Name == G.Name) {
                            LB.SelectedIndex = LB.Items.Count - 1;
                        }
                        if (G.HasSubGroups) {
                            GroupList GrpSub = ACTAPP.ActFramework.Groups.GetSubGroups(G, null);
                            foreach (Group S in GrpSub) {
                                LB.Items.Add(S);
                                if (CurGroup != null && CurGroup.Name == S.Name) {
                                    LB.SelectedIndex = LB.Items.Count - 1;
                                }
                            }
                        }
                    }
                }
                try {
                    if (CurGroup == null && LB.Items.Count > 0) {
                        LB.SelectedIndex = 0;
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Opens the server's reports page with the account, user ID and the value from
        /// MITETOHelper.EncryptPassword.
        /// </summary>
        private void ReportsBtn_Click(object sender, System.EventArgs e) {
            FENDALIO.OpenPage("http://" + (string)FENDALIO.Parms["SPEServer"]
                + "/SpeBasicV7.aspx?Acc=" + (string)FENDALIO.Parms["Account"] + "&Uid=" +
                                                       (string)FENDALIO.Parms["UserID"] +
                                                       "&Code=" + MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"]) +
                                                       "&Action=Reports&Source=Act2005&Ver=" + FENDALIO.PIVersion);
        }

        /// <summary>
        /// Fills the company list the first time the mode is chosen. The current company is
        /// selected by name; with no current company, index 0 is selected.
        /// </summary>
        private void SendCompany_CheckedChanged(object sender, System.EventArgs e) {
            if (this.SendCompany.Checked) {
                this.CompanySel.Enabled = true;
                if (!GotCompanys) {
                    GotCompanys = true;
                    CompanyList CoList = ACTAPP.ActFramework.Companies.GetCompanies(null);
                    if (CoList.Count > 0) {
                        Company CurCompany = ACTAPP.ApplicationState.CurrentCompany;
                        foreach (Company C in CoList) {
                            int I = CompanySel.Items.Add(C);
                            if (CurCompany != null && CurCompany.Name == C.Name) {
                                this.CompanySel.SelectedIndex = I;
                            }
                        }
                        if (CurCompany == null) {
                            this.CompanySel.SelectedIndex = 0;
                        }
                    }
                }
            } else {
                this.CompanySel.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the purchase page for this account and closes the form, saving settings on close.
        /// </summary>
        private void PurchaseBtn_Click(object sender, System.EventArgs e) {
            FENDALIO.FENDALIOInstance.OpenURLWithDelay(FENDALIO.URLPreFix + (string)FENDALIO.Parms["SPEServer"]
                + "/SpeActPurchaseV7.aspx?Acc=" + (string)FENDALIO.Parms["Account"] + "&Uid=" +
                                                       (string)FENDALIO.Parms["UserID"] +
                                                       "&Code=" + MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"]) +
                                                       "&Source=Act2005&Ver=" + FENDALIO.PIVersion);
            Close();
        }

        /// <summary>
        /// Clears only the subject and message; the template choice is kept.
        /// </summary>
        private void NewBtn_Click(object sender, System.EventArgs e) {
            this.EmailSubject.Text = String.Empty;
            this.SalutationSC.Text = String.Empty;
        }

        /// <summary>
        /// The help page differs between the Pro and basic editions.
        /// </summary>
        private void HelpBtn_Click(object sender, System.EventArgs e) {
            if (FENDALIO.Pro) {
                FENDALIO.OpenPage("http://"
                    + (string)FENDALIO.Parms["SPEServer"] + "/editor/helpfiles/pluginhelp/ActProHelpV7.htm");
            } else {
                FENDALIO.OpenPage("http://"
                    + (string)FENDALIO.Parms["SPEServer"] + "/editor/helpfiles/pluginhelp/ActHelpV7.htm");
            }
        }

        /// <summary>
        /// Saves settings unless Cancel was pressed, and clears FENDALIO.TheSPEForm whatever the
        /// close reason.
        /// </summary>
        private void SendForm_Closed(object sender, System.EventArgs e) {
            if (!CancleFlag) {
                SaveParms();
            }
            FENDALIO.TheSPEForm = null;
        }

        /// <summary>
        /// Reads the current contact's email and first name. The personal address is used when the
        /// business one is null or lacks '@'. When both are null, the label shows "(None)" and
        /// lookup mode is chosen. A non-null address without '@' is still shown, and SendEmail
        /// rejects it.
        /// </summary>
        private void GetCurrentContact() {
            CurrentGUID = ACTAPP.ApplicationState.CurrentContact.ID;
            ContactFieldDescriptor FieldDes = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "BUSINESS_EMAIL", true);
            CurrentEmail = (string)FieldDes.GetValue(ACTAPP.ApplicationState.CurrentContact);
            if (CurrentEmail == null || CurrentEmail.IndexOf('@') < 0) {
                FieldDes = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "PERSONAL_EMAIL", true);
                CurrentEmail = (string)FieldDes.GetValue(ACTAPP.ApplicationState.CurrentContact);
            }
            FieldDes = ACTAPP.ActFramework.Contacts.GetContactFieldDescriptor(FieldNameBase + "FIRSTNAME", true);
            CurrentFirstName = (string)FieldDes.GetValue(ACTAPP.ApplicationState.CurrentContact);
            if (CurrentFirstName == null) {
                CurrentFirstName = string.Empty;
            }
            if (CurrentEmail == null) {
                CurrentContact.Text = "(None)";
                SendCurrent.Checked = false;
                SendLookup.Checked = true;
            } else {
                CurrentContact.Text = CurrentEmail;
            }
        }
        /// <summary>
        /// Refreshes the snapshot each time, since the current contact in ACT! may have changed
        /// since the form opened.
        /// </summary>
        private void SendCurrent_Click(object sender, System.EventArgs e) {
            GetCurrentContact();
        }

        /// <summary>
        /// With the integration enabled and its folder present, picks a local template file and
        /// uploads it. Otherwise it opens the server import page and closes the form.
        /// </summary>
        private void HighImpacteMailBtn_Click(object sender, EventArgs e) {
            OpenFileDialog LoadGMT = new OpenFileDialog();
            string MyDoc = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (Directory.Exists(MyDoc + @"\High Impact eMail 3.0\My High Impact eMails") && HighImpacteMailEnabled) {
                LoadGMT.InitialDirectory = MyDoc + @"\High Impact eMail 3.0\My High Impact eMails";
            } else {
                FENDALIO.FENDALIOInstance.OpenURLWithDelay(FENDALIO.URLPreFix + (string)FENDALIO.Parms["SPEServer"]
                    + "/SpeImportTemplateV7.aspx?Acc=" + (string)FENDALIO.Parms["Account"] + "&Uid=" +
                                                           (string)FENDALIO.Parms["UserID"] +
                                                           "&Code=" + MITETOHelper.EncryptPassword((string)FENDALIO.Parms["Extra"]) +
                                                           "&AType=Open&OEM=Act&Ver=" + FENDALIO.PIVersion);
                Close();
                return;
            }
            LoadGMT.Filter = "HTML Documents (*.htm;*.html,*.GMT)|*.htm;*.html;*.GMT|All files (*.*)|*.*";
            LoadGMT.RestoreDirectory = true;
            if (LoadGMT.ShowDialog(this) == DialogResult.OK) {
                string FileName = LoadGMT.FileName;
                StreamReader Sr = new StreamReader(FileName);
                string Src = Sr.ReadToEnd();
                Sr.Close();
                // Only the file name after the last backslash is sent as S20; the full text is
                // sent as S21.
                int Fs = FileName.LastIndexOf('\\');
                if (Fs > 0) {
                    FileName = FileName.Substring(Fs + 1).Trim();
                }
                FlashMsg fm = FlashMsg.CreateAndShow("DormeRel Email for ACT!", "Uploading to the DormeRel Email server...");
                Hashtable XMLResult;
                try {
                    ClearSendFields();
                    AddSendField('S', 1, "StartHIE");
                    AddSendField('S', 2, (string)FENDALIO.Parms["Account"]);
                    AddSendField('S', 10, (string)FENDALIO.Parms["UserID"]);
                    AddSendField('S', 3, (string)FENDALIO.Parms["Extra"]);
                    AddSendField('S', 6, "ACT");
                    AddSendField('S', 12, FENDALIO.PIVersion);
                    AddSendField('S', 20, FileName);
                    AddSendField('S', 21, Src);
                    XMLResult = MITETOHelper.DoHttpPOST(FENDALIO.URLPreFix
                        + (string)FENDALIO.Parms["SPEServer"]
                        + "/SpeAutoImportTemplateV7.aspx"
                                                                     , SendHash);
                } finally {
                    fm.Close();
                    fm = null;
                }
                string S = (string)XMLResult["R1"];
                if (S.StartsWith("OK")) {
                    int I = -1;
                    // The reply's R2 names the stored template. An existing entry with that name
                    // is selected; otherwise a new entry is added with the salutation flag from
                    // R3, false when R3 does not parse.
                    foreach (TemplateItem TO in EmailTemplate.Items) {
                        if (TO.ToString() == (string)XMLResult["R2"]) {
                            I = EmailTemplate.Items.IndexOf(TO);
                        }
                    }
                    if (I >= 0) {
                        EmailTemplate.SelectedIndex = I;
                    } else {
                        bool Sal = false;
                        try {
                            Sal = bool.Parse((string)XMLResult["R3"]);
                        } catch {
                        }
                        TemplateItem TI = new TemplateItem((string)XMLResult["R2"], Sal, false);
                        EmailTemplate.Items.Add(TI);
                        EmailTemplate.SelectedIndex = EmailTemplate.Items.IndexOf(TI);
                    }
                    // Drops the first three characters of the "OK" reply before showing the rest,
                    // so "OK Imported" shows "Imported".
                    S = S.Substring(3);
                }
                MessageBox.Show(this, S, WindowTitle, MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        /// <summary>
        /// Sends at the time chosen in the schedule dialog; cancelling that dialog sends nothing.
        /// </summary>
        private void ScheduleSendBtn_Click(object sender, EventArgs e) {
            ScheduleSend SCh = new ScheduleSend();
            if (SCh.ShowDialog(this) != DialogResult.OK) {
                return;
            }
            SendEmail(SCh.Value);
        }
    }
}
