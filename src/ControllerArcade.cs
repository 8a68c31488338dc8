/*
 * Runs one level of the arcade archery mode. Awake reads the selected level from GameManager and
 * sets the arrow count, required score, environment, spawn distance and which target (board,
 * animated pole or animated stand) is shown, and Start resets the run. Arrow's static OnHit and
 * OnFail events drive Hit and Fail, which update score, arrows, the aim and target combo bonuses
 * and the five-sector set; both end in ArrowCompleted, which spawns the next arrow and moves the
 * camera. Update ends the level as won once score reaches Required_Score, and UpdateArrowsCount
 * ends it as lost when arrows run out first.
 */
using System.Collections;
using System.Collections.Generic;
using static AdmobAds;
using Crosstales.RTVoice;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

[RequireComponent(typeof (GameController))]
public class ControllerArcade : MonoBehaviour
{
  public Shooter shooter;
  public GameObject PanelStart;
  public GameObject target;
  /// <summary>
  /// Consecutive yellow hits (score above 8) needed to switch the target bonus on.
  /// </summary>
  public int bonusTargetCombo = 3;
  /// <summary>
  /// Consecutive hits of any score needed to switch the aim bonus on.
  /// </summary>
  public int bonusAimCombo = 5;
  /// <summary>
  /// Number of throws the target bonus lasts once on, counted over hits and misses alike.
  /// </summary>
  public int bonusTargetLife = 3;
  /// <summary>
  /// Number of throws the aim bonus lasts once on, counted over hits and misses alike.
  /// </summary>
  public int bonusAimLife = 3;
  /// <summary>
  /// Set per level in Awake and copied into currentArrowsCount by ResetData; it stays 0 for a level
  /// number that no branch matches.
  /// </summary>
  private int startArrowsCount;
  public Text arrowsCountTxt;
  public Text scoreTxt;
  public Text bestScoreTxt;
  public Text FinalScoreValue;
  public Text pop_t_comboScore;
  public Text pop_t_targetScore;
  public Text pop_t_arrow;
  public Text pop_t_aim;
  public Text pop_t_big_target;
  public GameObject arrowIcon;
  public BoxCollider spawnCollider;
  public GameObject deadcollider;
  public GameObject hitPointUI;
  /// <summary>
  /// Index i of Sectors pairs with index i of sectorSprites, from white (lowest score band) to
  /// yellow (highest).
  /// </summary>
  public Color[] colors;
  public Image[] aimLamps;
  public Image[] targetLamps;
  public Image bonusTargetIcon;
  private bool hitRecord;
  public List<string> Sectors;
  public List<Image> sectorSprites;
  public Image bonusAimIcon;
  /// <summary>
  /// Captured from the first target lamp in ResetData, before any lamp is recoloured, and used to
  /// switch lamps back off.
  /// </summary>
  private Color lampDefaultColor;
  private int currentArrowsCount;
  private int score;
  private int comboScore;
  /// <summary>
  /// Yellow-hit streak; kept in step with comboHits_bonusTarget and cleared by a non-yellow hit or
  /// a miss.
  /// </summary>
  private int comboHits;
  private int comboYellowHits;
  private int comboHits_bonusTarget;
  private bool bonusTargetActive;
  private int bonusTargetThrows;
  private int comboHits_bonusAim;
  private bool bonusAimActive;
  private int bonusAimThrows;
  /// <summary>
  /// Best arcade score as it stood when the run began; zero means there was no earlier record to
  /// beat.
  /// </summary>
  private int lastRecord;
  public GameObject Animatedtarget;
  public RuntimeAnimatorController Anim_Up_Down;
  public RuntimeAnimatorController Anim_Side_Pose;
  public RuntimeAnimatorController Anim_Front_Back;
  /// <summary>
  /// Guard so Update schedules Level_Complete_Call only once, even though the win condition stays
  /// true on every later frame.
  /// </summary>
  private int level_suc_int;
  public string VoiceName;
  
  public Text Arcade_Starting_Text;
  public Text Objective_Title_Text;
  public GameObject Play_Button;
  public int Required_Score;
  public Text Required_Score_Text;
  
  public GameObject[] Wind_Img;
  public GameObject Target_Board, Target_Pole, Target_stand;
  
  public GameObject[] LevelsData;

  /// <summary>
  /// Arrow's events are static, so they are subscribed here and removed in OnDisable; otherwise the
  /// event would keep calling a disabled or destroyed controller.
  /// </summary>
  private void OnEnable()
  {
    Arrow.OnHit += Hit;
    Arrow.OnFail += Fail;
  }

  private void OnDisable()
  {
    Arrow.OnHit -= Hit;
    Arrow.OnFail -= Fail;
  }

  /// <summary>
  /// Per-level setup that must run before Start, because ResetData copies startArrowsCount and the
  /// spawn position set here. For a level outside 1 to 25 no branch runs, so startArrowsCount stays
  /// 0 and Required_Score keeps its Inspector value.
  /// </summary>
  void Awake()
  {
    // Set for every level before the branch chooses the level-specific values.
    GameManager.Instance.isArrowStay = true;
    
    Objective_Title_Text.text = "Level "+  GameManager.Instance.Selected_Level + " Objective";
    
    if (GameManager.Instance.Selected_Level == 1)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);
      
      startArrowsCount = 3;
      Required_Score =25;
      GameManager.Instance.Selected_Environment =0;
      
      // Only the x of the spawn point changes (34, 44 or 54 across levels); y and z are kept from
      // the scene.
      spawnCollider.transform.position = new Vector3(34, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
      print("ok");
    }
    else if (GameManager.Instance.Selected_Level == 2)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);
        
      startArrowsCount = 3;
      Required_Score = 27;
      GameManager.Instance.Selected_Environment = 0;

      spawnCollider.transform.position = new Vector3(34, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 3)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 4;
      Required_Score = 32;
      GameManager.Instance.Selected_Environment = 4;
      
      spawnCollider.transform.position = new Vector3(34, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      // Animated targets get a controller and a very slow playback speed of 0.01, so the target
      // drifts instead of snapping between poses.
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Up_Down;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_Pole.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 4)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 5;
      Required_Score = 42;
      GameManager.Instance.Selected_Environment = 0;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Up_Down;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_Pole.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 5)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 5;
      Required_Score = 45;
      GameManager.Instance.Selected_Environment = 4;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 6)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 6;
      Required_Score = 53;
      GameManager.Instance.Selected_Environment = 1;
      
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Side_Pose;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_stand.SetActive(true);
      
      // Achievement progress is reported only when a Play Games user is signed in; 100 marks it as
      // unlocked, and the callback only logs the result.
      if (Social.localUser.authenticated)
      {
        PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_WELCOME", 100.0f, (bool success) =>
        {
          Debug.Log("(Lollygagger) Welcome Unlock: " + success);
        });
      }
    }
    else if (GameManager.Instance.Selected_Level == 7)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 7;
      Required_Score = 60;
      GameManager.Instance.Selected_Environment = 1;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 8)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 8;
      Required_Score = 65;
      GameManager.Instance.Selected_Environment = 5;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 9)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 9;
      Required_Score = 70;
      GameManager.Instance.Selected_Environment = 1;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 10)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 10;
      Required_Score = 80;
      GameManager.Instance.Selected_Environment = 5;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Up_Down;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_Pole.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 11)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 6;
      Required_Score = 50;
      GameManager.Instance.Selected_Environment = 2;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
      
      if (Social.localUser.authenticated)
      {
        PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_THE_BASICS", 100.0f, (bool success) =>
        {
          Debug.Log("(Lollygagger) Welcome Unlock: " + success);
        });
      }
    }
    else if (GameManager.Instance.Selected_Level == 12)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 7;
      Required_Score = 60;
      GameManager.Instance.Selected_Environment = 2;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Side_Pose;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_stand.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 13)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 8;
      Required_Score = 65;
      GameManager.Instance.Selected_Environment = 2;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 14)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 9;
      Required_Score = 70;
      GameManager.Instance.Selected_Environment = 2;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 15)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 10;
      Required_Score = 80;
      GameManager.Instance.Selected_Environment = 2;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Side_Pose;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_stand.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 16)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 6;
      Required_Score = 55;
      GameManager.Instance.Selected_Environment = 3;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);

      
      if (Social.localUser.authenticated)
      {
        PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_AFFIRMATION", 100.0f, (bool success) =>
        {
          Debug.Log("(Lollygagger) Welcome Unlock: " + success);
        });
      }
    }
    else if (GameManager.Instance.Selected_Level == 17)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 7;
      Required_Score = 62;
      GameManager.Instance.Selected_Environment = 3;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
     
    }
    else if (GameManager.Instance.Selected_Level == 18)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 8;
      Required_Score = 70;
      GameManager.Instance.Selected_Environment = 6;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
      
    }
    else if (GameManager.Instance.Selected_Level == 19)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 9;
      Required_Score = 80;
      GameManager.Instance.Selected_Environment = 3;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Up_Down;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_Pole.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 20)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 10;
      Required_Score = 90;
      GameManager.Instance.Selected_Environment = 6;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Side_Pose;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_stand.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 21)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 8;
      Required_Score = 70;
      GameManager.Instance.Selected_Environment = 7;
      
      spawnCollider.transform.position = new Vector3(44, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);

    }
    else if (GameManager.Instance.Selected_Level == 22)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 10;
      Required_Score = 90;
      GameManager.Instance.Selected_Environment = 5;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 23)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 12;
      Required_Score = 110;
      GameManager.Instance.Selected_Environment = 6;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Target_Board.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 24)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 14;
      Required_Score = 125;
      GameManager.Instance.Selected_Environment = 5;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Up_Down;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_Pole.SetActive(true);
    }
    else if (GameManager.Instance.Selected_Level == 25)
    {
      print("Current_Level is "+ GameManager.Instance.Selected_Level);

      startArrowsCount = 15;
      Required_Score = 130;
      GameManager.Instance.Selected_Environment = 7;
      
      spawnCollider.transform.position = new Vector3(54, spawnCollider.transform.position.y, spawnCollider.transform.position.z);
      Animatedtarget.GetComponent<Animator>().runtimeAnimatorController =Anim_Side_Pose;
      Animatedtarget.GetComponent<Animator>().speed=0.01f;
      Target_stand.SetActive(true);
    }
  }

  /// <summary>
  /// Marks gameplay as running, resets the run, sends a LevelStart event with the level number and
  /// removes the large bottom banner ad.
  /// </summary>
  private void Start()
  {
    GameManager.Instance.gameplayint = 1;
    print("Controller Arcade Starts");
    ResetData();
    Analytics.CustomEvent("LevelStart", new Dictionary<string, object>
    {
      {"Level", GameManager.Instance.Selected_Level}
    });
    
    Ads.RemoveBottomLargeBannerPortrait();
  }

  /// <summary>
  /// Hands control to GameController to begin shooting and hides the help panel if it is still
  /// showing.
  /// </summary>
  public void StartPlay()
  {
    GameController.data.StartPlay();
    if (PanelStart.activeInHierarchy)
      PanelStart.SetActive(false);
  }

  /// <summary>
  /// When help is not skipped the panel is shown; the spoken intro and the delayed Play button
  /// appear only when the UseBow or UseArrow preference is positive, otherwise the panel stays up
  /// with no Play button from here. When help is skipped play starts at once.
  /// </summary>
  private void ShowPanelStart()
  {
    if (PlayerPrefs.GetInt("ArcadeSkipHelp", 0) == 0)
    {
      PanelStart.SetActive(true);
      if (PlayerPrefs.GetInt("UseBow") <= 0 && PlayerPrefs.GetInt("UseArrow") <= 0)
        return;
      Speaker.Speak(Arcade_Starting_Text.text, null, Speaker.VoiceForName(VoiceName), true, 1f, 1f, 1f);
      // The Play button appears 2 seconds later, after the intro has begun.
      Invoke("wait_to_play", 2f);
    }
    else
      StartPlay();
  }

  private void wait_to_play()
  {
    Play_Button.SetActive(true);
  }

  /// <summary>
  /// Checked every frame so any score change, including balloon points from
  /// AddExternalScoreBallons, can end the level. Once score reaches Required_Score, isPlaying is
  /// forced off on each frame and completion fires 3 seconds later, only once.
  /// </summary>
  private void Update()
  {
    Required_Score_Text.text = Required_Score.ToString();
    
    if (Required_Score <= score)
    {
      GameController.data.isPlaying = false;
      
      if (level_suc_int == 0)
      {
        print("success");
        Invoke("Level_Complete_Call",3f);
        
        level_suc_int = 1;
      }
    }
  }
  /// <summary>
  /// Balloon hits add a flat 5 points and only refresh the text; unlike AddScore they do not update
  /// the saved best score.
  /// </summary>
  public void AddExternalScoreBallons()
  {
    score+=5;
    scoreTxt.text = score.ToString();
  }
  /// <summary>
  /// Reports completion to GameController, then logs a LevelComplete event with a fixed award of
  /// 100 coins and the stored coin total.
  /// </summary>
  private void Level_Complete_Call()
  {
    GameController.data.Level_Complete();
    {
      Analytics.CustomEvent("LevelComplete", new Dictionary<string, object>
      {
        {"Level", GameManager.Instance.Selected_Level},
        { "CoinsAwarded", 100 },
        { "TotalCoins", PlayerPrefs.GetInt("TotalCoins") },
      });
    }
  }

  /// <summary>
  /// Flips the skip-help preference between 0 and 1; an unset value counts as 0, so the first
  /// toggle turns skipping on.
  /// </summary>
  public void ToggleNoShowAgain()
  {
    PlayerPrefs.SetInt("ArcadeSkipHelp", PlayerPrefs.GetInt("ArcadeSkipHelp", 0) == 1 ? 0 : 1);
  }

  /// <summary>
  /// Handler for Arrow.OnHit. Steps run in a fixed order: bonus counters first, then the scoring
  /// sector, then score and pop-up animations, then the arrow count and the next arrow. Play pauses
  /// for 1 second before the next throw.
  /// </summary>
  private void Hit(int targetScore, float distance)
  {
    int bonusArrows = 0;
    ++comboHits;
    Transform arrowTip = shooter.currentArrow.transform.GetChild(0).transform.GetChild(0);
    // While the aim bonus is off, every hit counts toward it; the hit that switches it on is not
    // counted as one of its throws, because SetBonusState clears bonusAimThrows. With the
    // defaults, 5 straight hits switch it on and it then lasts 3 throws.
    if (!bonusAimActive)
    {
      ++comboHits_bonusAim;
      if (comboHits_bonusAim == bonusAimCombo)
        SetBonusState("aimBonus", true);
    }
    else
    {
      ++bonusAimThrows;
      if (bonusAimThrows == bonusAimLife)
        SetBonusState("aimBonus", false);
    }
    // Target bonus throws are counted before the yellow check below, so the throw that switches it
    // on is not counted, and a yellow throw that uses up its last throw also starts a new streak
    // at 1.
    if (bonusTargetActive)
    {
      ++bonusTargetThrows;
      if (bonusTargetThrows == bonusTargetLife)
        SetBonusState("targetBonus", false);
    }
    // Above 8 counts as yellow. Any lower hit clears both yellow streaks, so the target bonus
    // needs bonusTargetCombo yellow hits in a row.
    if (targetScore > 8)
    {
      ++comboYellowHits;
      if (!bonusTargetActive)
      {
        ++comboHits_bonusTarget;
        if (comboHits_bonusTarget == bonusTargetCombo)
          SetBonusState("targetBonus", true);
      }
      SoundController.data.PlayApplauseSound();
    }
    else
      comboYellowHits = comboHits_bonusTarget = 0;
    // Maps the score to a sector: above 8 is index 4, 7 to 8 is 3, 5 to 6 is 2, 3 to 4 is 1, the
    // rest is 0. Hitting a sector already marked done clears all five first, so the set must be
    // filled with no repeats.
    if (targetScore > 8)
    {
      if (Sectors[4] == "done")
        ResetSectors();
      Sectors[4] = "done";
      HitSectorSprite(sectorSprites[4]);
    }
    else if (targetScore > 6)
    {
      if (Sectors[3] == "done")
        ResetSectors();
      Sectors[3] = "done";
      HitSectorSprite(sectorSprites[3]);
    }
    else if (targetScore > 4)
    {
      if (Sectors[2] == "done")
        ResetSectors();
      Sectors[2] = "done";
      HitSectorSprite(sectorSprites[2]);
    }
    else if (targetScore > 2)
    {
      if (Sectors[1] == "done")
        ResetSectors();
      Sectors[1] = "done";
      HitSectorSprite(sectorSprites[1]);
    }
    else
    {
      if (Sectors[0] == "done")
        ResetSectors();
      Sectors[0] = "done";
      HitSectorSprite(sectorSprites[0]);
    }
    // All five sectors done means five hits with no repeat, for example scores 9, 7, 5, 3, 1 in
    // any order. That gives 5 bonus arrows; the set is not cleared here, so the next hit finds its
    // sector done and starts a new set.
    int sectorsDone = 0;
    foreach (string sector in Sectors)
    {
      if (sector == "done")
        ++sectorsDone;
    }
    if (sectorsDone == 5)
    {
      // "sectorBonus" matches neither name in SetBonusState, so this only plays the bonus sound.
      SetBonusState("sectorBonus", true);
      bonusArrows = 5;
    }
    // Raises score without refreshing the text; the AddScore call below writes the text and checks
    // the best score, even when comboScore is 0.
    score += targetScore;
    // The first hit of a streak shows the bare number; later hits in the streak get a plus sign.
    pop_t_targetScore.text = comboHits > 1 ? "+" + targetScore.ToString("F0") : targetScore.ToString("F0");
    pop_t_targetScore.GetComponent<RectTransform>().anchoredPosition =
      GameController.data.WorldToCanvasPosition(arrowTip.position + new Vector3(0.0f, 1.5f, 0.0f));
    pop_t_targetScore.GetComponent<Transformer>().ScalePunch(Vector3.one, 0.5f, 1, 0.25f);
    // Starts the label rotated by -180 degrees and spins it back by 180, so it ends upright.
    pop_t_targetScore.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -180f);
    pop_t_targetScore.GetComponent<Transformer>().RotateAdd(new Vector3(0.0f, 0.0f, 180f), 0.55f);
    if (comboHits > 1)
    {
      pop_t_comboScore.GetComponent<RectTransform>().anchoredPosition =
        GameController.data.WorldToCanvasPosition(arrowTip.position - new Vector3(0.0f, 2f, 0.0f));
      pop_t_comboScore.GetComponent<Transformer>().MoveTo(
        GameController.data.WorldToCanvasPosition(scoreTxt.transform.position), 1f, 0.5f);
      pop_t_comboScore.transform.localScale = Vector3.zero;
      pop_t_comboScore.GetComponent<Transformer>().ScalePunch(Vector3.one, 0.5f, 1, 1f);
    }
    // Bonus arrows are added before the -1 for this throw, so the count cannot reach zero and
    // trigger game over on the throw that earns them.
    if (bonusArrows > 0)
    {
      UpdateArrowsCount(bonusArrows);
      pop_t_arrow.text = "+" + bonusArrows;
      pop_t_arrow.GetComponent<RectTransform>().anchoredPosition = GameController.data.WorldToCanvasPosition(arrowTip.position - new Vector3(-0.5f, 0.0f, 0.0f));
      pop_t_arrow.GetComponent<Transformer>().MoveTo(GameController.data.WorldToCanvasPosition(arrowsCountTxt.transform.position), 1.5f, 0.5f);
      pop_t_arrow.GetComponent<Transformer>().ScalePunch(Vector3.one, 0.5f, 1, 1.5f);
    }
    AddScore(comboScore);
    // Deducted after scoring, so UpdateArrowsCount sees the new score and skips game over when
    // this last arrow reached the required score.
    UpdateArrowsCount(-1);
    UpdateHItPointUI();
    ArrowCompleted();
    // Pauses play so the next throw cannot start before waittoplay turns it back on 1 second
    // later.
    GameController.data.isPlaying = false;
    Invoke("waittoplay",1f);
  }

  private void waittoplay()
  {
    GameController.data.isPlaying = true;
  }

  /// <summary>
  /// Handler for Arrow.OnFail. The arrow is taken first, so a miss with the last arrow starts the
  /// game-over countdown at once. All streaks are cleared, active bonuses still use up a throw, and
  /// the sector set restarts.
  /// </summary>
  private void Fail()
  {
    UpdateArrowsCount(-1);
    Transform arrowTip = shooter.currentArrow.transform.GetChild(0).transform.GetChild(0);
    comboHits = comboYellowHits = comboHits_bonusTarget = comboHits_bonusAim = comboScore = 0;
    // Only the text and position of the -1 label are set here; no scale animation is started for
    // it.
    pop_t_arrow.text = "-1";
    pop_t_arrow.GetComponent<RectTransform>().anchoredPosition = GameController.data.WorldToCanvasPosition(arrowTip.position + new Vector3(0.0f, 0.5f, 0.0f));
    if (bonusAimActive)
    {
      ++bonusAimThrows;
      if (bonusAimThrows == bonusAimLife)
        SetBonusState("aimBonus", false);
    }
    if (bonusTargetActive)
    {
      ++bonusTargetThrows;
      if (bonusTargetThrows == bonusTargetLife)
        SetBonusState("targetBonus", false);
    }
    ResetSectors();
    ArrowCompleted();
    hitPointUI.SetActive(false);
  }

  /// <summary>
  /// Shared end of both Hit and Fail. Aim state is refreshed before the next arrow spawns, and no
  /// arrow spawns when none remain. Once score is above Required_Score it returns early, so the
  /// camera and wind images are left as they are.
  /// </summary>
  private void ArrowCompleted()
  {
    UpdateAim();
    FinalScoreValue.text = score.ToString();
    if (currentArrowsCount > 0)
      shooter.SpawnArrow(spawnCollider.transform.position);
    UpdateLamps();
    
    if (Required_Score < score)
      return;
    Invoke("GoNextArrow", 1f);
    
    // The wind image is picked by score band of 10, for example score 45 shows image 2 and score
    // 63 shows image 1. Below 10 none of the three is changed.
    if (score >= 10 && score < 20)
    {
      Wind_Img[0].SetActive(true);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 20 && score < 30)
    {
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(true);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 30 && score < 40)
    {
     Wind_Img[0].SetActive(true);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 40 && score < 50)
    { 
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(true); 
    }
    else if (score >= 50 && score < 60)
    {
      Wind_Img[0].SetActive(true);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 60 && score < 70)
    {
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(true);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 70 && score < 80)
    { 
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(true); 
    }
    else if (score >= 80 && score < 90)
    {
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(true);
      Wind_Img[2].SetActive(false);
    }
    else if (score >= 90 && score < 100)
    {
      Wind_Img[0].SetActive(true);
      Wind_Img[1].SetActive(false);
      Wind_Img[2].SetActive(false); 
    }
    else if (score >= 100)
    {
      Wind_Img[0].SetActive(false);
      Wind_Img[1].SetActive(true);
      Wind_Img[2].SetActive(false); 
    }
  }

  /// <summary>
  /// Shows where the arrow struck on the 2D hit-point panel. The hit marker is moved under the
  /// target for a moment to read its position in the target's own frame, then moved back under the
  /// arrow tip.
  /// </summary>
  private void UpdateHItPointUI()
  {
    hitPointUI.SetActive(true);
    GameObject arrowTip = shooter.currentArrow.transform.GetChild(0).transform.GetChild(0).gameObject;
    GameObject hitMarker = arrowTip.transform.GetChild(0).gameObject;
    hitMarker.transform.parent = target.transform;
    // Target-local z becomes panel x and local x becomes panel y, scaled by 50; for example local
    // z 0.2 and x -0.1 place the dot at (10, -5).
    float x = hitMarker.transform.localPosition.z * 50f;
    float y = hitMarker.transform.localPosition.x * 50f;
    hitPointUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    hitMarker.transform.parent = arrowTip.transform;
    hitPointUI.GetComponent<Transformer>().ScalePunch(new Vector3(2f, 2f), 0.5f, 1);
  }

  /// <summary>
  /// Lamp n (counting from 1) lights green when its streak counter is at least n, so a streak of 2
  /// lights the first two lamps. Both counters are cleared when a bonus starts or ends, which turns
  /// all of that row's lamps off.
  /// </summary>
  private void UpdateLamps()
  {
    int targetLampNumber = 1;
    foreach (Image image in targetLamps)
    {
      if (comboHits_bonusTarget >= targetLampNumber)
        image.color = Color.green;
      else
        image.color = lampDefaultColor;
      ++targetLampNumber;
    }
    int aimLampNumber = 1;
    foreach (Image image in aimLamps)
    {
      if (comboHits_bonusAim >= aimLampNumber)
        image.color = Color.green;
      else
        image.color = lampDefaultColor;
      ++aimLampNumber;
    }
  }

  /// <summary>
  /// Switching the aim or target bonus on or off always clears its throw counter and streak. Other
  /// names change no state. The bonus sound plays only when enable is true.
  /// </summary>
  private void SetBonusState(string bonusName, bool enable)
  {
    if (bonusName == "aimBonus")
    {
      bonusAimActive = enable;
      bonusAimThrows = comboHits_bonusAim = 0;
    }
    else if (bonusName == "targetBonus")
    {
      bonusTargetActive = enable;
      bonusTargetThrows = comboHits_bonusTarget = 0;
    }
    if (!enable)
      return;
    SoundController.data.PlayBonusOpen();
  }

  /// <summary>
  /// Full alpha marks a sector as hit; ResetSectors puts all of them back to half alpha.
  /// </summary>
  private void HitSectorSprite(Image sprite)
  {
    sprite.GetComponent<Transformer>().ScalePunch(new Vector3(1.2f, 1.2f), 0.3f, 1);
    Color color = sprite.color;
    color.a = 1f;
    sprite.color = color;
  }

  /// <summary>
  /// Builds a new list rather than changing the old one, so Sectors always holds five entries and
  /// none is "done" afterwards.
  /// </summary>
  private void ResetSectors()
  {
    Sectors = new List<string>()
    {
      "white",
      "black",
      "blue",
      "red",
      "yellow"
    };
    foreach (Image sectorSprite in sectorSprites)
    {
      Color color = sectorSprite.color;
      color.a = 0.5f;
      sectorSprite.color = color;
    }
  }

  /// <summary>
  /// Adds points, refreshes the text and saves a new best arcade score whenever it is passed. The
  /// new-record sound plays once per run and only if there was an earlier best. For example, with a
  /// best of 40, going from 38 to 45 saves 45 and plays the sound, and later gains only save.
  /// </summary>
  public void AddScore(int score_value)
  {
    score += score_value;
    scoreTxt.text = score.ToString();
    if (score <= IO.data.bs_arcade)
      return;
    IO.data.bs_arcade = score;
    IO.data.Save();
    if (lastRecord <= 0 || hitRecord)
      return;
    HitNewRecord();
  }

  public void HitNewRecord()
  {
    SoundController.data.PlayNewRecord();
    hitRecord = true;
  }

  /// <summary>
  /// Game over starts only when arrows drop below 1 and score is still short of Required_Score. A
  /// delta of 0 just refreshes the text, but it still runs this check.
  /// </summary>
  private void UpdateArrowsCount(int deltaCount)
  {
    currentArrowsCount += deltaCount;
    arrowsCountTxt.text = currentArrowsCount.ToString();
    if (currentArrowsCount >= 1 || Required_Score <= score)
      return;
    StartCoroutine(GameOver());
  }

  /// <summary>
  /// Chooses the camera move for the next throw from the first-person mode flag on GameController.
  /// </summary>
  private void GoNextArrow()
  {
    if (GameController.data.fpvMode)
      AdaptiveCamera.instance.GotoFPV();
    else
      AdaptiveCamera.instance.CamFocusArrow();
  }

  /// <summary>
  /// The aim line is extended only while the aim bonus is on.
  /// </summary>
  public void UpdateAim()
  {
    if (bonusAimActive)
      shooter.isAimExtended = true;
    else
      shooter.isAimExtended = false;
  }

  /// <summary>
  /// Sets up a fresh run: full arrows, zero score, first arrow spawned and camera focused on it.
  /// targetLamps must have at least one entry for the default lamp colour. Pop-up labels start at
  /// zero scale so they stay hidden until an animation scales them up. lastRecord keeps the best
  /// score as it was before this run.
  /// </summary>
  public void ResetData()
  {
    currentArrowsCount = startArrowsCount;
    lampDefaultColor = targetLamps[0].color;
    score = 0;
    shooter.SpawnArrow(spawnCollider.transform.position);
    AdaptiveCamera.instance.CamFocusArrow();
    ResetSectors();
    UpdateArrowsCount(0);
    UpdateAim();
    scoreTxt.text = score.ToString();
    pop_t_targetScore.transform.localScale = pop_t_comboScore.transform.localScale = pop_t_big_target.transform.localScale = pop_t_aim.transform.localScale = pop_t_arrow.transform.localScale = Vector3.zero;
    lastRecord = IO.data.bs_arcade;
  }

  private Vector3 GetRandomPosInCollider()
  {
    Vector3 center = spawnCollider.bounds.center;
    return center + new Vector3(Random.Range(-spawnCollider.bounds.size.x / 2f, spawnCollider.bounds.size.x / 2f), Random.Range(-spawnCollider.bounds.size.y / 2f, spawnCollider.bounds.size.y / 2f), 0.0f);
  }

  /// <summary>
  /// Waits 2 seconds so the last throw can finish on screen, then reports the failure to
  /// GameController and logs a LevelFail event with the level and stored coin total.
  /// </summary>
  private IEnumerator GameOver()
  {
    yield return new WaitForSeconds(2f);
    
    GameController.data.Level_Fail();
    
    Analytics.CustomEvent("LevelFail", new Dictionary<string, object>
    {
      {"Level", GameManager.Instance.Selected_Level},
      { "TotalCoins", PlayerPrefs.GetInt("TotalCoins") },
    });
  }

  /// <summary>
  /// Shows or hides the hit-point panel's parent, using hitPointUI's own active state in the
  /// hierarchy to pick the new state.
  /// </summary>
  public void D_SwitchTargetUI()
  {
    hitPointUI.transform.parent.gameObject.SetActive(!hitPointUI.activeInHierarchy);
  }

  /// <summary>
  /// Toggles the aim bonus and applies it to the shooter at once instead of waiting for the next
  /// ArrowCompleted.
  /// </summary>
  public void D_SwitchAimBonus()
  {
    SetBonusState("aimBonus", !bonusAimActive);
    UpdateAim();
  }

  /// <summary>
  /// Toggles the target bonus; this clears its streak but does not recolour the lamps until the
  /// next UpdateLamps.
  /// </summary>
  public void D_SwitchTargetBonus()
  {
    SetBonusState("targetBonus", !bonusTargetActive);
  }
}
