/*
 * Localizes one TextMeshPro label and, for the first label to start, sets up the game language for
 * the whole run. The first run picks the language from the saved Language preference, or else from
 * the system language with Faroese mapped to English. It then caches the font asset, the material
 * path and the right-to-left flag named by that language's own entries in static fields. Every
 * label then swaps to that font, picks the matching material variant, and shows the entry whose
 * key is its enum member's name. Init runs the same code early, and the init flag turns every
 * later call, including Unity's own Start, into a no-op.
 */
using UnityEngine;
using System;
using SmartLocalization;
using TMPro;

public class Localization : MonoBehaviour
{
    /// <summary>
    /// Each member's name, through ToString, is the key looked up in the language data, so renaming
    /// a member changes which entry a label shows.
    /// </summary>
    public enum NameList
    {
        MainMenu_Play,
        MainMenu_Settings,
        MainMenu_Authors,
        MainMenu_Other,
        MainMenu_Exit,
        MainMenu_Back,

        MainMenu_Settings_Music,
        MainMenu_Settings_Effect,
        MainMenu_Settings_Language,

        MainMenu_About_Head,
        MainMenu_About_Design,
        MainMenu_About_Music,

        Choose_Advice_SpecialLevel,
        Choose_Difficult,
        Choose_Difficult_Unreal,
        Choose_Difficult_Hard,
        Choose_Difficult_Normal,
        Choose_Difficult_Easy,
        Choose_Level_Name,
        Choose_Level_Scores,
        Choose_Reward,

        Magazine_Advice_MaxLevel,
        Magazine_Advice_IncSpeed,
        Magazine_Advice_IncDamage,
        Magazine_Advice_IncAllSpeed,
        Magazine_Advice_IncAllDamage,
        Magazine_Advice_IncAll,
        Magazine_Advice_NotEnoughtExp,
        Magazine_Advice_NotEnoughtMoney,

        Game_Autosave,
        Game_Bonus,
        Game_DD_Activate,
        Game_DA_Activate,
        Game_Start_At,
        Game_Start_Press,

        Game_Menu_Resume,
        Game_Menu_Restart,
        Game_Menu_Load,

        Game_Win_Money,
        Game_Win,
        Game_Lose,

        Game_Advice_Exp,
        Game_Advice_Air,

        RateGame,
        SpecialOffer,
        GrandOffer,
        FenomenalOffer
    }

    private bool init = false;
    public NameList name = NameList.MainMenu_Play;
    /// <summary>
    /// Shared by every Localization label; while it is null the language has not been chosen in
    /// this run, so only the first label to start runs the setup block.
    /// </summary>
    public static LanguageManager lanMan = null;

    /// <summary>
    /// These three statics are filled once by the setup block and reused by every later label.
    /// </summary>
    static public TMP_FontAsset fontAsset = null;
    static public string materialPath = "";
    static public string fontName = "";

    static public bool isReverce = false;

    void Start()
    {
        if (!init)
        {
            if (lanMan == null)
            {
                isReverce = false;
                lanMan = LanguageManager.Instance;
                string systemLanguage = "";
                if (!PrefManager.HasPref(PrefManager.Language))
                {
                    // A Faroese system language is mapped to English rather than checked for
                    // support.
                    if (!lanMan.GetSystemLanguageEnglishName().Equals("Faroese"))
                    {
                        systemLanguage = lanMan.GetSystemLanguageEnglishName();
                        if (lanMan.IsLanguageSupportedEnglishName(systemLanguage))
                        {
                            lanMan.ChangeLanguage(lanMan.GetSupportedSystemLanguageCode());
                        }
                        // The system code is saved whether or not the support check passed, so on
                        // the next launch the saved-preference branch is taken.
                        PrefManager.SetPref(PrefManager.Language, lanMan.GetSupportedSystemLanguageCode());
                    }
                    else
                    {
                        systemLanguage = "English";
                        if (lanMan.IsLanguageSupportedEnglishName(systemLanguage))
                        {
                            lanMan.ChangeLanguage(LanguageListGameSupport.en.ToString());
                        }
                        PrefManager.SetPref(PrefManager.Language, LanguageListGameSupport.en.ToString());
                    }
                }
                else
                {
                    // A saved choice always overrides the system language.
                    lanMan.ChangeLanguage(PrefManager.GetStringPref(PrefManager.Language));
                }

                // "Font_name" and "RTL" are entries in the language data itself, so each language
                // chooses its own font and text direction.
                fontName = lanMan.GetTextValue("Font_name");
                if (lanMan.GetTextValue("RTL").Equals("YES"))
                {
                    isReverce = true;
                }

                fontAsset = (TMP_FontAsset)Resources.Load("Fonts/Font/" + fontName, typeof(TMP_FontAsset));
                // The path ends with the font name and a space so that a variant name can be
                // appended, for example font "Main" with variant "Outline" gives
                // "Fonts/Font/Main/Main Outline".
                materialPath = "Fonts/Font/" + fontName + "/" + fontName + " ";
            }

            string currentMaterialName = "";
            // Assumes the label's material is named "<font> <variant>"; removing the current font
            // name and its space leaves the variant, for example "Main Outline (Instance)" becomes
            // "Outline (Instance)".
            currentMaterialName = GetComponent<TextMeshProUGUI>().fontMaterial.name.Replace(GetComponent<TextMeshProUGUI>().font.name + " ", "");
            // Unity adds " (Instance)" to the names of per-renderer material copies, so it is
            // removed before the variant is used in a resource path.
            currentMaterialName = currentMaterialName.Replace(" (Instance)", "");


            GetComponent<TextMeshProUGUI>().font = fontAsset;
            GetComponent<TextMeshProUGUI>().fontMaterial = (Material)Resources.Load(materialPath + currentMaterialName, typeof(Material));
            GetComponent<TextMeshProUGUI>().text = lanMan.GetTextValue(name.ToString());
            GetComponent<TextMeshProUGUI>().isRightToLeftText = isReverce;

            init = true;
        }
    }

    /// <summary>
    /// Lets other code localize a label before Unity calls Start, for example right after creating
    /// or activating it.
    /// </summary>
    public void Init()
    {
        Start();
    }
}
