using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Act.UI;
using Act.UI.Core;
using Act.Framework;
using System.Reflection;

namespace MINEVAN
{
	/// <summary>
	/// This class is the interface to
	/// Act! and .NET. Methods used internally
	/// by DormeRel are marked as private.
	/// </summary>
	public class FENDALIO : IPlugin
	{
		public const bool ForcePro = false;
		public static string PromoCode = null;
		public static string DefaultServer = null;
		static readonly string DefaultSPEPath = "/dormerel/dispatch.dll";
		public static string URLPreFix = URLPreFixNormal;
		public static string PIVersion=typeof(FENDALIO).Assembly.GetName().Version.ToString();
		public static bool HighImpacteMailSupported=false;

		public static DateTime LoadTime;
		public static TimeSpan TopTimeOut;

		public const string URLPreFixNormal =  "http://";

		//Local variable used to point to
		//the ACTApplication class itself.
		ActApplication ACTAPP;

		/// <summary>
		/// Parameters used by DormeRel.
		/// </summary>
		private string URLToOpen=null;
		private string ImportFileName=null; 
		private ArrayList MyButtons=new ArrayList();
		private System.Windows.Forms.Timer URLOpenTimerObj;

		/// <summary>
		/// Local handle for "this" class,
		/// required for use with the ArrayList
		/// collection it contains.
		/// </summary>
		public static FENDALIO FENDALIOInstance;

		/// <summary>
		/// The parameters that are stored in the
		/// Hashtable.
		/// </summary>
		public static Hashtable Parms;

		public static string ParmFile;

		public static string TemplateFile;

		public static Form TheSPEForm;
	
		public static bool Pro
		{
			get
			{
				// Parms must already be loaded; this is only guaranteed after DoSendEmail has run,
				// otherwise the indexer is called on a null table.
				object po=Parms["ProdLvl"];
				if (!(po is string))
					return false;
				if (!((string)po).StartsWith("P"))
					return false;
				return true;
			}
		}

		public FENDALIO()
		{
			//Our instance for adding
			//and removing menu items.
			FENDALIOInstance = this;

			//Create the Act! UI Operations.
			URLOpenTimerObj = new System.Windows.Forms.Timer();
			// A single timer serves both the URL and the import request; whichever is pending is
			// handled on the next tick, URL first.
			URLOpenTimerObj.Tick += OpenURLTimer;
			URLOpenTimerObj.Interval = 500;
		}

		/// <summary>
		/// Act! calls into the.NET dll here.
		/// </summary>
		/// <param name="APP"></param>
		public void OnLoad(ActApplication APP)
		{
			ACTAPP=APP;
			APP.AfterLogon+=new EventHandler(AfterLogon);
			// add Eventhandler to BeforeLogoff instead of OnUnload
			// since the plugin never gets unloaded
			APP.BeforeLogoff+=new EventHandler(BeforeLogoff);
		}

		/// <summary>
		/// Act! calls the dll again.
		/// </summary>
		public void OnUnLoad()
		{
			//We don't save on unload, because it breaks the Extension Manager if
			//you Disable/Enable the plugin.  Do all saving and unsubscribing on the 
			//BeforeLogoff Event.
		}

		/// <summary>
		/// Before loading the URL, we need to
		/// allow the COMDispatch method to return...
		/// This method sets up the timer to call
		/// the OpenURLTimer method, which will
		/// perform the dispatching.
		/// </summary>
		/// <param name="URLToOpen"></param>
		public void OpenURLWithDelay(string URLToOpen)
		{
			// Calling this before an earlier request has fired replaces the pending URL; the 500
			// ms delay starts again only if the timer was stopped.
			this.URLToOpen=URLToOpen;
			//Start the timer for the delay
			URLOpenTimerObj.Start();
		}

		/// <summary>
		/// Opens the page in the user's browser; where the runtime's shell cannot open a URL,
		/// the desktop opener is started instead.
		/// </summary>
		/// <param name="URL"></param>
		public static void OpenPage(string URL)
		{
			try
			{
				Process.Start(URL);
			}
			catch(System.ComponentModel.Win32Exception)
			{
				Process.Start("xdg-open", "\"" + URL + "\"");
			}
		}

		public void StartImportWithDelay(string ImportFileName)
		{
			this.ImportFileName=ImportFileName;
			//Start the timer for the delay
			URLOpenTimerObj.Start();
		}

		/// <summary>
		/// This method is called by the timer created
		/// in the OpenURLWithDelay(string URLToOpen) method.
		/// We need to make sure that Act! 
		/// is processing into from the 
		/// .NET COMRegistratioInfo as it's own 
		/// process. If we do not , then Act! cancles the
		/// processing.
		/// </summary>
		/// <param name="myObject"></param>
		/// <param name="myEventArgs"></param>
		private void OpenURLTimer(Object myObject,EventArgs myEventArgs)
		{
			//Stop the current timer.
			URLOpenTimerObj.Stop();
			//Launch the system browser
			if(URLToOpen!=null)
			{
				// OpenPage hands the string to the shell, so it opens in the user's default
				// browser.
				OpenPage(URLToOpen);
				//Clear the variable until we need it again.
				URLToOpen=null;
			}
			if(ImportFileName!=null)
			{
				// The stored file name only signals that an import was requested; the wizard is
				// opened with an empty path.
				ACTAPP.UIImportExportManager.ShowImportWizard("");
				ImportFileName=null;
			}
		}
		

		/// <summary>
		/// Adds two new menu entries on loading Act!
		/// under the tools menu, and the coresponding
		/// toolbar icons for contact lists, group
		/// lists and company lists.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="e"></param>
		private void AfterLogon(Object Sender,EventArgs e)
		{
			CommandHandler EmailHandler = new CommandHandler(DoSendEmail);

			AddMenuItem("act-ui://com.act/application/menu/tools/DormeRelEmail","DormeRel Email",EmailHandler,"MINEVAN.E_icon.ico");
			AddMenuItem("act-ui://com.act/application/menu/tools/DormeRelScores","DormeRel Scores",EmailHandler,"MINEVAN.S_icon.ico");

			// The lock handler is attached on every logon and detached in BeforeLogoff.
			ACTAPP.ActFramework.Database.BeforeDatabaseLock += new Act.Framework.Database.DatabaseLockHandler(BeforeDatabaseLock);
		}

		private void BeforeLogoff(Object Sender,EventArgs e)
		{
			RemoveMenuItem("act-ui://com.act/application/menu/tools/DormeRelEmail");
			RemoveMenuItem("act-ui://com.act/application/menu/tools/DormeRelScores");
			ACTAPP.ActFramework.Database.BeforeDatabaseLock -= new Act.Framework.Database.DatabaseLockHandler(BeforeDatabaseLock);

			//Remove the toolbar buttons we added.
			foreach(CommandBarButton CBB in MyButtons)
			{
				if(ACTAPP.Explorer.CommandBarCollection["Contact Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Contact Detail Toolbar"].ControlCollection.Remove(CBB);
				if(ACTAPP.Explorer.CommandBarCollection["Contact List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Contact List Toolbar"].ControlCollection.Remove(CBB);

				if(ACTAPP.Explorer.CommandBarCollection["Group Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Group Detail Toolbar"].ControlCollection.Remove(CBB);
				if(ACTAPP.Explorer.CommandBarCollection["Group List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Group List Toolbar"].ControlCollection.Remove(CBB);

				if(ACTAPP.Explorer.CommandBarCollection["Company Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Company Detail Toolbar"].ControlCollection.Remove(CBB);
				if(ACTAPP.Explorer.CommandBarCollection["Company List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Company List Toolbar"].ControlCollection.Remove(CBB);
			}


			//Clear the buttons we added so that we don't end up
			//with a ton of extra toolbar buttons.
			MyButtons.Clear();
		}

		public void BeforeDatabaseLock(object obj, Act.Framework.Database.DatabaseLockInformation LockInfo)
		{
		}

		/// <summary>
		/// This method adds a new menu item to the current Act! instance.
		/// It allows for the menu to be added under the tools menu, as well
		///	as the contact, company and group window tool bars.
		/// </summary>
		/// <param name="urn">The unique ID used to handle our method call inside of Act!</param>
		/// <param name="MenuText">The text for the menu.</param>
		/// <param name="Handler">The proper handler for Act! to call us.</param>
		/// <param name="IconFile">The Icon resource to use for this button.</param>
		private void AddMenuItem(string urn,string MenuText,CommandHandler Handler,string IconFile)
		{
			//Try to catch massive fail!
			try
			{
				//Remove the menu if we are adding it again.
				if(MenuItemExists(urn))
				{
					RemoveMenuItem(urn);
				}

				// The parent is found by dropping the last path segment, e.g.
				// ".../menu/tools/DormeRelEmail" gives ".../menu/tools".
				CommandBarControl MyParentControl =
					ACTAPP.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[GetParentControlURN(urn)];
				
				CommandBarButton MyCommandBarButton=new CommandBarButton(MenuText,MenuText,null,urn,null,null);
				MyCommandBarButton.DisplayStyle = CommandBarControl.ItemDisplayStyle.Text;

				//Tell Act! what method to call.
				ACTAPP.RegisterCommand(urn, Handler, Act.UI.RegisterType.SharedOnly);//or .Local

				//Add the new menu item.
				MyParentControl.AddSubItem(MyCommandBarButton);

				//Read the icon from the embedded resources.
				Assembly ThisAssembly=System.Reflection.Assembly.GetExecutingAssembly();
				// The resource name must include the default namespace prefix, as in
				// "MINEVAN.E_icon.ico"; a wrong name yields a null stream, making the Icon
				// constructor throw and be swallowed below.
				Stream s=ThisAssembly.GetManifestResourceStream(IconFile);
				Icon MyIcon=new Icon(s);
				s.Close();

				//Add the new Icon as a toolbar button.
				CommandBarButton MyIconButton = new CommandBarButton(MenuText,MenuText,null,urn,MyIcon,CommandBarControl.ItemDisplayStyle.Icon, false);

				if(ACTAPP.Explorer.CommandBarCollection["Contact Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Contact Detail Toolbar"].ControlCollection.Add(MyIconButton);
				if(ACTAPP.Explorer.CommandBarCollection["Contact List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Contact List Toolbar"].ControlCollection.Add(MyIconButton);

				if(ACTAPP.Explorer.CommandBarCollection["Group Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Group Detail Toolbar"].ControlCollection.Add(MyIconButton);
				if(ACTAPP.Explorer.CommandBarCollection["Group List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Group List Toolbar"].ControlCollection.Add(MyIconButton);

				if(ACTAPP.Explorer.CommandBarCollection["Company Detail Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Company Detail Toolbar"].ControlCollection.Add(MyIconButton);
				if(ACTAPP.Explorer.CommandBarCollection["Company List Toolbar"]!=null)
					ACTAPP.Explorer.CommandBarCollection["Company List Toolbar"].ControlCollection.Add(MyIconButton);

				// Buttons are recorded so BeforeLogoff can remove exactly these from the toolbars.
				MyButtons.Add(MyIconButton);
			}
			catch
			{
				//We want to fail silently here since we are
				//connecting to the Act! API!
			}
		}
		
		private bool MenuItemExists(string urn)
		{
			if(ACTAPP.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[urn]==null)
				return false;
			else
				return true;
		}

		private string GetParentControlURN(string urn)
		{
			// A URN with no slash gives LastIndexOf of -1 and Substring throws; all URNs used here
			// contain slashes.
			return urn.Substring(0,urn.LastIndexOf("/"));
		}

		/// <summary>
		/// Quick function to remove a menu item from
		/// Act after we have added it.
		/// </summary>
		/// <param name="urn"></param>
		private void RemoveMenuItem(string urn)
		{
			// The command is revoked before the menu entry is removed so that Act! no longer
			// routes clicks to this handler.
			ACTAPP.RevokeCommand(urn);

			CommandBarControl MyCommandBarControl =
				ACTAPP.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[urn];
			ACTAPP.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[GetParentControlURN(urn)].RemoveSubItem(MyCommandBarControl);
		}

		/// <summary>
		/// This is a static method used to save the .config file.
		/// It cannot be used to read the .config file since we
		/// don't know the path!
		/// </summary>
		public static void SaveParms()
		{
			// The file is overwritten completely (append is false) with the encoded contents of
			// Parms.
			StreamWriter SW=new System.IO.StreamWriter(ParmFile,false);
			SW.Write(MITETO.MITETOHelper.EncodeParms(Parms));
			SW.Close();
		}

		/// <summary>
		/// Find the path to the parameter file, and create the hashtable.
		/// Set the default values for missing parameters and show the form.
		/// The form is shown again when it asks for a retry.
		/// </summary>
		/// <param name="urn"></param>
		private void DoSendEmail(string urn)
		{
			// The command handler receives the URN of the clicked entry; both menu entries and
			// their toolbar buttons share this handler, so only the presence of "DormeRelScores"
			// in that string selects the scores window over the email window.
			bool isScoresDispatch=urn.IndexOf("DormeRelScores")>=0;
			// Only one window is kept open at a time: a previous send or scores window is closed
			// before the new one replaces it in TheSPEForm.
			if (TheSPEForm != null)
			{
				TheSPEForm.Close();
			}

			bool Retry;
			do
			{
				Retry = false;
				try
				{
					// The parameter and template files live beside the module that holds SendForm,
					// so they follow the add-in's install folder rather than the working
					// directory.
					ParmFile=typeof(SendForm).Module.FullyQualifiedName;
					int x=ParmFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if(x>=0)
					{
						// The separator is kept (x+1), so the file names are appended directly to
						// the folder path.
						ParmFile=ParmFile.Substring(0,x+1)+"MINEVAN.config";
						TemplateFile = ParmFile.Substring(0, x + 1) + "Template.config";
					}
					else
						throw new ApplicationException("Bad Module file name!");
					if(System.IO.File.Exists(ParmFile))
					{
						StreamReader SR=new StreamReader(ParmFile);
						try
						{
							Parms=MITETO.MITETOHelper.DecodeParms(SR.ReadToEnd());
						}
						finally
						{
							SR.Close();
						}
					}
					else
						Parms=new Hashtable();

					// URLPreFix works both ways: a stored value overrides the static field, while
					// a missing one is filled from the field.
					if (Parms["URLPreFix"] == null)
						Parms["URLPreFix"] = URLPreFix;
					else
						URLPreFix = (string)Parms["URLPreFix"];

					if (Parms["SPEServer"] == null)
						Parms["SPEServer"] = DefaultServer;

					if (Parms["SPEPath"] == null)
						Parms["SPEPath"] = DefaultSPEPath;

					// New or incomplete settings default to the basic product level; Pro only
					// becomes true when ProdLvl is a string starting with "P".
					if (Parms["ProdLvl"] == null)
						Parms["ProdLvl"] = "Basic";

					if (isScoresDispatch)
					{
						if (Pro)
							TheSPEForm = new ScoresForm(ACTAPP);
						else
							TheSPEForm = new ScoresBasic(ACTAPP);
					}
					else
						TheSPEForm = new SendForm(ACTAPP);

					TheSPEForm.Show();
				}
				catch(Exception except)
				{
					// Exceptions carrying the message "Retry" loop back, reread the parameter file
					// and build a fresh form; "Cancled" (spelled exactly this way) ends quietly;
					// any other message shows the error box and is logged.
					if(except.Message=="Retry")
						Retry = true;
					else if(except.Message!="Cancled")
					{
						System.Windows.Forms.MessageBox.Show(ACTAPP,"Could not connect to the SPE server, please check your security settings.","DormeRel Email for ACT!",MessageBoxButtons.OK,MessageBoxIcon.Error);
						MITETO.MITETOHelper.SupperSimpleLog(except.ToString());
					}
				}
			} while (Retry);
		}
	}
}
