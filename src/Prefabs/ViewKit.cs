using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab builders share: UI objects named after the field that holds them, or
/// after the handler a button calls, and the dialogs' animator.
/// </summary>
public static class ViewKit
{
    /// <summary>Bool IsOpen (default true) with the states Open and Close, as every dialog's animator.</summary>
    public static readonly AnimatorController DialogController = new AnimatorController()
        .Bool("IsOpen", true)
        .State("Open", 0.2f)
        .State("Close", 0.2f)
        .Transition("Open", "Close", AnimatorCondition.IfNot("IsOpen"))
        .Transition("Close", "Open", AnimatorCondition.If("IsOpen"));

    /// <summary>A UI object (with a RectTransform) under the parent.</summary>
    public static GameObject Ui(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>A world (not UI) object under the parent, at a local position.</summary>
    public static GameObject Child(Transform parent, string name, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI child holding the component T.</summary>
    public static T Add<T>(Transform parent, string name) where T : Component
    {
        return Ui(parent, name).AddComponent<T>();
    }

    /// <summary>A root object with its own Canvas.</summary>
    public static GameObject Canvas(string name)
    {
        return Ui(null, name, typeof(Canvas), typeof(GraphicRaycaster));
    }

    public static Text Label(Transform parent, string name, string text = "")
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A button named after the handler it calls, as the editor wires it.</summary>
    public static Button Button(Transform parent, UnityAction click)
    {
        Button button = Add<Button>(parent, click.Method.Name);
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Gives every unset UI field of the component (GameObject, Transform, Text, Image, Button,
    /// Toggle, InputField, Slider, CanvasGroup, ScrollRect) a child named after the field. A
    /// GameObject field named as a prefab gets its child under an inactive "templates" holder, so
    /// that its copies start active.
    /// </summary>
    public static T Fill<T>(T component) where T : Component
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(component) as UnityEngine.Object)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(GameObject))
                {
                    bool template = f.Name.ToLower().Contains("prefab");
                    f.SetValue(component, Ui(template ? Templates(component.transform) : component.transform, f.Name));
                }
                else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                {
                    f.SetValue(component, Ui(component.transform, f.Name).transform);
                }
                else if (ft == typeof(Text) || ft == typeof(Image) || ft == typeof(Button) || ft == typeof(Toggle) || ft == typeof(InputField)
                         || ft == typeof(Slider) || ft == typeof(CanvasGroup) || ft == typeof(ScrollRect))
                {
                    Component c = Ui(component.transform, f.Name).AddComponent(ft);
                    if (c is ScrollRect scroll)
                    {
                        scroll.content = (RectTransform)Ui(c.transform, "content").transform;
                    }
                    f.SetValue(component, c);
                }
            }
        }
        return component;
    }

    /// <summary>The inactive holder of a view's templates, which get no messages.</summary>
    public static Transform Templates(Transform parent)
    {
        Transform holder = parent.Find("templates");
        if (holder == null)
        {
            holder = Ui(parent, "templates").transform;
            holder.gameObject.SetActive(false);
        }
        return holder;
    }

    /// <summary>An inactive dialog holding T: its animator, a child "Dialog", and its UI fields filled.</summary>
    public static T Dialog<T>(Transform parent, string name) where T : Component
    {
        GameObject go = Ui(parent, name);
        go.SetActive(false);
        Ui(go.transform, "Dialog");
        Animator animator = go.AddComponent<Animator>();
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        animator.runtimeAnimatorController = DialogController;
        return Fill(go.AddComponent<T>());
    }
}
