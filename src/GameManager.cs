using UnityEngine;

/// <summary>
/// Carries the player's choices between scenes: the selected level and environment, pass and fail
/// streaks, ad counters and shop requests. The first instance survives scene loads; later ones
/// destroy themselves.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public int Selected_Level;
    public int Selected_Environment;
    public int Continous_Pass;
    public int Continous_Fail;
    public int Complete_Ad;
    public int Fail_Ad;
    public bool NextLevel;
    public bool isShop;
    public int gameplayshop;
    public int gameplayint;
    public int Tutorial_Play;
    public bool isArrowStay;

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
