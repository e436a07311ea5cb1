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

    /// <summary>Gets or adds the tween of type T on the object and starts it over.</summary>
    protected static T Restart<T>(GameObject go, float time) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
        {
            tween = go.AddComponent<T>();
        }
        tween.duration = time;
        tween.m_factor = 0f;
        tween.onFinished = null;
        tween.enabled = true;
        return tween;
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
        TweenPosition tween = Restart<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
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
        TweenScale tween = Restart<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}
