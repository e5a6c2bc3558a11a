/*
 * Runs the in-game bonus shop, where the player buys life, money, damage and speed with saved shop
 * currency or by watching a rewarded ad. LoadParametrs or the first OnEnable reads bonus and
 * donate prices from XML resources and fills the item labels. LoadParametrs also restores purchase
 * counts from an autosave. Each purchase doubles that bonus's price, so a price is always its base
 * times two to the number of purchases. Opening the menu pauses the game and sets the static
 * IsShow flag, which other scripts check to block input. Closing may resume play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using System.Xml;
using System;
using UnityEngine.Advertisements;
using Stores;

	public class GameBonusMenuController : MonoBehaviour 
	{
		/// <summary>
		/// Static so that other scripts can check it. Gun buttons, for example, ignore taps while
		/// it is true.
		/// </summary>
		public static bool IsShow = false;
		public Camera cam;
		public game_interface gameInterface;

		public TextMeshProUGUI magazineMoneyText;
		/// <summary>
		/// Shop currency kept in memory. It is persisted to the MagazineMoney pref after each
		/// purchase made with it.
		/// </summary>
		private int magazineMoney;
		/// <summary>
		/// Guards the XML loading so it runs once, whether LoadParametrs or OnEnable gets there
		/// first.
		/// </summary>
		private bool isLoadParametr;

		public BonusMenuRecomendButtonController recomendDonateButton;
		
		private bool firstTouch = true;
		/// <summary>
		/// Set in OnEnable and read in OnDisable. It decides whether closing the menu calls
		/// playGame.
		/// </summary>
		private bool isNeedPlayAfterClose = true;

		
		/// <summary>
		/// Purchase counters by bonus index: life 0, money 1, damage 2 and speed 3. Each equals the
		/// number of price doublings so far, and AutoSaveValues persists them.
		/// </summary>
		private int numBuyLife;
		private int numBuyMoney;
		private int numBuyDamage;
		private int numBuySpeed;
		
		public Animator bonusMenuAnimator;
		public List<int> valuesDonate;
		public List<float> pricesDonate;
		public List<GameBonusMagazineItem> itemDonate;

		/// <summary>
		/// Built by LoadXMLbonusInfo in XML order. The Get* methods assume that order is life,
		/// money, damage, speed.
		/// </summary>
		private List<int> values;
		private List<int> prices;
		public List<GameBonusMagazineItem> item;
		/// <summary>
		/// Size given to the price background when a stored store string replaces the plain dollar
		/// price.
		/// </summary>
		private Vector2 moneyBgSize = new Vector2(120, 35.46f);
		/// <summary>
		/// Loads prices, restores saved state and starts purchasing, all once. The bonus XML must
		/// load before the autosave restore, because UpdatePricesAfterAutoSave indexes the prices
		/// list that it builds.
		/// </summary>
		public void LoadParametrs()
		{
			if(!isLoadParametr)
			{
				LoadXMLbonusInfo();
				LoadXMLdonateInfo();
				magazineMoney =PrefManager.GetIntPref(PrefManager.MagazineMoney);
				magazineMoneyText.text = magazineMoney.ToString();
				IsAdvertisementActive();

				// Counters are restored only when an autosaved level exists. Otherwise every count
				// starts at zero and prices stay at their base.
				if(PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
				{	
					if(PrefManager.HasPref(PrefManager.AutoSaveNumBuyBonusLife))
					{
						numBuyLife = PrefManager.GetIntPref(PrefManager.AutoSaveNumBuyBonusLife);
						UpdatePricesAfterAutoSave(0,numBuyLife);
					}
					else numBuyLife = 0;
					
					if(PrefManager.HasPref(PrefManager.AutoSaveNumBuyBonusMoney))
					{
						numBuyMoney = PrefManager.GetIntPref(PrefManager.AutoSaveNumBuyBonusMoney);
						UpdatePricesAfterAutoSave(1,numBuyMoney);
					}
					else numBuyMoney = 0;
					
					if(PrefManager.HasPref(PrefManager.AutoSaveNumBuyBonusDamage))
					{
						numBuyDamage = PrefManager.GetIntPref(PrefManager.AutoSaveNumBuyBonusDamage);
						UpdatePricesAfterAutoSave(2,numBuyDamage);
					}
					else numBuyDamage = 0;

					if(PrefManager.HasPref(PrefManager.AutoSaveNumBuyBonusSpeed))
					{
						numBuySpeed = PrefManager.GetIntPref(PrefManager.AutoSaveNumBuyBonusSpeed);
						UpdatePricesAfterAutoSave(3,numBuySpeed);
					}
					else numBuySpeed = 0;
				
				}
				else
				{
					numBuyLife = 0;
					numBuyMoney = 0;
					numBuyDamage = 0;
					numBuySpeed = 0;
					
				}

				GetComponent<Purchaser>().InitializePurchasing(); 
				isLoadParametr = true;
			}
		}
		/// <summary>
		/// If this runs before LoadParametrs, it loads the XML and money but restores no autosave
		/// and does not initialize purchasing.
		/// </summary>
		void OnEnable(){
			if(!isLoadParametr)
			{
				LoadXMLbonusInfo();
				LoadXMLdonateInfo();
				magazineMoney =PrefManager.GetIntPref(PrefManager.MagazineMoney);
				magazineMoneyText.text = magazineMoney.ToString();
				isLoadParametr = true;
			}

			IsShow = true;
			firstTouch = true;
			// When the play object is already active, closing the menu will not call playGame.
			// Otherwise playGame is called on close. Either way the game is paused now.
			if(gameInterface.play.activeSelf){
				isNeedPlayAfterClose = false;
				
			}
			else{
				isNeedPlayAfterClose = true;
			}
			gameInterface.pauseGame();
		}

		void OnDisable(){
			IsShow = false;
			if(isNeedPlayAfterClose) gameInterface.playGame();
		}
	
		// Update is called once per frame
		void Update () 
		{	if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(IsShow)CloseMenu();
			}
		}

		public void CloseMenu(){
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Flips the animator's showDonate flag, switching between the bonus view and the donate
		/// view.
		/// </summary>
		public void SwitchMagazine(){
			
			if(!bonusMenuAnimator.GetBool("showDonate")){
				bonusMenuAnimator.SetBool("showDonate",true);
			}
			else{
				bonusMenuAnimator.SetBool("showDonate",false);
				
			}
		}

		private void LoadXMLdonateInfo()
		{
			TextAsset donateText = (TextAsset)Resources.Load("magazine_info/donate",typeof(TextAsset));
			XmlDocument donateXml = new XmlDocument();
			// With no resolver, the XmlDocument does not fetch external DTDs or entities.
			donateXml.XmlResolver = null;
			donateXml.LoadXml(donateText.text);
			valuesDonate = new List<int>();
			pricesDonate = new List<float>();

			foreach (XmlElement captailElement in donateXml.SelectNodes("donate/donateItem"))
			{
				
				valuesDonate.Add (int.Parse(captailElement.GetAttribute("value")));
				// Parsed with the invariant culture, so a price such as 0.99 reads the same on any
				// device locale.
				pricesDonate.Add(float.Parse(captailElement.GetAttribute("price"), System.Globalization.CultureInfo.InvariantCulture));
				// XML entries beyond the number of itemDonate slots are still stored, but no label
				// shows them.
				if(pricesDonate.Count-1<itemDonate.Count)
				{
					// The string stored at index 4 is compared with "ERROR". On a match, the XML
					// price plus "$" is shown. Otherwise the stored string for this index is
					// shown, with a smaller, unwrapped font and a resized background.
					if(PrefManager.GetStringPref(PrefManager.stringItemDonate,4)=="ERROR")
					{
						 (itemDonate[pricesDonate.Count-1].moneyText).text = pricesDonate[pricesDonate.Count-1].ToString()+ "$";
					}
					else
					{
						itemDonate[pricesDonate.Count-1].moneyText.transform.parent.GetComponent<RectTransform>().sizeDelta = moneyBgSize;
						itemDonate[pricesDonate.Count-1].moneyText.fontSize = 17.5f;
						itemDonate[pricesDonate.Count-1].moneyText.characterSpacing = -2;
						itemDonate[pricesDonate.Count-1].moneyText.enableWordWrapping = false;
						(itemDonate[pricesDonate.Count-1].moneyText).text = PrefManager.GetStringPref(PrefManager.stringItemDonate,pricesDonate.Count-1);
					}
					
					
					(itemDonate[pricesDonate.Count-1].valueText).text = "+"+valuesDonate[pricesDonate.Count-1].ToString();
				}
				
			}
			
		}

		/// <summary>
		/// Adds to the in-memory shop money and label only. Nothing is written to prefs here.
		/// </summary>
		public void UpdateAfterDonate(int price)
		{
			magazineMoney += price;
			magazineMoneyText.text = magazineMoney.ToString();
		}

		private void LoadXMLbonusInfo()
		{
			TextAsset bonusText = (TextAsset)Resources.Load("game_info/bonus_info",typeof(TextAsset));
			XmlDocument bonusXml = new XmlDocument();
			bonusXml.XmlResolver = null;
			bonusXml.LoadXml(bonusText.text);
			values = new List<int>();
			prices = new List<int>();

			// Price multiplier. For example, with the ExpirienceLevel pref present and idLevel 25,
			// k is 25/10 + 1 = 3, so a base price of 50 becomes 150.
			int k = 1;
			if(PrefManager.HasPref(PrefManager.ExpirienceLevel)) k = PreLoadSceneController.idLevel/10 + 1;

			foreach (XmlElement captailElement in bonusXml.SelectNodes("magazine_bonus/bonus"))
			{
				int val = int.Parse(captailElement.GetAttribute("value"));
				int mod = 1;
				// An XML value of 3 grows by idLevel/8 using integer division. At idLevel 17 it
				// becomes 3 + 2 = 5.
				if(val==3)
				{
					mod = PreLoadSceneController.idLevel/8;
					val += mod;
				}

				// An XML value of 100 is scaled by idLevel/8 + 1. At idLevel 17 it becomes 100 × 3
				// = 300.
				if(val==100)
				{
					mod = PreLoadSceneController.idLevel/8 + 1;
					val *= mod;
				}

				// Each XML bonus entry needs a matching slot in item, since the labels below index
				// item by the same position.
				values.Add (val);
				prices.Add(int.Parse(captailElement.GetAttribute("price")) * k);
				
				(item[prices.Count - 1].moneyPromoText).text = prices[prices.Count-1].ToString();
				(item[prices.Count - 1].moneyText).text = prices[prices.Count-1].ToString();
				(item[prices.Count - 1].valueAdText).text = "+"+values[prices.Count - 1].ToString();
				(item[prices.Count - 1].valueText).text = "+"+values[prices.Count - 1].ToString();
				(item[prices.Count - 1].valuePromoText).text = "+"+values[prices.Count - 1].ToString();
				
			}

		}

		/// <summary>
		/// Valid only after LoadXMLbonusInfo has filled values.
		/// </summary>
		public int GetLifeValue(){
			return values[0];
		}

		/// <summary>
		/// When ads are not initialized, every item shows its first child and hides its second.
		/// </summary>
		private void IsAdvertisementActive(){
			if(!Advertisement.isInitialized)
			{
				for(int i=0;i<item.Count;i++){
					item[i].transform.GetChild(0).gameObject.SetActive(true);
					item[i].transform.GetChild(1).gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Rebuilds a saved price from its purchase count. Mathf.Pow returns a float, which is cast
		/// to int. For a base of 50 and num 3, the price becomes 50 × 8 = 400.
		/// </summary>
		private void UpdatePricesAfterAutoSave(int idPrice,int num)
		{
			prices[idPrice] *= (int)Mathf.Pow(2,num);			
			(item[idPrice].moneyPromoText).text = prices[idPrice].ToString();
			(item[idPrice].moneyText).text = prices[idPrice].ToString();
			// After any saved purchase, the slot shows its first child and hides its second, as
			// IsAdvertisementActive does.
			if(num>0)
			{
				item[idPrice].transform.GetChild(0).gameObject.SetActive(true);
				item[idPrice].transform.GetChild(1).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Saves the four counters. LoadParametrs reads them back only when the AutoSaveIdLevel
		/// pref exists.
		/// </summary>
		public void AutoSaveValues(){
			PrefManager.SetPref(PrefManager.AutoSaveNumBuyBonusLife,numBuyLife);
			PrefManager.SetPref(PrefManager.AutoSaveNumBuyBonusMoney,numBuyMoney);
			PrefManager.SetPref(PrefManager.AutoSaveNumBuyBonusDamage,numBuyDamage);
			PrefManager.SetPref(PrefManager.AutoSaveNumBuyBonusSpeed,numBuySpeed);
		}
		/// <summary>
		/// Покупка за игровую валюту
		/// </summary>

		public void GetLiveForMoney()
		{ 
			// For example, with 120 money and a price of 100, the player gains values[0] lives,
			// keeps 20 money, and the next price is 200.
			if(magazineMoney>=prices[0])
			{
				interface_controller.life += values[0];
				interface_controller.setLife();
				interface_controller.earnLifeByBonus += values[0];
				magazineMoney -= prices[0];
				prices[0] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[0].moneyPromoText).text = prices[0].ToString();
				(item[0].moneyText).text = prices[0].ToString();
				PrefManager.SetPref(PrefManager.MagazineMoney,magazineMoney);
				numBuyLife+=1;
			}
			else
			{
				// When money is short, nothing is charged. The recommend-donate button is shown
				// with the price needed.
				recomendDonateButton.Activate(prices[0]);
			}
		}

		public void ShowPromoForLife(){
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResultForLife;
			Advertisement.Show("rewardedVideo", options);
		}

		/// <summary>
		/// A finished ad grants the bonus without charging money. The price still doubles and the
		/// pref counting watched ads goes up by one. Skipped and failed results change nothing.
		/// </summary>
		void HandleShowResultForLife (ShowResult result)
		{
			switch (result)
			{
			case ShowResult.Finished:
				interface_controller.life += values[0];
				interface_controller.setLife();
				interface_controller.earnLifeByBonus += values[0];
				prices[0] *= 2;

				(item[0].moneyPromoText).text = prices[0].ToString();
				(item[0].moneyText).text = prices[0].ToString();
				PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
				numBuyLife+=1;
				
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}
		}


		public void GetMoneyForMoney()
		{ 
			
			if(magazineMoney>=prices[1])
			{
				// Adds values[1] to the current in-game money through setMoney, so the money
				// display is refreshed.
				interface_controller.setMoney(values[1]+interface_controller.money);
				magazineMoney -= prices[1];
				prices[1] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[1].moneyPromoText).text = prices[1].ToString();
				(item[1].moneyText).text = prices[1].ToString();
				PrefManager.SetPref(PrefManager.MagazineMoney,magazineMoney);
				numBuyMoney+=1;
			}
			else
			{
				recomendDonateButton.Activate(prices[1]);
			}
		}
		
		public void ShowPromoForMoney(){
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResultForMoney;
			Advertisement.Show("rewardedVideo", options);
		}

		void HandleShowResultForMoney (ShowResult result)
		{
			switch (result)
			{
			case ShowResult.Finished:
				interface_controller.setMoney(values[1]+interface_controller.money);
				prices[1] *= 2;
				(item[1].moneyPromoText).text = prices[1].ToString();
				(item[1].moneyText).text = prices[1].ToString();
				PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
				numBuyMoney+=1;
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}
		}

		public void GetDamageForMoney()
		{ 
			
			if(magazineMoney>=prices[2])
			{
				// Damage and speed go through the slot's SpecialBonusButton via AddBonus. Nothing
				// is added if no button is linked.
				item[2].AddBonus();
				
				magazineMoney -= prices[2];
				prices[2] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[2].moneyPromoText).text = prices[2].ToString();
				(item[2].moneyText).text = prices[2].ToString();
				PrefManager.SetPref(PrefManager.MagazineMoney,magazineMoney);
				numBuyDamage+=1;
			}
			else
			{
				recomendDonateButton.Activate(prices[2]);
			}
		}

		public void ShowPromoForDamage(){
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResultForDamage;
			Advertisement.Show("rewardedVideo", options);
		}

		/// <summary>
		/// Like the life handler, but the bonus is applied through item[2].AddBonus.
		/// </summary>
		void HandleShowResultForDamage (ShowResult result)
		{
			switch (result)
			{
			case ShowResult.Finished:
				item[2].AddBonus();
				prices[2] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[2].moneyPromoText).text = prices[2].ToString();
				(item[2].moneyText).text = prices[2].ToString();
				PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
				numBuyDamage+=1;
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}
		}

		public void GetSpeedForMoney()
		{ 
			
			if(magazineMoney>=prices[3])
			{
				item[3].AddBonus();
				magazineMoney -= prices[3];
				prices[3] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[3].moneyPromoText).text = prices[3].ToString();
				(item[3].moneyText).text = prices[3].ToString();
				PrefManager.SetPref(PrefManager.MagazineMoney,magazineMoney);
				numBuySpeed+=1;
			}
			else
			{
				recomendDonateButton.Activate(prices[3]);
			}
		}

		public void ShowPromoForSpeed(){
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResultForSpeed;
			Advertisement.Show("rewardedVideo", options);
		}

		/// <summary>
		/// Like the damage handler, but uses slot 3 and the speed counter.
		/// </summary>
		void HandleShowResultForSpeed (ShowResult result)
		{
			switch (result)
			{
			case ShowResult.Finished:
				item[3].AddBonus();
				prices[3] *= 2;
				magazineMoneyText.text = magazineMoney.ToString();
				(item[3].moneyPromoText).text = prices[3].ToString();
				(item[3].moneyText).text = prices[3].ToString();
				
				PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
				numBuySpeed+=1;
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}
		}

	}
