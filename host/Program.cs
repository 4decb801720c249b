// The start: plays Unity's part. Builds the scene (Scene.Build), runs the player loop paced to the wall clock and
// takes one command a line from standard input: wait S | call Type.Method [args] | press Text | key Name S | type Field Text | show.
// `Host rest PORT` runs the REST backend stand-in instead.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "rest")
        {
            RestBackend.Server.Start(int.Parse(args[1]), Engine.DataPath);
            Console.WriteLine("REST backend on 127.0.0.1:" + args[1]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        Engine.Frame += TraceTexts;
        Scene.Start();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
            Run(line, true);
    }

    public static void Run(string line, bool paced)
    {
        string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#"))
            return;
        try
        {
            switch (parts[0])
            {
                case "wait": Engine.Run(Parse<float>(parts[1]), paced); break;
                case "key": Engine.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]), Parse<float>(parts[2])); break;
                case "call": if (Call(parts[1], parts.Skip(2).ToArray()) is object result) Console.WriteLine("[call] " + result); break;
                case "press": Press(string.Join(" ", parts.Skip(1))); break;
                case "type": TypeText(parts[1], string.Join(" ", parts.Skip(2))); break;
                case "show": Console.WriteLine(Show()); break;
                default: Console.WriteLine("unknown command: " + parts[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("command failed: " + line + ": " + (e.InnerException ?? e).Message);
        }
    }

    static T Parse<T>(string s)
    {
        return (T)Convert.ChangeType(s, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }

    // Does what a button does: calls the method on the live component of that type (an active one first); an argument
    // for an object names the type of the live one to pass.
    public static object Call(string target, params string[] args)
    {
        int dot = target.LastIndexOf('.');
        Type type = FindType(target.Substring(0, dot));
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Count(p => !p.IsOptional) <= args.Length
                && m.GetParameters().Length >= args.Length);
        object instance = method.IsStatic ? null : Live(type);
        if (!method.IsStatic && instance == null)
            throw new InvalidOperationException("no live " + type.Name);
        object[] values = method.GetParameters().Select((p, i) => i < args.Length
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : typeof(UnityEngine.Object).IsAssignableFrom(p.ParameterType) ? Live(FindType(args[i])) : Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture))
            : p.DefaultValue).ToArray();
        return method.Invoke(instance, values);
    }

    // Taps the button that shows the text, as a player taps what they read (the first such active button).
    public static void Press(string text)
    {
        UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.isActiveAndEnabled
            && b.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.gameObject.activeInHierarchy && t.text == text)).onClick.Invoke();
    }

    // Types the text into the active input field that a player taps: the one of that name in the scene, or the one at
    // that place (from 0) among the active ones.
    public static void TypeText(string field, string text)
    {
        var fields = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Where(f => f.isActiveAndEnabled).ToList();
        (int.TryParse(field, out int place) ? fields[place] : fields.First(f => f.name == field)).text = text;
    }

    public static Type FindType(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .Where(t => t.FullName == name || t.Name == name).OrderBy(t => t.FullName == name ? 0 : t.Namespace == null ? 1 : 2).First();
    }

    public static UnityEngine.Object Live(Type type)
    {
        UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(type, true);
        return all.FirstOrDefault(o => o is Component c && c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
    }

    static readonly System.Collections.Generic.Dictionary<UnityEngine.UI.Text, string> seen = new System.Collections.Generic.Dictionary<UnityEngine.UI.Text, string>();

    // Words that appear on screen, as a player reads them (counters and timers left out).
    static void TraceTexts()
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (text.text != null && text.text.Any(char.IsLetter) && (!seen.TryGetValue(text, out var old) || old != text.text))
                Console.WriteLine("[text] " + (seen[text] = text.text));
    }

    // The active views (the outermost ones) and the texts they show.
    public static string Show()
    {
        var lines = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(b => IsView(b.GetType()) && (b.transform.parent == null || b.transform.parent.GetComponentInParent<MonoBehaviour>() is var p && (p == null || !Outer(b.transform.parent))))
            .Select(v => v.GetType().Name + ": " + string.Join(" | ", v.GetComponentsInChildren<UnityEngine.UI.Text>()
                .Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.text)));
        return "[views] " + string.Join("\n[views] ", lines) + Board();
    }

    // The board as the camera shows it, a character a cell: # wall, + brick, o bomb, * pick-up, $ soul, C crown,
    // H home, c coin, then the bombers: @ this player, 1-9 the others by player number (from 1).
    static string Board()
    {
        GridGenerator grid = GridGenerator.Instance;
        var men = UnityEngine.Object.FindObjectsOfType<BomberManPhoton>().Where(m => m.isActiveAndEnabled).ToList();
        if (grid == null || men.Count == 0 || grid.cellInfos.Length == 0)
            return string.Empty;
        char[][] rows = Enumerable.Range(0, grid.cellInfos.GetLength(0)).Select(r => Enumerable.Range(0, grid.cellInfos.GetLength(1)).Select(c =>
        {
            GridGenerator.CellInfo cell = grid.cellInfos[r, c];
            return cell == null ? ' ' : cell.IsStaticWall ? '#' : cell.IsDynamicWall ? '+' : cell.IsBombCell ? 'o' : cell.IsPowerUpCell ? '*' : cell.IsSoulCell ? '$' : '.';
        }).ToArray()).ToArray();
        Action<Vector3, char> put = (p, ch) => { int[] rc = grid.GetRowColumn(p); if (rc[0] >= 0 && rc[0] < rows.Length && rc[1] >= 0 && rc[1] < rows[0].Length) rows[rc[0]][rc[1]] = ch; };
        foreach (GameObject home in grid.homes.Where(h => h != null && h.activeInHierarchy))
            put(home.transform.localPosition, 'H');
        if (grid.gamePlayCrown != null && grid.gamePlayCrown.activeInHierarchy)
            put(grid.gamePlayCrown.transform.localPosition, 'C');
        foreach (BonusCoin coin in UnityEngine.Object.FindObjectsOfType<BonusCoin>().Where(c => c.GetComponent<Collider2D>().enabled))
            put(coin.transform.localPosition, 'c');
        foreach (BomberManPhoton man in men)
            put(man.transform.localPosition, man.isMine && !man.isAIMan ? '@' : (char)('1' + (int)man.playerNo));
        return "\n[board] " + string.Join("\n[board] ", rows.Select(r => new string(r)));
    }

    static bool Outer(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponents<MonoBehaviour>().Any(c => IsView(c.GetType())))
                return true;
        return false;
    }

    static bool IsView(Type t)
    {
        for (; t != null; t = t.BaseType)
            if (t.Name == "BaseView")
                return true;
        return false;
    }
}
