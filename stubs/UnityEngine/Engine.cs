// Stand-in for the engine (UnityEngine): the host-facing frame loop. The host registers scenes built in code,
// loads them, feeds input and runs frames; the engine sends the script messages, runs coroutines, destroys and
// loads. Plain replacement so the game's scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();      // live, in creation order
        internal static readonly List<Component> s_Components = new List<Component>();    // live, in creation order
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static bool s_Building;
        static string s_PendingLevel;
        static double s_FixedTime;
        static GameObject s_Hover, s_Pressed;
        internal static double s_Time;

        // Time.deltaTime of each frame.
        public static float DeltaTime { get; set; } = 1f / 60f;
        // Set by Application.Quit().
        public static bool QuitRequested { get; internal set; }

        // Registers a scene; its build index is the order of registration.
        public static void AddScene(string a_Name, Action a_Build) { s_Scenes.Add(new KeyValuePair<string, Action>(a_Name, a_Build)); }

        internal static int SceneIndex(string a_Name) { return s_Scenes.FindIndex(s => s.Key == a_Name); }
        internal static string SceneName(int a_Index) { return a_Index >= 0 && a_Index < s_Scenes.Count ? s_Scenes[a_Index].Key : null; }
        internal static void RequestLoad(string a_Name) { s_PendingLevel = a_Name; }

        // Loads at once, as a frame ending with Application.LoadLevel(a_Name) would.
        public static void LoadScene(string a_Name)
        {
            int index = SceneIndex(a_Name);
            if (index < 0) throw new ArgumentException("No scene named " + a_Name);
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.m_Parent == null && !go.m_DontDestroy && !go.m_Asset) DestroyNow(go);
            Application.s_LoadedLevelName = a_Name;
            s_Building = true;
            try { s_Scenes[index].Value(); }
            finally { s_Building = false; }
            foreach (Component c in s_Components.ToArray()) Refresh(c);
        }

        // Marks a root object as a prefab: outside the scene, no messages, kept across loads.
        public static GameObject Asset(GameObject a_Prefab)
        {
            a_Prefab.m_Asset = true;
            return a_Prefab;
        }

        public static void Frames(int a_Count) { for (int i = 0; i < a_Count; i++) Frame(); }

        public static void Frame()
        {
            Input.NextFrame();
            Time.deltaTime = DeltaTime;
            s_Time += DeltaTime;
            Time.frameCount++;

            for (bool again = true; again; )
            {
                again = false;
                foreach (MonoBehaviour b in Scripts())
                    if (b.m_OnEnabled && !b.m_Started)
                    {
                        b.m_Started = true;
                        again = true;
                        IEnumerator routine = Call(b, "Start") as IEnumerator;
                        if (routine != null) StartCoroutine(b, routine);
                    }
            }

            Time.deltaTime = Time.fixedDeltaTime;
            while (s_FixedTime + Time.fixedDeltaTime <= s_Time + 1e-6)
            {
                s_FixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
            }
            Time.deltaTime = DeltaTime;

            CallAll("Update");
            RunCoroutines();
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    c.EngineUpdate(Time.deltaTime);
            CallAll("LateUpdate");
            // Mouse messages come after LateUpdate here, whereas Unity sends OnMouse messages in
            // its input phase before Update.
            MouseMessages();
            TriggerMessages();
            CallAll("OnGUI");

            foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
                if (d.Value <= s_Time + 1e-6)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            if (s_PendingLevel != null)
            {
                string level = s_PendingLevel;
                s_PendingLevel = null;
                LoadScene(level);
            }
        }

        // OnDrawGizmos on every live script, and OnDrawGizmosSelected when a_Selected.
        public static void DrawGizmos(bool a_Selected)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.m_Destroyed || !b.gameObject.activeInHierarchy) continue;
                Call(b, "OnDrawGizmos");
                if (a_Selected) Call(b, "OnDrawGizmosSelected");
            }
        }

        // For tests: forgets every object, scene, input, time, screen and other engine state (no messages).
        public static void Reset()
        {
            foreach (GameObject go in s_Objects) go.m_Destroyed = true;
            foreach (Component c in s_Components) c.m_Destroyed = true;
            s_Objects.Clear();
            s_Components.Clear();
            s_Scenes.Clear();
            s_Destroys.Clear();
            s_Coroutines.Clear();
            s_Building = false;
            s_PendingLevel = null;
            s_Time = s_FixedTime = 0;
            s_Hover = s_Pressed = null;
            DeltaTime = 1f / 60f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            GUI.Reset();
            Gizmos.Reset();
            AudioListener.Reset();
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.gameObject.IsAsset) yield return b;
            }
        }

        static void CallAll(string a_Method)
        {
            foreach (MonoBehaviour b in Scripts())
                if (b.m_Started && b.m_OnEnabled && !b.m_Destroyed) Call(b, a_Method);
        }

        // Runs a message without argument; an exception is logged and the frame goes on, as in the engine.
        internal static object Call(Component c, string a_Method)
        {
            MethodInfo m = Find(c.GetType(), a_Method, null);
            return m == null ? null : Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[1]);
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // The script's method of that name (any visibility, most derived first) taking no argument or the value.
        static MethodInfo Find(Type a_Type, string a_Name, object a_Value)
        {
            var key = (a_Type, a_Name, a_Value == null ? null : a_Value.GetType());
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = a_Type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != a_Name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && (a_Value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(a_Value))) one = m;
                }
                found = a_Value == null ? none ?? one : one ?? none;
            }
            s_Methods[key] = found;
            return found;
        }

        // SendMessage to one object: every script with the method; true when one had it.
        internal static bool Send(GameObject go, string a_Method, object a_Value)
        {
            if (go.IsAsset || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = Find(c.GetType(), a_Method, a_Value);
                if (m == null) continue;
                any = true;
                Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { a_Value });
            }
            return any;
        }

        internal static void Require(bool a_Received, string a_Method, SendMessageOptions a_Options)
        {
            if (!a_Received && a_Options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + a_Method + " has no receiver!");
        }

        // Brings a component's Awake/OnEnable/OnDisable (an Animation's automatic play) up to date (deferred while a
        // scene builds).
        static void Refresh(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (s_Building || c.m_Destroyed || c.gameObject.IsAsset) return;
            if (c is Animation) ((Animation)c).AutoPlay();
            if (b == null) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            bool on = active && b.enabled && !b.m_Destroyed;
            if (on && !b.m_OnEnabled)
            {
                b.m_OnEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!on && b.m_OnEnabled)
            {
                b.m_OnEnabled = false;
                Call(b, "OnDisable");
                if (!active) StopCoroutines(b);
            }
        }

        internal static void Activate(Component c) { Refresh(c); }
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) Refresh(c);
            foreach (Transform t in go.transform.m_Children.ToArray()) Activate(t.gameObject);
        }

        internal static void DestroyLater(Object o, float t) { s_Destroys.Add(new KeyValuePair<Object, double>(o, s_Time + t)); }

        // OnDisable, then OnDestroy, then the object is gone (its hierarchy with it).
        internal static void DestroyNow(Object o)
        {
            // Destroying a Transform silently does nothing here; Unity refuses it and logs an
            // error.
            if (o.m_Destroyed || o is Transform) return;
            GameObject go = o as GameObject;
            List<Component> all = new List<Component>();
            if (go != null) go.Collect(typeof(Component), true, all);
            else if (o is Component) all.Add((Component)o);
            foreach (Component c in all)
                if (c.m_OnEnabled) { c.m_OnEnabled = false; Call(c, "OnDisable"); }
            foreach (Component c in all)
                if (c.m_Awoken) Call(c, "OnDestroy");
            foreach (Component c in all)
            {
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                s_Components.Remove(c);
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                if (c is Transform)
                {
                    s_Objects.Remove(c.gameObject);
                    c.gameObject.m_Destroyed = true;
                }
            }
            if (go != null && go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            o.m_Destroyed = true;
        }

        // Runs the routine to its first yield.
        internal static Coroutine StartCoroutine(MonoBehaviour a_Owner, IEnumerator a_Routine)
        {
            Coroutine co = new Coroutine { m_Owner = a_Owner, m_Routine = a_Routine };
            Step(co);
            if (!co.m_Done) s_Coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour a_Owner)
        {
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner == (object)a_Owner) co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            co.m_Frame = Time.frameCount;
            co.m_WaitFor = null;
            try
            {
                if (!co.m_Routine.MoveNext()) { co.m_Done = true; return; }
            }
            catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
            object y = co.m_Routine.Current;
            if (y is WaitForSeconds) co.m_Until = s_Time + ((WaitForSeconds)y).m_Seconds;
            co.m_WaitFor = y as Coroutine;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Frame == Time.frameCount || co.m_Until > s_Time + 1e-6) continue;
                if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
                Step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static IEnumerable<Collider> Colliders()
        {
            foreach (Component c in s_Components.ToArray())
            {
                Collider col = c as Collider;
                if (col != null && col.enabled && !col.m_Destroyed && !col.gameObject.IsAsset && col.gameObject.activeInHierarchy) yield return col;
            }
        }

        // OnMouseEnter/Over/Down/Up/UpAsButton/Exit to the nearest collider under the mouse, seen from Camera.main.
        static void MouseMessages()
        {
            // OnMouseDrag is never sent, unlike Unity, which sends it each frame while the button
            // stays held after OnMouseDown.
            Camera cam = Camera.main;
            GameObject hover = null;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                float best = float.PositiveInfinity;
                foreach (Collider col in Colliders())
                {
                    RaycastHit hit;
                    // Every enabled collider is tested regardless of layer; Unity skips objects on
                    // the Ignore Raycast layer for OnMouse messages.
                    if (col.Raycast(ray, out hit, best)) { best = hit.distance; hover = col.gameObject; }
                }
            }
            if (s_Hover != hover)
            {
                if (s_Hover) Send(s_Hover, "OnMouseExit", null);
                if (hover != null) Send(hover, "OnMouseEnter", null);
                s_Hover = hover;
            }
            if (hover != null) Send(hover, "OnMouseOver", null);
            if (hover != null && Input.GetMouseButtonDown(0))
            {
                s_Pressed = hover;
                Send(hover, "OnMouseDown", null);
            }
            if (s_Pressed != null && Input.GetMouseButtonUp(0))
            {
                GameObject pressed = s_Pressed;
                s_Pressed = null;
                if (pressed) Send(pressed, "OnMouseUp", null);
                if (pressed && pressed == hover) Send(pressed, "OnMouseUpAsButton", null);
            }
        }

        // OnTriggerStay(other) to both sides of each overlapping pair where one side is a trigger.
        static void TriggerMessages()
        {
            List<Collider> all = new List<Collider>(Colliders());
            Bounds[] bounds = all.ConvertAll(c => c.bounds).ToArray();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    Send(a.gameObject, "OnTriggerStay", b);
                    Send(b.gameObject, "OnTriggerStay", a);
                }
        }

        // Application.Quit: OnApplicationQuit to every live script.
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour b in Scripts())
                if (!b.m_Destroyed && b.m_Awoken) Call(b, "OnApplicationQuit");
        }
    }
}
