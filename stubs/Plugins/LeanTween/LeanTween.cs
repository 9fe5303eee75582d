// Stand-in for the LeanTween tweening library: a small working tweener driven by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    /// <summary>
    /// Tweens are kept in a list that grows without limit. LeanTween instead keeps a fixed pool
    /// (400 by default) and logs an error when no slot is free.
    /// </summary>
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static LeanTweenDriver s_Driver;
    private static int s_NextId;
    private static float s_LastUnscaledTime;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, null, to, time));
    }

    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr descr = new LTDescr(LTDescr.Kind.MovePath, gameObject, null, Vector3.zero, time);
        descr.path = to;
        return Add(descr);
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveAnchored, GameObjectOf(rectTrans), rectTrans, to, time));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocal, gameObject, null, to, time));
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveX, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalX, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalY, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, null, to, time));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, GameObjectOf(rectTrans), rectTrans, to, time));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Rotate, gameObject, null, to, time));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.RotateLocal, gameObject, null, to, time));
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.RotateZ, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Alpha, GameObjectOf(rectTrans), rectTrans, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr descr = new LTDescr(LTDescr.Kind.Color, gameObject, null, Vector3.zero, time);
        descr.toColor = to;
        return Add(descr);
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        // Here a RectTransform gets the same Color kind of tween as a GameObject. LeanTween's
        // RectTransform overload instead makes a tween of the UI graphic's colour, which is a
        // separate action.
        return color(GameObjectOf(rectTrans), to, time);
    }

    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        LTDescr descr = new LTDescr(LTDescr.Kind.TextColor, GameObjectOf(rectTransform), rectTransform, Vector3.zero, time);
        descr.toColor = to;
        return Add(descr);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr descr = new LTDescr(LTDescr.Kind.Value, gameObject, null, new Vector3(to, 0f, 0f), time);
        descr.from = new Vector3(from, 0f, 0f);
        return Add(descr);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    /// <summary>Removes every tween of the object; their onComplete is not called.</summary>
    public static void cancel(GameObject gameObject)
    {
        for (int i = s_Tweens.Count - 1; i >= 0; i--)
        {
            LTDescr descr = s_Tweens[i];
            if (ReferenceEquals(descr.target, gameObject))
            {
                s_Tweens.RemoveAt(i);
            }
        }
    }

    public static void pause(int uniqueId)
    {
        LTDescr descr = Find(uniqueId);
        if (descr != null)
        {
            descr.paused = true;
        }
    }

    public static void resume(int uniqueId)
    {
        LTDescr descr = Find(uniqueId);
        if (descr != null)
        {
            descr.paused = false;
        }
    }

    internal static void UpdateAll(float deltaTime, float unscaledDeltaTime)
    {
        if (s_Tweens.Count == 0)
        {
            return;
        }
        // A snapshot: callbacks may cancel tweens or start new ones (those run from the next frame).
        LTDescr[] running = s_Tweens.ToArray();
        for (int i = 0; i < running.Length; i++)
        {
            LTDescr descr = running[i];
            if (!s_Tweens.Contains(descr))
            {
                continue;
            }
            if (descr.target == null)
            {
                // The tweened object was destroyed: the tween is dropped without its callbacks.
                s_Tweens.Remove(descr);
                continue;
            }
            if (descr.paused)
            {
                continue;
            }
            bool done = descr.Advance(descr.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
            if (done)
            {
                s_Tweens.Remove(descr);
                descr.Complete();
            }
        }
    }

    internal static float UnscaledDeltaTime()
    {
        // The engine has no unscaledDeltaTime: it is the step of unscaledTime since the last frame.
        float now = Time.unscaledTime;
        float delta = now - s_LastUnscaledTime;
        s_LastUnscaledTime = now;
        return delta < 0f ? 0f : delta;
    }

    private static LTDescr Add(LTDescr descr)
    {
        if (s_Driver == null)
        {
            // First use, or the driver went with a world reset: tweens of the old world are gone too.
            s_Tweens.Clear();
            s_LastUnscaledTime = Time.unscaledTime;
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Driver = go.AddComponent<LeanTweenDriver>();
        }
        s_NextId++;
        descr.uniqueIdValue = s_NextId;
        s_Tweens.Add(descr);
        return descr;
    }

    private static LTDescr Find(int uniqueId)
    {
        for (int i = 0; i < s_Tweens.Count; i++)
        {
            if (s_Tweens[i].uniqueId == uniqueId)
            {
                return s_Tweens[i];
            }
        }
        return null;
    }

    private static GameObject GameObjectOf(RectTransform rectTrans)
    {
        // A null RectTransform gives a null target, so the tween is dropped without callbacks at
        // the next update. LeanTween reads rectTrans.gameObject directly and throws
        // NullReferenceException.
        return rectTrans == null ? null : rectTrans.gameObject;
    }
}
