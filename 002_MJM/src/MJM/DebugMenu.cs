using System.Collections.Generic;

/// <summary>
/// The debug menu: switches and counts looked up by menu title and entry name, and display
/// functions that are shown while their switch is on. An entry never set reads as off / 0.
/// </summary>
public static class DebugMenu
{
	public delegate void DebugDispFunc();

	public enum MenuTitle
	{
		ROOT_MENU,
		DEBUG_DISP_MENU,
		DEBUG_PARAM_MENU,
		DEBUG_MEM_WARN_MENU,
		AGING_MENU,
		TOUCH_AUTO_PLAY_MENU,
	}

	private class DispFuncEntry
	{
		public DebugDispFunc func;
		public string name;
		public bool removable;
	}

	private static readonly Dictionary<MenuTitle, Dictionary<string, bool>> switches = new Dictionary<MenuTitle, Dictionary<string, bool>>();
	private static readonly Dictionary<MenuTitle, Dictionary<string, int>> counts = new Dictionary<MenuTitle, Dictionary<string, int>>();
	private static readonly List<DispFuncEntry> dispFuncs = new List<DispFuncEntry>();

	/// <summary>
	/// Adds a display function with its on/off switch in DEBUG_DISP_MENU. A removable one is
	/// dropped by RemoveDebugDispFuncAll.
	/// </summary>
	public static void AddDebugDispFunc(DebugDispFunc func, string name, bool isOn, bool removable)
	{
		dispFuncs.RemoveAll(e => e.name == name);
		dispFuncs.Add(new DispFuncEntry() { func = func, name = name, removable = removable });
		if (!getTable(switches, MenuTitle.DEBUG_DISP_MENU).ContainsKey(name))
		{
			SetSwitch(MenuTitle.DEBUG_DISP_MENU, name, isOn);
		}
	}

	public static void RemoveDebugDispFuncAll()
	{
		foreach (var entry in dispFuncs.FindAll(e => e.removable))
		{
			getTable(switches, MenuTitle.DEBUG_DISP_MENU).Remove(entry.name);
		}
		dispFuncs.RemoveAll(e => e.removable);
	}

	public static bool GetSwitch(MenuTitle title, string name)
	{
		bool value;
		return getTable(switches, title).TryGetValue(name, out value) && value;
	}

	public static void SetSwitch(MenuTitle title, string name, bool value)
	{
		getTable(switches, title)[name] = value;
	}

	public static int GetCount(MenuTitle title, string name)
	{
		int value;
		return getTable(counts, title).TryGetValue(name, out value) ? value : 0;
	}

	public static void SetCount(MenuTitle title, string name, int value)
	{
		getTable(counts, title)[name] = value;
	}

	private static Dictionary<string, T> getTable<T>(Dictionary<MenuTitle, Dictionary<string, T>> tables, MenuTitle title)
	{
		Dictionary<string, T> table;
		if (!tables.TryGetValue(title, out table))
		{
			table = new Dictionary<string, T>();
			tables.Add(title, table);
		}
		return table;
	}
}
