// Stand-in for the host program's main window: the contacts of the current lookup, the current
// contact's history, the Lookup menu, and the menus and toolbars that plug-ins add to.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Companies;
using Act.Framework.Contacts;
using Act.Framework.Groups;
using Act.Framework.Histories;
using Act.UI.Core;

namespace Act.UI
{
	/// <summary>
	/// The host's main window. The left side lists the contacts of the current lookup (selecting
	/// one makes it current), the right side shows the current contact and its history records.
	/// The Tools menu and the two toolbars show what is in the Explorer's command bars; a click
	/// runs the command registered for the entry's URN. LogOn raises AfterLogon; LogOff, also run
	/// when the window closes, raises BeforeLogoff.
	/// </summary>
	public class ActApplication : Form
	{
		private const string Title = "Contact Manager";

		private readonly Dictionary<string, CommandHandler> commands = new Dictionary<string, CommandHandler>();
		private readonly MenuStrip menu = new MenuStrip();
		private readonly ToolStrip listBar = new ToolStrip();
		private readonly ToolStrip detailBar = new ToolStrip();
		private readonly Label lookupLbl = new Label();
		private readonly ListView contactList = new ListView();
		private readonly Label detailLbl = new Label();
		private readonly ListView historyList = new ListView();
		private bool loggedOn;
		private bool filling;

		public ActApplication(ActFramework framework)
		{
			ActFramework = framework;
			ApplicationState = new ApplicationState();
			UIContactManager = new UIContactManager(this);
			UILookupManager = new UILookupManager(this);
			UIImportExportManager = new UIImportExportManager(this);
			Explorer = new Explorer();

			Size = new Size(1100, 680);
			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
			lookupLbl.Dock = DockStyle.Top;
			lookupLbl.Height = 22;
			lookupLbl.TextAlign = ContentAlignment.MiddleLeft;
			contactList.Name = "ContactList";
			SetUpList(contactList, "Contact", 150, "Company", 150, "E-mail", 200);
			contactList.SelectedIndexChanged += ContactList_SelectedIndexChanged;
			split.Panel1.Controls.AddRange(new Control[] { contactList, lookupLbl, listBar });
			detailLbl.Dock = DockStyle.Top;
			detailLbl.Height = 150;
			detailLbl.Padding = new Padding(6);
			historyList.Name = "HistoryList";
			SetUpList(historyList, "Date", 80, "Regarding", 140, "Details", 500);
			split.Panel2.Controls.AddRange(new Control[] { historyList, detailLbl, detailBar });
			Controls.AddRange(new Control[] { split, menu });
			split.SplitterDistance = 480;
			MainMenuStrip = menu;

			menu.Items.Add(LookupMenu());
			Explorer.Changed += delegate { ShowCommandBars(); };
			ShowCommandBars();
			framework.Histories.Changed += delegate { ShowHistories(); };
			UIContactManager.ShowAllContacts();
		}

		public ActFramework ActFramework { get; }

		public ApplicationState ApplicationState { get; }

		public UIContactManager UIContactManager { get; }

		public UILookupManager UILookupManager { get; }

		public UIImportExportManager UIImportExportManager { get; }

		public Explorer Explorer { get; }

		public event EventHandler AfterLogon;

		public event EventHandler BeforeLogoff;

		/// <summary>Makes a click on the entries with this URN run the handler.</summary>
		public void RegisterCommand(string urn, CommandHandler handler, RegisterType registerType)
		{
			commands[urn] = handler;
		}

		public void RevokeCommand(string urn)
		{
			commands.Remove(urn);
		}

		public void LogOn()
		{
			loggedOn = true;
			if (AfterLogon != null)
				AfterLogon(this, EventArgs.Empty);
		}

		/// <summary>Raises BeforeLogoff once after LogOn.</summary>
		public void LogOff()
		{
			if (!loggedOn)
				return;
			loggedOn = false;
			if (BeforeLogoff != null)
				BeforeLogoff(this, EventArgs.Empty);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			LogOff();
			base.OnFormClosed(e);
		}

		/// <summary>Makes the contacts the current lookup and its first contact the current one.</summary>
		internal void ShowLookup(string name, ContactList contacts, Group group, Company company)
		{
			ApplicationState.CurrentContactList = contacts;
			ApplicationState.CurrentGroup = group;
			ApplicationState.CurrentCompany = company;
			Text = Title + " - " + name;
			lookupLbl.Text = " Lookup: " + name + " (" + contacts.Count + " contacts)";
			ContactFieldDescriptor companyField = ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.COMPANY", false);
			ContactFieldDescriptor emailField = ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.BUSINESS_EMAIL", false);
			filling = true;
			contactList.Items.Clear();
			foreach (Contact contact in contacts)
			{
				ListViewItem item = new ListViewItem(new[] { contact.Name, (string)companyField.GetValue(contact), (string)emailField.GetValue(contact) });
				item.Tag = contact;
				contactList.Items.Add(item);
			}
			filling = false;
			ShowContact(contacts.Count > 0 ? contacts[0] : ApplicationState.CurrentContact);
		}

		/// <summary>Makes the contact current and shows it with its history.</summary>
		internal void ShowContact(Contact contact)
		{
			ApplicationState.CurrentContact = contact;
			filling = true;
			foreach (ListViewItem item in contactList.Items)
				item.Selected = item.Tag == contact;
			filling = false;
			StringBuilder detail = new StringBuilder();
			if (contact != null)
			{
				foreach (ContactFieldDescriptor field in ActFramework.Contacts.GetContactFieldDescriptors())
					detail.AppendLine(field.DisplayName + ": " + field.GetValue(contact));
			}
			detailLbl.Text = detail.ToString();
			ShowHistories();
		}

		internal void ShowDetailView()
		{
			historyList.Select();
		}

		private void ShowHistories()
		{
			historyList.Items.Clear();
			if (ApplicationState.CurrentContact == null)
				return;
			List<History> histories = new List<History>(ActFramework.Histories.GetHistories(null, ApplicationState.CurrentContact));
			histories.Sort((a, b) => b.Date.CompareTo(a.Date));
			foreach (History history in histories)
				historyList.Items.Add(new ListViewItem(new[] { history.Date.ToShortDateString(), history.Regarding, history.Details }));
		}

		private void ContactList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!filling && contactList.SelectedItems.Count > 0)
				ShowContact((Contact)contactList.SelectedItems[0].Tag);
		}

		private static void SetUpList(ListView list, params object[] columns)
		{
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.FullRowSelect = true;
			list.HideSelection = false;
			list.MultiSelect = false;
			for (int i = 0; i < columns.Length; i += 2)
				list.Columns.Add((string)columns[i], (int)columns[i + 1]);
		}

		/// <summary>All Contacts, each group and sub-group, each company.</summary>
		private ToolStripMenuItem LookupMenu()
		{
			ToolStripMenuItem lookup = new ToolStripMenuItem("&Lookup");
			lookup.DropDownItems.Add("All Contacts", null, delegate { UIContactManager.ShowAllContacts(); });
			lookup.DropDownItems.Add(new ToolStripSeparator());
			foreach (Group group in ActFramework.Groups.GetGroups(null))
				if (group.ParentID == Guid.Empty)
					AddGroupItems(lookup, group, "Group: ");
			lookup.DropDownItems.Add(new ToolStripSeparator());
			foreach (Company company in ActFramework.Companies.GetCompanies(null))
			{
				Company c = company;
				lookup.DropDownItems.Add("Company: " + c.Name, null, delegate { UILookupManager.LookupCompany(c); });
			}
			return lookup;
		}

		private void AddGroupItems(ToolStripMenuItem lookup, Group group, string prefix)
		{
			lookup.DropDownItems.Add(prefix + group.Name, null, delegate { UILookupManager.LookupGroup(group); });
			foreach (Group sub in ActFramework.Groups.GetSubGroups(group, null))
				AddGroupItems(lookup, sub, prefix + group.Name + " / ");
		}

		/// <summary>Rebuilds the menus after Lookup and the two toolbars from the command bars.</summary>
		private void ShowCommandBars()
		{
			while (menu.Items.Count > 1)
				menu.Items.RemoveAt(1);
			foreach (CommandBarControl control in Explorer.CommandBarCollection[Explorer.MenuBar].ControlCollection)
				menu.Items.Add(MenuItem(control));
			ShowToolBar(listBar, Explorer.ContactListBar);
			ShowToolBar(detailBar, Explorer.ContactDetailBar);
		}

		private ToolStripMenuItem MenuItem(CommandBarControl control)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(control.Text, control.Image);
			item.ToolTipText = control.ToolTipText;
			foreach (CommandBarControl sub in control.SubItems)
			{
				if (sub.BeginGroup)
					item.DropDownItems.Add(new ToolStripSeparator());
				item.DropDownItems.Add(MenuItem(sub));
			}
			if (item.DropDownItems.Count == 0)
				item.Click += delegate { RunCommand(control.Urn); };
			return item;
		}

		private void ShowToolBar(ToolStrip bar, string name)
		{
			bar.Items.Clear();
			foreach (CommandBarControl control in Explorer.CommandBarCollection[name].ControlCollection)
			{
				if (control.BeginGroup)
					bar.Items.Add(new ToolStripSeparator());
				ToolStripButton button = new ToolStripButton(control.Text, control.Image, delegate { RunCommand(control.Urn); });
				button.ToolTipText = control.ToolTipText;
				button.DisplayStyle = control.DisplayStyle == CommandBarControl.ItemDisplayStyle.Icon && control.Image != null
					? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
				bar.Items.Add(button);
			}
		}

		private void RunCommand(string urn)
		{
			CommandHandler handler;
			if (commands.TryGetValue(urn, out handler))
				handler(urn);
		}
	}
}
