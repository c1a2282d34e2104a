/*
 * Marks its game object to survive scene loads instead of being destroyed with the old scene.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
