using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open menus as a stack; the top one is the current menu.
/// </summary>
public class MenuManager : MonoBehaviour
{
	private readonly List<Menu> menus = new List<Menu>();

	public Menu CurrentMenu
	{
		get { return menus.Count > 0 ? menus[menus.Count - 1] : null; }
	}

	/// <summary>
	/// Without push the open menus close first; a null menu then leaves none open.
	/// </summary>
	public void ShowMenu(Menu menu, bool push)
	{
		while (!push && menus.Count > 0)
		{
			PopMenu();
		}
		if (menu != null)
		{
			menus.Add(menu);
			menu.OnMenuOpen();
		}
	}

	public void PushMenu(Menu menu)
	{
		ShowMenu(menu, true);
	}

	public void PopMenu()
	{
		Menu menu = CurrentMenu;
		if (menu != null)
		{
			menus.RemoveAt(menus.Count - 1);
			menu.OnMenuClosed();
		}
	}
}
