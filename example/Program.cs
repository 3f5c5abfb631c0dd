// The start: registers the scenes, loads "HotUpdate", runs the frame loop and takes the player's taps and typing as lines.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    // Typed at the start, a wait lasts its frames' time on the wall clock (the game's clock); the tests' waits do not.
    static bool paced;

    public static void Main(string[] args)
    {
        paced = true;
        Scenes.Register();
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "HotUpdate");
        string line;
        while (!EngineHost.QuitRequested && (line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Execute(line);
        }
    }

    /// <summary>One typed line of the player's (see README).</summary>
    public static void Execute(string line)
    {
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try { Run(w); }
        catch (Exception e) { System.Console.WriteLine("! " + e.Message); }
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Wait(w.Length > 1 ? int.Parse(w[1]) : 1); break;
            case "show": Show(w.Length > 1 ? Find(Rest(w)).transform : null); break;
            case "click": GameObject target = Find(Rest(w)); EngineHost.RunGameCode(() => Click(target)); break;
            case "type": InputField field = Find(w[1]).GetComponent<InputField>(); EngineHost.RunGameCode(() => field.text = w.Length > 2 ? w[2] : ""); break;
            case "call": string[] pc = PathAndRest(w); GameObject callee = Find(pc[0]); EngineHost.RunGameCode(() => Call(callee, pc[1])); break;
            case "drag": GameObject dragged = Find(w[1]); EngineHost.RunGameCode(() => Drag(dragged, w[2])); break;
            case "scene": EngineHost.RunGameCode(() => Application.LoadLevel(w[1])); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
            case "mouse": Mouse(w[1] == "down", w[2]); break;
            default: System.Console.WriteLine("? click PATH | call PATH Component.Method [ARG] | drag PATH X Y [TARGET] | type PATH TEXT | key NAME | mouse down|up N PATH [X Y] | show [PATH] | scene NAME | wait N | quit"); break;
        }
    }

    // N frames; paced, the frame i ends no sooner than i frames' time after the first began.
    static void Wait(int frames)
    {
        if (!paced) { EngineHost.Run(frames); return; }
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 1; i <= frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
            int ahead = (int)(i * EngineHost.FrameDelta * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    // The rest of a line that names only a path, which may hold spaces ("Main Camera/Canvas").
    static string Rest(string[] w)
    {
        return w.Length > 2 ? w[1] + " " + w[2] : w[1];
    }

    // A path that may hold spaces ("Confirm box(Clone)"), and the rest of the line from its first word with a dot
    // (Component.Method).
    static string[] PathAndRest(string[] w)
    {
        string[] words = (w[1] + " " + w[2]).Split(' ');
        int k = Array.FindIndex(words, 1, x => x.Contains('.'));
        return new[] { string.Join(" ", words, 0, k), string.Join(" ", words, k, words.Length - k) };
    }

    // A path from a scene root, as show prints it: "Canvas/Button"; "Name#N" is the N-th object of that name there.
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        int n;
        string name = Numbered(parts[0], out n);
        GameObject root = EngineHost.Roots.Where(r => r.name == name && r.activeSelf).Skip(n - 1).FirstOrDefault();
        Transform t = root == null ? null : root.transform;
        if (t != null && parts.Length > 1)
        {
            foreach (string part in parts[1].Split('/'))
            {
                name = Numbered(part, out n);
                t = t == null || n == 1 ? t?.Find(name) : t.Cast<Transform>().Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
            }
        }
        if (t == null || !t.gameObject.activeInHierarchy) throw new Exception("no active object " + path);
        return t.gameObject;
    }

    static string Numbered(string part, out int n)
    {
        int hash = part.LastIndexOf('#');
        if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out n) || n < 1) { n = 1; return part; }
        return part.Substring(0, hash);
    }

    static void Click(GameObject go)
    {
        PointerEventData e = new PointerEventData(EventSystem.current);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is IPointerDownHandler down) down.OnPointerDown(e);
            if (c is IPointerUpHandler up) up.OnPointerUp(e);
            if (c is IPointerClickHandler click) click.OnPointerClick(e);
        }
    }

    // A drag of the object to the screen point (X, Y) in pixels, where the pointer moves: begin, one move, the drop on TARGET
    // (a path), end.
    static void Drag(GameObject go, string point)
    {
        string[] xy = point.Split(' ');
        GameObject target = xy.Length > 2 ? Find(xy[2]) : null;
        Vector2 to = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
        Input.mousePosition = to;
        PointerEventData e = new PointerEventData(EventSystem.current) { position = to, dragging = true, pointerDrag = go };
        e.pointerCurrentRaycast = new RaycastResult { screenPosition = to };
        foreach (Component c in go.GetComponents<Component>()) if (c is IBeginDragHandler begin) begin.OnBeginDrag(e);
        foreach (Component c in go.GetComponents<Component>()) if (c is IDragHandler drag) drag.OnDrag(e);
        if (target != null) foreach (Component c in target.GetComponents<Component>()) if (c is IDropHandler drop) drop.OnDrop(e);
        foreach (Component c in go.GetComponents<Component>()) if (c is IEndDragHandler end) end.OnEndDrag(e);
    }

    // A key pressed in one frame and released in the next.
    static void Key(KeyCode key)
    {
        foreach (bool down in new[] { true, false })
        {
            Input.SetKey(key, down);
            EngineHost.Step();
            Input.EndFrame();
        }
    }

    static GameObject over, pressed;

    // Mouse button N pressed (down) or released (up) with the pointer over the object at PATH, at the screen point (X, Y)
    // if given: the object the pointer leaves and the one it enters get their exit and enter handlers; a press goes to the
    // object's down handlers, a release to the pressed object's up handlers and, if the pointer is still over it, its
    // click handlers. Then one frame runs, in which the game reads the button.
    static void Mouse(bool down, string rest)
    {
        string[] a = rest.Split(' ');
        int n = a.Length;
        float x, y;
        if (n > 3 && float.TryParse(a[n - 2], out x) && float.TryParse(a[n - 1], out y))
        {
            Input.mousePosition = new Vector3(x, y);
            n -= 2;
        }
        GameObject target = Find(string.Join(" ", a, 1, n - 1));
        PointerEventData e = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        Input.SetMouseButton(int.Parse(a[0]), down);
        EngineHost.RunGameCode(() =>
        {
            if (target != over)
            {
                if (over) foreach (IPointerExitHandler h in over.GetComponents<IPointerExitHandler>()) h.OnPointerExit(e);
                over = target;
                foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(e);
            }
            if (down)
            {
                pressed = target;
                foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
            }
            else if (pressed)
            {
                foreach (IPointerUpHandler h in pressed.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
                if (pressed == target) foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
                pressed = null;
            }
        });
        EngineHost.Step();
        Input.EndFrame();
    }

    static void Call(GameObject go, string rest)
    {
        string[] w = rest.Split(' ', 2);
        string[] cm = w[0].Split('.');
        Component c = go.GetComponents<Component>().First(x => x.GetType().Name == cm[0]);
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(x => x.Name == cm[1] && x.GetParameters().Length == (w.Length > 1 ? 1 : 0));
        object[] args = w.Length > 1 ? new[] { Convert.ChangeType(w[1], m.GetParameters()[0].ParameterType) } : new object[0];
        m.Invoke(c, args);
    }

    static void Show(Transform t, string indent = "", int n = 1)
    {
        if (t == null)
        {
            GameObject[] roots = EngineHost.Roots.Where(r => r.activeSelf).ToArray();
            for (int i = 0; i < roots.Length; i++) Show(roots[i].transform, "", roots.Take(i).Count(r => r.name == roots[i].name) + 1);
            return;
        }
        Text text = t.GetComponents<Component>().OfType<Text>().FirstOrDefault();
        Slider slider = t.GetComponents<Component>().OfType<Slider>().FirstOrDefault();
        System.Console.WriteLine(indent + t.name + (n > 1 ? "#" + n : "") + (text != null && text.text.Length > 0 ? " \"" + text.text.Replace("\n", "\\n") + "\"" : "")
            + (slider != null ? " [" + slider.value + "]" : ""));
        Transform[] children = t.Cast<Transform>().ToArray();
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].gameObject.activeSelf) Show(children[i], indent + "  ", children.Take(i).Count(c => c.name == children[i].name) + 1);
        }
    }
}
