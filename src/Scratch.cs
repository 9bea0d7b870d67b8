/*
 * Spins a turntable disc and plays scratch sounds while GameDJ has a current song. Each frame
 * MovingDisc reads a single touch, raycasts to see whether it is on an object tagged Disc, and
 * sets sign, moveSpeed and isMoving; RotateDisk turns the disc from those values, and ScratchSound
 * plays a random clip from GameDJ.scratchSounds through AudioPlayer as the drag direction changes,
 * gated by delay. Without a touch the disc keeps spinning at sign 1 and moveSpeed 1.
 */
using UnityEngine;

public class Scratch : MonoBehaviour
{
    public float speed;
    public float moveSpeed;
    public float widthCenterDisk = 0.5f;
    public float heightCenterDisk = 0.5f;
    float delay = 0f;
    float spd;

    public int sign;
    private int lastSign;
    private int lastLastSign;
    public bool isMoving;
    public Touch signTouch;

    private string direction;
    private string lastDirection;

    private bool canChange;

    private GameDJ GS;
    private AudioPlayer AS;

    private void Start()
    {
        GS = GameDJ.Instance;
        AS = AudioPlayer.Instance;
		
        AS.oneShotSoundsSource.ignoreListenerPause = true;//Фикс для скретча при паузе

		moveSpeed = 1f;
        sign = 1;
        lastSign = 1;

    }

    private void Update()
    {
		if (GameDJ.Instance.currentSong == null) return;

		// delay is the cooldown between scratch clips; it counts down here and ScratchSound only
		// plays once it reaches zero.
		if (delay > 0)
			delay -= Time.deltaTime;

		MovingDisc();
		ScratchSound();
	}

    public void ScratchSound()
    {
        if (isMoving && delay <= 0f)
        {
            if (sign == 1)
            {
                // A reversal of direction plays a clip at once and sets a 0.3 s cooldown.
                if (lastSign != sign)
                {
                    lastSign = sign;
                    AS.PlaySound(GS.scratchSounds[UnityEngine.Random.Range(0, GS.scratchSounds.Length)]);
                    delay = 0.3f;
                }
                else
                {
                    // The first same-direction pass only records lastLastSign and waits; the next
                    // same-direction pass after the wait plays a clip. lastLastSign starts at 0,
                    // so a steady drag waits once before its first repeat.
                    if (lastLastSign == lastSign && sign == lastSign)
                    {
                        AS.PlaySound(GS.scratchSounds[UnityEngine.Random.Range(0, GS.scratchSounds.Length)]);
                        delay = 0.3f;
                    }
                    else if (lastSign == sign)
                    {
                        lastLastSign = sign;
                        // This direction waits 1 s here, while the -1 branch waits 0.3 s.
                        delay = 1f;
                    }
                }
            }
            else if (sign == -1)
            {
                if (lastSign != sign)
                {
                    lastSign = sign;
                    AS.PlaySound(GS.scratchSounds[Random.Range(0, GS.scratchSounds.Length)]);
                    delay = 0.3f;

                }
                else
                {
                    if (lastLastSign == lastSign && sign == lastSign)
                    {
                        AS.PlaySound(GS.scratchSounds[Random.Range(0, GS.scratchSounds.Length)]);
                        delay = 0.3f;
                    }
                    else if (lastSign == sign)
                    {
                        lastLastSign = sign;
                        delay = 0.3f;
                    }
                }
            }
        }
    }

    private void MovingDisc()
    {
        foreach (var t in Input.touches)
        {
            // Touch handling only runs with exactly one touch; with more, the previous state is
            // kept and the disc still turns.
            if (Input.touches.Length == 1)
            {
                Ray ray = Camera.main.ScreenPointToRay(t.position);
                RaycastHit hit;
                // If the ray hits nothing within 100 units, canChange keeps its previous value.
                if (Physics.Raycast(ray, out hit, 100.0f))
                {
                    if (hit.collider.gameObject.tag != "Disc")
                    {
                        canChange = false;
                    }
                    else
                    {
                        canChange = true;
                    }
                }

                if (t.phase == TouchPhase.Began)
                {
                    // started
                }
                else if (t.phase == TouchPhase.Moved)
                {
                    if (canChange)
                    {
                        isMoving = true;
                        signTouch = t;
                        // A move of 2 pixels or less counts as holding the disc: RotateDisk runs
                        // with sign 0, giving a zero angle, and the return skips the later call.
                        if (signTouch.deltaPosition.magnitude <= 2f)
                        {
                            isMoving = false;
                            sign = 0;
                            moveSpeed = 0f;
                            RotateDisk();
                            return;
                        }
                        CalculateSign();
                        spd = t.deltaPosition.magnitude;
                        // Spin speed follows drag speed: a 30 pixel move gives moveSpeed 3, three
                        // times the idle spin.
                        moveSpeed = spd * 0.1f;
                    }
                }
                else if (t.phase == TouchPhase.Stationary)
                {
                    // A still finger on the disc holds it; a still finger elsewhere leaves the
                    // idle spin running.
                    if (canChange)
                    {
                        isMoving = false;
                        sign = 0;
                        moveSpeed = 0f;
                    }
                    else
                    {
                        isMoving = false;
                        moveSpeed = 1f;
                        sign = 1;
                    }
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    // Releasing restores the idle spin and drops the hold on the disc.
                    isMoving = false;
                    moveSpeed = 1f;
                    sign = 1;
                    canChange = false;
                }
            }
        }
        RotateDisk();
    }

    private void RotateDisk()
    {
        var directionSign = -sign;
        // sign is negated, so sign 1 turns negatively around the forward axis; with speed 90,
        // moveSpeed 1 and a 0.02 s frame the angle is -1.8, which is doubled when applied.
        var rotationAngle = directionSign * speed * moveSpeed * Time.deltaTime;
        transform.RotateAround(Vector3.forward, 2f * rotationAngle);
    }

    /// <summary>
    /// Works out the turning direction of a drag around the screen point set by widthCenterDisk and
    /// heightCenterDisk: sign 1 matches a clockwise drag, such as moving down on the right half or
    /// left on the bottom half, and -1 the opposite, so a clockwise drag keeps the idle direction.
    /// </summary>
    private void CalculateSign()
    {

        // These are the next positions, so position at or above them means the delta along that
        // axis is zero or negative.
        var signY = signTouch.position.y + signTouch.deltaPosition.y;
        var signX = signTouch.position.x + signTouch.deltaPosition.x;
        // The larger delta component decides which axis is read and which screen half is tested.
        if (Mathf.Abs(signTouch.deltaPosition.y) > Mathf.Abs(signTouch.deltaPosition.x))
        {
            if ((signTouch.position.x - (Screen.width * widthCenterDisk)) > 0)
            {
                if (signTouch.position.y >= signY)
                {
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
            }
            else
            {
                if (signTouch.position.y >= signY)
                {
                    sign = -1;
                }
                else
                {
                    sign = 1;
                }
            }
        }
        else
        {
            if ((signTouch.position.y - (Screen.height * heightCenterDisk)) < 0)
            {
                if (signTouch.position.x >= signX)
                {
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
            }
            else
            {
                if (signTouch.position.x >= signX)
                {
                    sign = -1;
                }
                else
                {
                    sign = 1;
                }
            }
        }
    }
}
