// Stand-in for the Unity engine: blank placeholders of missing art (the prefabs of a missing asset bundle, the objects of a scene that is not written): they hold the components and named children that the code reads from them, placed and animated as Assets/Resources/BlankLayout.txt says.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A blank object answers GetComponent with the component asked for (added then) and Transform.Find with the child
    /// asked for (made then, blank too). BlankLayout.txt lines that start with '/' are for them, naming the end of the
    /// object's path (its names from the scene's root down, '/' between them):
    /// "/PATH X Y" places it at (X, Y) in its parent (pixels of the screen, x right, y up, the origin at the bottom left);
    /// "/PATH TRIGGER > STATE LAYER SECONDS" gives its blank animator controller that transition: the trigger (a name's
    /// hash) starts its own state of that layer, and after SECONDS that state (a name's hash), which plays one second a
    /// cycle; "-" for TRIGGER is the state it starts in.
    /// Lines for the missing art of Resources: "=PATH TYPE…", a prefab at that path with those components (full type
    /// names; a renderer holds a blank material, a mesh filter a blank mesh; "field=x,y,z" after a type sets that
    /// component's vector field, as the art sets it); "=PATH>CHILD[,CHILD…] TYPE…", children of
    /// that prefab (a CHILD a path of names) with those components (none given: the children alone); "~FOLDER NAME", a
    /// sound of that folder, silent (a clip of one second).
    /// </summary>
    internal static class Blank
    {
        static List<(string[] path, float x, float y)> places;
        static readonly Dictionary<string, List<string[]>> prefabs = new Dictionary<string, List<string[]>>();
        static readonly List<(string folder, string name)> sounds = new List<(string, string)>();
        static List<(string[] path, int trigger, int state, int layer, float after)> states;

        /// <summary>A blank object: a child of parent (null for a root), or with asset, one of a bundle (not in a scene).</summary>
        internal static GameObject Make(string name, Transform parent, bool asset)
        {
            var go = new GameObject(name) { placeholder = true };
            if (asset || (parent != null && parent.gameObject.asset)) { GameObject.All.Remove(go); go.asset = true; }
            if (parent != null) go.transform.SetParent(parent, false);
            Read();
            foreach (var p in places) if (Ends(go, p.path)) go.transform.localPosition = new Vector3(p.x, p.y, 0f);
            return go;
        }

        /// <summary>
        /// A component that a blank object answers for: any concrete one but a second transform and a collider (blank art
        /// has no touch area of its own: the code gives one where it adds a collider).
        /// </summary>
        internal static bool Holds(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type)
                && !typeof(Collider).IsAssignableFrom(type) && !typeof(BoxCollider2D).IsAssignableFrom(type);
        }

        /// <summary>
        /// The state (and layer) that the blank controller of this object goes to on the trigger (first: the one it starts
        /// in), and after how many seconds of the trigger's own state.
        /// </summary>
        internal static bool Transition(GameObject go, int trigger, bool first, out int state, out int layer, out float after)
        {
            Read();
            foreach (var s in states)
                if ((first ? s.trigger == 0 : s.trigger == trigger && trigger != 0) && Ends(go, s.path)) { state = s.state; layer = s.layer; after = s.after; return true; }
            state = layer = 0; after = 0f;
            return false;
        }

        /// <summary>The blank prefab that the missing art has at this Resources path (when a GameObject is asked), or null.</summary>
        internal static GameObject Prefab(string path, Type type)
        {
            Read();
            List<string[]> lines;
            if (!type.IsAssignableFrom(typeof(GameObject)) || !prefabs.TryGetValue(path, out lines)) return null;
            var go = Make(path.Substring(path.LastIndexOf('/') + 1), null, true);
            foreach (var line in lines)
            {
                int at = line[0].IndexOf('>');
                var targets = at < 0 ? new[] { go } : line[0].Substring(at + 1).Split(',').Select(child => go.transform.Find(child).gameObject).ToArray();
                foreach (var target in targets)
                {
                    Component c = null;
                    foreach (var name in line.Skip(1))
                    {
                        // "field=x,y,z": the art's setting of the component named before it
                        int eq = name.IndexOf('=');
                        if (eq > 0) { Assign(c, name.Substring(0, eq), name.Substring(eq + 1)); continue; }
                        c = target.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null));
                        var renderer = c as Renderer;
                        if (renderer != null) renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = target.name, mainTexture = new Texture2D(8, 8) { name = target.name } };
                        var filter = c as MeshFilter;
                        if (filter != null) filter.sharedMesh = new Mesh { name = target.name };
                    }
                }
            }
            return go;
        }

        /// <summary>Sets the component's vector field of that name to the value written "x,y,z".</summary>
        static void Assign(Component target, string field, string xyz)
        {
            var v = xyz.Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
            target.GetType().GetField(field).SetValue(target, new Vector3(v[0], v[1], v[2]));
        }

        /// <summary>The silent sounds that the missing art has in this Resources folder (when sounds are asked), but those of the names given.</summary>
        internal static IEnumerable<AudioClip> Sounds(string folder, Type type, ICollection<string> present)
        {
            Read();
            if (!type.IsAssignableFrom(typeof(AudioClip))) return Enumerable.Empty<AudioClip>();
            return sounds.Where(s => s.folder == folder && !present.Contains(s.name)).Select(s => AudioClip.Create(s.name, 44100, 1, 44100, false));
        }

        internal static int Layers(GameObject go)
        {
            Read();
            return 1 + states.Where(s => Ends(go, s.path)).Select(s => s.layer).DefaultIfEmpty(0).Max();
        }

        static bool Ends(GameObject go, string[] path)
        {
            var t = go.transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != path[i]) return false;
            return true;
        }

        static void Read()
        {
            if (places != null) return;
            places = new List<(string[], float, float)>();
            states = new List<(string[], int, int, int, float)>();
            var text = Resources.Load<TextAsset>("BlankLayout");
            if (text == null) return;
            foreach (var line in text.text.Split('\n'))
            {
                var f = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 1 && f[0].StartsWith("="))
                {
                    var key = f[0].Substring(1).Split('>')[0];
                    if (!prefabs.ContainsKey(key)) prefabs[key] = new List<string[]>();
                    prefabs[key].Add(f);
                }
                if (f.Length == 2 && f[0].StartsWith("~")) sounds.Add((f[0].Substring(1), f[1]));
                if (f.Length < 3 || !f[0].StartsWith("/")) continue;
                var path = f[0].Substring(1).Split('/');
                if (f.Length == 3)
                    places.Add((path, float.Parse(f[1], CultureInfo.InvariantCulture), float.Parse(f[2], CultureInfo.InvariantCulture)));
                else if (f.Length == 6 && f[2] == ">")
                    states.Add((path, f[1] == "-" ? 0 : int.Parse(f[1], CultureInfo.InvariantCulture), int.Parse(f[3], CultureInfo.InvariantCulture),
                        int.Parse(f[4], CultureInfo.InvariantCulture), float.Parse(f[5], CultureInfo.InvariantCulture)));
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The objects of a scene whose art is missing, for the start's scene table.</summary>
    public static class Placeholders
    {
        /// <summary>A blank object of the scene being loaded, at the root, named as the code finds it.</summary>
        public static GameObject SceneObject(string name) { return Blank.Make(name, null, false); }
    }
}
