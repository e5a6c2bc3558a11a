/*
 * Fills one level card in the selection list from saved progress: background art, level number,
 * best score, remaining lives and earned medals. Load does its work once per instance, guarded by
 * isLoad, and shows only a lock when the previous level has no saved score. SetVisible turns the
 * card's image and text components on or off without deactivating objects, with null checks for
 * the optional shadow and rank images.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChooseSceneLevelController : MonoBehaviour {
    /// <summary>
    /// Zero-based: the card displays idLevel + 1, and the saved score of idLevel - 1 unlocks it.
    /// </summary>
    public int idLevel;
    public Image bgImage;
    public Image sObjImage;
    public Image shadowImage;
    public Image lockImage;
    public Image chooseImage;
    public Image unChooseImage;
    public Image rankImage;
    public TextMeshProUGUI levelNumText;
    public TextMeshProUGUI levelTitleText;
    public TextMeshProUGUI levelScoreText;
    public TextMeshProUGUI levelScoreTitleText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI liveText;
    public GameObject lockGameObject;
    /// <summary>
    /// Only components are toggled, so the card's layout and its loaded sprites and texts stay in
    /// place. rankText is switched only together with rankImage, so it may be left unset on a card
    /// that has no rank image.
    /// </summary>
    public void SetVisible(bool visible)
    {
        bgImage.enabled = visible;
        sObjImage.enabled = visible;
        if(shadowImage!=null) shadowImage.enabled = visible;
        levelNumText.enabled = visible;
        levelScoreText.enabled = visible;
        liveText.enabled = visible;
        lockImage.enabled = visible;
        chooseImage.enabled = visible;
        unChooseImage.enabled = visible;
        if(rankImage!=null)
        {
            rankImage.enabled = visible;
            rankText.enabled  = visible;
        }
        levelTitleText.enabled = visible;
        levelScoreTitleText.enabled = visible;

        bronzeDiffImage.enabled = visible;
        silverDiffImage.enabled = visible;
        goldDiffImage.enabled = visible;
        brillDiffImage.enabled = visible;
        liveImage.enabled = visible;
    }

    /// <summary>
    /// Set on both the locked and the loaded path, so any later call to Load returns at once even
    /// if progress has changed since.
    /// </summary>
    private bool isLoad;

    public Image bronzeDiffImage;
    public Image silverDiffImage;
    public Image goldDiffImage;
    public Image brillDiffImage;

    public Image liveImage;

    public void Load()
    {
    	if(!isLoad)
    	{
    		// Level 0 is always open; any other level stays locked until the previous level has a
    		// saved score.
    		if(!PrefManager.HasPref(PrefManager.LevelScore,idLevel-1) && idLevel!=0)
	        {
	            // All children are hidden first and the lock object is switched on afterwards, so
	            // the lock stays visible even if it is one of those children.
	            for(int i=0;i<transform.childCount;i++)
	            {
	                transform.GetChild(i).gameObject.SetActive(false);
	            }
	            lockGameObject.SetActive(true);
	            isLoad = true;
	            return;
	        }

	        // Art is read from Resources under gfx/levels/level_<idLevel>/. A missing file yields
	        // a null sprite and does not stop the load.
	        Sprite temp = Resources.Load<Sprite>("gfx/levels/level_"+idLevel+"/bg");
	        bgImage.sprite = temp;
	        temp = Resources.Load<Sprite>("gfx/levels/level_"+idLevel+"/sObjNew");
	        sObjImage.sprite = temp;
	        if(shadowImage!=null)
	        {
	            temp = Resources.Load<Sprite>("gfx/levels/level_"+idLevel+"/shadow");
	            shadowImage.sprite = temp;
	        }

	        levelNumText.text = (idLevel+1).ToString();
	        if(PrefManager.HasPref(PrefManager.LevelScore,idLevel)){
	            levelScoreText.text = PrefManager.GetIntPref(PrefManager.LevelScore,idLevel).ToString();
	        }else{
	            // With no saved score, the whole score panel (the text's parent) is hidden instead
	            // of showing an empty value.
	            levelScoreText.transform.parent.gameObject.SetActive(false);
	        }

	        // Lives are shown as end/start, so ending with 18 of 20 gives "18/20"; both values
	        // must be saved.
	        if(PrefManager.HasPref(PrefManager.StartLiveLevel,idLevel) && 
	        	PrefManager.HasPref(PrefManager.EndLiveLevel,idLevel))
	        {
	            liveText.text = PrefManager.GetIntPref(PrefManager.EndLiveLevel,idLevel).ToString()
	                            + "/"
	                            + PrefManager.GetIntPref(PrefManager.StartLiveLevel,idLevel).ToString();

	            // Each medal image turns white only if its flag is saved; the others keep the
	            // color set in the editor.
	            if(PrefManager.HasPref(PrefManager.IsBronzeLevel,idLevel)){
	                bronzeDiffImage.color = Color.white;
	            }

	            if(PrefManager.HasPref(PrefManager.IsSilverLevel,idLevel)){
	                silverDiffImage.color = Color.white;
	            }

	            if(PrefManager.HasPref(PrefManager.IsGoldLevel,idLevel)){
	                goldDiffImage.color = Color.white;
	            }

	            if(PrefManager.HasPref(PrefManager.IsBrillLevel,idLevel)){
	                brillDiffImage.color = Color.white;
	            }
	        }else{
	            // Without life data, both the lives panel and the medals' parent object are
	            // hidden.
	            liveText.transform.parent.gameObject.SetActive(false);
	            brillDiffImage.transform.parent.gameObject.SetActive(false);
	        }

	        isLoad = true;
    	}
    }
}
