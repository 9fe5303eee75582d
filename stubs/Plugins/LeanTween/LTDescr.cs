// Stand-in for LeanTween's LTDescr: one running tween, its options and its callbacks.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one tween and moves it on in steps. The set methods record its options and return the same
/// object, so calls can be chained. Advance takes each frame's time and first waits out the delay.
/// On the first step past the delay, Begin reads the property's current value as the start. After
/// that, Apply writes the eased value at the fraction of the time passed. When the tween reaches
/// its end, Advance reports true, and Complete then runs both callbacks that were set.
/// </summary>
public class LTDescr
{
    internal enum Kind
    {
        Move,
        MovePath,
        MoveAnchored,
        MoveLocal,
        MoveX,
        MoveLocalX,
        MoveLocalY,
        Scale,
        Rotate,
        RotateLocal,
        RotateZ,
        Alpha,
        Color,
        TextColor,
        Value
    }

    /// <summary>Called once when the tween ends (never for a ping-pong loop or a cancelled tween).</summary>
    public Action onComplete;

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal readonly RectTransform rect;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal Vector3[] path;
    internal bool ignoreTimeScale;
    internal bool paused;
    internal int uniqueIdValue;

    // Frame times summed in floats fall a hair short of the total; this much short counts as reached.
    private const float k_Tolerance = 1e-5f;

    private readonly float m_Time;
    private float m_Delay;
    private float m_Passed;
    private int m_Direction = 1;
    private bool m_Started;
    private bool m_LoopPingPong;
    private LeanTweenType m_Ease = LeanTweenType.linear;
    private Action<object> m_OnCompleteObject;
    private object m_OnCompleteParam;
    private Action<float> m_OnUpdate;
    private Graphic m_Graphic;
    private Renderer m_Renderer;

    internal LTDescr(Kind kind, GameObject target, RectTransform rect, Vector3 to, float time)
    {
        this.kind = kind;
        this.target = target;
        this.rect = rect;
        this.to = to;
        m_Time = time;
    }

    public int uniqueId
    {
        get { return uniqueIdValue; }
    }

    public LTDescr setDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        m_Ease = easeType;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    /// <summary>Plays to the target and back again, forever; onComplete is never called.</summary>
    public LTDescr setLoopPingPong()
    {
        m_LoopPingPong = true;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        m_OnCompleteObject = onComplete;
        return this;
    }

    public LTDescr setOnCompleteParam(object onCompleteParam)
    {
        m_OnCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_OnUpdate = onUpdate;
        return this;
    }

    /// <summary>Moves the tween on by deltaTime; true when it has reached its end.</summary>
    internal bool Advance(float deltaTime)
    {
        if (m_Delay > 0f)
        {
            m_Delay -= deltaTime;
            if (m_Delay > k_Tolerance)
            {
                return false;
            }
            deltaTime = m_Delay < 0f ? -m_Delay : 0f;
            m_Delay = 0f;
        }
        if (!m_Started)
        {
            m_Started = true;
            Begin();
        }
        if (m_Time <= 0f)
        {
            Apply(1f);
            return !m_LoopPingPong;
        }
        m_Passed += deltaTime * m_Direction;
        if (m_LoopPingPong)
        {
            while (m_Passed > m_Time || m_Passed < 0f)
            {
                if (m_Passed > m_Time)
                {
                    m_Passed = 2f * m_Time - m_Passed;
                    m_Direction = -1;
                }
                else
                {
                    m_Passed = -m_Passed;
                    m_Direction = 1;
                }
            }
            Apply(Ease(m_Ease, m_Passed / m_Time));
            return false;
        }
        if (m_Passed >= m_Time - k_Tolerance)
        {
            Apply(1f);
            return true;
        }
        Apply(Ease(m_Ease, m_Passed / m_Time));
        return false;
    }

    internal void Complete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
        if (m_OnCompleteObject != null)
        {
            m_OnCompleteObject(m_OnCompleteParam);
        }
    }

    // The tween starts from the property's value when it begins (after its delay).
    private void Begin()
    {
        Transform trans = rect != null ? rect : target.transform;
        switch (kind)
        {
            case Kind.Move:
                from = trans.position;
                break;
            case Kind.MoveAnchored:
                from = new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 0f);
                break;
            case Kind.MoveLocal:
                from = trans.localPosition;
                break;
            case Kind.MoveX:
                from = new Vector3(trans.position.x, 0f, 0f);
                break;
            case Kind.MoveLocalX:
                from = new Vector3(trans.localPosition.x, 0f, 0f);
                break;
            case Kind.MoveLocalY:
                from = new Vector3(trans.localPosition.y, 0f, 0f);
                break;
            case Kind.Scale:
                from = trans.localScale;
                break;
            case Kind.Rotate:
                from = trans.eulerAngles;
                to = ClosestRotation(from, to);
                break;
            case Kind.RotateLocal:
                from = trans.localEulerAngles;
                to = ClosestRotation(from, to);
                break;
            case Kind.RotateZ:
                // Turns the way the numbers say: 0 -> 180 -> 360 is a full spin.
                from = new Vector3(trans.eulerAngles.z, 0f, 0f);
                break;
            case Kind.Alpha:
                // An Alpha tween on an object with no Graphic changes nothing in this stub: it
                // starts from 1 and Apply skips it. LeanTween's alpha on a GameObject differs,
                // since it fades the colour of the object's renderer materials.
                m_Graphic = target.GetComponent<Graphic>();
                from = new Vector3(m_Graphic != null ? m_Graphic.color.a : 1f, 0f, 0f);
                break;
            case Kind.Color:
                m_Graphic = target.GetComponent<Graphic>();
                if (m_Graphic == null)
                {
                    m_Renderer = target.GetComponent<Renderer>();
                }
                if (m_Graphic != null)
                {
                    fromColor = m_Graphic.color;
                }
                else if (m_Renderer != null)
                {
                    fromColor = m_Renderer.material.color;
                }
                break;
            case Kind.TextColor:
                m_Graphic = target.GetComponent<Text>();
                if (m_Graphic != null)
                {
                    fromColor = m_Graphic.color;
                }
                break;
        }
    }

    private void Apply(float ratio)
    {
        Transform trans = rect != null ? rect : target.transform;
        Vector3 value = Lerp(from, to, ratio);
        switch (kind)
        {
            case Kind.Move:
                trans.position = value;
                break;
            case Kind.MovePath:
                trans.position = PathPoint(path, ratio);
                break;
            case Kind.MoveAnchored:
                rect.anchoredPosition = new Vector2(value.x, value.y);
                break;
            case Kind.MoveLocal:
                trans.localPosition = value;
                break;
            case Kind.MoveX:
                trans.position = new Vector3(value.x, trans.position.y, trans.position.z);
                break;
            case Kind.MoveLocalX:
                trans.localPosition = new Vector3(value.x, trans.localPosition.y, trans.localPosition.z);
                break;
            case Kind.MoveLocalY:
                trans.localPosition = new Vector3(trans.localPosition.x, value.x, trans.localPosition.z);
                break;
            case Kind.Scale:
                trans.localScale = value;
                break;
            case Kind.Rotate:
                trans.eulerAngles = value;
                break;
            case Kind.RotateLocal:
                trans.localEulerAngles = value;
                break;
            case Kind.RotateZ:
                trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, value.x);
                break;
            case Kind.Alpha:
                if (m_Graphic != null)
                {
                    Color color = m_Graphic.color;
                    color.a = value.x;
                    m_Graphic.color = color;
                }
                break;
            case Kind.Color:
            case Kind.TextColor:
                Color tweened = LerpColor(fromColor, toColor, ratio);
                if (m_Graphic != null)
                {
                    m_Graphic.color = tweened;
                }
                else if (m_Renderer != null)
                {
                    m_Renderer.material.color = tweened;
                }
                break;
        }
        if (m_OnUpdate != null)
        {
            m_OnUpdate(kind == Kind.Value ? value.x : ratio);
        }
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    private static Color LerpColor(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    // Each angle of the target is moved by whole turns to the one nearest the start, so a tween never
    // spins the long way round.
    private static Vector3 ClosestRotation(Vector3 from, Vector3 to)
    {
        return new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
    }

    private static float ClosestAngle(float from, float to)
    {
        float turns = (float)Math.Round((from - to) / 360f);
        return to + turns * 360f;
    }

    // A path as LeanTween takes it: groups of four points (start, end control, start control, end),
    // each a cubic Bezier curve; any other count is followed as straight lines through the points.
    private static Vector3 PathPoint(Vector3[] points, float ratio)
    {
        if (points == null || points.Length == 0)
        {
            return Vector3.zero;
        }
        bool bezier = points.Length >= 4 && points.Length % 4 == 0;
        int segments = bezier ? points.Length / 4 : points.Length - 1;
        if (segments <= 0)
        {
            return points[0];
        }
        float[] lengths = new float[segments];
        float total = 0f;
        for (int i = 0; i < segments; i++)
        {
            lengths[i] = bezier ? BezierLength(points, i * 4) : Distance(points[i], points[i + 1]);
            total += lengths[i];
        }
        float along = Clamp01(ratio) * total;
        int segment = 0;
        while (segment < segments - 1 && along > lengths[segment])
        {
            along -= lengths[segment];
            segment++;
        }
        float t = lengths[segment] > 0f ? Clamp01(along / lengths[segment]) : 1f;
        if (bezier)
        {
            int s = segment * 4;
            return Bezier(points[s], points[s + 2], points[s + 1], points[s + 3], t);
        }
        return Lerp(points[segment], points[segment + 1], t);
    }

    private static float BezierLength(Vector3[] points, int start)
    {
        const int steps = 20;
        float length = 0f;
        Vector3 previous = points[start];
        for (int i = 1; i <= steps; i++)
        {
            Vector3 next = Bezier(points[start], points[start + 2], points[start + 1], points[start + 3], i / (float)steps);
            length += Distance(previous, next);
            previous = next;
        }
        return length;
    }

    private static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float u = 1f - t;
        float a = u * u * u;
        float b = 3f * u * u * t;
        float c = 3f * u * t * t;
        float d = t * t * t;
        return new Vector3(
            a * p0.x + b * p1.x + c * p2.x + d * p3.x,
            a * p0.y + b * p1.y + c * p2.y + d * p3.y,
            a * p0.z + b * p1.z + c * p2.z + d * p3.z);
    }

    private static float Distance(Vector3 a, Vector3 b)
    {
        float x = b.x - a.x;
        float y = b.y - a.y;
        float z = b.z - a.z;
        return (float)Math.Sqrt(x * x + y * y + z * z);
    }

    private static float Clamp01(float value)
    {
        return value < 0f ? 0f : (value > 1f ? 1f : value);
    }

    // The standard (Penner) easing curves; t runs from 0 to 1.
    private static float Ease(LeanTweenType type, float t)
    {
        const double backOvershoot = 1.70158;
        double x = t;
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return (float)(x * x);
            case LeanTweenType.easeOutQuad:
                return (float)(1.0 - (1.0 - x) * (1.0 - x));
            case LeanTweenType.easeInOutQuad:
                return (float)(x < 0.5 ? 2.0 * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 2.0) / 2.0);
            case LeanTweenType.easeInSine:
                return (float)(1.0 - Math.Cos(x * Math.PI / 2.0));
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(x * Math.PI / 2.0);
            case LeanTweenType.easeInOutSine:
                return (float)(-(Math.Cos(Math.PI * x) - 1.0) / 2.0);
            case LeanTweenType.easeInBack:
                return (float)(x * x * ((backOvershoot + 1.0) * x - backOvershoot));
            case LeanTweenType.easeOutBack:
                double y = x - 1.0;
                return (float)(1.0 + (backOvershoot + 1.0) * y * y * y + backOvershoot * y * y);
            case LeanTweenType.easeOutElastic:
                if (x <= 0.0 || x >= 1.0)
                {
                    return (float)x;
                }
                return (float)(Math.Pow(2.0, -10.0 * x) * Math.Sin((x * 10.0 - 0.75) * (2.0 * Math.PI / 3.0)) + 1.0);
            // Any ease type not listed above plays linearly in this stub. LeanTween differs, since
            // it gives its other named types, such as the cubic and bounce eases, their own
            // curves.
            default:
                return t;
        }
    }
}
