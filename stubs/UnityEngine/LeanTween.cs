// Stand-in for LeanTween: tweens that really change their values over the engine's frames (linear), with delay,
// ease (kept, drawn linear) and a call when they complete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo,
    easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
}

public class LTDescr
{
    internal UnityEngine.Object target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal float time, delay, passed;
    internal Action onComplete;
    public LeanTweenType tweenType = LeanTweenType.linear;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    // Advances the tween; true when it has completed.
    internal bool Step(float deltaTime)
    {
        if (!target) return true;
        if (delay > 0) { delay -= deltaTime; if (delay > 0) return false; deltaTime = -delay; }
        if (apply == null) apply = begin();
        passed += deltaTime;
        float ratio = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
        apply(ratio);
        if (ratio < 1) return false;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    internal static void Update(float deltaTime)
    {
        foreach (var t in tweens.ToArray())
            if (t.Step(deltaTime)) tweens.Remove(t);
    }

    static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> begin)
    {
        var d = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static Action<float> From(float from, float to, Action<float> set)
    {
        return r => set(from + (to - from) * r);
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans, time, () => From(rectTrans.anchoredPosition.y, to, y => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, y)));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () => From(t.localPosition.x, to, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z)));
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, time, () =>
        {
            Vector3 from = rectTrans.localPosition;
            return r => rectTrans.localPosition = from + (to - from) * r;
        });
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        var g = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans, time, () => From(g.color.a, to, a => { var c = g.color; c.a = a; g.color = c; }));
    }

    public static LTDescr alpha(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup, time, () => From(canvasGroup.alpha, to, a => canvasGroup.alpha = a));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return r => t.localScale = from + (to - from) * r;
        });
    }
}
