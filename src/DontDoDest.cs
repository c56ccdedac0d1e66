/*
 * Carries this GameObject across scene loads, then destroys it two seconds later.
 */
using UnityEngine;

public class DontDoDest : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        Destroy(this.gameObject, 2);
    }
}
