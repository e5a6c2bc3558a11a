/*
 * Drives one build button in the game interface. Calling init with a type from 0 to 3 and an index
 * picks a parameter table and an icon prefab. It then spawns the icon, writes the price label and
 * caches the price. Each frame, the price turns red while in-game money is below it. A tap or an
 * Activate call shows the icon at the button, but only when no menu is open, the tutorial gate
 * passes, time is running and the reload has finished. StartReload blocks the button and fills the
 * reload image over timeReloading seconds of unpaused play.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

	public class button_gun_script : MonoBehaviour {

		private Transform cashTransform;
		private GameObject gun_ico;

		private int type;
		private int localType;

		private bool isInit = false;

		public GameObject priceText;
		public GameObject activeState;
		public GameObject closeState;
		public Sprite gun_ico_sprite;
		private TextMeshProUGUI priceTextCash;
		private Color startColor;
		public Color wrongColor = Color.red;
		/// <summary>
		/// A value of -1 means the price label could not be parsed, which turns off the color check
		/// in Update.
		/// </summary>
		private int price = -1;

		public Image reloadImage;
		private bool isReload = true;
		public float timeReloading = 10f;
		/// <summary>
		/// Open and Close do nothing until init has run.
		/// </summary>
		public void Close(){
		if(isInit){
				priceText.SetActive(false);
				activeState.SetActive(false);
				closeState.SetActive(true);
			}
		}
		public void Open(){
		if(isInit){
				priceText.SetActive(true);
				activeState.SetActive(true);
				closeState.SetActive(false);
			}
		}

		public void init(int type, int localType){
			this.type = type;
			this.localType = localType;
			cashTransform = transform;
			priceText.SetActive(true);
			activeState.SetActive(true);
			if(closeState != null) closeState.SetActive(false);
			Transform air = cashTransform.Find("Air");
			if(air != null) air.gameObject.SetActive(true);
			// Type 0 takes the first entry of the tower list for localType. Types 1 to 3 index
			// flat bomb, plane and bomb-help tables, and types 2 and 3 also pass this button to
			// the icon.
			if(type == 0){
				gun_ico = Instantiate(Resources.Load("prefabs/interface/game/gun_ico_2_0")as GameObject);
				gun_ico.GetComponent<GunIcoController2_0>().Init(0,localType,gun_ico_sprite);
				TextMeshProUGUI priceText = this.priceText.GetComponent<TextMeshProUGUI>();
				gun_parametrs gp = level_loader.towerParametrs[localType][0];
				priceText.text = gp.price.ToString ();
				activeState.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.5f;

			}
			if(type == 1){
				gun_ico = Instantiate(Resources.Load("prefabs/interface/game/gun_ico_2_0")as GameObject);
				gun_ico.GetComponent<GunIcoController2_0>().Init(1,localType,activeState.GetComponent<Image>().sprite);
				TextMeshProUGUI priceText = this.priceText.GetComponent<TextMeshProUGUI>();
				gun_parametrs gp = level_loader.bombParametrs[localType];
				priceText.text = gp.price.ToString ();
			}
			if(type == 2){
				gun_ico = Instantiate(Resources.Load("prefabs/interface/game/aim_air_ico_2_0")as GameObject);
				gun_ico.GetComponent<GunIcoController2_0>().Init(2,localType,activeState.GetComponent<Image>().sprite,this);
				TextMeshProUGUI priceText = this.priceText.GetComponent<TextMeshProUGUI>();
				gun_parametrs gp = level_loader.planeParametrs[localType];
				priceText.text = gp.price.ToString ();
			}
			if(type == 3){
				gun_ico = Instantiate(Resources.Load("prefabs/interface/game/aim_bomb_help_ico_2_0")as GameObject);
				gun_ico.GetComponent<GunIcoController2_0>().Init(3,localType,activeState.GetComponent<Image>().sprite,this);
				TextMeshProUGUI priceText = this.priceText.GetComponent<TextMeshProUGUI>();
				gun_parametrs gp = level_loader.bombHelpParametrs[localType];
				priceText.text = gp.price.ToString ();
			}
			isInit = true;

			// The label must parse as an integer. If it does not, or any lookup here throws, price
			// stays -1 and the price color is never changed.
			try{
				priceTextCash = priceText.GetComponent<TextMeshProUGUI>();
				price = int.Parse(priceTextCash.text);
				startColor = priceTextCash.color;
			}catch{
				price =-1;
			}

		}

		public void activateIco(){
			gun_ico.transform.position = transform.position;
			gun_ico.SetActive(true);

			// For towers, every active tower found three levels below level_factory.towers shows
			// its bound.
			if(type==0){
				for(int i=0;i<level_factory.towers.childCount;i++){
					for(int j=0;j<level_factory.towers.GetChild(i).childCount;j++){
						for(int k=0;k<level_factory.towers.GetChild(i).GetChild(j).childCount;k++){
							if(level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf){
								level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().visibleBound(true);
							}
						}
					}
				}
			}
		}

	void Update()
	{
		if(price != -1)
		{
			if(interface_controller.money < price) priceTextCash.color = wrongColor;
			else priceTextCash.color = startColor;
		}
	}

		public void StartReload(){
			
			StartCoroutine(WaitReloading());
		}

		/// <summary>
		/// Time is counted only while ISPLAY is true, so pauses do not shorten the reload. With
		/// timeReloading at 10, five seconds of play leave the image half filled. isReload stays
		/// false until the end, which blocks activation.
		/// </summary>
		private IEnumerator WaitReloading(){
			
			isReload = false;
			reloadImage.fillAmount = 0f;
			float time = 0f;
			bool firstFrame = true;
			while(time<timeReloading){
				yield return new WaitForEndOfFrame();
				if(GameParametrs.ISPLAY){
					if (firstFrame)
					{
						firstFrame = false;
					}
					time += Time.deltaTime;
					reloadImage.fillAmount = time/timeReloading;
				}
			}
			isReload = true;
		}

		public void OnMouseDown(){
		if(isInit && !game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow)
		{
			// Because && binds tighter than ||, this passes when the AdviceGameStartGame pref
			// exists. Without that pref, it passes only for the first tower button, and only while
			// the first tower object is inactive.
			if(PrefManager.HasPref(PrefManager.AdviceGameStartGame) || (type==0 && localType==0) && !level_factory.towers.GetChild(0).GetChild(0).GetChild(0).gameObject.activeSelf){
				if(Time.timeScale!=0 && isReload){
					activateIco();
				}
			}
		}
		}

		/// <summary>
		/// Uses the same checks as OnMouseDown, so that code or UI events can trigger the button
		/// without a mouse press.
		/// </summary>
		public void Activate(){
		if(isInit && !game_menu_interface.isShow && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.IsShow)
		{
			if(PrefManager.HasPref(PrefManager.AdviceGameStartGame) || (type==0 && localType==0) && !level_factory.towers.GetChild(0).GetChild(0).GetChild(0).gameObject.activeSelf){
				if(Time.timeScale!=0 && isReload){
					activateIco();
				}
			}
		}
		}



	}
