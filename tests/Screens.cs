using System;
using System.Reflection;
using UnityEngine;

// Builds a screen as the scene holds it: an object under the UIManager's Panel carrying the screen
// script, each widget a child object (named after the field) with its NGUI component, assigned to
// the script's public field. Fields hidden from the inspector are left as they are.
public static class Screens
{
    // The screen T under the Panel (or under parent), its unset widget fields wired. It is left
    // inactive (Awake not run) when active is false, so a test can dress it further before showing it.
    public static T Add<T>(bool active = true, Component parent = null) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.parent = parent != null ? parent.transform : UIManager.Instance.allUIRoot.transform;
        T screen = go.AddComponent<T>();
        Wire(screen);
        go.SetActive(active);
        return screen;
    }

    // Fills each null public GameObject / Transform / component field, and the null slots of a public
    // array of them, with a new child widget.
    public static void Wire(Component screen)
    {
        foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.IsDefined(typeof(HideInInspector))) continue;
            Type type = f.FieldType;
            if (type.IsArray)
            {
                Array widgets = (Array)f.GetValue(screen);
                if (widgets == null || !Wireable(type.GetElementType())) continue;
                for (int i = 0; i < widgets.Length; i++)
                    if (widgets.GetValue(i) as UnityEngine.Object == null)
                        widgets.SetValue(Make(screen, f.Name + i, type.GetElementType()), i);
            }
            else if (Wireable(type) && f.GetValue(screen) as UnityEngine.Object == null)
                f.SetValue(screen, Make(screen, f.Name, type));
        }
    }

    // Child widgets: n children of parent named name0.., each holding a W.
    public static W[] Widgets<W>(Component parent, string name, int n) where W : Component
    {
        W[] widgets = new W[n];
        for (int i = 0; i < n; i++) widgets[i] = Widget<W>(parent, name + i);
        return widgets;
    }

    public static W Widget<W>(Component parent, string name) where W : Component
    {
        return (W)Make(parent, name, typeof(W));
    }

    // The results screen, inactive until shown, with its gem counts and the tweens its icons carry.
    public static UI_EndGame EndGame()
    {
        UI_EndGame end = Add<UI_EndGame>(false);
        end.winGems = Widgets<UILabel>(end, "winGem", 10);
        end.failGems = Widgets<UILabel>(end, "failGem", 10);
        end.winScoreIcon.gameObject.AddComponent<TweenScale>();
        end.winScoreIcon.gameObject.AddComponent<TweenRotation>();
        end.winScoreIconMove.gameObject.AddComponent<TweenScale>();
        end.failIcon.AddComponent<TweenScale>();
        return end;
    }

    // The curtain that screens pass through, shown once its opening fade-out has finished.
    public static UIPassing Passing()
    {
        UIPassing passing = Add<UIPassing>();
        Engine.Seconds(0.5f);
        return passing;
    }

    static bool Wireable(Type type)
    {
        return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
    }

    static object Make(Component parent, string name, Type type)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        return go.AddComponent(type);
    }
}
