/*
 * Keeps this GameObject alive across scene loads from its first frame.
 */
using UnityEngine;

public class DontDest : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
