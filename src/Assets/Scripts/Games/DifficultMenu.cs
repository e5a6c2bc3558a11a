using UnityEngine;

// Меню сложности на экране выбора уровня: -1 нереальная, 0 сложная, 1 нормальная, 2 лёгкая.
// Нереальная видна только на уровне, где её открыла победа (WinGameMenu пишет UnlockLevelUnreal_)
public class DifficultMenu : MonoBehaviour
{
    public GameObject unrealButton;

    void Start()
    {
        // A saved choice replaces the current DIFFICULT; with no saved key the value already in
        // GameParametrs stays.
        if (PrefManager.HasPref(PrefManager.Difficult))
        {
            GameParametrs.DIFFICULT = PrefManager.GetIntPref(PrefManager.Difficult);
        }
    }

    public void IsUnrealUnlock(int levelId)
    {
        bool isUnlock = PrefManager.GetIntPref(PrefManager.UnlockLevelUnreal, levelId) == 1;
        unrealButton.SetActive(isUnlock);
        // A locked level must not keep unreal (-1) selected while its button is hidden, so it
        // falls back to hard (0).
        if (!isUnlock && GameParametrs.DIFFICULT == -1)
        {
            SetDifficult(0);
        }
    }

    public void SetDifficult(int difficult)
    {
        fps_Controller.Activate(0.5f);
        GameParametrs.DIFFICULT = difficult;
        PrefManager.SetPref(PrefManager.Difficult, difficult);
    }
}
