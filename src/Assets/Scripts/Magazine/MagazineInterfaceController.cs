/*
 * On entering the shop it deletes the autosaved level-progress keys. Escape and Back both return
 * to the level choice scene through the fade controller, and each only acts while the fade reports
 * closed.
 */
using UnityEngine;

public class MagazineInterfaceController : MonoBehaviour {

	public FadeController fade;

	private void Start()
	{
		DeleteAutoSave();
	}

	/// <summary>
	/// Removes the keys for level, waves, money, life, towers and bonus purchase counts;
	/// PlayerPrefs.DeleteKey does nothing for a key that is missing.
	/// </summary>
	private void DeleteAutoSave()
	{
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumWave);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumWaveTotal);
		PlayerPrefs.DeleteKey(PrefManager.AutoSavePercentToCurentLevelDiff);
		PlayerPrefs.DeleteKey(PrefManager.AutoSavePercentToCurentLevelWaveDiff);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveMoney);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveLife);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveSpendMoney);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveEarnLifeByBonus);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerNum);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerType);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerLevel);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerX);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerY);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerAng);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerStars);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXpDamage);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXpSpeed);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerXP);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveTowerkShip);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusLife);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusMoney);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusDamage);
		PlayerPrefs.DeleteKey(PrefManager.AutoSaveNumBuyBonusSpeed);
	}

	private void Update()
	{
		// Escape has no advice-flag check, unlike Back.
		if (Input.GetKeyDown(KeyCode.Escape) && FadeController.isClose)
		{
			fps_Controller.Activate(0.5f);
			StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
		}
	}

	/// <summary>
	/// Back stays disabled until MagazineController.Play has set the play advice flag.
	/// </summary>
	public void Back()
	{
		if (PrefManager.HasPref(PrefManager.AdviceMagazinePlay) && FadeController.isClose)
		{
			fps_Controller.Activate(0.5f);
			StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
		}
	}
}
