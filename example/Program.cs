// The start. Unity would load first_scene, whose one object holds LoadGame with its FadeController and title;
// this program builds that object, drives frames until the game switches to the next scene, and prints what happened.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Host.SceneLoaded += scene =>
        {
            Console.WriteLine("scene: " + scene);
            if (scene == SceneSwitcher.startSceneName)
            {
                LoadGame loadGame = new GameObject("LoadGame").AddComponent<LoadGame>();
                loadGame.fade = new GameObject("Fade", typeof(Image)).AddComponent<FadeController>();
                loadGame.title = new GameObject("Title");
                loadGame.title.SetActive(false);
            }
        };

        Host.LoadScene(SceneSwitcher.startSceneName);
        bool switched = Host.FramesUntil(() => Host.ActiveScene != SceneSwitcher.startSceneName, 600);
        Console.WriteLine(switched ? "first scene went on to " + Host.ActiveScene + " after " + Time.time.ToString("0.00") + " s" : "first scene did not go on");
        Console.WriteLine("Play Games signed in: " + GPSManager.ISAUTHENTICATE);
        Console.WriteLine("music: " + GameParametrs.ISSOUND + ", effects: " + GameParametrs.ISEFFECT);
        for (int i = 0; i < 5; i++)
        {
            Console.WriteLine(PrefManager.stringItemDonate + "_" + i + " = " + PrefManager.GetStringPref(PrefManager.stringItemDonate, i));
        }
        PlayerPrefs.Save();
    }
}
