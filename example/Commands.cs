// The typed commands of design.md: frames, keys, axes, UI clicks, object inspection, scenes and static calls.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each input line is split on spaces. The first word picks the command and the remaining words
    /// form its argument text. An object path or axis name containing spaces is rebuilt by joining
    /// those words back together.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Numbers are parsed with the invariant culture, so "0.5" reads as one half whatever the
        /// machine's locale.
        /// </summary>
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static void Execute(string line)
        {
            // RemoveEmptyEntries collapses runs of spaces, so "press   Space" gives two words, and
            // a blank or all-space line gives none.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # produce no output at all.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            string rest = string.Join(" ", words.Skip(1));
            // For "slide Menu/Canvas/Music/Slider 0.8", rest is "Menu/Canvas/Music/Slider 0.8",
            // allButLast is "Menu/Canvas/Music/Slider" and last is "0.8". For a one-word line,
            // Take(-1) yields nothing and last is the command word itself.
            string allButLast = string.Join(" ", words.Skip(1).Take(words.Length - 2));
            string last = words[words.Length - 1];
            // Every failure inside a command is printed as an error line instead of ending the
            // input loop.
            try
            {
                switch (words[0])
                {
                    case "frames": Engine.Step(int.Parse(rest)); break;
                    case "press": Input.Press(Key(rest)); break;
                    case "release": Input.Release(Key(rest)); break;
                    // Press and release happen in the same call, with no frame stepped between
                    // them.
                    case "tap": Input.Press(Key(rest)); Input.Release(Key(rest)); break;
                    // Only the final word is the value, so an axis name may contain spaces, as in
                    // "axis Mouse X 0.3".
                    case "axis": Input.SetAxis(allButLast, float.Parse(last, Invariant)); break;
                    case "click": Point(rest, go => go.GetComponent<Button>().onClick.Invoke()); break;
                    case "hover":
                        Point(rest, go =>
                        {
                            // A fresh PointerEventData goes to every enter handler on the object,
                            // not just the first one.
                            foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>())
                                h.OnPointerEnter(new PointerEventData(EventSystem.current));
                        });
                        break;
                    case "slide": Point(allButLast, go => go.GetComponent<Slider>().value = float.Parse(last, Invariant)); break;
                    case "show": Engine.Print(Show(Find(rest))); break;
                    case "scenes": Engine.Print(string.Join(", ", SceneManager.LoadedScenes().Select(s => s.name))); break;
                    // Only words[1] names the target and each later word is one argument, so
                    // arguments cannot contain spaces.
                    case "call": Engine.Print("=> " + Call(words[1], words.Skip(2).ToArray())); break;
                    default: Engine.Print("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown by the invoked method in
                // TargetInvocationException. Unwrapping it prints the called method's own message.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Engine.Print($"error: {e.Message}");
            }
        }

        /// <summary>
        /// Parsing ignores case, so "space" and "Space" both give KeyCode.Space.
        /// </summary>
        static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

        /// <summary>The pointer acts on the object at that path inside the next frame, as the EventSystem does.</summary>
        static void Point(string path, Action<GameObject> act)
        {
            // The path is resolved before Point, so a bad path throws before any frame is stepped.
            GameObject go = Find(path);
            EventSystem.Point(go, path, () => act(go));
            Engine.Step();
        }

        /// <summary>Scene/Root/Child..., inactive objects included; Name[N] is the N-th (from 0) of the same-named siblings.</summary>
        public static GameObject Find(string path)
        {
            // parts[0] is the scene name and each later part descends one level. "Menu" alone has
            // no later part and ends in the final throw.
            string[] parts = path.Split('/');
            Scene scene = SceneManager.GetSceneByName(parts[0]);
            if (!scene.IsValid()) throw new ArgumentException("no loaded scene " + parts[0]);
            var level = scene.GetRootGameObjects().Select(g => g.transform);
            Transform t = null;
            foreach (string part in parts.Skip(1))
            {
                // "Button[2]" splits into name "Button" and index 2. A plain part such as "Button"
                // means index 0, the first sibling with that name.
                Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : part;
                // ElementAtOrDefault gives null when there are too few same-named siblings. For
                // example, "Item[3]" with three Items yields null and the throw below.
                t = level.Where(c => c.name == name).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
                if (t is null) throw new ArgumentException("no object " + path);
                // Enumerating a Transform yields its direct children, so the next part searches
                // only one level deeper.
                level = t.Cast<Transform>();
            }
            // t is still null only when the path held nothing after the scene name.
            return t is null ? throw new ArgumentException("no object " + path) : t.gameObject;
        }

        /// <summary>Active or not, world position and rotation, then each component on one line.</summary>
        public static string Show(GameObject go)
        {
            string text = $"{go.name} active={go.activeInHierarchy} position={go.transform.position} rotation={go.transform.rotation.eulerAngles}";
            // A plain Transform is left out because its position and rotation are already on the
            // first line. A RectTransform is the object's transform too, but the second test keeps
            // it.
            foreach (Component c in go.GetComponents<Component>().Where(c => c != go.transform || c is RectTransform))
                text += "\n  " + (c.GetType().Assembly == typeof(GameObject).Assembly ? c.ToString() : Describe(c));
            return text;
        }

        /// <summary>
        /// Only these types are printed by Describe. References, lists and other structs are left
        /// out.
        /// </summary>
        static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color);

        static string Describe(object o)
        {
            Type type = o.GetType();
            // Public instance fields and properties of simple types are listed, fields first.
            // Properties declared in the engine assembly, such as inherited ones, and indexers are
            // skipped, since an indexer would need an index to read.
            var values = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => Simple(f.FieldType)).Select(f => $"{f.Name}={f.GetValue(o)}")
                .Concat(type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                            .Where(p => p.DeclaringType.Assembly != typeof(GameObject).Assembly && p.CanRead && p.GetIndexParameters().Length == 0 && Simple(p.PropertyType))
                            .Select(p => $"{p.Name}={p.GetValue(o)}"));
            return type.Name + " " + string.Join(" ", values);
        }

        /// <summary>A public static method (by name and arguments), property or field (read, or set with one argument).</summary>
        public static object Call(string target, string[] args)
        {
            // LastIndexOf keeps namespace dots in the type name. "Scenes.PlayerTrigger" gives type
            // "Scenes" and member "PlayerTrigger", which the third lookup finds as Example.Scenes.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), member = target.Substring(dot + 1);
            Type type = typeof(TheData).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName)
                        ?? typeof(Commands).Assembly.GetType("Example." + typeName)
                        ?? throw new ArgumentException("no type " + typeName);
            // A property is looked for first, then a field, then methods, so a name matching a
            // property never reaches the method search.
            PropertyInfo prop = type.GetProperty(member, BindingFlags.Static | BindingFlags.Public);
            if (prop != null)
            {
                // With exactly one argument the value is set and then read back, so the printout
                // shows the new value. Any other count just reads it.
                if (args.Length == 1) prop.SetValue(null, Parse(args[0], prop.PropertyType));
                return prop.GetValue(null);
            }
            FieldInfo field = type.GetField(member, BindingFlags.Static | BindingFlags.Public);
            if (field != null)
            {
                if (args.Length == 1) field.SetValue(null, Parse(args[0], field.FieldType));
                return field.GetValue(null);
            }
            // Overloads with the right argument count are tried in the order reflection returns
            // them. The first one whose arguments all convert is invoked and the rest are ignored.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public).Where(m => m.Name == member && m.GetParameters().Length == args.Length))
            {
                ParameterInfo[] ps = method.GetParameters();
                object[] values;
                try { values = args.Select((a, i) => Parse(a, ps[i].ParameterType)).ToArray(); }
                catch (SystemException) { continue; }
                object result = method.Invoke(null, values);
                // A void method returns the text "done" so the command still prints something
                // after "=>".
                return method.ReturnType == typeof(void) ? "done" : result;
            }
            throw new ArgumentException($"no static {member}({string.Join(", ", args)}) on {typeName}");
        }

        /// <summary>
        /// Enum names must match case here, unlike Key. Other types go through Convert.ChangeType
        /// with the invariant culture, so "2.5" becomes a float and "true" becomes a bool.
        /// </summary>
        static object Parse(string text, Type type) =>
            type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, Invariant);
    }
}
