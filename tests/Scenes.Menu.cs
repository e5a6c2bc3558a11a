// main_menu: the canvas (its Animator shows the panels) with the main, settings and authors panels, and the Sound Track.
using SmartLocalization.Editor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainMenuScene gathers the canvas animator, the three panel controllers and the fade that
/// MainMenu builds.
/// </summary>
public class MainMenuScene
{
    public Animator canvas;
    public main_menu_controller main;
    public settings_menu_controller settings;
    public AboutMenuController authors;
    public FadeController fade;
}

public static partial class Scenes
{
    public static MainMenuScene MainMenu()
    {
        MainMenuScene s = new MainMenuScene();
        // The canvas has a RectTransform and an Animator. The settings and authors controllers get
        // this animator as their canvas.
        s.canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Animator>();
        s.fade = Fade();
        s.settings = Obj("Settings", s.canvas.transform, typeof(RectTransform)).AddComponent<settings_menu_controller>();
        s.settings.canvas = s.canvas;
        s.settings.sound = Obj("Music", s.settings.transform, typeof(RectTransform)).AddComponent<Image>();
        s.settings.sound_off = Obj("Music Off", s.settings.transform, typeof(RectTransform)).AddComponent<Image>();
        s.settings.effect = Obj("Effect", s.settings.transform, typeof(RectTransform)).AddComponent<Image>();
        s.settings.effect_off = Obj("Effect Off", s.settings.transform, typeof(RectTransform)).AddComponent<Image>();
        // Only the on images of music and effects start active. The language panel starts
        // inactive.
        s.settings.sound_off.gameObject.SetActive(false);
        s.settings.effect_off.gameObject.SetActive(false);
        s.settings.languagePanel = Obj("Language", s.settings.transform, typeof(RectTransform)).AddComponent<Animator>();
        s.settings.languagePanel.gameObject.SetActive(false);
        // The main panel is built after settings, because it takes the settings controller and the
        // shared fade.
        s.main = Obj("Main", s.canvas.transform, typeof(RectTransform)).AddComponent<main_menu_controller>();
        s.main.fade = s.fade;
        s.main.settings = s.settings;
        s.authors = Obj("Authors", s.canvas.transform, typeof(RectTransform)).AddComponent<AboutMenuController>();
        s.authors.canvas = s.canvas;
        return s;
    }

    // the music, kept over scene loads by its AudioInterfaceController; silent until the settings allow it
    public static AudioSource SoundTrack()
    {
        // AudioInterfaceController is added when the object is created. The AudioSource is added
        // after it and disabled.
        GameObject track = new GameObject("Sound Track", typeof(AudioInterfaceController));
        AudioSource source = track.AddComponent<AudioSource>();
        source.enabled = false;
        return source;
    }

    public static LocalizationButtonLanguageChange LanguageButton(MainMenuScene s, LanguageListGameSupport code)
    {
        // The button is named after the language code and placed under the settings' language
        // panel, so MainMenu must have built s first. It shares the scene's fade.
        LocalizationButtonLanguageChange button = Obj(code.ToString(), s.settings.languagePanel.transform, typeof(RectTransform)).AddComponent<LocalizationButtonLanguageChange>();
        button.lanCode = code;
        button.fade = s.fade;
        return button;
    }

    // a button (ReverseText mirrors it for right-to-left languages) with its TMP label
    public static TextMeshProUGUI LocalizedLabel(Transform parent, Localization.NameList key)
    {
        // The returned label is the button's Text child. ReverseText sits on the parent button,
        // not on the label.
        GameObject button = Obj(key.ToString(), parent, typeof(RectTransform));
        button.AddComponent<ReverseText>();
        TextMeshProUGUI label = Obj("Text", button.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<Localization>().name = key;
        return label;
    }

    public static Text SmartLocalizedText(string key)
    {
        // The Text exists from creation. LocalizedText is added afterwards with the same key that
        // names the object.
        GameObject go = new GameObject(key, typeof(RectTransform), typeof(Text));
        go.AddComponent<LocalizedText>().localizedKey = key;
        return go.GetComponent<Text>();
    }

    public static Text OldText(string key)
    {
        // The object is named after the key, and the same key is given to text_scr's name.
        GameObject go = new GameObject(key, typeof(RectTransform), typeof(Text));
        go.AddComponent<text_scr>().name = key;
        return go.GetComponent<Text>();
    }
}
