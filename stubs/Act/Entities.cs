// Stand-in for the host program's entities: contacts, groups and companies, and their lists.
using System;
using System.Collections.Generic;
using Act.Shared;
using Act.Shared.Collections;

namespace Act.Framework.Entities
{
	/// <summary>A record with an identity and a name; its name is what lists and combo boxes show.</summary>
	public abstract class Entity
	{
		public Guid ID { get; } = Guid.NewGuid();

		public string Name { get; internal set; }

		public override string ToString()
		{
			return Name;
		}
	}
}

namespace Act.Framework.Contacts
{
	/// <summary>A contact; its field values are kept by field name (e.g. TBL_CONTACT.FIRSTNAME).</summary>
	public class Contact : Act.Framework.Entities.Entity
	{
		internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
	}

	public class ContactList : EntityList<Contact>
	{
		internal ContactList(IEnumerable<Contact> contacts, IComparer<Contact> order) : base(contacts, order)
		{
		}
	}

	public class ContactFieldDescriptor : FieldDescriptor
	{
		internal ContactFieldDescriptor(string name, string displayName) : base(name, displayName)
		{
		}

		/// <summary>The contact's value of this field, or null when it has none.</summary>
		public object GetValue(Contact contact)
		{
			string value;
			return contact.Values.TryGetValue(Name, out value) ? value : null;
		}
	}

	/// <summary>The framework's contact operations (ActFramework.Contacts).</summary>
	public class ContactManager
	{
		/// <summary>The contact fields the host knows, in the order the user sees them.</summary>
		internal static readonly ContactFieldDescriptor[] Fields =
		{
			new ContactFieldDescriptor("TBL_CONTACT.FULLNAME", "Contact"),
			new ContactFieldDescriptor("TBL_CONTACT.FIRSTNAME", "First Name"),
			new ContactFieldDescriptor("TBL_CONTACT.LASTNAME", "Last Name"),
			new ContactFieldDescriptor("TBL_CONTACT.COMPANY", "Company"),
			new ContactFieldDescriptor("TBL_CONTACT.TITLE", "Title"),
			new ContactFieldDescriptor("TBL_CONTACT.PHONE", "Phone"),
			new ContactFieldDescriptor("TBL_CONTACT.CITY", "City"),
			new ContactFieldDescriptor("TBL_CONTACT.BUSINESS_EMAIL", "E-mail"),
			new ContactFieldDescriptor("TBL_CONTACT.PERSONAL_EMAIL", "Personal E-mail"),
		};

		private readonly ActFramework framework;

		internal ContactManager(ActFramework framework)
		{
			this.framework = framework;
		}

		/// <summary>The field of that name (e.g. TBL_CONTACT.FIRSTNAME), or null when there is none.</summary>
		public ContactFieldDescriptor GetContactFieldDescriptor(string name, bool ignoreCase)
		{
			foreach (ContactFieldDescriptor field in Fields)
				if (string.Compare(field.Name, name, ignoreCase) == 0)
					return field;
			return null;
		}

		public ContactFieldDescriptor[] GetContactFieldDescriptors()
		{
			return (ContactFieldDescriptor[])Fields.Clone();
		}

		/// <summary>All contacts.</summary>
		public ContactList GetContacts(IComparer<Contact> order)
		{
			return new ContactList(framework.ContactItems, order);
		}

		/// <summary>The contacts whose ID is one of the given IDs.</summary>
		public ContactList GetContactsByID(IComparer<Contact> order, Guid[] ids)
		{
			return new ContactList(framework.ContactItems.FindAll(c => Array.IndexOf(ids, c.ID) >= 0), order);
		}
	}
}

namespace Act.Framework.Groups
{
	/// <summary>A group of contacts; a sub-group has its parent's ID, a top-level group Guid.Empty.</summary>
	public class Group : Act.Framework.Entities.Entity
	{
		internal readonly List<Act.Framework.Contacts.Contact> Members = new List<Act.Framework.Contacts.Contact>();
		internal readonly List<Group> SubGroups = new List<Group>();

		public Guid ParentID { get; internal set; }

		public bool HasSubGroups
		{
			get { return SubGroups.Count > 0; }
		}
	}

	public class GroupList : EntityList<Group>
	{
		internal GroupList(IEnumerable<Group> groups, IComparer<Group> order) : base(groups, order)
		{
		}
	}

	/// <summary>The framework's group operations (ActFramework.Groups).</summary>
	public class GroupManager
	{
		private readonly ActFramework framework;

		internal GroupManager(ActFramework framework)
		{
			this.framework = framework;
		}

		/// <summary>All groups, sub-groups included.</summary>
		public GroupList GetGroups(IComparer<Group> order)
		{
			return new GroupList(framework.GroupItems, order);
		}

		/// <summary>The direct sub-groups of a group.</summary>
		public GroupList GetSubGroups(Group group, IComparer<Group> order)
		{
			return new GroupList(group.SubGroups, order);
		}
	}
}

namespace Act.Framework.Companies
{
	/// <summary>A company; its contacts are those whose Company field holds its name.</summary>
	public class Company : Act.Framework.Entities.Entity
	{
		internal readonly List<Act.Framework.Contacts.Contact> Members = new List<Act.Framework.Contacts.Contact>();
	}

	public class CompanyList : EntityList<Company>
	{
		internal CompanyList(IEnumerable<Company> companies, IComparer<Company> order) : base(companies, order)
		{
		}
	}

	/// <summary>The framework's company operations (ActFramework.Companies).</summary>
	public class CompanyManager
	{
		private readonly ActFramework framework;

		internal CompanyManager(ActFramework framework)
		{
			this.framework = framework;
		}

		public CompanyList GetCompanies(IComparer<Company> order)
		{
			return new CompanyList(framework.CompanyItems, order);
		}
	}
}
