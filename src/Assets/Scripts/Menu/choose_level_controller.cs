/*
 * Loads a level scene by name built from the number, so 3 loads "3_level", and records the number
 * in PreLoadSceneController.idLevel while the load runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class choose_level_controller : MonoBehaviour {

    //Страт загрузки сцены
    public void chooseLevel(int idLevel)
    {
        StartCoroutine(loadLevel(idLevel));
    }

    //Загрузка уровня
    IEnumerator loadLevel(int idLevel)
    {
        AsyncOperation async = Application.LoadLevelAsync(idLevel + "_level");
        PreLoadSceneController.idLevel = idLevel;
        yield return async;
    }


}
