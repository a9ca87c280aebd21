// Stand-in for scene data the game engine would read from its files (UnityEngine): blank placeholders for unset art references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static readonly Type[] assetTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Font) };
        static readonly Assembly stubs = typeof(Host).Assembly;

        /// <summary>
        /// Unlike Unity, which leaves an unassigned serialized reference null, this stub fills each
        /// null public or [SerializeField] field typed as a sprite, audio clip, material, font,
        /// GameObject or concrete stub component with a new object, and places each new GameObject
        /// under the owner's transform.
        /// </summary>
        internal static void Fill(SceneData sd, List<GameObject> objects)
        {
            foreach (var g in objects.Where(o => o.sceneData == sd && !o.destroyed).ToList())
                foreach (var c in g.comps.ToArray())
                {
                    if (c.GetType().Assembly == stubs) continue;
                    for (var t = c.GetType(); t != null && t.Assembly != stubs; t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsDefined(typeof(HideInInspector))) continue;
                            if (!ReferenceEquals(f.GetValue(c), null)) continue;
                            var v = Make(f.FieldType, f.Name, g);
                            if (v != null) f.SetValue(c, v);
                        }
                }
        }

        static object Make(Type ft, string name, GameObject owner)
        {
            if (assetTypes.Contains(ft))
            {
                var o = (Object)Activator.CreateInstance(ft, true); o.name = name; return o;
            }
            bool comp = typeof(Component).IsAssignableFrom(ft) && ft.Assembly == stubs && !ft.IsAbstract
                        && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour)
                        && ft.FullName != "UnityEngine.EventSystems.EventSystem";
            if (ft != typeof(GameObject) && !comp) return null;
            var child = ft == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            child.tr.RawSetParent(owner.tr);
            if (ft == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(ft)) return child.tr;
            return child.AddComponent(ft);
        }
    }
}
