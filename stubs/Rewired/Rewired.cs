// Stand-in for the Rewired input library: player 0 reads buttons and axes by action name, fed by the host (InputFeed).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public interface IControllerTemplate { }
    public interface IControllerTemplateAxis { }

    /// <summary>The host's input: actions pressed, held or moved for some seconds; advances on Host.FrameStart.</summary>
    public static class InputFeed
    {
        const float Frame = 1f / 60f, Eps = 1e-4f;
        static readonly Dictionary<string, float> held = new Dictionary<string, float>(), axisLeft = new Dictionary<string, float>();
        static readonly Dictionary<string, float> axisValue = new Dictionary<string, float>();
        static readonly HashSet<string> fresh = new HashSet<string>();
        internal static HashSet<string> now = new HashSet<string>(), before = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Button down for the next frame only (GetButtonDown true that frame).</summary>
        public static void Press(string action) => Hold(action, Frame);

        public static void Hold(string action, float seconds)
        {
            held[action] = System.Math.Max(held.TryGetValue(action, out var s) ? s : 0f, seconds);
            fresh.Add(action);
        }

        public static void SetAxis(string action, float value, float seconds)
        {
            axisValue[action] = value;
            axisLeft[action] = seconds;
        }

        public static void Clear()
        {
            held.Clear(); axisLeft.Clear(); axisValue.Clear(); fresh.Clear(); now.Clear(); before.Clear(); axes.Clear();
        }

        static InputFeed()
        {
            Host.FrameStart += Advance;
            Host.OnReset += Clear;
        }

        /// <summary>Makes sure the feed is attached to the host's frames.</summary>
        internal static void Hook() { }

        static void Advance()
        {
            before = now;
            before.ExceptWith(fresh);
            fresh.Clear();
            now = new HashSet<string>(held.Where(h => h.Value > Eps).Select(h => h.Key));
            axes = axisLeft.Where(a => a.Value > Eps).ToDictionary(a => a.Key, a => axisValue[a.Key]);
            foreach (var k in held.Keys.ToList()) if ((held[k] -= Frame) <= Eps) held.Remove(k);
            foreach (var k in axisLeft.Keys.ToList()) if ((axisLeft[k] -= Frame) <= Eps) axisLeft.Remove(k);
        }
    }

    public class Player
    {
        public int id;
        public string name;
        internal Player(int id, string name) { this.id = id; this.name = name; }

        public bool GetButton(string action) => InputFeed.now.Contains(action) || InputFeed.axes.TryGetValue(action, out var v) && v != 0f;
        public bool GetButtonDown(string action) => InputFeed.now.Contains(action) && !InputFeed.before.Contains(action);
        public bool GetButtonUp(string action) => !InputFeed.now.Contains(action) && InputFeed.before.Contains(action);
        public float GetAxis(string action) => InputFeed.axes.TryGetValue(action, out var v) ? v : InputFeed.now.Contains(action) ? 1f : 0f;
        /// <summary>
        /// Same value as GetAxis here; in Rewired the raw value leaves out the sensitivity and
        /// digital-axis simulation that GetAxis applies.
        /// </summary>
        public float GetAxisRaw(string action) => GetAxis(action);
        public bool GetAnyButton() => InputFeed.now.Count > 0;
        public bool GetAnyButtonDown() => InputFeed.now.Any(a => !InputFeed.before.Contains(a));
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Player player0 = new Player(0, "Player0");
            /// <summary>
            /// Every id or name gives the same player 0 here, whereas Rewired returns the player
            /// configured for that id or name.
            /// </summary>
            public Player GetPlayer(int playerId) { InputFeed.Hook(); return player0; }
            public Player GetPlayer(string playerName) { InputFeed.Hook(); return player0; }
        }
    }
}
