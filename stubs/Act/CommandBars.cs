// Stand-in for the host program's plug-in and command bar API: the menus and toolbars that
// plug-ins add entries to, and the commands those entries run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Act.UI.Core
{
	/// <summary>A plug-in the host loads: OnLoad gets the main window.</summary>
	public interface IPlugin
	{
		void OnLoad(ActApplication application);

		void OnUnLoad();
	}

	/// <summary>Runs a command; gets the URN of the menu entry or button that was clicked.</summary>
	public delegate void CommandHandler(string urn);

	/// <summary>
	/// An entry of a menu or toolbar, known by its URN. An entry with sub-items is a menu (such as
	/// Tools, act-ui://com.act/application/menu/tools).
	/// </summary>
	public class CommandBarControl
	{
		public enum ItemDisplayStyle
		{
			Text,
			Icon
		}

		internal CommandBarControl(string text, string toolTipText, Image image, string urn, Icon icon,
			ItemDisplayStyle? displayStyle, bool beginGroup)
		{
			Text = text;
			ToolTipText = toolTipText;
			Image = icon != null ? icon.ToBitmap() : image;
			Urn = urn;
			DisplayStyle = displayStyle ?? ItemDisplayStyle.Text;
			BeginGroup = beginGroup;
			SubItems = new CommandBarControlCollection();
		}

		public string Text { get; }

		public string ToolTipText { get; }

		public Image Image { get; }

		public string Urn { get; }

		/// <summary>Whether a toolbar shows the entry's icon or its text (a menu shows both).</summary>
		public ItemDisplayStyle DisplayStyle { get; set; }

		/// <summary>Whether a separator comes before the entry.</summary>
		public bool BeginGroup { get; }

		internal CommandBarControlCollection SubItems { get; }

		public void AddSubItem(CommandBarControl control)
		{
			SubItems.Add(control);
		}

		public void RemoveSubItem(CommandBarControl control)
		{
			SubItems.Remove(control);
		}
	}

	/// <summary>A menu entry or toolbar button that a plug-in adds.</summary>
	public class CommandBarButton : CommandBarControl
	{
		public CommandBarButton(string text, string toolTipText, Image image, string urn, Icon icon,
			ItemDisplayStyle? displayStyle, bool beginGroup = false)
			: base(text, toolTipText, image, urn, icon, displayStyle, beginGroup)
		{
		}
	}

	/// <summary>
	/// The entries of a command bar or of a menu. Its indexer finds an entry by URN anywhere below
	/// it. A change here or below raises Changed, so the window can show it.
	/// </summary>
	public class CommandBarControlCollection : IEnumerable<CommandBarControl>
	{
		private readonly List<CommandBarControl> items = new List<CommandBarControl>();

		internal CommandBarControlCollection()
		{
		}

		internal event EventHandler Changed;

		/// <summary>The entry with that URN here or in a sub-menu, or null.</summary>
		public CommandBarControl this[string urn]
		{
			get
			{
				foreach (CommandBarControl control in items)
				{
					if (control.Urn == urn)
						return control;
					CommandBarControl inner = control.SubItems[urn];
					if (inner != null)
						return inner;
				}
				return null;
			}
		}

		public void Add(CommandBarControl control)
		{
			items.Add(control);
			control.SubItems.Changed += OnChanged;
			OnChanged(this, EventArgs.Empty);
		}

		public void Remove(CommandBarControl control)
		{
			if (control == null || !items.Remove(control))
				return;
			control.SubItems.Changed -= OnChanged;
			OnChanged(this, EventArgs.Empty);
		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		public IEnumerator<CommandBarControl> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A menu bar ("Connected Menus") or toolbar (e.g. "Contact List Toolbar").</summary>
	public class CommandBar
	{
		internal CommandBar(string name)
		{
			Name = name;
			ControlCollection = new CommandBarControlCollection();
		}

		public string Name { get; }

		public CommandBarControlCollection ControlCollection { get; }
	}

	public class CommandBarCollection
	{
		private readonly List<CommandBar> bars = new List<CommandBar>();

		internal CommandBarCollection()
		{
		}

		/// <summary>The command bar of that name, or null when the host has none.</summary>
		public CommandBar this[string name]
		{
			get { return bars.Find(b => b.Name == name); }
		}

		internal void Add(CommandBar bar)
		{
			bars.Add(bar);
		}
	}

	/// <summary>The main window's command bars (ActApplication.Explorer).</summary>
	public class Explorer
	{
		internal const string MenuBar = "Connected Menus";
		internal const string ContactListBar = "Contact List Toolbar";
		internal const string ContactDetailBar = "Contact Detail Toolbar";

		internal Explorer()
		{
			CommandBarCollection = new CommandBarCollection();
			foreach (string name in new[] { MenuBar, ContactListBar, ContactDetailBar })
			{
				CommandBar bar = new CommandBar(name);
				bar.ControlCollection.Changed += delegate
				{
					if (Changed != null)
						Changed(this, EventArgs.Empty);
				};
				CommandBarCollection.Add(bar);
			}
			CommandBarCollection[MenuBar].ControlCollection.Add(new CommandBarControl("&Tools", null, null,
				"act-ui://com.act/application/menu/tools", null, null, false));
		}

		public CommandBarCollection CommandBarCollection { get; }

		/// <summary>Raised when an entry is added to or removed from any command bar.</summary>
		internal event EventHandler Changed;
	}
}
