/*
 * Holds the text labels and ad-related objects for one shop slot, and passes a bonus purchase on
 * to its linked special bonus button when one is set.
 */
using UnityEngine;
using TMPro;

	public class GameBonusMagazineItem : MonoBehaviour {

		public TextMeshProUGUI valuePromoText;
		public TextMeshProUGUI valueText;
		public TextMeshProUGUI valueAdText;
		public TextMeshProUGUI moneyPromoText;
		public TextMeshProUGUI moneyText;

		public SpecialBonusButton bonus;
		public GameObject adGameObject;
		public GameObject noAdGameObject;
		void Start () {
		
		}
		
		public void AddBonus(){
			if(bonus!=null) bonus.Add();
		}

	}
