// A small working replacement for the iTween animation add-on, written from the game's calls
// alone. Each tween is a component on the object it animates: after its delay it eases from
// where the object is to the target, ends exactly on it, then sends oncomplete to the object.
// The From forms set the given value at once and tween back to where the object was. Fades and
// ColorTo change the SpriteRenderer colours of the object and its children.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Func<Action<float>> prepare;
    Action<float> apply;
    float duration, delay, elapsed;
    string easeType, onComplete;
    bool stopped;

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, () => Move(target, args, null));

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        bool local = Get(args, "islocal", false);
        Vector3 original = local ? target.transform.localPosition : target.transform.position;
        Move(target, args, null)(1);
        Launch(target, args, () => Move(target, args, original));
    }

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, () => Scale(target, args, null));

    public static void ScaleTo(GameObject target, Vector3 scale, float time) =>
        ScaleTo(target, new Hashtable { { "x", scale.x }, { "y", scale.y }, { "z", scale.z }, { "time", time } });

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 original = target.transform.localScale;
        Scale(target, args, null)(1);
        Launch(target, args, () => Scale(target, args, original));
    }

    // Turns the z angle the short way round.
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, () =>
    {
        Vector3 from = target.transform.eulerAngles;
        float turn = (Get(args, "z", from.z) - from.z) % 360f;
        if (turn > 180) turn -= 360;
        if (turn < -180) turn += 360;
        // Only z turns here; iTween's RotateTo also turns x and y when they are given.
        return t => target.transform.eulerAngles = new Vector3(from.x, from.y, from.z + turn * t);
    });

    public static void FadeTo(GameObject target, Hashtable args) =>
        Launch(target, args, () => Tint(target, c => new Color(c.r, c.g, c.b, Alpha(args))));

    public static void FadeTo(GameObject target, float alpha, float time) =>
        FadeTo(target, new Hashtable { { "alpha", alpha }, { "time", time } });

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        List<SpriteRenderer> renderers = Renderers(target);
        var originals = renderers.ConvertAll(r => r.color);
        Tint(target, c => new Color(c.r, c.g, c.b, Alpha(args)))(1);
        Launch(target, args, () =>
        {
            var starts = renderers.ConvertAll(r => r.color);
            return t =>
            {
                for (int i = 0; i < renderers.Count; i++)
                    if (renderers[i]) renderers[i].color = Color.Lerp(starts[i], originals[i], t);
            };
        });
    }

    public static void FadeFrom(GameObject target, float alpha, float time) =>
        FadeFrom(target, new Hashtable { { "alpha", alpha }, { "time", time } });

    public static void ColorTo(GameObject target, Hashtable args) =>
        Launch(target, args, () => Tint(target, c => Get(args, "color", c)));

    // Ends all tweens, without their oncomplete.
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType<iTween>()) tween.End();
    }

    // Ends the object's tweens, without their oncomplete.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
            if (tween.gameObject == target) tween.End();
    }

    void End()
    {
        stopped = true;
        Destroy(this);
    }

    static void Launch(GameObject target, Hashtable args, Func<Action<float>> prepare)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.prepare = prepare;
        tween.duration = Get(args, "time", 1f);
        tween.delay = Get(args, "delay", 0f);
        tween.easeType = Get(args, "easetype", "easeOutExpo");
        // Only time, delay, easetype and oncomplete are read. Keys that iTween honours, such as
        // speed, looptype, oncompletetarget and onupdate, are ignored here, so oncomplete goes to
        // the animated object.
        tween.onComplete = Get<string>(args, "oncomplete", null);
    }

    void Update()
    {
        if (stopped) return;
        if (prepare == null) { End(); return; }
        if (delay > 0 && (delay -= Time.deltaTime) > 0) return;
        if (apply == null) apply = prepare();
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        apply(t >= 1 ? 1 : Ease(easeType, t));
        if (t < 1) return;
        End();
        if (onComplete != null) gameObject.SendMessage(onComplete);
    }

    static float Ease(string type, float t)
    {
        switch (type)
        {
            case "linear": return t;
            case "easeInQuad": return t * t;
            case "easeOutQuad": return t * (2 - t);
            case "easeInOutQuad": return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case "easeOutCubic": return 1 - (1 - t) * (1 - t) * (1 - t);
            // Ease names not listed here, such as easeInOutSine or spring, fall back to
            // easeOutExpo; iTween eases each of them by its own curve.
            default: return 1 - (float)Math.Pow(2, -10 * t);
        }
    }

    // Position from here to the position, or x, y and z, the arguments give (or to "back").
    static Action<float> Move(GameObject target, Hashtable args, Vector3? back)
    {
        Transform tf = target.transform;
        bool local = Get(args, "islocal", false);
        Vector3 from = local ? tf.localPosition : tf.position;
        // A Transform given as position is not accepted here; iTween moves to that Transform's
        // position.
        Vector3 to = back ?? Get(args, "position", from);
        if (!back.HasValue) to = new Vector3(Get(args, "x", to.x), Get(args, "y", to.y), Get(args, "z", to.z));
        return t =>
        {
            Vector3 p = from + (to - from) * t;
            if (local) tf.localPosition = p; else tf.position = p;
        };
    }

    static Action<float> Scale(GameObject target, Hashtable args, Vector3? back)
    {
        Transform tf = target.transform;
        Vector3 from = tf.localScale;
        Vector3 to = back ?? new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
        return t => tf.localScale = from + (to - from) * t;
    }

    static Action<float> Tint(GameObject target, Func<Color, Color> goal)
    {
        List<SpriteRenderer> renderers = Renderers(target);
        var starts = renderers.ConvertAll(r => r.color);
        return t =>
        {
            for (int i = 0; i < renderers.Count; i++)
                if (renderers[i]) renderers[i].color = Color.Lerp(starts[i], goal(starts[i]), t);
        };
    }

    static List<SpriteRenderer> Renderers(GameObject target)
    {
        var found = new List<SpriteRenderer>();
        SpriteRenderer own = target.GetComponent<SpriteRenderer>();
        if (own) found.Add(own);
        for (int i = 0; i < target.transform.childCount; i++) found.AddRange(Renderers(target.transform.GetChild(i).gameObject));
        return found;
    }

    static float Alpha(Hashtable args) => Get(args, "alpha", Get(args, "a", 0f));

    // Keys in any case; numbers of any type.
    static T Get<T>(Hashtable args, string key, T fallback)
    {
        foreach (DictionaryEntry entry in args)
            if (string.Equals((string)entry.Key, key, StringComparison.OrdinalIgnoreCase))
                return typeof(T) == typeof(float) ? (T)(object)Convert.ToSingle(entry.Value) : (T)entry.Value;
        return fallback;
    }
}
