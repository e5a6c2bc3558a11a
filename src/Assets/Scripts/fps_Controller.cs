/*
 * Keeps one static frame rate: 30 in menus, the saved in-game rate in levels, and 60 while an
 * Activate window is open. Each setter ends in GetTargetFPS, which picks the rate and writes
 * Application.targetFrameRate; nothing here calls it on a timer, so a window ends only when it
 * runs again.
 */
using UnityEngine;

// Частота кадров: в меню низкая (бережём батарею) и нормальная на время анимации интерфейса (Activate),
// в уровне та, что сохранил контроль лагов camera_controller (SetGameSaveFps)
public static class fps_Controller
{
    public const float TRAILRELATIONCOEF = 1f;

    private const int NORMALFPS = 60;
    private const int MENUFPS = 30;
    private const int MINFPS = 30;
    private const int SAVEMINFPS = 20;

    private static bool isMenu = true;
    private static int gameSaveFps = NORMALFPS;
    private static float activeUntil = 0f;

    public static void Activate(float seconds)
    {
        // Max keeps the longer window: Activate(2) at 10 s, then Activate(0.5) at 10.5 s, still
        // ends at 12 s.
        activeUntil = Mathf.Max(activeUntil, Time.unscaledTime + seconds);
        GetTargetFPS();
    }

    public static void StartParametrs(bool menu)
    {
        isMenu = menu;
        gameSaveFps = NORMALFPS;
        GetTargetFPS();
    }

    public static void SetGameSaveFps(int fps)
    {
        gameSaveFps = fps;
        GetTargetFPS();
    }

    public static int GetTargetFPS()
    {
        int fps = isMenu ? MENUFPS : gameSaveFps;
        if (Time.unscaledTime < activeUntil)
        {
            fps = NORMALFPS;
        }
        Application.targetFrameRate = fps;
        return fps;
    }

    public static int GetNormalFPS()
    {
        return NORMALFPS;
    }

    public static int GetMinFPS()
    {
        return MINFPS;
    }

    public static int GetSaveMinFPS()
    {
        return SAVEMINFPS;
    }
}
