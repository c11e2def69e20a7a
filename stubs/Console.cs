// Stand-in for the screen and touch (UnityEngine): reads commands, one a line, and turns them into
// taps, drags, keys, typed text and picks on named objects, waits and a look at the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class GameConsole
    {
        public static void Run(TextReader input)
        {
            string line;
            while (!Engine.quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                try { Execute(line); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
        }

        static List<GameObject> Active(string name)
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy && g.name == name).ToList();
        }

        /// <summary>Runs one command: NAME is the longest run of words that names an active object.</summary>
        internal static void Execute(string line)
        {
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string cmd = words[0];
            switch (cmd)
            {
                case "wait": Engine.RunSeconds(Number(words[1])); return;
                case "look": Engine.RunFrame(); Console.Write(Look()); return;
                case "quit": Application.Quit(); return;
                case "key":
                    Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    Engine.RunFrame();
                    return;
            }
            int k = words.Length - 1;
            while (k > 0 && Active(string.Join(" ", words, 1, k)).Count == 0) k--;
            if (k == 0) throw new ArgumentException("no active object named in '" + line.Trim() + "'");
            var found = Active(string.Join(" ", words, 1, k));
            var rest = words.Skip(1 + k).ToList();
            int needed = cmd == "drag" ? 2 : cmd == "tap" ? 0 : 1, n = 1;
            if (rest.Count > needed && int.TryParse(rest[0], out n)) rest.RemoveAt(0); else n = 1;
            var go = found[n - 1];
            switch (cmd)
            {
                case "tap": Tap(go); break;
                case "drag": Drag(go, Number(rest[0]), Number(rest[1])); break;
                case "type": Find<InputField>(go).text = string.Join(" ", rest); Engine.RunFrame(); break;
                case "pick": Find<Dropdown>(go).value = int.Parse(rest[0]); Engine.RunFrame(); break;
                default: throw new ArgumentException("unknown command " + cmd);
            }
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static T Find<T>(GameObject go) { return go.GetComponentInChildren<T>(); }

        static T Up<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Engine.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e); }
        }

        static Gesture At(Vector3 world)
        {
            var cam = Camera.main;
            return new Gesture { position = cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world };
        }

        static bool On(Behaviour b) { return b != null && b.isActiveAndEnabled; }

        /// <summary>
        /// Unlike a tap through Unity's EventSystem, no raycast picks the target. The handlers are
        /// found by walking up from the named object, a button's onClick or a toggle's flip runs
        /// directly, and one frame follows.
        /// </summary>
        static void Tap(GameObject go)
        {
            var raycaster = Up<GraphicRaycaster>(go);
            if (raycaster != null && !raycaster.enabled) { Console.WriteLine("(the canvas takes no taps now)"); Engine.RunFrame(); return; }
            var data = new PointerEventData();
            var down = Up<IPointerDownHandler>(go);
            if (down != null) Guard(() => down.OnPointerDown(data));
            var button = Up<Button>(go) ?? go.GetComponentInChildren<Button>();
            var toggle = Up<Toggle>(go) ?? go.GetComponentInChildren<Toggle>();
            if (On(button) && button.interactable) Guard(() => button.onClick.Invoke());
            else if (On(toggle) && toggle.interactable) Guard(() => toggle.isOn = !toggle.isOn);
            var g = At(go.transform.position);
            var touch = go.GetComponent<QuickTouch>();
            if (On(touch) && touch.onTouch != null) Guard(() => touch.onTouch.Invoke(g));
            var tap = go.GetComponent<QuickTap>();
            if (On(tap) && tap.onTap != null) Guard(() => tap.onTap.Invoke(g));
            var up = Up<IPointerUpHandler>(go);
            if (up != null) Guard(() => up.OnPointerUp(data));
            Engine.RunFrame();
        }

        /// <summary>
        /// Unlike real pointer input, this drag calls the touch and drag callbacks itself. It moves
        /// the object in five equal steps, one frame each, and then ends at the given point.
        /// </summary>
        static void Drag(GameObject go, float x, float y)
        {
            var start = go.transform.position;
            var touch = go.GetComponent<QuickTouch>();
            var drag = go.GetComponent<QuickDrag>();
            if (On(touch) && touch.onTouch != null) Guard(() => touch.onTouch.Invoke(At(start)));
            if (On(drag) && drag.onDragStart != null) Guard(() => drag.onDragStart.Invoke(At(start)));
            Engine.RunFrame();
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                var p = new Vector3(start.x + (x - start.x) * i / steps, start.y + (y - start.y) * i / steps, start.z);
                if (On(drag))
                {
                    if (drag.isDragMoveObject) go.transform.position = p;
                    if (drag.onDrag != null) Guard(() => drag.onDrag.Invoke(At(p)));
                }
                Engine.RunFrame();
            }
            if (On(drag) && drag.onDragEnd != null) Guard(() => drag.onDragEnd.Invoke(At(new Vector3(x, y))));
            Engine.RunFrame();
        }

        /// <summary>The active objects as an indented tree.</summary>
        internal static string Look()
        {
            var sb = new StringBuilder();
            foreach (var root in Engine.roots.ToArray())
                if (root.activeInHierarchy) Look(root.transform, "", sb);
            return sb.ToString();
        }

        static void Look(Transform t, string indent, StringBuilder sb)
        {
            var go = t.gameObject;
            sb.Append(indent).Append(go.name).Append(' ').Append(t.position);
            var names = go.components.Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
            if (names.Length > 0) sb.Append(" [").Append(string.Join(", ", names)).Append(']');
            foreach (var c in go.components)
            {
                var text = c is Text ? ((Text)c).text : c is InputField ? ((InputField)c).text : null;
                if (text != null) sb.Append(" text=\"").Append(text.Replace("\n", "\\n")).Append('"');
                var sprite = c is Image ? ((Image)c).sprite : c is SpriteRenderer ? ((SpriteRenderer)c).sprite : null;
                if (sprite != null) sb.Append(" sprite=").Append(sprite.name);
                var color = c is Graphic ? ((Graphic)c).color : c is SpriteRenderer ? ((SpriteRenderer)c).color : Color.white;
                if (color != Color.white) sb.Append(" color=").Append(color);
                if (c is Selectable) sb.Append(" interactable=").Append(((Selectable)c).interactable);
                if (c is Toggle) sb.Append(" isOn=").Append(((Toggle)c).isOn);
                if (c is Dropdown) sb.Append(" value=").Append(((Dropdown)c).value);
            }
            sb.Append('\n');
            foreach (var child in t.children.ToArray())
                if (child.gameObject.activeSelf) Look(child, indent + "  ", sb);
        }
    }
}
