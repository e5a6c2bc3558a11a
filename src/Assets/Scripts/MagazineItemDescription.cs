/*
 * Fills a shop item's info panel with stats for one of several description types. On enable, some
 * types first reload the tower and skill parameter tables. SetPanelInfoText then shows the
 * matching child panel, copies the localized description and computes values from base parameters
 * scaled by percentage bonuses read through PrefManager. Upgrade-style types show the current
 * value on one line and, on the next, the signed change the purchase would bring, truncated to two
 * decimals. Disabling the component resets the buy button of the linked tree element or ability
 * button.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MagazineItemDescription : MonoBehaviour
{
	/// <summary>
	/// Children from index 2 on are the per-type stat panels; children 0 and 1 are never toggled
	/// here.
	/// </summary>
	public Transform panelInfoTransform;
	public TextMeshProUGUI descriptionLocalText;
	public TextMeshProUGUI descriptionText;
	public Text needXpText;
	/// <summary>
	/// Selects both the child panel shown (child typeDescription + 2) and the switch branch in
	/// SetPanelInfoText; a value with no branch gets only the panel and the copied description.
	/// </summary>
	public int typeDescription;
	public Text type_0_damageText;
	public Text type_0_asText;
	/// <summary>
	/// Indexes towerParametrs.towerParametrs and is the per-tower key for the tower, plane and
	/// rocket damage bonus prefs.
	/// </summary>
	public int towerId;
	public Text type_1_levelText;
	public Text type_1_xpText;
	public Text type_2_damageText;
	public Text type_2_asText;
	public Text type_3_damageText;
	public Text type_3_radiusText;
	public Text type_3_timeReactionText;
	public Text type_4_damageText;
	public Text type_5_damageText;
	public Text type_5_radiusText;
	public Text type_5_timeReactionText;
	public Text type_6_damageText;
	public Text type_6_numText;
	public Text type_7_damageText;
	public Text type_7_radiusText;
	public Text type_7_timeReactionText;
	public Text type_8_damageText;
	public Text type_9_damageText;
	public Text type_9_radiusText;
	public Text type_9_timeReactionText;
	public Text type_10_damageText;
	public Text type_10_numText;
	public Text type_11_descText;
	public Text type_12_descText;
	public Text type_13_descText;
	public Text type_bs_damageText;
	public Text type_bs_asText;
	public Text type_bs_ch_damageText;
	public Text type_bs_ch_asText;
	/// <summary>
	/// Supplies base damage and vFire (shown as attack speed) indexed by towerId; types 0 and 2
	/// read it.
	/// </summary>
	public LoadTowerParametrs towerParametrs;
	/// <summary>
	/// Supplies plane and rocket tables indexed by tier; types 3 to 10 all read it.
	/// </summary>
	public LoadSkillsParametrs skillParametrs;
	/// <summary>
	/// Optional: when set, its buy button is reset on disable and its experience requirement drives
	/// needXpText. Branches 1, 2, 4, 5, 6, 8, 9, 10 and 15 read it without a check, so those types
	/// need it assigned.
	/// </summary>
	public TreeElement updater;
	public SubMagazineBonusButton ability;
	/// <summary>
	/// Read only by type 13, which shows the experience needed for its first magazineElement.
	/// </summary>
	public SubMagazineController magazineTower;

	/// <summary>
	/// Runs localization initialization before SetPanelInfoText reads descriptionLocalText's text
	/// and font, then lets the info panel controller initialize.
	/// </summary>
	void InitText()
	{
		descriptionLocalText.GetComponent<Localization>().Init();
		panelInfoTransform.GetComponent<MagazineInfoPanelController>().Init();
	}

	private void OnEnable()
	{
		// Only these types refresh themselves when enabled; other types are filled only when
		// SetPanelInfoText is called directly.
		if (typeDescription == 0 || typeDescription == 3 || typeDescription == 7 || typeDescription == 11 || typeDescription == 16)
		{
			// activeSelf checks only the parent's own flag, not whether its ancestors are active.
			if (descriptionLocalText.transform.parent.gameObject.activeSelf)
			{
				// The tables are reloaded before SetPanelInfoText indexes them by towerId or tier;
				// each table is optional.
				if(towerParametrs != null)
				{
					towerParametrs.loadTowerInfo();
				}

				if(skillParametrs != null)
				{
					skillParametrs.loadSkillsInfo();
				}
				
				SetPanelInfoText();
			}

		}
	}

	private void OnDisable()
	{
		// Either link may be null; each one present has its buy button reset when the description
		// is hidden.
		if(updater != null)
		{
			updater.buyButton.ResetState();
		}

		if(ability != null)
		{
			ability.buyButton.ResetState();
		}
	}

	public void SetPanelInfoText()
	{
		InitText();
		// Every per-type panel is hidden before the one for this type is shown; for example,
		// typeDescription 5 activates child 7.
		for (int i = 2; i < panelInfoTransform.childCount; i ++)
		{
			panelInfoTransform.GetChild(i).gameObject.SetActive(false);
		}
		panelInfoTransform.GetChild(typeDescription + 2).gameObject.SetActive(true);
		// The font is copied along with the text so the mirrored description renders like its
		// localized source.
		descriptionText.font = descriptionLocalText.font;
		descriptionText.text = descriptionLocalText.text;

		if(updater != null)
		{
			// The hint appears only while stored experience is below the updater's requirement;
			// for example, 40 against 100 shows "100". Types 0, 3, 7, 11 and 13 override this
			// below.
			if(MagazineController.expirience < updater.GetExpirience())
			{
				needXpText.gameObject.SetActive(true);
				needXpText.transform.GetChild(0).GetComponent<Text> ().text = updater.GetExpirience().ToString();
			}
			else
			{
				needXpText.gameObject.SetActive(false);
			}
		}

		switch (typeDescription)
		{
	case 0: // Улучшение параметров башни
		// Each stat is its base value scaled by the sum of the per-tower and global bonus
		// percentages: base damage 50 with bonuses 10 and 20 gives 50 * 1.3 = 65.
		float _damageBonus = PrefManager.GetIntPref (PrefManager.TowerDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.BonusSkillDamage);
		float _asBonus = PrefManager.GetIntPref (PrefManager.TowerAttackSpeedBonus, towerId) + PrefManager.GetIntPref (PrefManager.BonusSkillSpeed);
		float _damage = towerParametrs.towerParametrs [towerId].damage * (1.0f + _damageBonus / 100.0f);
		float _as = towerParametrs.towerParametrs [towerId].vFire * (1.0f + _asBonus / 100.0f);
		type_0_damageText.transform.GetChild (0).GetComponent<Text> ().text = _damage.ToString ();
		type_0_asText.transform.GetChild (0).GetComponent<Text> ().text = _as.ToString ();
		// Type 0 never shows the experience hint, whatever the check above decided.
		needXpText.gameObject.SetActive (false);
		break;
	case 1: // Увеличения уровня бустера
		// The shown level is the bonus id plus 4, and the second value is twice that, capped at
		// 12: id 1 gives 5 and 10, and id 3 gives 7 and 12 rather than 14.
		type_1_levelText.transform.GetChild (0).GetComponent<Text> ().text = (updater.GetIdBonus () + 4).ToString ();
		int _lvlAbility = (updater.GetIdBonus () + 4) * 2;
		if (_lvlAbility > 12)
			_lvlAbility = 12;
		type_1_xpText.transform.GetChild (0).GetComponent<Text> ().text = (_lvlAbility).ToString ();
		break;
	case 2: // Улучшение скоростной
		// _as2 and _damage2 use the stored prefs. The second pair replaces only the per-tower
		// bonus, using index 2 of the returned list for speed and index 1 for damage, while the
		// global skill bonus stays added in both.
		List<int> _additionalBonus1 = updater.magazine.GetAdditionalBonus (updater);
		float _as2 = towerParametrs.towerParametrs [towerId].vFire * (1.0f +
			(PrefManager.GetIntPref (PrefManager.TowerAttackSpeedBonus, towerId) + PrefManager.GetIntPref (PrefManager.BonusSkillSpeed)) / 100.0f);
		float _damage2 = towerParametrs.towerParametrs [towerId].damage * (1.0f +
			(PrefManager.GetIntPref (PrefManager.TowerDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.BonusSkillDamage)) / 100.0f);
		float _as3 = towerParametrs.towerParametrs [towerId].vFire * (1.0f + (_additionalBonus1 [2] + PrefManager.GetIntPref (PrefManager.BonusSkillSpeed)) / 100.0f);
		float _damage3 = towerParametrs.towerParametrs [towerId].damage * (1.0f + (_additionalBonus1 [1] + PrefManager.GetIntPref (PrefManager.BonusSkillDamage)) / 100.0f);
		string _damageBonus2 = string.Empty;
		// The delta is truncated toward zero to two decimals by scaling by 100, casting to int and
		// dividing back: 3.456 becomes 3.45, and -1.239 becomes -1.23. A zero delta shows as "+0".
		if ((_damage3 - _damage2) >= 0)
			_damageBonus2 = "+" + ((int)(100.0f * (_damage3 - _damage2)) / 100.0f).ToString ();
		else
			_damageBonus2 = ((int)(100.0f * (_damage3 - _damage2)) / 100.0f).ToString ();
		string _asBonus2 = string.Empty;
		if ((_as3 - _as2) >= 0)
			_asBonus2 = "+" + ((int)(100.0f * (_as3 - _as2)) / 100.0f).ToString ();
		else
			_asBonus2 = ((int)(100.0f * (_as3 - _as2)) / 100.0f).ToString ();
		// Each stat text holds the current value, a newline, then the signed change.
		type_2_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			_damage2 + "\n" + _damageBonus2;
		type_2_asText.transform.GetChild (0).GetComponent<Text> ().text =
			_as2 + "\n" + _asBonus2;
		break;
	case 3: // Новый самолет
		// The plane damage bonus adds the per-tower plane bonus to the player bonus stored under
		// index 1.
		float planeDamageBonus = PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1);
		int numPlane = 0;
		// Finds the current plane tier by counting up while a PlaneBonus pref exists for the next
		// index. With entries for 1 and 2 but not 3, the tier is 2; with no entry for 1, it stays
		// 0.
		while (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane + 1))
		{
			numPlane++;
		}
		int planeCount = 0;
		// The plane count is the tier's base num plus any stored extra planes for that tier.
		if (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane))
			planeCount = PrefManager.GetIntPref (PrefManager.PlaneBonus, 0, numPlane) + skillParametrs.planeParametrs[numPlane].num;
		else
			planeCount = skillParametrs.planeParametrs[numPlane].num;
		// Total damage is count times per-plane damage times the bonus factor: 3 planes of 10
		// damage with a 20% bonus give 36.
		float damage1 = planeCount * skillParametrs.planeParametrs [numPlane].damage * (1.0f + planeDamageBonus / 100.0f);
		type_3_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage1.ToString ();
		// Radius and attack time come straight from the tier's table entry, with no bonus applied.
		float radius1 = skillParametrs.planeParametrs [numPlane].radius;
		type_3_radiusText.transform.GetChild (0).GetComponent<Text> ().text =
			radius1.ToString ();
		float att1 = skillParametrs.planeParametrs [numPlane].attackTime;
		type_3_timeReactionText.transform.GetChild (0).GetComponent<Text> ().text =
			att1.ToString ();
		needXpText.gameObject.SetActive (false);
		break;
	case 4:
		int numPlane2 = 0;
		while (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane2 + 1))
		{
			numPlane2++;
		}
		// Same tier and count as now, but the per-tower plane bonus is swapped for index 1 of the
		// additional bonus list, so the delta reflects only the bonus change.
		List<int> _additionalBonus2 = updater.magazine.GetAdditionalBonus (updater);
		int planeCount2 = 0;
		if (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane2))
			planeCount2 = PrefManager.GetIntPref (PrefManager.PlaneBonus, 0, numPlane2) + skillParametrs.planeParametrs[numPlane2].num;
		else
			planeCount2 = skillParametrs.planeParametrs[numPlane2].num;
		float damage4 = planeCount2 * skillParametrs.planeParametrs [numPlane2].damage * (1.0f +
			(PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		float damage42 = planeCount2 * skillParametrs.planeParametrs [numPlane2].damage * (1.0f +
			(_additionalBonus2 [1] + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string damageBonus4 = string.Empty;
		if ((damage42 - damage4) >= 0)
			damageBonus4 = "+" + ((int)(100.0f * (damage42 - damage4)) / 100.0f).ToString ();
		else
			damageBonus4 = ((int)(100.0f * (damage42 - damage4)) / 100.0f).ToString ();
		type_4_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage4 + "\n" + damageBonus4;
		break;
	case 5:
		int numPlane5 = 0;
		while (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane5 + 1))
		{
			numPlane5++;
		}
		int planeCount5 = 0;
		if (PrefManager.HasPref (PrefManager.PlaneBonus, 0, numPlane5))
			planeCount5 = PrefManager.GetIntPref (PrefManager.PlaneBonus, 0, numPlane5) + skillParametrs.planeParametrs[numPlane5].num;
		else
			planeCount5 = skillParametrs.planeParametrs[numPlane5].num;
		int planeCount52 = 0;
		// Compares the current tier with the tier given by the updater's bonus id. Damage, radius
		// and attack time each show the current tier's value, then the target tier's value minus
		// it; for example, radius 2.5 against 3 shows "2.5\n+0.5".
		int _id = updater.GetIdBonus ();
		if (PrefManager.HasPref (PrefManager.PlaneBonus, 0, _id))
			planeCount52 = PrefManager.GetIntPref (PrefManager.PlaneBonus, 0, _id) + skillParametrs.planeParametrs[_id].num;
		else
			planeCount52 = skillParametrs.planeParametrs[_id].num;
		float damage5 = planeCount5 *
			skillParametrs.planeParametrs [numPlane5].damage * (1.0f +
				(PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		float damage52 = planeCount52 *
			skillParametrs.planeParametrs [_id].damage * (1.0f +
				(PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string damageBonus5 = string.Empty;
		if ((damage52 - damage5) >= 0)
			damageBonus5 = "+" + ((int)(100.0f * (damage52 - damage5)) / 100.0f).ToString ();
		else
			damageBonus5 = ((int)(100.0f * (damage52 - damage5)) / 100.0f).ToString ();
		type_5_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage5 + "\n" + damageBonus5;
		float radius5 = skillParametrs.planeParametrs [numPlane5].radius;
		float radius52 = skillParametrs.planeParametrs [_id].radius;
		string radiusBonus5 = string.Empty;
		if ((radius52 - radius5) >= 0)
			radiusBonus5 = "+" + ((int)(100.0f * (radius52 - radius5)) / 100.0f).ToString ();
		else
			radiusBonus5 = ((int)(100.0f * (radius52 - radius5)) / 100.0f).ToString ();
		type_5_radiusText.transform.GetChild (0).GetComponent<Text> ().text =
			radius5 + "\n" + radiusBonus5;
		float att5 = skillParametrs.planeParametrs [numPlane5].attackTime;
		float att52 = skillParametrs.planeParametrs [_id].attackTime;
		string attBonus5 = string.Empty;
		if ((att52 - att5) >= 0)
			attBonus5 = "+" + ((int)(100.0f * (att52 - att5)) / 100.0f).ToString ();
		else
			attBonus5 = ((int)(100.0f * (att52 - att5)) / 100.0f).ToString ();
		type_5_timeReactionText.transform.GetChild (0).GetComponent<Text> ().text =
			att5 + "\n" + attBonus5;
		break;
	case 6:
		int id = updater.GetIdBonus ();
		string infoBuyBonus = string.Empty;
		// If the item is not yet bought, the preview adds one plane ("+1") and recomputes damage
		// with count + 1: 3 planes of 10 damage with no bonus give 30 against 40, shown as "+10".
		// If it is bought, the count delta reads "0" and the damage delta "+0".
		if (!updater.GetInfoBuy ())
			infoBuyBonus = "+1";
		else
			infoBuyBonus = "0";
		int planeCount6 = 0;
		if (PrefManager.HasPref (PrefManager.PlaneBonus, 0, id))
			planeCount6 = PrefManager.GetIntPref (PrefManager.PlaneBonus, 0, id) + skillParametrs.planeParametrs [id].num;
		else
			planeCount6 = skillParametrs.planeParametrs[id].num;
		type_6_numText.transform.GetChild (0).GetComponent<Text> ().text =
			planeCount6 + "\n" + infoBuyBonus;
		float d1 = planeCount6 * skillParametrs.planeParametrs[id].damage * (1.0f + (PrefManager.GetIntPref(PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref(PrefManager.PlayerBonus, 1)) / 100.0f);
		float d12 = 0;
		if (!updater.GetInfoBuy ())
			d12 = (planeCount6 + 1) * skillParametrs.planeParametrs [id].damage * (1.0f + (PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		else
			d12 = planeCount6 * skillParametrs.planeParametrs [id].damage * (1.0f + (PrefManager.GetIntPref (PrefManager.PlaneDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string infoBonusD1 = string.Empty;
		if ((d12 - d1) >= 0)
			infoBonusD1 = "+" + ((int)(100.0f * (d12 - d1)) / 100.0f).ToString ();
		else
			infoBonusD1 = ((int)(100.0f * (d12 - d1)) / 100.0f).ToString ();
		type_6_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			d1 + "\n" + infoBonusD1;
		break;
	case 7: // Новая ракета
		float rocketDamageBonus = PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1);
		int numRocket1 = 0;
		// Same tier search as for planes, run over the RocketBonus entries.
		while (PrefManager.HasPref (PrefManager.RocketBonus, 0, numRocket1 + 1))
		{
			numRocket1++;
		}
		int rocketCount7 = 0;
		rocketCount7 = PrefManager.GetIntPref (PrefManager.RocketBonus, 0, numRocket1) + skillParametrs.rocketParametrs[numRocket1].num;
		float damage7 = rocketCount7 * skillParametrs.rocketParametrs [numRocket1].damage * (1.0f + rocketDamageBonus / 100.0f);
		type_7_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage7.ToString ();
		float radius7 = skillParametrs.rocketParametrs [numRocket1].radius;
		type_7_radiusText.transform.GetChild (0).GetComponent<Text> ().text =
			radius7.ToString ();
		float att7 = skillParametrs.rocketParametrs [numRocket1].attackTime;
		type_7_timeReactionText.transform.GetChild (0).GetComponent<Text> ().text =
			att7.ToString ();
		needXpText.gameObject.SetActive (false);
		break;
	case 8:
		int numRocket = 0;
		while (PrefManager.HasPref (PrefManager.RocketBonus, 0, numRocket + 1))
		{
			numRocket++;
		}
		// Rocket analogue of type 4: the per-tower rocket damage pref is replaced by index 1 of
		// the additional bonus list.
		List<int> _additionalBonus3 = updater.magazine.GetAdditionalBonus (updater);
		int rocketCount8 = 0;
		if (PrefManager.HasPref (PrefManager.RocketBonus, 0, numRocket))
			rocketCount8 = PrefManager.GetIntPref (PrefManager.RocketBonus, 0, numRocket) + skillParametrs.rocketParametrs[numRocket].num;
		else
			rocketCount8 = skillParametrs.rocketParametrs[numRocket].num;
		float damage8 = rocketCount8 * skillParametrs.rocketParametrs [numRocket].damage * (1.0f +
			(PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		float damage82 = rocketCount8 * skillParametrs.rocketParametrs [numRocket].damage * (1.0f +
			(_additionalBonus3 [1] + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string damageBonus8 = string.Empty;
		if ((damage82 - damage8) >= 0)
			damageBonus8 = "+" + ((int)(100.0f * (damage82 - damage8)) / 100.0f).ToString ();
		else
			damageBonus8 = ((int)(100.0f * (damage82 - damage8)) / 100.0f).ToString ();
		type_8_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage8 + "\n" + damageBonus8;
		break;
	case 9:
		int numRocket9 = 0;
		while (PrefManager.HasPref (PrefManager.RocketBonus, 0, numRocket9 + 1))
		{
			numRocket9++;
		}
		int rocketCount9 = 0;
		if (PrefManager.HasPref (PrefManager.RocketBonus, 0, numRocket9))
			rocketCount9 = PrefManager.GetIntPref (PrefManager.RocketBonus, 0, numRocket9) + skillParametrs.rocketParametrs[numRocket9].num;
		else
			rocketCount9 = skillParametrs.rocketParametrs[numRocket9].num;
		int rocketCount92 = 0;
		// Rocket analogue of type 5, comparing the current rocket tier with the tier named by the
		// updater's bonus id.
		int _id2 = updater.GetIdBonus ();
		if (PrefManager.HasPref (PrefManager.RocketBonus, 0, _id2))
			rocketCount92 = PrefManager.GetIntPref (PrefManager.RocketBonus, 0, _id2) + skillParametrs.rocketParametrs[_id2].num;
		else
			rocketCount92 = skillParametrs.rocketParametrs[_id2].num;
		float damage9 = rocketCount9 *
			skillParametrs.rocketParametrs [numRocket9].damage * (1.0f +
				(PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		float damage92 = rocketCount92 *
			skillParametrs.rocketParametrs [_id2].damage * (1.0f +
				(PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string damageBonus9 = string.Empty;
		if ((damage92 - damage9) >= 0)
			damageBonus9 = "+" + ((int)(100.0f * (damage92 - damage9)) / 100.0f).ToString ();
		else
			damageBonus9 = ((int)(100.0f * (damage92 - damage9)) / 100.0f).ToString ();
		type_9_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage9 + "\n" + damageBonus9;
		float radius9 = skillParametrs.rocketParametrs [numRocket9].radius;
		float radius92 = skillParametrs.rocketParametrs [_id2].radius;
		string radiusBonus9 = string.Empty;
		if ((radius92 - radius9) >= 0)
			radiusBonus9 = "+" + ((int)(100.0f * (radius92 - radius9)) / 100.0f).ToString ();
		else
			radiusBonus9 = ((int)(100.0f * (radius92 - radius9)) / 100.0f).ToString ();
		type_9_radiusText.transform.GetChild (0).GetComponent<Text> ().text =
			radius9 + "\n" + radiusBonus9;
		float att9 = skillParametrs.rocketParametrs [numRocket9].attackTime;
		float att92 = skillParametrs.rocketParametrs [_id2].attackTime;
		string attBonus9 = string.Empty;
		if ((att92 - att9) >= 0)
			attBonus9 = "+" + ((int)(100.0f * (att92 - att9)) / 100.0f).ToString ();
		else
			attBonus9 = ((int)(100.0f * (att92 - att9)) / 100.0f).ToString ();
		type_9_timeReactionText.transform.GetChild (0).GetComponent<Text> ().text =
			att9 + "\n" + attBonus9;
		break;
	case 10:
		int id10 = updater.GetIdBonus ();
		string infoBuyBonus10 = string.Empty;
		// Rocket analogue of type 6: an unbought item previews one extra rocket and the damage
		// that extra rocket adds.
		if (!updater.GetInfoBuy ())
			infoBuyBonus10 = "+1";
		else
			infoBuyBonus10 = "0";
		int rocketCount10 = 0;
		if (PrefManager.HasPref (PrefManager.RocketBonus, 0, id10))
			rocketCount10 = PrefManager.GetIntPref (PrefManager.RocketBonus, 0, id10) + skillParametrs.rocketParametrs[id10].num;
		else
			rocketCount10 = skillParametrs.rocketParametrs[id10].num;
		type_10_numText.transform.GetChild (0).GetComponent<Text> ().text =
			rocketCount10 + "\n" + infoBuyBonus10;
		float d110 = rocketCount10 * skillParametrs.rocketParametrs[id10].damage * (1.0f + (PrefManager.GetIntPref(PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref(PrefManager.PlayerBonus, 1)) / 100.0f);
		float d121 = 0;
		if (!updater.GetInfoBuy ())
			d121 = (rocketCount10 + 1) * skillParametrs.rocketParametrs [id10].damage * (1.0f + (PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		else
			d121 = rocketCount10 * skillParametrs.rocketParametrs [id10].damage * (1.0f + (PrefManager.GetIntPref (PrefManager.RocketDamageBonus, towerId) + PrefManager.GetIntPref (PrefManager.PlayerBonus, 1)) / 100.0f);
		string infoBonusD10 = string.Empty;
		if ((d121 - d110) >= 0)
			infoBonusD10 = "+" + ((int)(100.0f * (d121 - d110)) / 100.0f).ToString ();
		else
			infoBonusD10 = ((int)(100.0f * (d121 - d110)) / 100.0f).ToString ();
		type_10_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			d110 + "\n" + infoBonusD10;
		break;
	case 11: // Бомбы
		// Descriptive types clear the shared description and show the localized text in their own
		// panel field instead.
		descriptionText.text = string.Empty;
		type_11_descText.text = descriptionLocalText.text;
		needXpText.gameObject.SetActive (false);
		break;
	case 12: // Гранаты
		descriptionText.text = string.Empty;
		type_12_descText.text = descriptionLocalText.text;
		break;
	case 13: // Оборона
		descriptionText.text = string.Empty;
		type_13_descText.text = descriptionLocalText.text;
		// Type 13 always shows the hint, using the requirement of the first element in
		// magazineTower rather than the updater's.
		needXpText.gameObject.SetActive (true);
		needXpText.transform.GetChild (0).GetComponent<Text> ().text =
			magazineTower.magazineElement[0].GetExpirience().ToString();
		break;
	case 15: // Улучшение параметров бонусных умений
		// Type 15 shows the percentages themselves rather than scaled stats: a stored damage bonus
		// of 10 against a list value of 15 shows "10%\n+5%". These deltas are not truncated.
		List<int> additionalBonus = updater.magazine.GetAdditionalBonus (updater);
		float as1 = PrefManager.GetIntPref (PrefManager.BonusSkillSpeed);
		float damage1_ = PrefManager.GetIntPref (PrefManager.BonusSkillDamage);
		float as2_ = additionalBonus [2];
		float damage2_ = additionalBonus [1];
		string bonusDamage = string.Empty;
		if ((damage2_ - damage1_) >= 0)
			bonusDamage = "+" + (damage2_ - damage1_).ToString () + "%";
		else
			bonusDamage = (damage2_ - damage1_).ToString () + "%";
		string bonusRol = string.Empty;
		if ((as2_ - as1) >= 0)
			bonusRol = "+" + (as2_ - as1).ToString () + "%";
		else
			bonusRol = (as2_ - as1).ToString () + "%";
		type_bs_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage1_ + "%" + "\n" + bonusDamage;
		type_bs_asText.transform.GetChild (0).GetComponent<Text> ().text =
			as1 + "%" + "\n" + bonusRol;
		break;
	case 16: // Улучшение параметров бонусных умений ченера
		// Type 16 shows the stored global skill bonuses as plain numbers, with no delta.
		float damage_ = PrefManager.GetIntPref (PrefManager.BonusSkillDamage);
		float as_ = PrefManager.GetIntPref (PrefManager.BonusSkillSpeed);
		type_bs_ch_damageText.transform.GetChild (0).GetComponent<Text> ().text =
			damage_.ToString ();
		type_bs_ch_asText.transform.GetChild (0).GetComponent<Text> ().text =
			as_.ToString ();
		break;
		}
	}
}
