/*
 * Drives one tab button of the shop. Init uses the saved experience and the highest unlocked id to
 * decide whether the button looks locked or available, and OpenMagazine switches the shop to this
 * button's sub-shop. Buttons are siblings under one parent, so opening one first resets the
 * highlight of every sibling. Each frame, Update copies the "new" markers of this button's
 * sub-shop elements onto its own marker.
 */
using System.Collections.Generic;
using UnityEngine;
public class MagazineChooseButtonController : MonoBehaviour {
	public GameObject onGameObject;

	public GameObject offGameObject;

	public GameObject deactiveGameObject;

	public GameObject imageGameObject;

	public List<SubMagazineController> towerMagazines;

	public SubMagazineAbilityBonuses abilityMagazine;

	public SubMagazineController magazineOffThisButton;

	public SubMagazineAbilityBonuses magazineAbilityOffThisButton;

	public BuyButtonController buyButton;

	public GameObject newSign;

	public bool isStartMagazine;

	public GameObject donateMagazine;

	/// <summary>
	/// The own marker ends up shown if any element's marker is active, hidden if elements have
	/// markers but none is active, and unchanged if no element has one. The loop only stops on an
	/// active marker, so an active one always overrides an earlier hide.
	/// </summary>
	private void Update()
	{
		if (magazineOffThisButton != null)
		{
			for (int i = 0; i < magazineOffThisButton.magazineElement.Count; i++)
			{
				if (magazineOffThisButton.magazineElement[i].newSign != null && magazineOffThisButton.magazineElement[i].newSign.activeSelf)
				{
					if(newSign!=null)
					newSign.SetActive(true);
					break;
				}
				
				if(magazineOffThisButton.magazineElement[i].newSign != null && newSign!=null)
					newSign.SetActive(false);
			}
		}
	}

	public void Init()
	{
		if (magazineOffThisButton != null)
		{
			// The button looks locked while the saved experience is below the first element's
			// requirement; elements after index 0 are not checked.
			if (PrefManager.GetIntPref(PrefManager.ExpirienceLevel) < magazineOffThisButton.magazineElement[0].GetExpirience())
			{
				deactiveGameObject.SetActive(true);
				imageGameObject.SetActive(false);
			}
			else if (PrefManager.HasPref(PrefManager.UnlockTowerID))
			{
				// The stored id only ever rises. A button whose id is not above it leaves its
				// objects as they were set in the scene.
				if (PrefManager.GetIntPref(PrefManager.UnlockTowerID) < magazineOffThisButton.idMagazine)
				{
					PrefManager.SetPref(PrefManager.UnlockTowerID, magazineOffThisButton.idMagazine);
					deactiveGameObject.SetActive(false);
					imageGameObject.SetActive(true);
					offGameObject.SetActive(true);
				}
			}
			else
			{
				PrefManager.SetPref(PrefManager.UnlockTowerID, magazineOffThisButton.idMagazine);
				deactiveGameObject.SetActive(false);
				imageGameObject.SetActive(true);
				offGameObject.SetActive(true);
			}
		}
		if (isStartMagazine)
		{
			OpenMagazine();
		}
	}

	private void OpenSubMagazineLight()
	{
		// This loop closes this button too, which is why its own on/off state is set after the
		// loop.
		for (int i = 0; i < base.transform.parent.childCount; i++)
		{
			if (base.transform.parent.GetChild(i).GetComponent<MagazineChooseButtonController>() != null)
			{
				base.transform.parent.GetChild(i).GetComponent<MagazineChooseButtonController>().CloseSubMagazineLight();
			}
		}
		onGameObject.SetActive(true);
		offGameObject.SetActive(false);
	}

	public void CloseSubMagazineLight()
	{
		// A button that looks locked keeps that look; only unlocked buttons switch back to the off
		// state.
		if (deactiveGameObject != null)
		{
			if (!deactiveGameObject.activeSelf)
			{
				onGameObject.SetActive(false);
				offGameObject.SetActive(true);
			}
		}
		else
		{
			onGameObject.SetActive(false);
			offGameObject.SetActive(true);
		}
	}

	public void OpenMagazine()
	{
		// Nothing happens while the button looks locked.
		if (!deactiveGameObject.activeSelf)
		{
			OpenSubMagazineLight();
			foreach (SubMagazineController towerMagazine in towerMagazines)
			{
				towerMagazine.gameObject.SetActive(false);
			}
			donateMagazine.SetActive(false);
			if (abilityMagazine != null)
			{
				abilityMagazine.gameObject.SetActive(false);
			}
			if (magazineOffThisButton != null)
			{
				if (abilityMagazine != null)
				{
					abilityMagazine.gameObject.SetActive(false);
				}
				magazineOffThisButton.gameObject.SetActive(true);
			}
			if (magazineAbilityOffThisButton != null)
			{
				magazineAbilityOffThisButton.gameObject.SetActive(true);
			}
			buyButton.ResetState();
			fps_Controller.Activate(0.4f);
		}
	}
}
