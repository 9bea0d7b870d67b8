/*
 * Maps a 0 to 1 value onto one sprite's rotation and another sprite's fill amount, each moved from
 * its configured start toward its end.
 */
using UnityEngine;

public class CircleSlider : MonoBehaviour
{    
    public UI2DSprite spriteRotate;
    public UI2DSprite spriteFill;

    public int startRotate = 0;
    public int endRotate;

    public float startFill;
    public float endFill;

    void Start()
    {
        
    }

    public void UpdateValue(float value)
    {
        // Rotation moves from start in the direction opposite to end: start 0, end 90 and value
        // 0.5 give -45 degrees.
        float tempRotate = startRotate - (endRotate - startRotate) * value;
        spriteRotate.transform.localRotation = Quaternion.Euler(0, 0, tempRotate);

        float tempFill = startFill + (endFill - startFill) * value;
        spriteFill.fillAmount = tempFill;
    }
}
