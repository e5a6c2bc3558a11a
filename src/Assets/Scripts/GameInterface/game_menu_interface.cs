/*
 * Runs the pause menu. Opening it clears the shared GameParametrs.ISPLAY flag and hides the game
 * interface through its animator. Closing it restores the flag to its earlier value and shows the
 * interface again. The menu also toggles music and sound effects, saving each choice to prefs. It
 * starts restart or exit scene switches through the fade controller.
 */
using UnityEngine;

	public class game_menu_interface : MonoBehaviour {

		public static bool isShow = false;
		public GameObject soundOn;
		public GameObject soundOff;
		public GameObject effectOn;
		public GameObject effectOff;

		public FadeController fade;
		public Animator gameInterface;

	/// <summary>
	/// True when play was already stopped as the menu opened, so closing the menu leaves ISPLAY
	/// false.
	/// </summary>
	private bool isStopUndoCallMenu;

		void OnEnable(){
			isShow = true;
			if(GameParametrs.ISPLAY){
				isStopUndoCallMenu = false;
			}
			else{
				isStopUndoCallMenu = true;
			}
			// Other scripts read ISPLAY, for example gun reload timers stop advancing while it is
			// false.
			GameParametrs.ISPLAY = false;
			gameInterface.SetBool("show",false);
			if(!GameParametrs.ISSOUND){
				soundOff.SetActive(true);
				soundOn.SetActive(false);
			}
			else{
				soundOff.SetActive(false);
				soundOn.SetActive(true);
			}
			if(!GameParametrs.ISEFFECT){
				effectOff.SetActive(true);
				effectOn.SetActive(false);
			}
			else{
				effectOff.SetActive(false);
				effectOn.SetActive(true);
			}
		}

		void OnDisable(){
			isShow = false;
			if(!isStopUndoCallMenu){
				GameParametrs.ISPLAY = true;
			}
			else{
				GameParametrs.ISPLAY = false;
			}	
			gameInterface.SetBool("show",true);		
		}

		public void resumeGame(){
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Does nothing while a fade is running, that is while FadeController.isClose is false.
		/// Time scale is reset to 1 before the switch, so the next scene does not start paused.
		/// Which scene loads depends on whether the UnlockLevel pref exists.
		/// </summary>
		public void restartGame(){
			if(FadeController.isClose)
			{
				camera_controller.SetTimeScale(1);
				
				if(PrefManager.HasPref(PrefManager.UnlockLevel))
				{	
					StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));

				}
				else
				{
					StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
				}
			}
		}

		public void exitGame(){
			if(FadeController.isClose)
			{
				camera_controller.SetTimeScale(1);
				StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
			}
		}

		public void muteMusic(){
			// The music object may be absent, so its AudioSource is touched only when it is found.
			GameObject music  = GameObject.Find("Sound Track");
			if(GameParametrs.ISSOUND){
				soundOff.SetActive(true);
				soundOn.SetActive(false);
				GameParametrs.ISSOUND = false;
				PrefManager.SetPref(PrefManager.SoundMusic,0);
				if(music!=null) music.GetComponent<AudioSource>().enabled = false;
				// The return is needed: the first branch sets ISSOUND to false, so without it the
				// second branch would run too and turn music back on.
				return;
			}
			if(!GameParametrs.ISSOUND){
				soundOff.SetActive(false);
				soundOn.SetActive(true);
				GameParametrs.ISSOUND = true;
				PrefManager.SetPref(PrefManager.SoundMusic,1);
				if(music!=null) music.GetComponent<AudioSource>().enabled = true;
				return;
			}
		}

		public void muteEffect(){
			if(GameParametrs.ISEFFECT){
				effectOff.SetActive(true);
				effectOn.SetActive(false);
				GameParametrs.ISEFFECT = false;
				PrefManager.SetPref(PrefManager.SoundEffect,0);
			
				// Returns for the same reason as in muteMusic: otherwise the second check would
				// undo the change.
				return;
			}
			if(!GameParametrs.ISEFFECT){
				effectOff.SetActive(false);
				effectOn.SetActive(true);
				GameParametrs.ISEFFECT = true;
				PrefManager.SetPref(PrefManager.SoundEffect,1);
			
				return;
			}
		}

	}
