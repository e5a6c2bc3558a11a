/*
 * Keeps its game object alive across scene loads from its first Start onward.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioInterfaceController : MonoBehaviour
{
    private AsyncOperation chooseScene;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
