// Small working replacement for DOTween; the engine stand-in's frames move its tweens on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { Linear, InOutSine }

public class Tween
{
    internal float duration, elapsed;
    internal Func<float[]> get;
    internal Action<float[]> set;
    internal float[] from, end;
    Ease ease;

    /// <summary>
    /// DOTween's default ease is OutQuad, but here an unset ease is Linear, and only Linear and
    /// InOutSine exist.
    /// </summary>
    public Tween SetEase(Ease value) { ease = value; return this; }

    public Tween Play() => this;

    // Returns the time left over once done, or -1 while running.
    internal virtual float Run(float dt)
    {
        // The start value is read when the tween starts.
        from ??= get();
        elapsed += dt;
        float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
        t = ease == Ease.InOutSine ? (1 - MathF.Cos(MathF.PI * t)) / 2 : t;
        set(from.Select((f, i) => f + (end[i] - f) * t).ToArray());
        return elapsed >= duration ? elapsed - duration : -1;
    }

    internal virtual void Reset()
    {
        elapsed = 0;
        from = null;
    }
}

public class Sequence : Tween
{
    readonly List<Tween> steps = new();
    int index, loop, loops = 1;

    public Sequence Append(Tween tween)
    {
        // Played by this sequence alone.
        DOTween.active.Remove(tween);
        steps.Add(tween);
        return this;
    }

    public Sequence AppendCallback(Action callback) => Append(new Tween { get = () => [], set = _ => callback() });

    /// <summary>
    /// In DOTween -1 means endless loops, but here -1 makes ++loop % loops zero, so the sequence
    /// plays once.
    /// </summary>
    public Sequence SetLoops(int value) { loops = value; return this; }

    internal override float Run(float dt)
    {
        while(index < steps.Count && (dt = steps[index].Run(dt)) >= 0)
        {
            if(++index == steps.Count && ++loop % loops > 0)
            {
                Reset();
            }
        }
        return index < steps.Count ? -1 : dt;
    }

    internal override void Reset()
    {
        index = 0;
        steps.ForEach(s => s.Reset());
    }
}

public static class DOTween
{
    internal static readonly List<Tween> active = new();

    public static Sequence Sequence() => (Sequence)Add(new Sequence());

    /// <summary>
    /// The destroy argument is ignored, and all tweens are simply dropped from the active list.
    /// </summary>
    public static void Clear(bool destroy) => active.Clear();

    static Tween Add(Tween tween) { active.Add(tween); return tween; }

    public static Tween DOScale(this Transform target, float endValue, float duration) => Add(new Tween
    {
        duration = duration,
        get = () => new[] { target.localScale.x, target.localScale.y, target.localScale.z },
        set = v => target.localScale = new Vector3(v[0], v[1], v[2]),
        end = new[] { endValue, endValue, endValue }
    });

    public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) => Add(new Tween
    {
        duration = duration,
        get = () => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
        set = v => target.color = new Color(v[0], v[1], v[2], v[3]),
        end = new[] { endValue.r, endValue.g, endValue.b, endValue.a }
    });

    // A tween killed on the way is skipped.
    internal static void Step(float dt)
    {
        foreach(var tween in active.ToList())
        {
            if(active.Contains(tween) && tween.Run(dt) >= 0)
            {
                active.Remove(tween);
            }
        }
    }
}
