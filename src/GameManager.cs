/*
 * Runs a bubble-matching game. Start builds two pools of bubble objects and loads saved bests, and
 * StartPlay then lays the bubbles out for one of three play modes. Chains of three or more are
 * read through the public m_CountBubble and each bubble's m_YetFind flag, then popped one at a
 * time for points, and the game ends with summaries whose bests and running total are saved in
 * PlayerPrefs. FixedUpdate drives the pointer trail, the pop queue, the 90-second timer and the
 * music fades. Update drives the ambient pitch, the ad hint and, in mode 3, the hint and reshuffle
 * searches. UI buttons share the mode, score and ad-timing fields through the public methods, and
 * ads go through Appodeal and m_Adv unless m_NonReclama is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Shown by Moving2_Reset when two reshuffles remain, and hidden again when the puzzle ends and
    /// by StartPlay.
    /// </summary>
    public GameObject m_RoundOne;

    /// <summary>
    /// Time of the last finished pop sequence in mode 3. SearchEndRoundPuzzle waits 2.5 s after it,
    /// and 100000 means no end-of-round check is pending.
    /// </summary>
    private float m_TimeLateSearchPuzzle;

    public GameObject m_ResetButton;

    /// <summary>
    /// Hint arrow that SearchCombi places beside a bubble that still has a match; IsBumBubble hides
    /// it after each pop sequence.
    /// </summary>
    public GameObject m_StrelkaSearch;
    public GameObject m_StrelkaSpriteLeft;
    public GameObject m_StrelkaSpriteRight;

    /// <summary>
    /// Start of the 15-second wait before SearchCombi looks for a hint. Setting it to 100000 stops
    /// searches until Moving2_Reset, StartPlay or SetModeWorld sets it back to Time.time.
    /// </summary>
    private float m_TimeSearch;

    public GameObject m_Finger;

    /// <summary>
    /// PlayerPrefs keys for the best score of each mode, the running total over all games and the
    /// rules-screen choice; renaming a key makes saved values read as 0.
    /// </summary>
    private static string m_BestPuzzle = "BestPuzzle";
    private static string m_BestRound = "BestRound";
    private static string m_BestArcada = "BestArcada";
    private static string m_TotalSum = "TotalSum";
    private static string m_SeaRules = "SeaRules";
    [HideInInspector] public static string m_StringLanguage = "Language";
    /// <summary>
    /// Reshuffles left in mode 3. StartPlay sets it to 4, and Moving2_Reset counts it down and ends
    /// the puzzle when called at 1.
    /// </summary>
    private int m_NumberReset = 5;
    /// <summary>
    /// Smallest same-type cluster that SearchCombi and SearchEndRoundPuzzle treat as a possible
    /// match.
    /// </summary>
    private int m_CountLight = 3;
    /// <summary>
    /// InstanceTarget makes m_MaxUnit × m_MaxType = 18 × 4 = 72 bubbles in the first pool, one from
    /// each of the four prefabs per unit.
    /// </summary>
    private int m_MaxType = 4;
    private int m_MaxUnit = 18;
    public GameObject m_PrefabTouthend;
    public GameObject m_TextAds;

    /// <summary>
    /// When set close to Time.time, SeeInter shows an interstitial one second later; 100000 keeps
    /// SeeInter idle.
    /// </summary>
    private float m_TimeDelayInter;
    [HideInInspector] public float m_TimeLastInter;
    /// <summary>
    /// Minimum spacing of 88 s between interstitials, measured from m_TimeLastInter.
    /// </summary>
    private float m_TimeDeltaInter;
    [HideInInspector] public float m_TimeLastVideo;
    /// <summary>
    /// 1800 s must pass after the last rewarded video before an arcade start shows the pay canvas
    /// again.
    /// </summary>
    private float m_TimeDeltaVideo;
    private bool m_WasCheckPay;
    public GameObject m_ButtonPay;
    /// <summary>
    /// When true, no ad is shown, the ad hint stays hidden and the pay button is hidden.
    /// </summary>
    [HideInInspector] public bool m_NonReclama;
    public AdvertiseService m_Adv;
    public Language m_Language;

    public GameObject m_CanvasPayArcada;
    public GameObject m_CanvasPay;
    public GameObject m_CanvasRules;
    public GameObject m_GalkaRules;
    /// <summary>
    /// 0 shows the rules canvas at launch and 1 skips it; saved under m_SeaRules by SetSeaRules.
    /// </summary>
    private int m_NotRules;

    public GameObject m_CanvasEndArcada;
    public Text m_ItogArcada1;
    public Text m_ItogArcada2;
    public Text m_ItogArcada3;

    /// <summary>
    /// StartPlay adds one for each timed round started.
    /// </summary>
    [HideInInspector] public int m_NumberRound;
    [HideInInspector] public bool m_ShoewdVideo;

    /// <summary>
    /// Cached bests and total. StartPlay reloads all four from PlayerPrefs before each game, so
    /// they only have to be right until then.
    /// </summary>
    private int m_BPuzzle;
    private int m_BRound;
    private int m_BArcada;
    private int m_TSum;

    /// <summary>
    /// Moving2_Reset reads this so that rebuilt puzzle bubbles get lights only in world 3.
    /// </summary>
    [HideInInspector] public int m_ModeWorld;
    public AudioSource m_FonRiver;
    public AudioSource m_FonWood;
    public AudioSource m_FonNight;

    public GameObject m_WorldRiver;
    public GameObject m_WorldWood;
    public GameObject m_WorldNight;

    public GameObject m_GalkaWorld;
    public GameObject m_GalkaWorld2;

    public GameObject m_PosRiver;
    public GameObject m_PosWood;
    public GameObject m_PosNight;

    public GameObject m_PosRiver2;
    public GameObject m_PosWood2;
    public GameObject m_PosNight2;

    public GameObject m_Sled;

    private float m_TimeSledEnd;

    public GameObject m_Settings;
    public AudioSource m_Music;
    private float m_MusicLevel;
    private bool m_MusicStopped;
    private bool m_MusicStarted;

    /// <summary>
    /// Ambient source in use. SetModeWorld swaps it, SetPitchFon wobbles its pitch, StartPlay plays
    /// it and the end-of-game code stops it.
    /// </summary>
    public AudioSource m_Fon;

    public AudioSource m_Bubble;
    public AudioSource m_Combo;
    public AudioSource m_BigCombo;
    public AudioSource m_Bomb1;
    public AudioSource m_Bomb2;
    public AudioSource m_Salut;

    [HideInInspector] public bool m_IsTarget;
    [HideInInspector] public float m_MaxVelocity;
    public float m_DeltaPeriod;
    [HideInInspector] public float m_TimePeriodStart;
    /// <summary>
    /// First pool, used by modes 1 and 2. InstanceTarget fills slots 0–71 and leaves the rest null,
    /// so the loops that break on the first null stop after 72.
    /// </summary>
    [HideInInspector] public TargetObject[] m_TargetObject;
    public GameObject[] m_PrefabTarget;


    /// <summary>
    /// Second pool, used by mode 3: 24 × 4 = 96 of its 100 slots, one per grid cell in Moving2.
    /// </summary>
    [HideInInspector] public TargetObject[] m_TargetObject2;
    public GameObject[] m_PrefabTarget2;

    [HideInInspector] public float m_KoeffForce;

    /// <summary>
    /// Size of the current chain. SetCountBubble treats the chain as complete once this value stays
    /// the same for one physics step.
    /// </summary>
    [HideInInspector] public int m_CountBubble;
    [HideInInspector] public int m_CountBubbleBomba;
    /// <summary>
    /// Value of m_CountBubble at the previous physics step, compared by SetCountBubble.
    /// </summary>
    private int m_LastBubble;
    private int m_LastBubbleBomba;
    public GameObject[] m_PrefabOchky;

    [HideInInspector] public bool m_IsOver;

    private float m_TimePitch;
    private float m_DeltaPitch;
    [HideInInspector] public bool m_IsBumBubble;
    [HideInInspector] public bool m_IsBumBubbleBomba;
    private float m_TimeBum;
    private float m_DeltaBum = 0.2f;
    /// <summary>
    /// Queue of bubbles to pop, filled from index 0 by BumBubble and emptied one entry per 0.1 s by
    /// IsBumBubble.
    /// </summary>
    private TargetObject[] m_BumBubble;
    private TargetObject[] m_BumBubbleBomb;
    /// <summary>
    /// Cleared while a chain is being popped, so that SetCountBubble does not queue the same chain
    /// again.
    /// </summary>
    private bool m_IsSetCountBubble;
    private bool m_IsSetCountBubbleBomba;

    private bool m_IsSled;

    [HideInInspector] public float m_TimeBomba;

    [HideInInspector] public GameObject[] m_Bombs;
    public GameObject m_PrefatBomb;
    private Vector3 m_PosBomb;

    /// <summary>
    /// Score of the game in progress in any mode; StartPlay and the end-of-game code set it back to
    /// 0.
    /// </summary>
    [HideInInspector] public int m_CurrentRound;
    public Text m_TextCurrentRound;
    public Text m_TextBestRound;

    public Text m_TextCurrentArcada;
    public Text m_TextBestArcada;

    public Text m_TextTimer;
    [HideInInspector] public float m_TimeToEnd;
    /// <summary>
    /// 0 means no timer is running; Timer, PlusTouthend and IsBumBubble check this before acting.
    /// </summary>
    [HideInInspector] public float m_TimeStart;
    [HideInInspector] public bool m_IsMoving;
    public Image m_ImageReset;
    private bool m_WasStartMoving;

    public GameObject m_CanvasMenu;
    /// <summary>
    /// Tracks whether the menu is shown, which OpenMenu uses as a toggle.
    /// </summary>
    private bool m_IsOpenMenu;

    /// <summary>
    /// 1 is the 90-second timed round on the first pool, 2 is arcade on the first pool with no
    /// timer, and 3 is the grid on the second pool with reshuffles, whose best is stored under
    /// BestPuzzle.
    /// </summary>
    [HideInInspector] public int m_ModePlay;
    public GameObject m_GalkaMode;
    public GameObject m_PosArcada;
    public GameObject m_PosRound;
    public GameObject m_PosGolova;

    public GameObject m_CanvaEndRound;
    public Text m_TextItogRound1;
    public Text m_TextItogRound2;
    public Text m_TextItogRound3;

    /// <summary>
    /// Set after each pop sequence in mode 3 so that SearchEndRoundPuzzle checks whether any match
    /// is left.
    /// </summary>
    private bool m_SearchingEndRoundPuzzle;

    private void Start()
    {
        // 100000 s works as "never" for the time checks below, so no puzzle check and no scheduled
        // interstitial fire until code sets real times.
        m_TimeLateSearchPuzzle = 100000f;
        m_SearchingEndRoundPuzzle = false;
        m_TimeDelayInter = 100000f;
        m_TimeDeltaInter = 88f;
        m_TimeLastInter = 0f;
        m_TimeDeltaVideo = 1800f;
        // Set 1800 s in the past, so the first arcade start already counts as a full 30 minutes
        // since the last video and shows the pay canvas.
        m_TimeLastVideo = Time.time - m_TimeDeltaVideo;
        m_NumberRound = 0;
        m_ShoewdVideo = false;
        m_NonReclama = false;

        m_NotRules = 0;
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first launch the rules canvas
        // opens and the menu stays hidden.
        m_NotRules = PlayerPrefs.GetInt(m_SeaRules);
        if (m_NotRules == 0)
        {
            m_CanvasMenu.SetActive(false);
            m_IsOpenMenu = false;
            m_CanvasRules.SetActive(true);
        }
        else
        {
            m_IsOpenMenu = true;
        }

        m_BRound = 0;
        // Missing keys read as 0, so the bests and the total start at zero on a first launch.
        m_BRound = PlayerPrefs.GetInt(m_BestRound);
        m_BPuzzle = 0;
        m_BPuzzle = PlayerPrefs.GetInt(m_BestPuzzle);
        m_BArcada = 0;
        m_BArcada = PlayerPrefs.GetInt(m_BestArcada);
        m_TSum = 0;
        m_TSum = PlayerPrefs.GetInt(m_TotalSum);

        m_ModeWorld = 1;
        // The ambient source starts as river, matching m_ModeWorld 1.
        m_Fon = m_FonRiver;

        m_MaxVelocity = 4f;

        // Both pools get 100 slots. InstanceTarget writes into them, so they must be allocated
        // before it is called.
        m_TargetObject = new TargetObject[100];
        m_TargetObject2 = new TargetObject[100];

        m_BumBubble = new TargetObject[100];

        // Every bubble is created once here; later code only repositions, hides or, in
        // Moving2_Reset, replaces them.
        InstanceTarget();

        m_KoeffForce = 0.1f;

        m_IsOver = false;
        m_DeltaPitch = -0.01f;
        m_IsBumBubble = false;
        m_IsBumBubbleBomba = false;
        m_IsSetCountBubble = true;
        m_IsSetCountBubbleBomba = true;
        m_CurrentRound = 0;
        m_TimeStart = 0f;
        m_WasStartMoving = false;
        m_ModePlay = 1;
        m_GalkaMode.transform.position = m_PosRound.transform.position;
        // The inspector volume is kept as the fade target, then music starts silent and
        // MusicStarted raises it step by step.
        m_MusicLevel = m_Music.volume;
        m_MusicStopped = false;
        m_MusicStarted = true;
        m_Music.volume = 0.0f;
        m_Music.Play();
    }

    void LateUpdate()
    {
        // Runs only on the first LateUpdate, because the flag below is set no matter which branch
        // ran.
        if (!m_WasCheckPay)
        {
            if (PurshaseManager.CheckBuyState("forever_out"))
            {
                m_NonReclama = true;
            }

            if (m_NonReclama)
            {
                m_ButtonPay.SetActive(false);
            }
            else
            {
                // Ads are started only when no purchase removes them.
                m_Adv.Started();
            }
        }

        m_WasCheckPay = true;
    }

    /// <summary>
    /// 1 is river, 2 is wood, 3 is night. Only night turns the bubble lights on. Each set's loop
    /// stops at that set's first null.
    /// </summary>
    public void SetModeWorld(int i)
    {
        // Restarts the 15-second hint wait, so switching world during a puzzle does not trigger an
        // immediate hint.
        m_TimeSearch = Time.time;
        m_ModeWorld = i;
        if (i == 1)
        {
            for (int j = 0; j < m_TargetObject.Length; j++)
            {
                if (!m_TargetObject[j])
                    break;

                m_TargetObject[j].m_Light.enabled = false;
            }
            for (int j = 0; j < m_TargetObject2.Length; j++)
            {
                if (!m_TargetObject2[j])
                    break;

                m_TargetObject2[j].m_Light.enabled = false;
            }

            m_WorldNight.SetActive(false);
            m_WorldWood.SetActive(false);
            m_WorldRiver.SetActive(true);

            // The old source is stopped before the swap so two ambient loops never play together.
            m_Fon.Stop();
            m_Fon = m_FonRiver;
            m_Fon.Play();

            // Moves both world check marks onto the chosen world's positions.
            m_GalkaWorld.transform.position = m_PosRiver.transform.position;
            m_GalkaWorld2.transform.position = m_PosRiver2.transform.position;
        }
        if (i == 2)
        {
            for (int j = 0; j < m_TargetObject.Length; j++)
            {
                if (!m_TargetObject[j])
                    break;

                m_TargetObject[j].m_Light.enabled = false;
            }
            for (int j = 0; j < m_TargetObject2.Length; j++)
            {
                if (!m_TargetObject2[j])
                    break;

                m_TargetObject2[j].m_Light.enabled = false;
            }

            m_WorldNight.SetActive(false);
            m_WorldWood.SetActive(true);
            m_WorldRiver.SetActive(false);

            m_Fon.Stop();
            m_Fon = m_FonWood;
            m_Fon.Play();

            m_GalkaWorld.transform.position = m_PosWood.transform.position;
            m_GalkaWorld2.transform.position = m_PosWood2.transform.position;
        }
        if (i == 3)
        {
            for (int j = 0; j < m_TargetObject.Length; j++)
            {
                if (!m_TargetObject[j])
                    break;

                m_TargetObject[j].m_Light.enabled = true;
            }
            for (int j = 0; j < m_TargetObject2.Length; j++)
            {
                if (!m_TargetObject2[j])
                    break;

                m_TargetObject2[j].m_Light.enabled = true;
            }

            m_WorldNight.SetActive(true);
            m_WorldWood.SetActive(false);
            m_WorldRiver.SetActive(false);

            m_Fon.Stop();
            m_Fon = m_FonNight;
            m_Fon.Play();

            m_GalkaWorld.transform.position = m_PosNight.transform.position;
            m_GalkaWorld2.transform.position = m_PosNight2.transform.position;
        }
    }

    private void Update()
    {
        SeeInter();
        SetPitchFon();
        SeeTextAds();

        // The puzzle searches run only while the reset button is hidden, which StartPlay does only
        // for mode 3.
        if (m_ModePlay == 3)
        {
            if (!m_ResetButton.activeSelf)
            {
                SearchCombi();
                SearchEndRoundPuzzle();
            }
        }
    }

    /// <summary>
    /// Grants a 1000-point bonus and a celebration once every bubble of the current pool is hidden,
    /// so the pool is cleared. In mode 1 it does nothing after the timer has stopped.
    /// </summary>
    private void PlusTouthend()
    {
        if (m_ModePlay == 1)
        {
            if (m_TimeStart == 0f)
                return;
        }

        TargetObject[] bubbles = m_TargetObject;
        if (m_ModePlay == 3)
            bubbles = m_TargetObject2;

        // Returns at the first bubble still visible. The loop ends at the first empty slot, past
        // the filled part of the pool.
        for (int i = 0; i < bubbles.Length; i++)
        {
            if (bubbles[i])
            {
                if (bubbles[i].gameObject.activeSelf) return;
            }
            else
            {
                break;
            }
        }

        Instantiate(m_PrefabTouthend, Vector3.up, new Quaternion(0, 180f, 0f, 0f));

        m_Salut.Play();

        // Example: a score of 2345 becomes 3345 and is shown as 3'345.
        m_CurrentRound += 1000;
        string s2 = IntToString(m_CurrentRound.ToString());
        // Modes 1 and 3 share the round text, and arcade has its own text.
        if (m_ModePlay == 1 || m_ModePlay == 3)
            m_TextCurrentRound.text = s2;
        else
            m_TextCurrentArcada.text = s2;
    }

    /// <summary>
    /// Shows the ad hint only in arcade, only while an interstitial is loaded and ads are not
    /// removed, and only after 88 s have passed since the last interstitial. Every other case hides
    /// it.
    /// </summary>
    private void SeeTextAds()
    {
        if (m_ModePlay == 3)
        {
            if (m_TextAds.activeSelf)
                m_TextAds.SetActive(false);

            return;
        }

        if (m_ModePlay == 1)
        {
            if (m_TextAds.activeSelf)
                m_TextAds.SetActive(false);

            return;
        }

        if (!AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) || m_NonReclama)
        {
            if (m_TextAds.activeSelf)
                m_TextAds.SetActive(false);

            return;
        }


        if (Time.time - m_TimeLastInter > m_TimeDeltaInter)
        {
            m_TextAds.SetActive(true);
        }
        else
        {
            m_TextAds.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles whether the rules canvas opens at launch and saves the choice at once. The check
    /// mark is shown when the rules will be skipped.
    /// </summary>
    public void SetSeaRules()
    {
        if (m_NotRules == 0)
        {
            m_NotRules = 1;
            m_GalkaRules.SetActive(true);
        }
        else
        {
            m_NotRules = 0;
            m_GalkaRules.SetActive(false);
        }

        PlayerPrefs.SetInt(m_SeaRules, m_NotRules);
    }

    /// <summary>
    /// Fills the three arcade summary lines in Russian or English, updates the arcade best when it
    /// is beaten, adds the score to the saved total and shows the summary canvas.
    /// </summary>
    public void OpenArcadaEnd()
    {
        if (m_Language.m_IsEng == false)
            m_ItogArcada1.text = "В этот раз вы налопали пузырьков на " + IntToString(m_CurrentRound.ToString()) + " очков!";
        else
            m_ItogArcada1.text = "This time you score " + IntToString(m_CurrentRound.ToString()) + " points!";

        // The comparison is strict, so a score equal to the best shows the best-score line and
        // nothing is saved.
        if (m_CurrentRound > m_BArcada)
        {
            if (m_Language.m_IsEng == false)
                m_ItogArcada2.text = "Поздравляем, это ваш очередной рекорд!";
            else
                m_ItogArcada2.text = "Congratulations, this is your new record!";

            PlayerPrefs.SetInt(m_BestArcada, m_CurrentRound);
            m_BArcada = m_CurrentRound;
        }
        else
        {
            if (m_Language.m_IsEng == false)
                m_ItogArcada2.text = "Ваш лучший результат " + IntToString(m_BArcada.ToString()) + " очков";
            else
                m_ItogArcada2.text = "Your best score is " + IntToString(m_BArcada.ToString()) + " points";
        }

        // The total is saved right away, so closing the app after the summary still keeps the
        // points.
        m_TSum += m_CurrentRound;
        PlayerPrefs.SetInt(m_TotalSum, m_TSum);
        string s2 = IntToString(m_TSum.ToString());
        if (m_Language.m_IsEng == false)
            m_ItogArcada3.text = "За все время вы налопали пузырьков на " + s2 + " очков!";
        else
            m_ItogArcada3.text = "For all the time you've earned " + s2 + " points!";

        m_CanvasEndArcada.SetActive(true);
    }

    public void ReturnInArcada()
    {
        // Takes the score back out of the in-memory total. If the summary opens again,
        // OpenArcadaEnd adds it once more and saves the same total instead of counting the game
        // twice.
        m_TSum -= m_CurrentRound;
        m_CanvasEndArcada.SetActive(false);
    }

    public void OpenMenuInArcada()
    {
        Debug.Log("open menu in arcada");
        // Zeroing the score makes OpenMenu skip its arcade summary branch and simply toggle the
        // menu.
        m_CurrentRound = 0;
        OpenMenu();
    }

    public void OpenPay()
    {
        m_CanvasMenu.SetActive(false);
        m_CanvasPay.SetActive(true);
    }

    /// <summary>
    /// Hides every overlay and shows the menu without toggling, without touching m_IsOpenMenu and
    /// without changing the music.
    /// </summary>
    public void OnlyOpenMenu()
    {
        m_CanvasPay.SetActive(false);
        m_CanvasRules.SetActive(false);
        m_CanvasEndArcada.SetActive(false);
        m_CanvaEndRound.SetActive(false);
        m_CanvasPayArcada.SetActive(false);

        m_CanvasMenu.SetActive(true);
    }

    /// <summary>
    /// Toggles the menu and fades the music out or back in. In arcade with a nonzero score it
    /// routes to the summary instead: the first call opens it, and a call while it is shown closes
    /// it through ReturnInArcada.
    /// </summary>
    public void OpenMenu()
    {
        m_CanvasPay.SetActive(false);
        m_CanvasRules.SetActive(false);
        m_CanvaEndRound.SetActive(false);
        m_CanvasPayArcada.SetActive(false);
        if (m_ModePlay == 2)
        {
            if (m_CurrentRound > 0)
            {
                if (m_CanvasEndArcada.activeSelf)
                {
                    ReturnInArcada();
                    Debug.Log("return arcada");
                }
                else
                {
                    OpenArcadaEnd();
                }

                return;
            }
        }

        m_CanvasEndArcada.SetActive(false);

        // Closing the menu starts a fade-out through MusicStopped. Reopening restarts the music
        // from silence only when it has already stopped.
        if (m_IsOpenMenu)
        {
            m_CanvasMenu.SetActive(false);
            m_IsOpenMenu = false;
            m_MusicStarted = false;
            m_MusicStopped = true;
        }
        else
        {
            m_CanvaEndRound.SetActive(false);
            m_CanvasEndArcada.SetActive(false);

            m_CanvasMenu.SetActive(true);
            m_IsOpenMenu = true;
            if (!m_Music.isPlaying)
            {
                m_Music.volume = 0f;
                m_Music.Play();
                m_MusicStarted = true;
                m_MusicStopped = false;
            }
        }
    }

    /// <summary>
    /// Only stores the mode and moves the check mark; the mode takes effect at the next StartPlay.
    /// </summary>
    public void SetModePlay(int i)
    {
        m_ModePlay = i;
        if (i == 1)
        {
            m_GalkaMode.transform.position = m_PosRound.transform.position;
        }
        if (i == 2)
        {
            m_GalkaMode.transform.position = m_PosArcada.transform.position;
        }
        if (i == 3)
        {
            m_GalkaMode.transform.position = m_PosGolova.transform.position;
        }
    }

    /// <summary>
    /// Both timestamps are set before StartPlay, so its pay gate passes and no interstitial is due
    /// right after the video. A rewarded video is preferred, with an interstitial as the fallback.
    /// </summary>
    public void SeeReclame()
    {
        m_ShoewdVideo = true;
        m_TimeLastVideo = Time.time;
        m_TimeLastInter = Time.time;
        m_CanvasPayArcada.SetActive(false);
        StartPlay();
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            m_Adv.ShowVideo();
        }
        else
        {
            if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
                m_Adv.ShowInter();
        }
    }

    /// <summary>
    /// Shows a scheduled interstitial one second after m_TimeDelayInter, then parks the delay at
    /// 100000 so it fires once per scheduling.
    /// </summary>
    public void SeeInter()
    {
        if (Time.time - m_TimeDelayInter < 1f)
            return;

        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) && !m_NonReclama)
        {
            m_TimeLastInter = Time.time;
            m_TimeDelayInter = 100000f;
            m_Adv.ShowInter();
        }
    }

    public void StartPlay()
    {
        // Arcade starts are gated: unless ads are removed or a video was watched in the last 1800
        // s, the pay canvas opens and no game starts.
        if (m_ModePlay == 2 && !m_NonReclama && Time.time - m_TimeLastVideo > m_TimeDeltaVideo)
        {
            m_CanvasMenu.SetActive(false);
            m_CanvasPayArcada.SetActive(true);
            return;
        }

        // Both pools are hidden first, so only the pool for the chosen mode becomes visible again
        // below.
        for (int i = 0; i < m_TargetObject.Length; i++)
        {
            if (!m_TargetObject[i])
                break;

            m_TargetObject[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_TargetObject2.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            m_TargetObject2[i].gameObject.SetActive(false);
        }

        // The reset button shows in modes 1 and 2; mode 3 hides it again below.
        m_ResetButton.SetActive(true);
        m_RoundOne.SetActive(false);

        m_TimeSearch = Time.time;
        // Bests and total are reloaded from PlayerPrefs, which holds any record saved at the end
        // of the last game.
        m_BRound = PlayerPrefs.GetInt(m_BestRound);
        m_BArcada = PlayerPrefs.GetInt(m_BestArcada);
        m_BPuzzle = PlayerPrefs.GetInt(m_BestPuzzle);
        m_TSum = PlayerPrefs.GetInt(m_TotalSum);

        m_CanvaEndRound.SetActive(false);

        // Fades the menu music out while the ambient loop starts.
        m_MusicStopped = true;
        m_Fon.Play();
        m_CurrentRound = 0;
        m_TextCurrentRound.text = m_CurrentRound.ToString();

        if (m_ModePlay == 1)
        {
            m_TimeStart = Time.time;
            m_TextTimer.gameObject.SetActive(true);

            // Same apostrophe grouping as IntToString; for example 12345 is shown as 12'345.
            string bBest = m_BRound.ToString();
            if (bBest.Length > 3)
            {
                string str = string.Empty;
                int ss = 0;
                for (int i = bBest.Length - 1; i >= 0; i--)
                {
                    if (ss == 3 || ss == 7)
                    {
                        str += '\'';
                        i++;
                    }
                    else
                    {
                        str += bBest[i];
                    }

                    ss++;
                }
                bBest = string.Empty;
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    bBest += str[i];
                }
            }

            m_TextBestRound.text = bBest;
            m_TextBestRound.gameObject.SetActive(true);
            m_TextBestArcada.gameObject.SetActive(false);

            m_TextCurrentRound.text = "0";
            m_TextCurrentRound.gameObject.SetActive(true);
            m_TextCurrentArcada.gameObject.SetActive(false);
            m_IsMoving = true;
            // Moving scatters and launches the first pool, and the non-zero m_TimeStart starts the
            // 90-second countdown in Timer.
            m_NumberRound++;
            Moving();
        }
        if (m_ModePlay == 2)
        {
            // Arcade has no timer, and m_TimeStart of 0 keeps Timer idle.
            m_TimeStart = 0f;
            m_TextTimer.gameObject.SetActive(false);

            string bBest = m_BArcada.ToString();
            if (bBest.Length > 3)
            {
                string str = string.Empty;
                int ss = 0;
                for (int i = bBest.Length - 1; i >= 0; i--)
                {
                    if (ss == 3 || ss == 7)
                    {
                        str += '\'';
                        i++;
                    }
                    else
                    {
                        str += bBest[i];
                    }

                    ss++;
                }
                bBest = string.Empty;
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    bBest += str[i];
                }
            }

            m_TextBestArcada.text = bBest;
            m_TextBestArcada.gameObject.SetActive(true);
            m_TextBestRound.gameObject.SetActive(false);

            m_TextCurrentArcada.text = "0";
            m_TextCurrentArcada.gameObject.SetActive(true);
            m_TextCurrentRound.gameObject.SetActive(false);
            m_IsMoving = true;
            m_ShoewdVideo = false;
            // Caps the wait before the next interstitial at 44 s. For example, a last interstitial
            // 200 s ago is moved to 44 s ago, so the 88 s check in Moving passes 44 s from now.
            if (Time.time - m_TimeLastInter > m_TimeDeltaInter / 2f)
                m_TimeLastInter = Time.time - m_TimeDeltaInter / 2f;

            for (int i = 0; i < m_TargetObject2.Length; i++)
            {
                if (!m_TargetObject2[i])
                    break;

                m_TargetObject2[i].gameObject.SetActive(false);
            }

            Moving();
        }
        if (m_ModePlay == 3)
        {
            m_ResetButton.SetActive(false);
            m_TimeStart = 0f;
            // The puzzle allows three reshuffles; the timer text shows the countdown from 4
            // instead of a time.
            m_NumberReset = 4;
            m_TextTimer.text = m_NumberReset.ToString();
            m_TextTimer.gameObject.SetActive(true);

            string bBest = m_BPuzzle.ToString();
            if (bBest.Length > 3)
            {
                string str = string.Empty;
                int ss = 0;
                for (int i = bBest.Length - 1; i >= 0; i--)
                {
                    if (ss == 3 || ss == 7)
                    {
                        str += '\'';
                        i++;
                    }
                    else
                    {
                        str += bBest[i];
                    }

                    ss++;
                }
                bBest = string.Empty;
                for (int i = str.Length - 1; i >= 0; i--)
                {
                    bBest += str[i];
                }
            }

            m_TextBestRound.text = bBest;
            m_TextBestRound.gameObject.SetActive(true);
            m_TextBestArcada.gameObject.SetActive(false);

            m_TextCurrentRound.text = "0";
            m_TextCurrentRound.gameObject.SetActive(true);
            m_TextCurrentArcada.gameObject.SetActive(false);
            if (Time.time - m_TimeLastInter > m_TimeDeltaInter / 2f)
                m_TimeLastInter = Time.time - m_TimeDeltaInter / 2f;

            for (int i = 0; i < m_TargetObject.Length; i++)
            {
                if (!m_TargetObject[i])
                    break;

                m_TargetObject[i].gameObject.SetActive(false);
            }

            // Moving2 places the second pool on the grid; the first pool stays hidden.
            Moving2();
        }

        m_CanvasMenu.SetActive(false);
        m_IsOpenMenu = false;
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Once per second the ambient pitch moves by 0.01, turning upward below 0.65 and downward
    /// above 1.1. Starting from pitch 1 it falls for about 36 s, then rises.
    /// </summary>
    private void SetPitchFon()
    {
        if (Time.time - m_TimePitch < 1f)
            return;

        m_TimePitch = Time.time;

        if (m_Fon.pitch < 0.65)
        {
            m_DeltaPitch = 0.01f;
        }
        else
        {
            if (m_Fon.pitch > 1.1)
            {
                m_DeltaPitch = -0.01f;
            }
        }

        m_Fon.pitch += m_DeltaPitch;
    }

    /// <summary>
    /// Mouse state is polled here. The first physics step without the button held takes the
    /// release, so none is missed between steps. The trail hides 0.3 s after release.
    /// </summary>
    private void FixedUpdate()
    {
        if (Input.GetMouseButton(0))
        {
            m_IsSled = true;
            // The trail follows the pointer in world space, with its height fixed at 2.
            Vector3 pp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pp.y = 2f;
            m_Sled.transform.position = pp;
            m_TimeSledEnd = 0f;
            m_Sled.SetActive(true);
        }
        else
        {
            // Records the release time only once, at the first step without the button, so the 0.3
            // s delay in Sled counts from the real release.
            if (m_IsSled && m_TimeSledEnd == 0f)
            {
                m_TimeSledEnd = Time.time;
            }
        }

        // SetCountBubble runs before IsBumBubble, so a chain found on this step starts popping on
        // the same step.
        SetCountBubble();
        IsBumBubble();
        Sled();
        Timer();
        MusicStopped();
        MusicStarted();
        RotateSettings();
    }

    /// <summary>
    /// Spins the settings icon 0.5 degrees per physics step while the menu is open.
    /// </summary>
    private void RotateSettings()
    {
        if (!m_CanvasMenu.activeSelf)
            return;

        m_Settings.transform.Rotate(0f, 0f, 0.5f);
    }

    /// <summary>
    /// Lowers the music volume by 0.004 per physics step and stops playback once it is 0.006 or
    /// below. From a volume of 0.5 this takes about 124 steps.
    /// </summary>
    private void MusicStopped()
    {
        if (!m_MusicStopped)
            return;

        if (m_Music.volume > 0.006f)
        {
            m_Music.volume -= 0.004f;
        }
        else
        {
            m_Music.Stop();
            m_Music.volume = 0f;
            m_MusicStopped = false;
        }
    }

    /// <summary>
    /// Raises the music volume by 0.005 per physics step until it reaches the level saved in Start,
    /// then clamps it to that level and stops.
    /// </summary>
    private void MusicStarted()
    {
        if (!m_MusicStarted)
            return;

        if (m_Music.volume < m_MusicLevel)
        {
            m_Music.volume += 0.005f;
        }
        else
        {
            m_Music.volume = m_MusicLevel;
            m_MusicStarted = false;
        }
    }

    /// <summary>
    /// Groups a number's digits in threes with apostrophes. Digits are copied from the right, an
    /// apostrophe is added at counts 3 and 7 while i++ keeps the same digit for the next pass, and
    /// the result is reversed. For example "1234567" builds "765'432'1" and returns "1'234'567".
    /// Strings of three or fewer characters come back unchanged.
    /// </summary>
    string IntToString(string s)
    {
        if (s.Length > 3)
        {
            string str = string.Empty;
            int ss = 0;
            for (int i = s.Length - 1; i >= 0; i--)
            {
                if (ss == 3 || ss == 7)
                {
                    str += '\'';
                    i++;
                }
                else
                {
                    str += s[i];
                }

                ss++;
            }
            s = string.Empty;
            for (int i = str.Length - 1; i >= 0; i--)
            {
                s += str[i];
            }
        }

        return s;
    }

    /// <summary>
    /// Ends a mode 3 game: hides the puzzle bubbles, fills the round summary against the puzzle
    /// best, saves the total, shows the end canvas and brings the menu music back.
    /// </summary>
    private void EndPuzzle()
    {
        for (int i = 0; i < m_TargetObject.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            m_TargetObject2[i].gameObject.SetActive(false);
        }

        string s = IntToString(m_CurrentRound.ToString());
        if (m_Language.m_IsEng == false)
            m_TextItogRound1.text = "В этом раунде вы налопали пузырьков на " + s + " очков!";
        else
            m_TextItogRound1.text = "In this round you score " + s + " points!";

        // The best is updated only when beaten strictly, both in PlayerPrefs and in the cached
        // value.
        if (m_CurrentRound > m_BPuzzle)
        {
            if (m_Language.m_IsEng == false)
                m_TextItogRound2.text = "Поздравляем, это ваш очередной рекорд!";
            else
                m_TextItogRound2.text = "Congratulations, this is your new record!";
            PlayerPrefs.SetInt(m_BestPuzzle, m_CurrentRound);
            m_BPuzzle = m_CurrentRound;
        }
        else
        {
            if (m_Language.m_IsEng == false)
                m_TextItogRound2.text = "Ваш лучший результат " + IntToString(m_BPuzzle.ToString()) + " очков";
            else
                m_TextItogRound2.text = "Your best score " + IntToString(m_BPuzzle.ToString()) + " points";
        }

        m_TSum += m_CurrentRound;
        PlayerPrefs.SetInt(m_TotalSum, m_TSum);
        string s2 = IntToString(m_TSum.ToString());
        if (m_Language.m_IsEng == false)
            m_TextItogRound3.text = "За все время вы налопали пузырьков на " + s2 + " очков!";
        else
            m_TextItogRound3.text = "For all the time you've earned " + s2 + " points!";

        m_CanvasMenu.SetActive(false);
        m_CanvaEndRound.SetActive(true);

        // The ambient loop is stopped and the music restarts from silence, fading in through
        // MusicStarted.
        m_Fon.Stop();
        m_Music.volume = 0f;
        m_Music.Play();
        m_MusicStarted = true;
        m_MusicStopped = false;
        m_IsMoving = false;
        m_CurrentRound = 0;

        // A loaded interstitial is shown at once when the puzzle ends, unless ads are removed.
        if (m_ModePlay == 3)
        {
            if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) && !m_NonReclama)
            {
                m_TimeLastInter = Time.time;
                m_TimeDelayInter = 100000f;
                m_Adv.ShowInter();
            }
        }
    }

    /// <summary>
    /// Counts down 90 s from m_TimeStart while it is non-zero, shows the time as m:ss, and at zero
    /// ends the timed round.
    /// </summary>
    private void Timer()
    {
        if (m_TimeStart == 0f)
            return;

        // Example: 25.4 s after the start m_TimeToEnd is 64.6, ttEnd is 64, and the text reads
        // "1:04". Past 90 s ttEnd stays at 0, so the text reads "0:00".
        m_TimeToEnd = 90f - (Time.time - m_TimeStart);
        int ttEnd = 0;
        if (m_TimeToEnd > 0f)
            ttEnd = (int)m_TimeToEnd;

        string min = "0:";
        if (ttEnd > 59)
        {
            min = "1:";
            ttEnd -= 60;
        }
        if (ttEnd > 9)
        {
            min += ttEnd.ToString();
        }
        else
        {

            // Pads single-digit seconds, so 7 becomes "0:07".
            min = min + '0' + ttEnd.ToString();
        }

        m_TextTimer.text = min;

        if (m_TimeToEnd <= 0f)
        {
            // Hides the first pool so no more bubbles can be popped after time runs out.
            for (int i = 0; i < m_TargetObject.Length; i++)
            {
                if (!m_TargetObject[i])
                    break;

                m_TargetObject[i].gameObject.SetActive(false);
            }

            string s = IntToString(m_CurrentRound.ToString());
            if (m_Language.m_IsEng == false)
                m_TextItogRound1.text = "В этом раунде вы налопали пузырьков на " + s + " очков!";
            else
                m_TextItogRound1.text = "In this round you score " + s + " points!";

            if (m_CurrentRound > m_BRound)
            {
                if (m_Language.m_IsEng == false)
                    m_TextItogRound2.text = "Поздравляем, это ваш очередной рекорд!";
                else
                    m_TextItogRound2.text = "Congratulations, this is your new record!";
                // Only the saved best changes here; StartPlay reloads m_BRound from PlayerPrefs
                // before the next round.
                PlayerPrefs.SetInt(m_BestRound, m_CurrentRound);
            }
            else
            {
                if (m_Language.m_IsEng == false)
                    m_TextItogRound2.text = "Ваш лучший результат " + IntToString(m_BRound.ToString()) + " очков";
                else
                    m_TextItogRound2.text = "Your best score " + IntToString(m_BRound.ToString()) + " points";
            }

            m_TSum += m_CurrentRound;
            PlayerPrefs.SetInt(m_TotalSum, m_TSum);
            string s2 = IntToString(m_TSum.ToString());
            if (m_Language.m_IsEng == false)
                m_TextItogRound3.text = "За все время вы налопали пузырьков на " + s2 + " очков!";
            else
                m_TextItogRound3.text = "For all the time you've earned " + s2 + " points!";

            m_CanvasMenu.SetActive(false);
            m_CanvaEndRound.SetActive(true);
            // Zeroing m_TimeStart stops this method on later steps, so the round ends only once.
            m_TimeStart = 0f;

            m_Fon.Stop();
            m_Music.volume = 0f;
            m_Music.Play();
            m_MusicStarted = true;
            m_MusicStopped = false;
            m_IsMoving = false;

            m_CurrentRound = 0;

            // Schedules an interstitial through SeeInter one second later, but only when 88 s have
            // passed since the last one.
            if (Time.time - m_TimeLastInter > m_TimeDeltaInter)
                m_TimeDelayInter = Time.time;
        }
    }

    /// <summary>
    /// At most every 0.1 s, arms the bomb check: clears each bubble's bomb-found marks and flags
    /// every bomb to check its surroundings.
    /// </summary>
    private void SetTimeBomba()
    {
        if (Time.time - m_TimeBomba < 0.1f)
            return;

        m_TimeBomba = Time.time;

        m_IsSetCountBubbleBomba = true;

        foreach (TargetObject t in m_TargetObject)
        {
            if (t)
            {
                t.m_YetFindBomba = false;
                t.m_YetBombaGameObject = null;
            }
        }

        foreach (GameObject t in m_Bombs)
        {
            if (t)
                t.GetComponent<TargetObject>().m_IsProverkaBomba = true;
        }
    }

    /// <summary>
    /// Runs once after SetTimeBomba has armed it, waiting 0.05 s. It groups the active bubbles
    /// marked as found by a bomb by their type and bomb, then pops each group of three or more.
    /// </summary>
    private void SetCountBubbleBomba()
    {
        if (!m_IsSetCountBubbleBomba)
            return;

        if (Time.time - m_TimeBomba < 0.05f)
            return;

        List<TargetObject> findList = new List<TargetObject>();
        foreach (TargetObject t in m_TargetObject)
        {
            if (!t)
                break;
            if (!t.gameObject.activeSelf)
                continue;

            if (!t.m_YetFindBomba) continue;
            findList.Add(t);
        }

        List<TargetObject> findBomba = new List<TargetObject>();
        List<TargetObject> allBomba = new List<TargetObject>();

        // Later matches are nulled so they are not grouped twice. Example: five marked bubbles of
        // types A, A, B, A, B with the same bomb give an A group of three, which is popped, and a
        // B group of two, which is kept.
        if (findList.Count > 2)
        {
            for (int i = 0; i < findList.Count - 2; i++)
            {
                if (findList[i] == null)
                    continue;
                findBomba.Clear();
                string type = findList[i].m_Type;
                GameObject g = findList[i].m_YetBombaGameObject;
                findBomba.Add(findList[i]);
                for (int j = i + 1; j < findList.Count; j++)
                {
                    if (findList[j] == null)
                        continue;
                    if (findList[j].m_Type == type && findList[j].m_YetBombaGameObject == g)
                    {
                        findBomba.Add(findList[j]);
                        findList[j] = null;
                    }
                }

                if (findBomba.Count > 2)
                {
                    foreach (TargetObject t in findBomba)
                    {
                        allBomba.Add(t);
                    }
                }
            }
        }

        if (allBomba.Count > 0)
        {
            for (int i = 0; i < m_BumBubbleBomb.Length; i++)
            {
                m_BumBubbleBomb[i] = null;
            }

            for (int i = 0; i < allBomba.Count; i++)
            {
                if (allBomba[i])
                {
                    allBomba[i].m_YetFind = false;
                    allBomba[i].gameObject.SetActive(false);
                    Instantiate(m_PrefabOchky[0], allBomba[i].transform.position + Vector3.up * 1f, new Quaternion(0, 180f, 0f, 0f));

                    // Each popped bubble is worth 5 points, with one of two bomb sounds chosen at
                    // random.
                    m_CurrentRound += 5;
                    m_TextCurrentRound.text = m_CurrentRound.ToString();

                    if (Random.value < 0.5f)
                    {
                        m_Bomb1.Play();
                    }
                    else
                    {
                        m_Bomb2.Play();
                    }
                }
            }
        }

        m_IsSetCountBubbleBomba = false;
    }

    /// <summary>
    /// Keeps the trail under the pointer while the button is held.
    /// </summary>
    private void Sled()
    {
        if (!m_IsSled)
            return;

        // A non-zero m_TimeSledEnd means the button was released.
        if (m_TimeSledEnd > 0f)
        {
            if (Time.time - m_TimeSledEnd < 0.3f)
                return;
            m_IsSled = false;
            m_TimeSledEnd = 0f;
            m_Sled.SetActive(false);

            return;
        }

        Vector3 pp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pp.y = 2f;
        m_Sled.transform.position = pp;
    }

    /// <summary>
    /// Places the finger object under the pointer at height 3, one unit lower in z.
    /// </summary>
    private void Finger()
    {
        Vector3 pp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pp.y = 3f;
        pp.z -= 1;
        m_Finger.transform.position = pp;
    }

    /// <summary>
    /// Waits until m_CountBubble is non-zero and has not changed since the previous physics step.
    /// For example, counts of 1, 2, 3, 3 on four steps call BumBubble on the fourth.
    /// </summary>
    private void SetCountBubble()
    {
        if (!m_IsSetCountBubble)
            return;

        if (m_CountBubble > 0)
        {
            if (m_LastBubble == m_CountBubble)
            {
                BumBubble();
            }
            else
            {
                m_LastBubble = m_CountBubble;
            }
        }
    }

    /// <summary>
    /// Turns a finished chain into a pop queue. Chains shorter than three are dropped, and their
    /// bubbles lose the m_YetFind mark so they can take part in a new chain.
    /// </summary>
    private void BumBubble()
    {
        m_IsSetCountBubble = false;
        // Mode 3 plays on the second pool; the other modes play on the first.
        TargetObject[] bubbles = m_TargetObject;
        if (m_ModePlay == 3)
            bubbles = m_TargetObject2;

        if (m_CountBubble < 3)
        {
            for (int i = 0; i < bubbles.Length; i++)
            {
                if (bubbles[i])
                {
                    if (bubbles[i].m_YetFind)
                        bubbles[i].m_YetFind = false;
                }
            }
            m_IsBumBubble = false;
            m_IsSetCountBubble = true;
            m_IsBumBubble = false;
            m_CountBubble = 0;
            m_LastBubble = 0;
            m_IsOver = false;
            m_IsSetCountBubble = true;

            return;
        }

        List<TargetObject> found = new List<TargetObject>();
        for (int i = 0; i < bubbles.Length; i++)
        {
            if (bubbles[i])
            {
                if (bubbles[i].m_YetFind)
                    found.Add(bubbles[i]);
            }
        }


        // The queue keeps the order of the pool, starting at index 0.
        for (int i = 0; i < found.Count; i++)
        {
            m_BumBubble[i] = found[i];
        }

        m_IsBumBubble = true;
    }

    /// <summary>
    /// Pops one queued bubble every 0.1 s. When the queue is empty it plays the combo sound, checks
    /// for a cleared pool and resets the chain state for the next chain.
    /// </summary>
    private void IsBumBubble()
    {
        if (!m_IsBumBubble)
            return;

        if (m_ModePlay == 1)
        {
            // After a timed round has ended, the queued chain is thrown away without scoring.
            if (m_TimeStart == 0f)
            {
                for (int i = 0; i < m_BumBubble.Length; i++)
                {
                    m_BumBubble[i] = null;
                }

                m_IsBumBubble = false;
                m_TimePeriodStart += 100;
                m_CountBubble = 0;
                m_LastBubble = 0;
                m_IsOver = false;
                m_IsSetCountBubble = true;

                return;
            }
        }

        if (Time.time - m_TimeBum < 0.1f)
            return;

        m_TimeBum = Time.time;

        for (int i = 0; i < m_BumBubble.Length; i++)
        {
            if (m_BumBubble[i])
            {
                m_PosBomb = m_BumBubble[i].transform.position;
                m_BumBubble[i].m_YetFind = false;
                m_BumBubble[i].gameObject.SetActive(false);

                // The value depends on the chain length: 3 gives index 0 and 5 points per bubble,
                // and 7 or more caps at index 4 and 15 points. For example, a chain of 5 gives 10
                // points for each of its 5 bubbles, so 50 points over 0.5 s.
                int scoreIndex = m_CountBubble - 3;
                if (scoreIndex > 4)
                    scoreIndex = 4;

                Instantiate(m_PrefabOchky[scoreIndex], m_BumBubble[i].transform.position + Vector3.up * 1f, new Quaternion(0, 180f, 0f, 0f));

                int points = 0;
                switch (scoreIndex)
                {
                    case 0:
                        points = 5;
                        break;
                    case 1:
                        points = 7;
                        break;
                    case 2:
                        points = 10;
                        break;
                    case 3:
                        points = 13;
                        break;
                    case 4:
                        points = 15;
                        break;
                }
                m_CurrentRound += points;

                string s2 = IntToString(m_CurrentRound.ToString());
                if (m_ModePlay == 1 || m_ModePlay == 3)
                    m_TextCurrentRound.text = s2;
                else
                    m_TextCurrentArcada.text = s2;

                m_BumBubble[i] = null;

                m_Bubble.Play();

                // Returns after a single bubble, so chains pop one bubble per 0.1 s.
                return;
            }
        }


        // A chain of 4 plays the combo sound and a longer chain plays the big combo sound.
        if (m_CountBubble == 4)
            m_Combo.Play();
        else if (m_CountBubble > 4)
            m_BigCombo.Play();

        PlusTouthend();


        // In mode 3 every finished chain starts the delayed check for a board with no matches
        // left.
        if (m_ModePlay == 3)
        {
            m_SearchingEndRoundPuzzle = true;
            m_TimeLateSearchPuzzle = Time.time;
        }

        // Restarts the hint wait and hides the hint arrow, because the board has changed.
        m_TimeSearch = Time.time;
        m_StrelkaSearch.SetActive(false);
        m_IsBumBubble = false;
        m_TimePeriodStart += 100;
        m_CountBubble = 0;
        m_LastBubble = 0;
        m_IsOver = false;
        m_IsSetCountBubble = true;
    }

    /// <summary>
    /// Logs a line, then waits one second and ends. As a coroutine it runs only when started
    /// through StartCoroutine.
    /// </summary>
    private IEnumerator Wait()
    {
        Debug.Log("Вызов корутины");
        WaitForSeconds _wait = new WaitForSeconds(1f);
        yield return _wait;
    }


    /// <summary>
    /// Creates both pools at random spots with their lights off and links each bubble back to this
    /// manager. The prefab index cycles through the four types, so slot i*4+j holds type j.
    /// </summary>
    private void InstanceTarget()
    {
        for (int i = 0; i < m_MaxUnit; i++)
        {
            for (int j = 0; j < m_MaxType; j++)
            {
                float x = Random.Range(-4.5f, 4.5f);
                float z = Random.Range(-8.5f, 6.5f);
                Vector3 pos = new Vector3(x, 0f, z);

                TargetObject bubble = Instantiate(m_PrefabTarget[j], pos, new Quaternion(0, 0, 0, 0)).GetComponent<TargetObject>();
                bubble.m_GameManager = this;
                bubble.m_Light.enabled = false;
                m_TargetObject[i * m_MaxType + j] = bubble;
            }
        }

        // 24 units of 4 types make the 96 puzzle bubbles, one for each cell of the 12 by 8 grid in
        // Moving2.
        for (int i = 0; i < 24; i++)
        {
            for (int j = 0; j < m_MaxType; j++)
            {
                float x = Random.Range(-4.5f, 4.5f);
                float z = Random.Range(-8.5f, 6.5f);
                Vector3 pos = new Vector3(x, 0f, z);

                TargetObject bubble = Instantiate(m_PrefabTarget2[j], pos, new Quaternion(0, 0, 0, 0)).GetComponent<TargetObject>();
                bubble.m_GameManager = this;
                bubble.m_Light.enabled = false;
                m_TargetObject2[i * m_MaxType + j] = bubble;
            }
        }
    }

    /// <summary>
    /// Scatters the first pool for modes 1 and 2 at random spots with x in −4.5..4.5 and z in
    /// −8.5..5.5, clears the chain marks and launches each bubble horizontally.
    /// </summary>
    public void Moving()
    {
        for (int i = 0; i < m_TargetObject.Length; i++)
        {
            if (!m_TargetObject[i])
                break;

            float x = Random.Range(-4.5f, 4.5f);
            float z = Random.Range(-8.5f, 5.5f);
            Vector3 pos = new Vector3(x, 0f, z);
            m_TargetObject[i].gameObject.transform.position = pos;
            m_TargetObject[i].m_YetFind = false;
            m_TargetObject[i].gameObject.SetActive(true);
        }

        // Unparents each bubble and clears its force flag, so no state carries over from the last
        // game.
        for (int i = 0; i < m_TargetObject.Length; i++)
        {
            if (m_TargetObject[i])
            {
                m_TargetObject[i].transform.parent = null;
                m_TargetObject[i].m_IsForce = false;
                m_TargetObject[i].m_YetFind = false;
            }
        }

        for (int i = 0; i < m_TargetObject.Length; i++)
        {
            if (m_TargetObject[i])
            {
                // A random direction scaled to m_MaxVelocity × 1.1, which is 4.4 with the value
                // set in Start. If the random point is exactly the centre, the normalized vector
                // is zero and the bubble starts at rest.
                Vector2 v = Random.insideUnitCircle;
                Vector3 f = new Vector3(v.x, 0, v.y).normalized * m_MaxVelocity * 1.1f;

                if (m_TargetObject[i].m_rb3d)
                    m_TargetObject[i].m_rb3d.velocity = f;
            }
            else
            {
                break;
            }
        }

        // In arcade a loaded interstitial is shown at each scatter once 88 s have passed since the
        // last one.
        if (m_ModePlay == 2)
        {
            if (Time.time - m_TimeLastInter > m_TimeDeltaInter)
            {
                if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) && !m_NonReclama)
                {
                    m_TimeLastInter = Time.time;
                    m_TimeDelayInter = 100000f;
                    m_Adv.ShowInter();
                }
            }
        }
    }

    /// <summary>
    /// Places the second pool on a 12-row by 8-column grid, 1.3 units apart, with no two bubbles in
    /// the same cell.
    /// </summary>
    public void Moving2()
    {
        List<Vector3> cells = new List<Vector3>();
        int cellCount = 96;
        for (int i = 0; i < cellCount; i++)
        {
            // Integer division gives the row and the remainder gives the column. Example: cell 19
            // is row 2, column 3, which gives z = −5.9 and x = −0.6.
            float z = -8.5f + Mathf.CeilToInt(i / 8) * 1.3f;
            float x = -4.5f + (i - Mathf.CeilToInt(i / 8) * 8) * 1.3f;
            cells.Add(new Vector3(x, 0, z));
        }

        for (int i = 0; i < m_TargetObject2.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            // Each chosen cell is removed from the list, so no two bubbles share a spot.
            int cell = Random.Range(0, cells.Count - 1);

            m_TargetObject2[i].transform.position = cells[cell];
            cells.Remove(cells[cell]);
            m_TargetObject2[i].m_YetFind = false;
            m_TargetObject2[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reshuffles the puzzle board and counts down m_NumberReset. Called at 4, 3 and 2 it rebuilds
    /// the board, showing m_RoundOne on the last reshuffle; called at 1 it ends the puzzle through
    /// EndPuzzle.
    /// </summary>
    public void Moving2_Reset()
    {
        if (m_NumberReset == 2)
            m_RoundOne.SetActive(true);

        if (m_NumberReset == 1)
        {
            m_NumberReset -= 1;
            m_TextTimer.gameObject.SetActive(false);
            m_RoundOne.SetActive(false);
            EndPuzzle();
            return;
        }

        // The hint wait restarts from the reshuffle; the ending branch above leaves it at 100000.
        m_TimeSearch = Time.time;

        List<Vector3> cells = new List<Vector3>();
        int cellCount = 96;
        for (int i = 0; i < cellCount; i++)
        {
            float z = -8.5f + Mathf.CeilToInt(i / 8) * 1.3f;
            float x = -4.5f + (i - Mathf.CeilToInt(i / 8) * 8) * 1.3f;
            Vector3 v = new Vector3(x, 0f, z);
            Collider[] hitColliders = Physics.OverlapSphere(v, 0.6f);
            bool busyPos = false;
            for (int j = 0; j < hitColliders.Length; j++)
            {
                if (hitColliders[j].GetComponent<TargetObject>())
                {
                    busyPos = true;
                    break;
                }
            }

            cells.Add(v);
        }

        // Replacement bubbles take prefabs 0, 1, 2, 3, 0 and so on, keeping the four types in
        // equal numbers.
        int prefab = 0;
        for (int i = 0; i < m_TargetObject2.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            Destroy(m_TargetObject2[i].gameObject);

            TargetObject bubble = Instantiate(m_PrefabTarget2[prefab], Vector3.zero, new Quaternion(0, 0, 0, 0)).GetComponent<TargetObject>();
            bubble.m_GameManager = this;
            // Rebuilt bubbles get lights only in the night world, matching what SetModeWorld does
            // for existing ones.
            if (m_ModeWorld == 3)
                bubble.m_Light.enabled = true;
            else
                bubble.m_Light.enabled = false;

            m_TargetObject2[i] = bubble;
            if (prefab < 3)
                prefab++;
            else
                prefab = 0;

            int cell = Random.Range(0, cells.Count - 1);
            m_TargetObject2[i].transform.position = cells[cell];
            cells.Remove(cells[cell]);
            m_TargetObject2[i].m_YetFind = false;
            m_TargetObject2[i].gameObject.SetActive(true);
        }

        m_NumberReset -= 1;
        m_TextTimer.text = m_NumberReset.ToString();

        if (m_ModePlay == 3)
        {
            // The puzzle's second interstitial chance comes when two reshuffles are left.
            if (m_NumberReset == 2)
            {
                if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL) && !m_NonReclama)
                {
                    m_TimeLastInter = Time.time;
                    m_TimeDelayInter = 100000f;
                    m_Adv.ShowInter();
                }
            }
        }
    }

    /// <summary>
    /// After 15 s without a hint, looks for an active bubble with at least m_CountLight same-type
    /// bubbles within 0.7 units and points the arrow at it. If no bubble qualifies, or none are
    /// active, the board is reshuffled.
    /// </summary>
    private void SearchCombi()
    {
        if (Time.time - m_TimeSearch < 15f)
            return;

        List<TargetObject> activeBubbles = new List<TargetObject>();
        for (int i = 0; i < m_TargetObject2.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            if (!m_TargetObject2[i].gameObject.activeSelf) continue;

            activeBubbles.Add(m_TargetObject2[i]);
        }

        if (activeBubbles.Count == 0)
        {
            m_TimeSearch = 100000f;
            Moving2_Reset();
            return;
        }

        foreach (TargetObject t in activeBubbles)
        {
            // The sphere is centred on the bubble, so its own collider can be part of the count.
            Collider[] hitColliders = Physics.OverlapSphere(t.transform.position, 0.7f);
            int s = 0;

            for (int i = 0; i < hitColliders.Length; i++)
            {
                TargetObject target = hitColliders[i].GetComponent<TargetObject>();
                if (target)
                {
                    if (target.m_Type == t.m_Type)
                        s++;
                }
            }

            if (s > m_CountLight - 1)
            {
                Vector3 pos = t.transform.position;
                // The arrow is placed 0.8 units toward the middle of the board and faces back at
                // the bubble, so it stays on screen near either edge.
                if (pos.x <= 0f)
                {
                    pos.x += 0.8f;
                    m_StrelkaSearch.transform.position = pos;
                    m_StrelkaSpriteLeft.SetActive(true);
                    m_StrelkaSpriteRight.SetActive(false);
                    m_StrelkaSearch.GetComponent<StrelkaSearch>().m_X = m_StrelkaSearch.transform.position.x;
                    m_StrelkaSearch.GetComponent<StrelkaSearch>().m_MoveLeft = true;
                    m_StrelkaSearch.SetActive(true);
                    // Stops further searches until the board changes.
                    m_TimeSearch = 100000f;
                }
                else
                {
                    pos.x -= 0.8f;
                    m_StrelkaSearch.transform.position = pos;
                    m_StrelkaSpriteLeft.SetActive(false);
                    m_StrelkaSpriteRight.SetActive(true);
                    m_StrelkaSearch.GetComponent<StrelkaSearch>().m_X = m_StrelkaSearch.transform.position.x;
                    m_StrelkaSearch.GetComponent<StrelkaSearch>().m_MoveLeft = false;
                    m_StrelkaSearch.SetActive(true);
                    m_TimeSearch = 100000f;
                }

                return;
            }
        }

        m_TimeSearch = 100000f;
        Moving2_Reset();
    }

    /// <summary>
    /// After each mode 3 chain, waits 2.5 s and until every active bubble moves slower than 1
    /// unit/s, then checks once for any remaining match. If none is left, the board is reshuffled
    /// or the puzzle ends.
    /// </summary>
    private void SearchEndRoundPuzzle()
    {
        if (!m_SearchingEndRoundPuzzle)
            return;

        if (Time.time - m_TimeLateSearchPuzzle < 2.5f)
            return;


        List<TargetObject> activeBubbles = new List<TargetObject>();
        for (int i = 0; i < m_TargetObject2.Length; i++)
        {
            if (!m_TargetObject2[i])
                break;

            if (!m_TargetObject2[i].gameObject.activeSelf) continue;
            activeBubbles.Add(m_TargetObject2[i]);
        }

        if (activeBubbles.Count == 0)
        {
            m_TimeSearch = 100000f;
            Moving2_Reset();
            return;
        }

        // Any bubble still moving faster delays the check to a later frame, because the flag stays
        // set.
        foreach (TargetObject t in activeBubbles)
        {
            Rigidbody rb = t.GetComponent<Rigidbody>();
            if (rb)
            {
                if (rb.velocity.magnitude > 1f)
                    return;
            }
        }
        // Clears the pending state before the match check, so the check runs once per chain.
        m_SearchingEndRoundPuzzle = false;
        m_TimeLateSearchPuzzle = 100000f;

        Debug.Log("Ищем конец раунда паззла");
        foreach (TargetObject t in activeBubbles)
        {
            Collider[] hitColliders = Physics.OverlapSphere(t.transform.position, 0.7f);
            int s = 0;

            for (int i = 0; i < hitColliders.Length; i++)
            {
                TargetObject target = hitColliders[i].GetComponent<TargetObject>();
                if (target)
                {
                    if (target.m_Type == t.m_Type)
                        s++;
                }
            }

            if (s > m_CountLight - 1)
            {
                return;
            }
        }

        // No cluster of three is left, so the board moves on to the next reshuffle.
        m_TimeSearch = 100000f;
        Moving2_Reset();
    }

}
