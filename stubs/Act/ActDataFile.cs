// Stand-in for the host program's database: reads the contacts, groups, companies and history
// records of one run from a plain text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Act.Framework;
using Act.Framework.Companies;
using Act.Framework.Contacts;
using Act.Framework.Groups;
using Act.Framework.Histories;

namespace Act
{
	/// <summary>
	/// Reads the host's data file. One record a line, its parts separated by '|'; blank lines and
	/// lines starting with '#' are skipped:
	/// <code>
	/// contact | key | FIRSTNAME=Ann | LASTNAME=Baker | COMPANY=Northwind | BUSINESS_EMAIL=ann@example.com
	/// group   | Customers | key | key ...
	/// group   | Customers/Spring Fair | key ...            (a sub-group of Customers)
	/// history | key | -3 | Regarding | Details             (date: days from today, or yyyy-MM-dd)
	/// </code>
	/// A contact field is named without its TBL_CONTACT. prefix; FULLNAME defaults to the first and
	/// last name. A contact's company is the one its COMPANY field names.
	/// </summary>
	public static class ActDataFile
	{
		public static ActFramework Read(string path)
		{
			ActFramework framework = new ActFramework();
			Dictionary<string, Contact> contacts = new Dictionary<string, Contact>();
			Dictionary<string, Group> groups = new Dictionary<string, Group>();
			string[] lines = File.ReadAllLines(path);
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] parts = line.Split('|');
				for (int i = 0; i < parts.Length; i++)
					parts[i] = parts[i].Trim();
				try
				{
					switch (parts[0])
					{
						case "contact":
							Contact contact = ReadContact(framework, parts);
							contacts.Add(parts[1], contact);
							break;
						case "group":
							Group group = new Group();
							int slash = parts[1].LastIndexOf('/');
							group.Name = parts[1].Substring(slash + 1);
							if (slash >= 0)
							{
								Group parent = Find(groups, parts[1].Substring(0, slash), "group");
								group.ParentID = parent.ID;
								parent.SubGroups.Add(group);
							}
							for (int i = 2; i < parts.Length; i++)
								group.Members.Add(Find(contacts, parts[i], "contact"));
							groups.Add(parts[1], group);
							framework.GroupItems.Add(group);
							break;
						case "history":
							int days;
							DateTime date = int.TryParse(parts[2], out days) ? DateTime.Today.AddDays(days)
								: DateTime.ParseExact(parts[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
							framework.HistoryItems.Add(new History(framework.Histories, Find(contacts, parts[1], "contact"),
								date, parts[3], string.Join("|", parts, 4, parts.Length - 4)));
							break;
						default:
							throw new FormatException("unknown record '" + parts[0] + "'");
					}
				}
				catch (Exception e)
				{
					throw new FormatException(path + ", line " + (n + 1) + ": " + e.Message, e);
				}
			}
			return framework;
		}

		private static Contact ReadContact(ActFramework framework, string[] parts)
		{
			Contact contact = new Contact();
			for (int i = 2; i < parts.Length; i++)
			{
				int eq = parts[i].IndexOf('=');
				ContactFieldDescriptor field = framework.Contacts.GetContactFieldDescriptor("TBL_CONTACT." + parts[i].Substring(0, eq), false);
				if (field == null)
					throw new FormatException("unknown field '" + parts[i].Substring(0, eq) + "'");
				contact.Values[field.Name] = parts[i].Substring(eq + 1);
			}
			if (!contact.Values.ContainsKey("TBL_CONTACT.FULLNAME"))
				contact.Values["TBL_CONTACT.FULLNAME"] = (Value(contact, "FIRSTNAME") + " " + Value(contact, "LASTNAME")).Trim();
			contact.Name = contact.Values["TBL_CONTACT.FULLNAME"];
			framework.ContactItems.Add(contact);

			string companyName = Value(contact, "COMPANY");
			if (companyName.Length > 0)
			{
				Company company = framework.CompanyItems.Find(c => c.Name == companyName);
				if (company == null)
				{
					company = new Company();
					company.Name = companyName;
					framework.CompanyItems.Add(company);
				}
				company.Members.Add(contact);
			}
			return contact;
		}

		private static string Value(Contact contact, string field)
		{
			string value;
			return contact.Values.TryGetValue("TBL_CONTACT." + field, out value) ? value : string.Empty;
		}

		private static T Find<T>(Dictionary<string, T> items, string key, string what)
		{
			T item;
			if (!items.TryGetValue(key, out item))
				throw new FormatException("unknown " + what + " '" + key + "'");
			return item;
		}
	}
}
