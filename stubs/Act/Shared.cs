// Stand-in for the host program's shared SDK types: the base of its field descriptors and of its
// entity lists.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Act.Shared
{
	/// <summary>
	/// Describes one field of an entity: its table-qualified name (e.g. TBL_CONTACT.FIRSTNAME) and
	/// the name the user sees (e.g. First Name).
	/// </summary>
	public abstract class FieldDescriptor
	{
		internal FieldDescriptor(string name, string displayName)
		{
			Name = name;
			DisplayName = displayName;
		}

		public string Name { get; }

		public string DisplayName { get; }
	}
}

namespace Act.Shared.Collections
{
	/// <summary>
	/// A read-only list of entities as the framework hands it out: a snapshot, in file order unless
	/// a comparer was given.
	/// </summary>
	public abstract class EntityList<T> : ReadOnlyCollection<T>
	{
		internal EntityList(IEnumerable<T> items, IComparer<T> order) : base(Sorted(items, order))
		{
		}

		private static List<T> Sorted(IEnumerable<T> items, IComparer<T> order)
		{
			List<T> list = new List<T>(items);
			if (order != null)
				list.Sort(order);
			return list;
		}
	}
}
