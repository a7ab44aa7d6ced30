using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Small helpers the scene builders share: objects, prefabs and blank fields.</summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string name, string tag = null) => Host.Prefab(Obj(name, tag: tag));

    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    public static Animation Clips(GameObject go, params string[] names)
    {
        var animation = go.AddComponent<Animation>();
        foreach (var n in names) animation.AddClip(new AnimationClip(), n);
        return animation;
    }

    public static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Gives each public engine or UI field the builder left unset a blank of its type, made a
    /// child of the script's object and named after the field; arrays get the given sizes.
    /// Fields that hold the game's own scripts are left for the builder.
    /// </summary>
    public static T Fill<T>(T script, params (string field, int size)[] sizes) where T : Component
    {
        foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0))
        {
            var type = f.FieldType;
            if (type.IsArray && Blankable(type.GetElementType()))
            {
                var current = (Array)f.GetValue(script);
                if (current != null && current.Length > 0) continue;
                int n = sizes.FirstOrDefault(s => s.field == f.Name).size;
                var array = Array.CreateInstance(type.GetElementType(), n);
                for (int i = 0; i < n; i++) array.SetValue(Blank(type.GetElementType(), f.Name + i, script.transform), i);
                f.SetValue(script, array);
            }
            else if (Blankable(type) && f.GetValue(script) == null)
                f.SetValue(script, Blank(type, f.Name, script.transform));
        }
        return script;
    }

    static bool Blankable(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;

    static object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(AudioClip)) return Clip(name);
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (type == typeof(Transform)) return Obj(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(type)) return Obj(name, parent).AddComponent(type);
        var blank = (Object)Activator.CreateInstance(type);
        blank.name = name;
        return blank;
    }
}
