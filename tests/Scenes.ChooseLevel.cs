// choose_level_menu: the level list (ChooseLevelController, ScrollSnap, level cards), difficulty, Play/Load/Back,
// the play-time reward, the rate popup and the hand hints, built with the fields the scene sets.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Height of each grid cell (cells are 600 wide), with one card per cell.
    /// </summary>
    public const float LevelCardSize = 100f;
    /// <summary>
    /// Every medal image starts in this grey, so a medal still this colour has not been changed by
    /// the card's code.
    /// </summary>
    public static readonly Color UnearnedMedal = new Color(0.3f, 0.3f, 0.3f, 1f);

    public class ChooseLevelMenu
    {
        public ChooseLevelController list;
        public ScrollSnap scroll;
        public DifficultMenu difficult;
        public ChooseSceneController buttons;
        /// <summary>
        /// This list object is handed to the scroll snap, so cards added after that assignment are
        /// seen by the scroll too.
        /// </summary>
        public List<ChooseSceneLevelController> cards = new List<ChooseSceneLevelController>();

        /// <summary>
        /// Only the cards get a parent: they sit under the level list in id order, 0 to cardCount -
        /// 1, and list.levels holds their RectTransforms in the same order.
        /// </summary>
        public ChooseLevelMenu(int cardCount)
        {
            list = Add<ChooseLevelController>("Levels", null, typeof(RectTransform), typeof(GridLayoutGroup));
            list.GetComponent<GridLayoutGroup>().cellSize = new Vector2(600f, LevelCardSize);
            list.levels = new List<RectTransform>();
            scroll = Add<ScrollSnap>("Scroll", null);
            scroll.content = list.GetComponent<RectTransform>();
            scroll.levels = cards;
            for (int i = 0; i < cardCount; i++) cards.Add(Card(list.transform, i));
            foreach (ChooseSceneLevelController card in cards) list.levels.Add(card.GetComponent<RectTransform>());
            difficult = Add<DifficultMenu>("Difficult", null);
            difficult.unrealButton = new GameObject("Unreal");
            list.difficultMenu = difficult;
            list.specialTitle = Add<Animator>("SpecialTitle", null).gameObject;
            list.scrollerLevels = scroll;
            buttons = Add<ChooseSceneController>("Buttons", null);
            buttons.fade = Fade();
            // One Play animator and one Load animator, each shared by the button handler and the
            // level list.
            buttons.playAnimator = list.playAnimator = Add<Animator>("Play", null);
            buttons.loadAnimator = list.loadAnimator = Add<Animator>("Load", null);
        }

        // drag the list by dy with the mouse, release it and let it snap
        public void Drag(float dy)
        {
            Host.MouseDown(0, Vector3.zero);
            Host.Frame();
            Host.MouseMove(new Vector3(0f, dy, 0f));
            Host.Frame();
            Host.MouseUp(0, new Vector3(0f, dy, 0f));
            Host.Frames(30);
        }

        /// <summary>
        /// Looks for T first, so a T already created by the types in more is returned rather than
        /// added twice: Add&lt;Animator&gt;("x", null, typeof(Animator)) returns the constructed
        /// Animator. This SetParent keeps world position.
        /// </summary>
        internal static T Add<T>(string name, Transform parent, params System.Type[] more) where T : Component
        {
            GameObject go = new GameObject(name, more);
            if (parent != null) go.transform.SetParent(parent);
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        /// <summary>
        /// Each card starts with its four medals grey and its lock object inactive.
        /// </summary>
        static ChooseSceneLevelController Card(Transform parent, int id)
        {
            ChooseSceneLevelController c = Add<ChooseSceneLevelController>("Level_" + id, parent, typeof(RectTransform), typeof(Animator));
            c.idLevel = id;
            c.bgImage = Add<Image>("bg", c.transform);
            c.sObjImage = Add<Image>("sObj", c.transform);
            c.shadowImage = Add<Image>("shadow", c.transform);
            c.chooseImage = Add<Image>("choose", c.transform);
            c.unChooseImage = Add<Image>("unChoose", c.transform);
            c.levelNumText = Add<TextMeshProUGUI>("num", c.transform);
            c.levelTitleText = Add<TextMeshProUGUI>("title", c.transform);
            Transform score = new GameObject("Score").transform;
            score.SetParent(c.transform);
            c.levelScoreText = Add<TextMeshProUGUI>("value", score);
            c.levelScoreTitleText = Add<TextMeshProUGUI>("title", score);
            Transform lives = new GameObject("Lives").transform;
            lives.SetParent(c.transform);
            c.liveText = Add<TextMeshProUGUI>("value", lives);
            c.liveImage = Add<Image>("ico", lives);
            Transform medals = new GameObject("Medals").transform;
            medals.SetParent(c.transform);
            c.bronzeDiffImage = Add<Image>("bronze", medals);
            c.silverDiffImage = Add<Image>("silver", medals);
            c.goldDiffImage = Add<Image>("gold", medals);
            c.brillDiffImage = Add<Image>("brill", medals);
            foreach (Image medal in medals.GetComponentsInChildren<Image>()) medal.color = UnearnedMedal;
            c.lockImage = Add<Image>("Lock", c.transform);
            c.lockGameObject = c.lockImage.gameObject;
            c.lockGameObject.SetActive(false);
            return c;
        }
    }

    // opens choose_level_menu as the scene would be loaded
    public static ChooseLevelMenu ChooseLevel(int cardCount = 3)
    {
        ChooseLevelMenu menu = null;
        // The handler stays subscribed, and the menu == null check stops later loads of
        // choose_level_menu from building a second set. The value is read right after LoadScene,
        // so it is null if the event has not fired by then.
        Host.SceneLoaded += scene => { if (scene == SceneSwitcher.chooseSceneName && menu == null) menu = new ChooseLevelMenu(cardCount); };
        Host.LoadScene(SceneSwitcher.chooseSceneName);
        return menu;
    }

    // the reward icon with its panel and the play-time counter kept across scenes
    public static RewardIcoController RewardIco(params int[] rewards)
    {
        RewardIcoController ico = null;
        Host.Build(() =>
        {
            // No reference is kept to this one; the ico and the panel are wired to each other
            // below.
            ChooseLevelMenu.Add<TimeToRewardController>("TimeToReward", null);
            RewardPanelController panel = ChooseLevelMenu.Add<RewardPanelController>("RewardPanel", null, typeof(Animator));
            // A copy of rewards, so later changes to the caller's array do not reach the panel.
            panel.rewards = new List<int>(rewards);
            panel.rewardText = ChooseLevelMenu.Add<TextMeshProUGUI>("Text", panel.transform);
            ico = ChooseLevelMenu.Add<RewardIcoController>("RewardIco", null);
            ico.fillImage = ChooseLevelMenu.Add<Image>("Fill", ico.transform);
            ico.rewardPanel = panel;
        });
        return ico;
    }

    public static RatePanelController RatePanel()
    {
        RatePanelController rate = null;
        Host.Build(() => rate = ChooseLevelMenu.Add<RatePanelController>("RatePanel", null, typeof(Animator)));
        return rate;
    }

    // a hint with the next hint (hidden), an object it hides when taken, and one it hides while shown
    public static HandAdviceController HandAdvice(AdviceName name)
    {
        HandAdviceController hint = null;
        Host.Build(() =>
        {
            hint = ChooseLevelMenu.Add<HandAdviceController>("Hand_" + name, null);
            hint.adviceName = name;
            // Starts inactive and is listed as the hint's only next hint.
            GameObject next = new GameObject("NextHand");
            next.SetActive(false);
            hint.nextAdvice = new List<GameObject> { next };
            hint.disableObject = new List<GameObject> { new GameObject("HiddenWhenTaken") };
            hint.disableObjectUndoShow = new List<GameObject> { new GameObject("HiddenWhileShown") };
        });
        return hint;
    }
}
