// Replaces NGUI's UITweener, TweenPosition and TweenScale classes for this project.
using UnityEngine;

/// <summary>Moves a value from a start to an end over a duration, then reports it finished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    public OnFinished onFinished;
    public float duration = 1f;

    private float m_factor;

    public float factor
    {
        get { return m_factor; }
    }

    protected void Update()
    {
        m_factor = duration > 0f ? System.Math.Min(1f, m_factor + Time.deltaTime / duration) : 1f;
        Apply(m_factor);
        if (m_factor >= 1f)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished(this);
            }
        }
    }

    protected abstract void Apply(float t);

    protected void Restart(float time)
    {
        duration = time;
        m_factor = 0f;
        onFinished = null;
        enabled = true;
    }
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float t)
    {
        transform.localPosition = from + (to - from) * t;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float t)
    {
        transform.localScale = from + (to - from) * t;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Restart(duration);
        return tween;
    }
}
