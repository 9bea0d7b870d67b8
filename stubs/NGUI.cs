// Stand-in for the NGUI interface kit: the widgets, slider, button, sprite animation and position
// tween that the scripts use, and the event delegates that a scene's inspector wires to them.
// Nothing is drawn: sprites, fill amounts, texts and values are the state that counts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A script's method, called by name, as the inspector wires it.</summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate()
    {
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public override string ToString() => target.name + "." + methodName;

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToList())
            d.target.Call(d.methodName);
    }
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    float current;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Kept in 0..1; a change runs onChange.</summary>
    public float value
    {
        get => current;
        set
        {
            float v = Math.Clamp(value, 0f, 1f);
            if (v == current)
                return;
            current = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIButton : MonoBehaviour
{
    public Sprite normalSprite2D;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}

/// <summary>Steps its frames on the UI2DSprite beside it; stops at the last frame unless looping.</summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framerate = 20;
    public bool loop = true;
    public Sprite[] frames = new Sprite[0];
    int frame;
    float elapsed;

    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = frames.Length > 0;
    }

    public void ResetToBeginning()
    {
        frame = 0;
        elapsed = 0f;
        if (frames.Length > 0)
            GetComponent<UI2DSprite>().sprite2D = frames[0];
    }

    void Update()
    {
        if (!isPlaying)
            return;
        for (elapsed += Time.unscaledDeltaTime; elapsed >= 1f / framerate; elapsed -= 1f / framerate)
        {
            if (frame + 1 < frames.Length)
                frame++;
            else if (loop)
                frame = 0;
            else
            {
                isPlaying = false;
                return;
            }
            GetComponent<UI2DSprite>().sprite2D = frames[frame];
        }
    }
}

/// <summary>Moves localPosition from one point to another over duration seconds, then runs onFinished.</summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;

    void Update()
    {
        factor = Math.Min(1f, factor + Time.deltaTime / duration);
        transform.localPosition = from + (to - from) * factor;
        if (factor < 1f)
            return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}
