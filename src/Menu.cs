using UnityEngine;

/// <summary>
/// A screen that the MenuManager opens and closes.
/// </summary>
public class Menu : MonoBehaviour
{
	public virtual void OnMenuOpen()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnMenuClosed()
	{
		gameObject.SetActive(false);
	}
}
