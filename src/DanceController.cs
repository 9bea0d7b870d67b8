/*
 * Keeps one dancer model active out of a set, drives its Animator triggers, and while a song plays
 * awards one currency per real-time second through the rewarded video controller.
 */
using UnityEngine;

public class DanceController : MonoBehaviour {
    public static DanceController Instance;

    [Header("Dancers")]
    public GameObject[] dancers;
    public GameObject curDancer;
    public Animator curAnim;

    [Header("Camera")]
    public Camera cameraDancers;

    GameDJ gameDJ;
    float tempScore = 0;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gameDJ = GameDJ.Instance;

        SetDancer(0);

        // Field of view shrinks as the screen aspect grows, so wider screens get a narrower view.
        cameraDancers.fieldOfView = 120 - (cameraDancers.aspect * 9 / 16 * 60 / 0.24f);
    }

    public void Beat()
    {
        RewardedVideoController.Instance.AddCurrency(3);
    }

    void Update()
    {
        if (gameDJ.currentSong != null)
        {
            tempScore += Time.unscaledDeltaTime;
            // Subtracting one instead of resetting keeps the leftover fraction, so no time is lost
            // between awards.
            if (tempScore >= 1)
            {
                RewardedVideoController.Instance.AddCurrency(1);
                tempScore--;
            }
        }
    }

    public void SetDancer(int num)
    {
        foreach (GameObject dancer in dancers)
        {
            dancer.SetActive(false);
        }

        // All dancers are hidden first, so exactly the chosen one stays active; an index outside
        // the array throws.
        curDancer = dancers[num];
        curDancer.SetActive(true);

        curAnim = curDancer.GetComponentInChildren<Animator>();

        if (GameDJ.Instance.currentSong != null)
        {
            StartDance();
        }
    }

    public void StartDance()
    {
        // The integer overload excludes the upper bound, so this picks trigger Dance0 or Dance1.
        int rand = Random.Range(0, 2);

        if (curAnim != null)
            curAnim.SetTrigger("Dance" + rand);
    }

    public void StopDance()
    {
        if (curAnim != null)
        {
            curAnim.SetTrigger("Idle");
            // Clearing both dance triggers stops a pending one from firing after Idle.
            curAnim.ResetTrigger("Dance" + 0);
            curAnim.ResetTrigger("Dance" + 1);
        }
    }
}
