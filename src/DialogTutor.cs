using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trainer's hint: a header, a text and one button.
/// </summary>
public class DialogTutor : Menu
{
	public Text labelButtonLeft;
	public Text labelHeader;
	public Text labelTitle;
	public Image buttonImageLeft;
	public System.Action onLeftButton;

	public void OnLeftButtonClicked()
	{
		if (onLeftButton != null)
		{
			onLeftButton();
		}
		GameObject.Find("MenuManager").GetComponent<MenuManager>().PopMenu();
		Destroy(gameObject);
	}
}
