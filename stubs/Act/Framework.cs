// Stand-in for the host program's data framework: the in-memory contacts, groups, companies and
// history records of one run, and the database events.
using System;
using System.Collections.Generic;
using Act.Framework.Companies;
using Act.Framework.Contacts;
using Act.Framework.Groups;
using Act.Framework.Histories;

namespace Act.Framework
{
	/// <summary>
	/// The host's data, read by ActDataFile.Read. Changes live in memory for the run.
	/// </summary>
	public class ActFramework
	{
		internal readonly List<Contact> ContactItems = new List<Contact>();
		internal readonly List<Group> GroupItems = new List<Group>();
		internal readonly List<Company> CompanyItems = new List<Company>();
		internal readonly List<History> HistoryItems = new List<History>();

		internal ActFramework()
		{
			Contacts = new ContactManager(this);
			Groups = new GroupManager(this);
			Companies = new CompanyManager(this);
			Histories = new HistoryManager(this);
			Database = new Act.Framework.Database.DatabaseManager();
		}

		public ContactManager Contacts { get; }

		public GroupManager Groups { get; }

		public CompanyManager Companies { get; }

		public HistoryManager Histories { get; }

		public Act.Framework.Database.DatabaseManager Database { get; }
	}
}

namespace Act.Framework.Database
{
	public delegate void DatabaseLockHandler(object sender, DatabaseLockInformation lockInfo);

	/// <summary>
	/// What a coming database lock is about. The stand-in's data lives in memory and is never
	/// locked, so no lock is ever announced.
	/// </summary>
	public class DatabaseLockInformation
	{
	}

	/// <summary>The framework's database (ActFramework.Database).</summary>
	public class DatabaseManager
	{
		internal DatabaseManager()
		{
		}

		/// <summary>Raised before the database is locked (never, in the stand-in).</summary>
		public event DatabaseLockHandler BeforeDatabaseLock;
	}
}

namespace Act.Framework.Histories
{
	public enum SystemHistoryType
	{
		eMail
	}

	public class HistoryType
	{
		public HistoryType(SystemHistoryType systemType)
		{
			SystemType = systemType;
		}

		public SystemHistoryType SystemType { get; }
	}

	/// <summary>
	/// A history record of a contact. A change to Regarding or Details is kept at once; Update
	/// stamps the edit date and shows the change in the main window.
	/// </summary>
	public class History
	{
		private readonly HistoryManager manager;

		internal History(HistoryManager manager, Contact contact, DateTime date, string regarding, string details)
		{
			this.manager = manager;
			Contact = contact;
			Date = date;
			EditDate = date;
			Regarding = regarding;
			Details = details;
		}

		internal Contact Contact { get; }

		/// <summary>When the recorded event happened.</summary>
		internal DateTime Date { get; }

		public string Regarding { get; set; }

		public string Details { get; set; }

		public DateTime EditDate { get; private set; }

		public void Update()
		{
			EditDate = DateTime.Now;
			manager.OnChanged();
		}
	}

	public class HistoryList : Act.Shared.Collections.EntityList<History>
	{
		internal HistoryList(IEnumerable<History> histories, IComparer<History> order) : base(histories, order)
		{
		}
	}

	/// <summary>The framework's history operations (ActFramework.Histories).</summary>
	public class HistoryManager
	{
		private readonly ActFramework framework;

		internal HistoryManager(ActFramework framework)
		{
			this.framework = framework;
		}

		/// <summary>Raised when a history record is created or updated.</summary>
		internal event EventHandler Changed;

		internal void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>The history records of one contact.</summary>
		public HistoryList GetHistories(IComparer<History> order, Contact contact)
		{
			return new HistoryList(framework.HistoryItems.FindAll(h => h.Contact == contact), order);
		}

		/// <summary>
		/// Records a history of the contact dated startTime. The activity ID, type, privacy and end
		/// time are accepted as the host takes them; the stand-in shows none of them.
		/// </summary>
		public History CreateHistory(Contact contact, Guid activityID, HistoryType type, bool isPrivate,
			DateTime startTime, DateTime endTime, string regarding, string details)
		{
			History history = new History(this, contact, startTime, regarding, details);
			framework.HistoryItems.Add(history);
			OnChanged();
			return history;
		}
	}
}
