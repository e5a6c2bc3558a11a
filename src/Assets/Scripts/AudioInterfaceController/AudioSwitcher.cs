using UnityEngine;

public class AudioSwitcher : MonoBehaviour
{
    /// <summary>
    /// The class carries just this flag; Start does nothing.
    /// </summary>
    public bool isMenuSound;
    // Start is called before the first frame update
    void Start()
    {
    }
}
