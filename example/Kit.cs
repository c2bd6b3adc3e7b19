using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene files say for objects: a new object under a parent, with its components and field values.
/// </summary>
public static class Kit
{
    /// <summary>
    /// NonPublic is included because scene files also set private fields marked [SerializeField].
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A new object under parent (a scene root when null); a UI object when the parent is one or ui is set.</summary>
    public static GameObject Go(string name, Transform parent = null, bool ui = false)
    {
        // A UI parent needs children that have a RectTransform, so the object is made with one in
        // place of a plain Transform.
        var go = ui || parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the local position, rotation and scale as made, rather than changing
        // them to keep the world ones.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A new object under parent with a component T.</summary>
    public static T Node<T>(string name, Transform parent, bool ui = false) where T : Component => Go(name, parent, ui).AddComponent<T>();

    /// <summary>A new UI object with an Image and a Button, and a child "Text" showing label when one is given, as a UI button is built.</summary>
    public static Button Button(string name, Transform parent, string label = null)
    {
        var button = Node<Image>(name, parent, true).gameObject.AddComponent<Button>();
        // "Text" is made under the button's RectTransform, so it gets a RectTransform of its own.
        if (label != null) Node<Text>("Text", button.transform).text = label;
        return button;
    }

    public static GameObject At(this GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0f); return go; }

    /// <summary>Sets a field of any access, as the scene file holds its serialized value.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        FieldInfo f = null;
        // Each type is searched with DeclaredOnly because GetField on a derived type doesn't
        // return a base class's private fields; the most derived declaration of a name wins.
        for (var t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
        // An unknown name throws instead of being ignored, so a renamed field shows up at once.
        if (f == null) throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
        return target;
    }

    public static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// For every serialized field of c that holds no object yet and takes a component or a GameObject,
    /// a child named after the field with that component.
    /// </summary>
    public static T Fill<T>(this T c, params string[] except) where T : Component
    {
        // Stops at Unity's own classes, so only fields that game scripts declare are filled.
        for (var t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (f.IsStatic || except.Contains(f.Name) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                // A field that already holds an object is kept, so references set before Fill stay
                // as they are.
                if (f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(GameObject)) f.SetValue(c, Go(f.Name, c.transform));
                else if (ft == typeof(Transform)) f.SetValue(c, Go(f.Name, c.transform).transform);
                else if (ft == typeof(RectTransform)) f.SetValue(c, Go(f.Name, c.transform, true).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, Go(f.Name, c.transform).AddComponent(ft));
            }
        return c;
    }
}
