using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Advances the level and grants the player's power for AdMngr.
/// </summary>
public class GameManager : MonoBehaviour
{
    public string ToNextLvl;
    public int power;

    public void ProceedNext()
    {
        PlayerPrefs.SetInt("From", 1);
        SceneManager.LoadScene(ToNextLvl);
    }
    public void ExtraPwr(int en)
    {
        power += en;
    }
}
