// Plain stand-in for the Unity engine: the headless player that runs frames on virtual time, reads typed commands and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class HeadlessPlayer
    {
        private static readonly string[] s_Buttons = { "A", "B", "X", "Y", "Start", "Select", "Up", "Down", "Left", "Right" };
        private static readonly HashSet<string> s_LastHeld = new HashSet<string>();

        public static TextWriter Output { get; set; } = Console.Out;

        internal static void WriteLine(string line)
        {
            TextWriter output = Output;
            if (output != null)
            {
                lock (output)
                {
                    output.WriteLine(line);
                }
            }
        }

        public static void Build(Action build)
        {
            Loop.Suspend();
            try
            {
                build();
            }
            finally
            {
                Loop.Resume();
            }
        }

        private static void UseInvariantCulture()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public static void Reset()
        {
            UseInvariantCulture();
            Loop.Reset();
            SceneRegistry.Clear();
            PrefabRegistry.Clear();
            Resources.Clear();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.Reset();
            VirtualInput.Clear();
            s_LastHeld.Clear();
            if (EngineHooks.Reset != null)
            {
                EngineHooks.Reset();
            }
        }

        public static void LoadScene(string name)
        {
            if (Loop.QueueLoad(name, false) != null)
            {
                Loop.FlushPendingLoads();
            }
        }

        private static void Frame(IEnumerable<string> held, Vector2 stick, bool touch, Vector2 touchPosition)
        {
            VirtualInput.SetFrame(held, stick, touch, touchPosition);
            s_LastHeld.Clear();
            if (held != null)
            {
                s_LastHeld.UnionWith(held);
            }
            Loop.Frame();
        }

        private static int Frames(float seconds)
        {
            // Frames run on virtual time, each a fixed Time.FrameLength, not on wall-clock time as
            // in Unity. A duration is rounded to the nearest frame count and is at least one
            // frame. For example, 0.5 s at a frame length of 1/60 s gives 30 frames.
            return Math.Max(1, (int)Math.Round(seconds / Time.FrameLength));
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame(null, Vector2.zero, false, Vector2.zero);
            }
        }

        public static void RunSeconds(float seconds)
        {
            // Unlike Frames, this rounding has no floor of one, so a wait shorter than half a
            // frame runs no frame at all.
            RunFrames((int)Math.Round(seconds / Time.FrameLength));
        }

        private static string CheckButton(string button)
        {
            foreach (string b in s_Buttons)
            {
                if (string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                {
                    return b;
                }
            }
            throw new ArgumentException("unknown button '" + button + "' (buttons: " + string.Join(" ", s_Buttons) + ")");
        }

        public static void Press(string button)
        {
            Hold(button, Time.FrameLength);
        }

        public static void Hold(string button, float seconds)
        {
            button = CheckButton(button);
            if (s_LastHeld.Count > 0)
            {
                RunFrames(1);
            }
            string[] held = { button };
            int frames = Frames(seconds);
            for (int i = 0; i < frames; i++)
            {
                Frame(held, Vector2.zero, false, Vector2.zero);
            }
        }

        public static void Stick(float x, float y, float seconds)
        {
            Vector2 stick = new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f));
            int frames = Frames(seconds);
            for (int i = 0; i < frames; i++)
            {
                Frame(null, stick, false, Vector2.zero);
            }
        }

        public static void Touch(float x, float y)
        {
            Frame(null, Vector2.zero, true, new Vector2(x, y));
        }

        // Drags on the GamePad screen: the touch is held while it moves from the first point to the second
        // over a fifth of a second, then lifted.
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            const int frames = 12;
            for (int i = 0; i <= frames; i++)
            {
                Frame(null, Vector2.zero, true, Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), i / (float)frames));
            }
            RunFrames(1);
        }

        public static GameObject Selected
        {
            get { return EngineHooks.SelectedObject != null ? EngineHooks.SelectedObject() : null; }
        }

        public static List<(string Path, string Text)> Texts()
        {
            List<(string, string)> texts = new List<(string, string)>();
            foreach (Object o in Object.s_Live.ToArray())
            {
                GameObject go = o as GameObject;
                if (go != null && !go.IsDestroyed && ReferenceEquals(go.m_Transform.m_Parent, null))
                {
                    CollectTexts(go, texts);
                }
            }
            return texts;
        }

        private static void CollectTexts(GameObject go, List<(string, string)> texts)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                string text = c.ShownText;
                Behaviour b = c as Behaviour;
                if (text != null && (b == null || b.m_Enabled))
                {
                    texts.Add((PathOf(go), text));
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTexts(child.m_GameObject, texts);
            }
        }

        private static string PathOf(GameObject go)
        {
            if (go == null)
            {
                return "none";
            }
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach ((string path, string text) in Texts())
            {
                if (text.Trim().Length > 0)
                {
                    sb.Append(path).Append(": ").Append(text.Replace("\r", "").Replace("\n", "\\n")).Append('\n');
                }
            }
            sb.Append("selected: ").Append(PathOf(Selected)).Append('\n');
            return sb.ToString();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Loop.Behaviours.ToArray())
            {
                if (!b.IsDestroyed && b.m_GameObject.activeInHierarchy)
                {
                    Loop.Send(b, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        // The console sends the game to the background while a system applet (the post composer) runs, and back.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Loop.Behaviours.ToArray())
            {
                System.Reflection.MethodInfo m = Messages.Find(b.GetType(), "OnApplicationPause", true);
                if (m != null && !b.IsDestroyed && b.m_GameObject.activeInHierarchy)
                {
                    Messages.Invoke(b, m, paused);
                }
            }
        }

        public static void Run(TextReader input, TextWriter output)
        {
            Output = output;
            UseInvariantCulture();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Execute(words);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
                {
                    WriteLine("error: " + e.Message + " in '" + line.Trim() + "'");
                }
            }
            Quit();
            output.Flush();
        }

        private static float Number(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static void Execute(string[] w)
        {
            switch (w[0])
            {
                case "press":
                    Press(w[1]);
                    break;
                case "hold":
                    Hold(w[1], Number(w[2]));
                    break;
                case "stick":
                    Stick(Number(w[1]), Number(w[2]), Number(w[3]));
                    break;
                case "touch":
                    Touch(Number(w[1]), Number(w[2]));
                    break;
                case "drag":
                    Drag(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4]));
                    break;
                case "wait":
                    RunSeconds(Number(w[1]));
                    break;
                case "show":
                    Output.Write(Show());
                    break;
                default:
                    throw new ArgumentException("unknown command (commands: press hold stick touch drag wait show quit)");
            }
        }
    }
}
