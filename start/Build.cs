// Small helpers the scene builders share: objects, components with blank art, UI texts, event wiring.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    // A GameObject under parent (null: a scene root).
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A prefab (an asset: no calls, not in the scene) under parent (null: a prefab root).
    public static GameObject Prefab(string name, Transform parent = null)
    {
        if (parent == null) return EngineHost.CreatePrefab(name);
        return Obj(name, parent);
    }

    // Adds T with every unset art field filled by blank placeholders.
    public static T Add<T>(GameObject go) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        Blank.Fill(component);
        return component;
    }

    // A UI object (RectTransform) with a Text.
    public static Text Text(string name, Transform parent, string text = "")
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        Text t = go.AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A UI object (RectTransform) with an Image.
    public static Image Image(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        Image image = go.AddComponent<Image>();
        image.sprite = Blank.Sprite();
        return image;
    }

    public static UnityEvent Event(UnityAction action)
    {
        var e = new UnityEvent();
        e.AddListener(action);
        return e;
    }
}

// Blank placeholders for the art and sound that no asset provides.
public static class Blank
{
    const int ArrayLength = 8;

    public static Sprite Sprite() { return new Sprite { name = "blank" }; }

    public static AudioClip Clip() { return new AudioClip { name = "blank", length = 0.5f }; }

    static object Make(Type type)
    {
        if (type == typeof(Sprite)) return Sprite();
        if (type == typeof(AudioClip)) return Clip();
        if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D { name = "blank" };
        if (type == typeof(Material)) return new Material { name = "blank" };
        return null;
    }

    // Fills every null Sprite, AudioClip, Texture and Material field of the component, and every null or empty array of them.
    public static void Fill(object component)
    {
        for (Type type = component.GetType(); type != null && type.Assembly.GetName().Name == "Game"; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type fieldType = field.FieldType;
                if (fieldType.IsArray && Make(fieldType.GetElementType()) != null)
                {
                    var array = (Array)field.GetValue(component);
                    if (array == null || array.Length == 0) array = Array.CreateInstance(fieldType.GetElementType(), ArrayLength);
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) == null) array.SetValue(Make(fieldType.GetElementType()), i);
                    field.SetValue(component, array);
                }
                else if (field.GetValue(component) == null && Make(fieldType) != null)
                {
                    field.SetValue(component, Make(fieldType));
                }
                else if (field.GetValue(component) != null && fieldType.IsClass && fieldType.Assembly == type.Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType))
                {
                    Fill(field.GetValue(component));
                }
            }
        }
    }
}
