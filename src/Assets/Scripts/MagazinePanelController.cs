/*
 * Shows the given object and hides every other object in the list, so if the object is not listed,
 * all are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagazinePanelController : MonoBehaviour
{
	public List<GameObject> magazines;
	public void Switch(GameObject magazine)
	{
		for (int i = 0; i < magazines.Count; i ++)
		{
			if (magazine != magazines[i])
			{
				magazines[i].SetActive(false);
			}
			else
				magazines[i].SetActive(true);
		}
	}

	public void EnableBonusGameMagazine(GameObject magazine)
	{
		// Switches only while no win, lose or game menu is showing, and clears the bonus button
		// animation flag.
		if (!WinGameMenu.IsShow && !LoseGameMenu.IsShow && !game_menu_interface.isShow)
		{
			BonusButtonAnimateController.IsON = false;

			for (int i = 0; i < magazines.Count; i++)
			{
				if (magazine != magazines[i])
				{
					magazines[i].SetActive(false);
				}
				else
					magazines[i].SetActive(true);
			}
		}
	}
}
