// Helpers that put objects together in code as the Unity editor would hold them in a scene.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    public static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    // A prefab root: outside the scene, so its scripts never wake; Instantiate gives live copies.
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Engine.MarkPrefab(go);
        return go;
    }

    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static T Off<T>(T c) where T : Component
    {
        c.gameObject.SetActive(false);
        return c;
    }

    // A text; with a Spanish string it is a fixed text that Traduccion switches.
    public static Text Txt(string name, Transform parent, string en, string es = null)
    {
        Text t = Add<Text>(name, parent);
        t.text = en;
        if (es != null)
        {
            Traduccion tr = t.gameObject.AddComponent<Traduccion>();
            tr.English = en;
            tr.Spanish = es;
        }
        return t;
    }

    public static Image Img(string name, Transform parent, string sprite = null)
    {
        Image i = Add<Image>(name, parent);
        if (sprite != null) i.sprite = Spr(sprite);
        return i;
    }

    public static Button Btn(string name, Transform parent, UnityAction click, string en = null, string es = null)
    {
        GameObject go = Obj(name, parent, typeof(Image), typeof(Button));
        Button b = go.GetComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        if (en != null) Txt(name + "Label", go.transform, en, es);
        return b;
    }

    public static AudioSource Src(string name, Transform parent, string clip = null)
    {
        AudioSource a = Add<AudioSource>(name, parent);
        if (clip != null) a.clip = Clip(clip);
        return a;
    }

    // Blank placeholder art and sound: only their names.
    public static Sprite Spr(string name) { return new Sprite(name); }
    public static AudioClip Clip(string name) { return new AudioClip(name); }
    public static Material Mat(string name) { return new Material(name); }

    public static AudioClip[] Clips(params string[] names)
    {
        return Array.ConvertAll(names, Clip);
    }

    // Keys as time, value pairs.
    public static AnimationCurve Curve(params float[] tv)
    {
        Keyframe[] k = new Keyframe[tv.Length / 2];
        for (int i = 0; i < k.Length; i++) k[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
        return new AnimationCurve(k);
    }

    static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
}
