// Small helpers the scene builders use: objects, blank placeholder art, colliders, sounds and
// animators, set up as a scene file would hold them.
using System;
using UnityEngine;

public static class Build
{
    public const int UI = 5, BackgroundObject = 9, Character = 10, Pet = 11, PetBackgroundObject = 15;

    public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, int layer = 0, bool active = true)
    {
        var go = new GameObject(name) { layer = layer };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    // A blank sprite of this size in world units (100 pixels a unit).
    public static Sprite Blank(string name, float width = 1, float height = 1) =>
        Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)) { name = name },
            new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);

    public static SpriteRenderer Art(this GameObject go, float width = 1, float height = 1, int order = 0) =>
        go.Add<SpriteRenderer>(r => { r.sprite = Blank(go.name, width, height); r.sortingOrder = order; });

    public static BoxCollider2D Box(this GameObject go, float width, float height, float x = 0, float y = 0, bool trigger = false) =>
        go.Add<BoxCollider2D>(c => { c.size = new Vector2(width, height); c.offset = new Vector2(x, y); c.isTrigger = trigger; });

    public static CircleCollider2D Circle(this GameObject go, float radius, bool enabled = true) =>
        go.Add<CircleCollider2D>(c => { c.radius = radius; c.enabled = enabled; });

    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    // A source that plays on awake only when asked: most are started by a script.
    public static AudioSource Sound(this GameObject go, string clip = null, float seconds = 1, bool loop = false, bool playOnAwake = false) =>
        go.Add<AudioSource>(s => { s.clip = clip == null ? null : Clip(clip, seconds); s.loop = loop; s.playOnAwake = playOnAwake; });

    public static Animator Anim(this GameObject go, RuntimeAnimatorController controller) =>
        go.Add<Animator>(a => a.runtimeAnimatorController = controller);
}
