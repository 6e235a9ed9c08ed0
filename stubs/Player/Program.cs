// The start: stands in for the Unity player running the built game. Starts the game-server stand-in on loopback
// (unless -server names one), registers the scenes, loads "MainMenu", runs frames, and reads typed commands from
// standard input that stand for the user's taps (see README.md). Log messages go to standard error.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        GameServer server = null;
        if (Array.IndexOf(args, "-server") < 0)
        {
            server = GameServer.Start();
            args = args.Concat(new[] { "-server", server.Url }).ToArray();
        }
        Engine.UrlOpened += url => Console.WriteLine("opened: " + url);
        Boot(args);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try { Run(line.Trim(), Console.Out); }
            catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }
        server?.Stop();
    }

    // The game started with that command line: the scenes registered, "MainMenu" loaded and idle.
    public static void Boot(string[] args)
    {
        CommandLineUtil.args = args;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.RunUntilIdle();
    }

    // One command: tap Component.Method [args] | type Component.field text | show [Component] | wait SECONDS.
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "tap": Tap(words[1], rest); break;
            case "type": Field<TMP_InputField>(words[1]).text = rest; break;
            case "show": Show(words.Length > 1 ? words[1] : null, output); return;
            case "wait": Engine.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            default: throw new Exception("unknown command " + words[0]);
        }
        Engine.RunUntilIdle();
        Engine.RunFrame(); // the frame that draws what the last one changed (Update copies text)
    }

    // As the button wired to the method would call it: the words fill the parameters that text converts to (the last
    // of them takes the rest of the line) and those of a scene component, named as Find names it (the object the
    // button was wired to); the others (callbacks) are left empty.
    static void Tap(string target, string rest)
    {
        Component component = Find(target.Split('.')[0]);
        string name = target.Split('.')[1];
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A Unity button's persistent call can pass at most one argument, fixed in the editor;
        // this stub instead fills every textual parameter from the typed words.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name)
            .OrderBy(m => Math.Abs(m.GetParameters().Count(p => Textual(p.ParameterType)) - words.Length)).FirstOrDefault()
            ?? throw new Exception(target + " is not a public method");
        ParameterInfo[] parameters = method.GetParameters();
        int last = Array.FindLastIndex(parameters, p => Textual(p.ParameterType)), next = 0;
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            string word = !Textual(type) || next >= words.Length ? null : i == last ? string.Join(" ", words.Skip(next)) : words[next++];
            values[i] = word == null ? (parameters[i].HasDefaultValue ? parameters[i].DefaultValue : type.IsValueType ? Activator.CreateInstance(type) : null)
                : type.IsEnum ? Enum.Parse(type, word, true) : typeof(Component).IsAssignableFrom(type) ? Find(word)
                : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }
        method.Invoke(component, values);
    }

    static bool Textual(Type type) => type.IsEnum || typeof(IConvertible).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type);

    static T Field<T>(string target)
    {
        Component component = Find(target.Split('.')[0]);
        FieldInfo field = component.GetType().GetField(target.Split('.')[1]) ?? throw new Exception("no field " + target);
        return (T)field.GetValue(component);
    }

    // The scene's component of that type (an active one first); "Type[n]": the n-th of them on screen (a card of a list, in order).
    static Component Find(string typeName)
        => (typeName.EndsWith("]") ? Engine.Components.Where(c => c.GetType().Name == typeName.Split('[')[0] && c.gameObject.activeInHierarchy).ElementAtOrDefault(int.Parse(typeName.Split('[')[1].TrimEnd(']')))
            : Engine.Components.Where(c => c.GetType().Name == typeName).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault())
            ?? throw new Exception("no " + typeName + " in the scene");

    // What is on screen: the scene, the non-empty texts of active text fields, and the active panels and buttons.
    static void Show(string typeName, TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Component component in Engine.Components)
        {
            Type type = component.GetType();
            if (type.Assembly == typeof(Object).Assembly || typeName != null && type.Name != typeName) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(component);
                object[] items = value is IList list && !(value is string) ? list.Cast<object>().ToArray() : new[] { value };
                for (int i = 0; i < items.Length; i++)
                {
                    string name = type.Name + "." + field.Name + (items.Length > 1 || value is IList ? "[" + i + "]" : "");
                    Object o = items[i] as Object;
                    GameObject go = o is Component c && c ? c.gameObject : o as GameObject;
                    if (!go || !go.activeInHierarchy) continue;
                    string text = o is TextMeshProUGUI label ? label.text : o is TMP_InputField input ? input.text : null;
                    if (!string.IsNullOrEmpty(text)) output.WriteLine(name + ": " + text.Trim('\n'));
                    else if (o is Button || o is GameObject && field.Name.EndsWith("Button")) output.WriteLine(name + " [button]");
                    else if (o is CanvasGroup group) output.WriteLine(name + (group.interactable ? " [button]" : " [button off]"));
                    else if (o is GameObject && (field.Name.ToLower().Contains("panel") || field.Name == "root")) output.WriteLine(name + " [panel]");
                }
            }
        }
    }
}
