/*
 * Checks the start scene: run as the game's first scene, it signs in, stores "ERROR" for each of
 * five donate prices and moves on to the main menu; at start it also reads saved music and effect
 * settings back into the sound flags.
 */
using UnityEngine;
using Xunit;

public class FirstSceneTests : GameTest
{
    [Fact]
    public void FirstSceneSignsInWritesDonatePricesAndGoesOnToMainMenu()
    {
        LoadGame loadGame = null;
        Host.SceneLoaded += scene => { if (scene == SceneSwitcher.startSceneName) loadGame = Scenes.FirstScene(); };
        Host.LoadScene(SceneSwitcher.startSceneName);

        Assert.Equal(SceneSwitcher.mainMenuSceneName, RunUntilSceneChanges());
        Assert.True(GPSManager.ISAUTHENTICATE);
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("ERROR", PrefManager.GetStringPref(PrefManager.stringItemDonate, i));
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedSoundSettingsAreReadBackAtStart()
    {
        PrefManager.SetPref(PrefManager.SoundMusic, 0);
        PrefManager.SetPref(PrefManager.SoundEffect, 1);
        Host.SceneLoaded += scene => { if (scene == SceneSwitcher.startSceneName) Scenes.FirstScene(); };
        Host.LoadScene(SceneSwitcher.startSceneName);
        // The base constructor sets both flags to true, so after these two frames a false music
        // flag can only come from the saved 0.
        Host.Frames(2);

        Assert.False(GameParametrs.ISSOUND);
        Assert.True(GameParametrs.ISEFFECT);
    }
}
