/*
 * Runs the instrument screen: OpenGame, given an item index and a mode number from 1 to 4, shows
 * that mode's containers, picks the active item, collects its SoundButton children and sets
 * gameStarted so Update starts working. While started, Update flickers the background lights,
 * polls mic loudness in blow mode, rotates the 3D items when rotation is on, and in the scoring
 * game spawns Point prefabs on random buttons while slowly lowering curSpeed. Mistake drains HP
 * and ends the run through GameOver; AddScore only counts in the scoring game.
 */
using UnityEngine;

public class GameHero : MonoBehaviour
{
    public static GameHero Instance;

    public Mode mode;
    public bool gameStarted = false;

    public bool isBlow;
    public GameObject endGameContainer;

    [Header("[GameItems]")]
    public GameObject activeGameItem;
    public GameObject[] gameItems;
    public GameObject[] gameItems3d;
    public GameObject[] gameItems_gameMode;


    [Header("[SoundButtons]")]
    public AudioClip[] easyLoopSounds;
    public SoundButton[] soundButtonsAll;

    [Header("[MicInput]")]
    public float minMicLaudness;
    private float micLaudness;
    private float timeLeftToAddScore;

    public GameObject mode2d;
    public GameObject mode3d;
    public GameObject mode2dGame;
    public Transform items3dParent;

    #region (game mode)
    [Header("Game Mode")]
    public float timeSpawn = 1f;
    public float curTimeSpawn;
    public float startSpeed = 4f;
    public float maxSpeed = 1f;
    private int rnd;
    public AudioSource []musics;
    public GameObject pointPrefab;

    public int maxHP;
    public int curHP;
    public UI2DSprite HPBar;
    public int scoreGame;
    public UILabel scoreGameUI_RWC;
    public UILabel scoreGameUI;
    public UILabel scoreEndGameUI;
    public float curSpeed;
    public Sprite[] spritesPoint;
    public Sprite spriteLosePoint;

    public float lightAnimTime = 5f;
    private float lightTimer = 5f;
    public GameObject backGround3d;
    #endregion

    [Header("Rotate")]
    public bool isEnabledRotate = false;
    public UnityStandardAssets.CrossPlatformInput.TouchPad touchPad;
    public GameObject btnRotateUI;
    public Sprite btnRotateOff;
    public Sprite btnRotateOn;
    public GameObject goodAndMissPrefab;
    public GameObject btnMenu;
    private void Awake()
    {
        Instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        mode2d.SetActive(false);
        mode3d.SetActive(false);
        mode2dGame.SetActive(false);
        btnRotateUI.SetActive(false);
        backGround3d.SetActive(false);
    }

    void Start()
    {
        scoreGameUI.transform.parent.gameObject.SetActive(false);
    }

    //한쪽씩 불 켜지는 배경
    public GameObject[] lights;
    void AnimateLights()
    {
        // lightTimer starts at 5, equal to the default lightAnimTime, so the first started frame
        // already lights one lamp.
        lightTimer += Time.deltaTime;
        if(lightTimer >= lightAnimTime)
        {
            lightTimer = 0f;
            foreach (var item in lights)
                item.SetActive(false);

            // All lamps go off first, so exactly one is lit after each switch.
            lights[UnityEngine.Random.Range(0, lights.Length)].SetActive(true);
        }
    }

    void Update()
    {
        if (gameStarted)
        {
            AnimateLights();
            if (mode == Mode.mode_2d_blow)
            {
                // Only blow mode reads the microphone; the press modes and the scoring game set
                // isBlow to true in OpenGame instead.
                CheckMicLoudness();
            }
            if(mode == Mode.mode_2d_press)
            {
            }
            if (mode == Mode.mode_3d_press)
            {
            }

            #region rotate
            if (isEnabledRotate)
            {
                float x = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse X");
                float y = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Mouse Y");
                // Drag axes become rotation at 200 degrees per second per axis unit: horizontal
                // turns around the up axis and vertical around the right axis.
                items3dParent.Rotate(Vector3.up, -x * Time.deltaTime * 200);
                items3dParent.Rotate(Vector3.right, y * Time.deltaTime * 200);
            }
            #endregion

            #region game mode
            if (mode == Mode.mode_2d_game)
            {
                curTimeSpawn -= Time.deltaTime;
                if(curTimeSpawn <= 0)
                {
                    // The interval shrinks as curSpeed falls: with timeSpawn 1 and curSpeed 4 the
                    // next spawn is 0.9 s away, and at curSpeed 1 it is 0.6 s away.
                    curTimeSpawn = timeSpawn - 4f / curSpeed * 0.1f;
                    // Retries random buttons until it finds one with at most two children, so
                    // busier buttons get no new point.
                    do
                    {
                        rnd = Random.Range(0, soundButtonsAll.Length);
                    } while (soundButtonsAll[rnd].transform.childCount > 2);
                    GameObject point = Instantiate(pointPrefab, soundButtonsAll[rnd].transform);
                    // The button's index is handed to the point as its line.
                    point.GetComponent<Point>().SetLine(rnd);
                }
                // curSpeed drops by 0.05 per second and stops once it reaches maxSpeed; with the
                // defaults 4 and 1 that takes 60 s.
                if (curSpeed > maxSpeed)
                    curSpeed -= Time.deltaTime * 0.05f;
            }
            #endregion
        }
    }

    public void OpenGame(int indexSelectedItem, int indexMode)
    {
        // indexMode 1 is blow, 2 is 2D press, 3 is 3D press and 4 is the scoring game; modes 1 to
        // 3 take the item from gameItems, mode 4 from gameItems_gameMode.
        switch(indexMode)
        {
            #region sound
            case 1:
                activeGameItem = gameItems[indexSelectedItem];
                mode = Mode.mode_2d_blow;
                mode2d.SetActive(true);
                break;
            #endregion

            #region color
            case 2:
                activeGameItem = gameItems[indexSelectedItem];
                mode = Mode.mode_2d_press;
                // Press modes start with isBlow already true since no mic check runs to set it.
                isBlow = true;
                mode2d.SetActive(true);
                break;
            #endregion


            #region color 3D
            case 3:
                mode = Mode.mode_3d_press;
                isBlow = true;
                activeGameItem = gameItems[indexSelectedItem];
                mode3d.SetActive(true);
                gameItems3d[indexSelectedItem].SetActive(true);
                btnRotateUI.SetActive(true);
                backGround3d.SetActive(true);
                break;
            #endregion

            #region game 2d new
            case 4:
                mode = Mode.mode_2d_game;
                isBlow = true;
                activeGameItem = gameItems_gameMode[indexSelectedItem];
                // One random track from musics plays for the run; GameOver stops all of them.
                musics[Random.Range(0, musics.Length)].Play();
                curHP = maxHP;
                HPBar.fillAmount = 1f;
                curSpeed = startSpeed;
                // Adding 0 only refreshes the label; it runs after mode is set because AddScore
                // ignores every other mode.
                AddScore(0);
                scoreGameUI.transform.parent.gameObject.SetActive(true);
                mode2dGame.SetActive(true);
                btnMenu.SetActive(false);
                break;
                #endregion

            default:
                Debug.LogError("error");
                break;
        }

        activeGameItem.SetActive(true);
        // The button list is rebuilt from the chosen item, so StopAllSounds and the point spawner
        // only see that item's buttons.
        soundButtonsAll = activeGameItem.GetComponentsInChildren<SoundButton>();

        gameStarted = true;
    }

    //game mode
    public void Mistake()
    {
        curHP--;
        // The float cast avoids integer division. For example, 2 of 3 HP gives 0.667 instead of 0.
        HPBar.fillAmount = (float)curHP / maxHP;
        if (curHP <= 0)
            GameOver();
    }

    public void BtnRotate()
    {
        isEnabledRotate = !isEnabledRotate;
        // The touch pad only takes input while rotation is on, and both the shown sprite and the
        // button's normal sprite switch so the icon matches the state.
        touchPad.enabled = isEnabledRotate;
        btnRotateUI.GetComponent<UI2DSprite>().sprite2D = isEnabledRotate ? btnRotateOn : btnRotateOff;
        btnRotateUI.GetComponent<UIButton>().normalSprite2D = isEnabledRotate ? btnRotateOn : btnRotateOff;
    }

    void CheckMicLoudness()
    {
        micLaudness = MicInput.MicLoudness;
        // isBlow turns on while loudness is at or above minMicLaudness; looping sounds are stopped
        // only once, on the frame the level first falls below it.
        if (micLaudness >= minMicLaudness)
        {
            if (!isBlow)
            {
                isBlow = true;
            }
        }
        else
        {
            if (isBlow)
            {
                isBlow = false;

                StopAllSounds();
            }
        }
    }

    public void AddScore()
    {
        // Counts down by Time.deltaTime on each call and adds one point per second of calls;
        // timeLeftToAddScore starts at 0, so the first call already scores.
        timeLeftToAddScore -= Time.deltaTime;
        if (timeLeftToAddScore < 0f)
        {
            timeLeftToAddScore = 1f;
            AddScore(1);
        }
    }
    
    public void AddScore(int value)
    {
        if (mode != Mode.mode_2d_game)
            return;
        scoreGame += value;
        // Appending string.Empty turns the int into label text.
        scoreGameUI.text = scoreGame + string.Empty;
    }

    void StopAllSounds()
    {
        foreach (var item in soundButtonsAll)
        {
            if (item.playLoopFlag)
            {
                item.StopLoopSound();
            }
        }
    }
    public void GameOver()
    {
        // Shows the end screen, writes the final score, and clearing gameStarted halts the light,
        // spawn and rotation logic in Update.
        HeroSelect.Instance.ShowEnd();
        scoreEndGameUI.text = "Score: " + scoreGame;
        gameStarted = false;
        foreach (var item in musics)
        {
            item.Stop();
        }
    }
}


[System.Serializable] 
public enum Mode
{
    mode_2d_blow,
    mode_2d_press,
    mode_3d_press,
    mode_2d_game
}
