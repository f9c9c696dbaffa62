using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// Pins that outlive the marks feeding them. A kept pin is a saved map pin that
    /// remembers its icon, position, label and the spots it was kept from, so it stays
    /// on the map after the objects behind it are gone.
    /// </summary>
    internal static class KeptPins
    {
        private class Kept
        {
            public string Sprite;
            public Vector3 Pos;
            public string Label;

            /// <summary>
            /// SpotOf strings of every individual object the pin represented when it
            /// was kept.
            /// </summary>
            public HashSet<string> Spots = new();
        }

        /// <summary>
        /// Kept pins are saved, unchecked Icon3 pins, like a player's own.
        /// </summary>
        private const Minimap.PinType SavedType = Minimap.PinType.Icon3;

        /// <summary>
        /// Private Minimap fields are read by name through Harmony accessors built once.
        /// </summary>
        private static readonly AccessTools.FieldRef<Minimap, List<Minimap.PinData>> PinsRef =
            AccessTools.FieldRefAccess<Minimap, List<Minimap.PinData>>("m_pins");
        private static readonly AccessTools.FieldRef<Minimap, bool> MapLoaded =
            AccessTools.FieldRefAccess<Minimap, bool>("m_hasGenerated");

        // Persisted in Player.m_customData, one key per world.
        private const string KeyPrefix = "lorsavel.radarlove.kept.";
        /// <summary>
        /// World units around the player searched when the crosshair is on no mark.
        /// </summary>
        private const float KeyReach = 20f;
        /// <summary>
        /// Records belong to this player and world key; a change of either reloads them in Loaded.
        /// </summary>
        private static Player _loadedFor;
        private static string _loadedKey;
        private static readonly List<Kept> Records = new();

        /// <summary>
        /// Spots currently represented by a record, for a quick IsKept test.
        /// </summary>
        private static readonly HashSet<string> KeptSpots = new();

        /// <summary>Whether this blip's spot already has a kept pin. Static blips only;
        /// moving ones are never kept.</summary>
        public static bool IsKept(Blip blip)
        {
            // Loaded runs first so KeptSpots reflects the current player and world before it is
            // tested.
            return !blip.Moves && Loaded() && KeptSpots.Contains(Dismissals.SpotOf(blip));
        }

        /// <summary>
        /// On the keep key, keeps the mark the player is looking at, or else the nearest
        /// pinned mark in reach; with neither, pins the player's own position.
        /// </summary>
        public static void CheckKey()
        {
            var player = Player.m_localPlayer;
            // TakeInput is private and called by reflection; when it returns false the key press
            // is ignored.
            if (!player || !Minimap.instance || !RadarLovePlugin.Settings.KeepKey.Value.IsDown()
                || !(bool)TakeInput.Invoke(player, null))
            {
                return;
            }

            // The leader, not whichever member happened to be nearest - one press per mark.
            Blip leader = Radar.LeaderOf(player.GetHoverObject())
                          ?? Radar.ClosestPinned(player.transform.position, KeyReach);
            if (leader != null)
            {
                Keep(leader);
                return;
            }

            // Nothing tracked in reach: pin where the player stands.
            Minimap.instance.AddPin(player.transform.position, Minimap.PinType.Icon3, "", true, false);
            // No record is made for this pin, so it is never matched, restored or saved by this
            // class.
            player.Message(MessageHud.MessageType.TopLeft, "Your position pinned to map");
        }

        /// <summary>
        /// Keeps the radar pin under the pointer, if there is one.
        /// </summary>
        public static bool TryKeep(Minimap minimap, Vector3 pointer, float radius)
        {
            Blip blip = Dismissals.RadarPinUnder(minimap, pointer, radius);
            if (blip == null)
            {
                return false;
            }
            Keep(blip);
            return true;
        }

        /// <summary>Adds a kept pin to the map, with its own icon when there is one.</summary>
        private static Minimap.PinData AddPin(
            Minimap minimap, Vector3 pos, string label, Sprite icon)
        {
            // Saved and unchecked, like a pin the player places; Sync finds kept pins by exactly
            // these two traits.
            Minimap.PinData pin = minimap.AddPin(pos, SavedType, label, true, false);
            if (icon) pin.m_icon = icon;
            return pin;
        }

        /// <summary>
        /// Matches the records to the map's saved pins: a record whose pin is gone is
        /// dropped, and a found pin gets its kept icon back. Only runs once the map has
        /// been generated.
        /// </summary>
        public static void Sync(Minimap minimap)
        {
            if (!Loaded() || Records.Count == 0 || !MapLoaded(minimap))
            {
                return;
            }

            List<Minimap.PinData> pins = PinsRef(minimap);
            bool removed = false;
            // Backwards, so RemoveAt does not shift an unvisited record into the current index.
            for (int i = Records.Count - 1; i >= 0; i--)
            {
                Kept kept = Records[i];
                Minimap.PinData pin = pins.FirstOrDefault(
                    p => p.m_save && p.m_type == SavedType && Utils.DistanceXZ(p.m_pos, kept.Pos) < 1f);
                if (pin == null)
                {
                    Records.RemoveAt(i);
                    removed = true;
                    continue;
                }
                // An empty sprite name gives null here, and the pin keeps whatever icon it has.
                Sprite sprite = Icons.ByName(kept.Sprite);
                if (sprite && pin.m_icon != sprite)
                {
                    pin.m_icon = sprite;
                    if (pin.m_iconElement) pin.m_iconElement.sprite = sprite;
                }
            }
            if (removed)
            {
                // Rebuilt from scratch because two records may share a spot, and subtracting one
                // record's spots could drop the other's.
                KeptSpots.Clear();
                foreach (var kept in Records)
                {
                    KeptSpots.UnionWith(kept.Spots);
                }
                Save();
            }
        }

        private static void Keep(Blip leader)
        {
            if (!Loaded() || leader.Pin is null)
            {
                return;
            }

            // A pin still on the generic icon is saved without a sprite name, so it is
            // not frozen to the generic one.
            Sprite icon = leader.Pin.m_icon;
            bool generic = icon == null || icon == Icons.Generic();
            var kept = new Kept
            {
                Sprite = generic ? "" : icon.name,
                Pos = leader.Pin.m_pos,
                Label = Radar.LabelFor(leader),
            };
            foreach (Blip member in leader.Members)
            {
                // Moving members and members whose source is destroyed contribute no spot.
                if (!member.Moves && member.Source)
                {
                    kept.Spots.Add(Dismissals.SpotOf(member));
                }
            }

            // The new pin keeps the generic look when no icon name was saved.
            AddPin(Minimap.instance, kept.Pos, kept.Label, generic ? null : icon);
            Records.Add(kept);
            KeptSpots.UnionWith(kept.Spots);
            Save();
            Radar.Unpin(leader);

            Player.m_localPlayer?.Message(
                MessageHud.MessageType.TopLeft, leader.Name() + " pinned to map", 0, generic ? null : icon);
        }

        private static bool Loaded()
        {
            var player = Player.m_localPlayer;
            // One key per world, e.g. UID 12345 gives "lorsavel.radarlove.kept.12345".
            string key = player && ZNet.instance
                ? KeyPrefix + ZNet.instance.GetWorldUID()
                : null;
            if (key == null)
            {
                return false;
            }
            // Compared by object identity; any other player object or world reloads everything
            // from m_customData.
            if (player == _loadedFor && key == _loadedKey)
            {
                return true;
            }

            _loadedFor = player;
            _loadedKey = key;
            Records.Clear();
            KeptSpots.Clear();
            // No stored entry still counts as loaded, with an empty record list.
            if (!player.m_customData.TryGetValue(key, out string data))
            {
                return true;
            }
            foreach (string line in data.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // The cap of 5 keeps any '|' inside the label. A line with fewer fields or an
                // unparsable x or z is skipped silently.
                string[] parts = line.Split(new[] { '|' }, 5);
                if (parts.Length < 5 || !float.TryParse(parts[1], NumberStyles.Float,
                        CultureInfo.InvariantCulture, out float x) ||
                    !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
                {
                    continue;
                }
                var kept = new Kept
                {
                    Sprite = parts[0],
                    Pos = new Vector3(x, 0f, z),
                    Label = parts[4],
                };
                foreach (string spot in parts[3].Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    kept.Spots.Add(spot);
                }
                Records.Add(kept);
                KeptSpots.UnionWith(kept.Spots);
            }
            return true;
        }

        /// <summary>'|'-separated fields, one pin per line. Icon, x, z bit-exact
        /// (round-trip "R"), spots joined by ';', display name last so a '|' in it
        /// survives the split.</summary>
        private static void Save()
        {
            var player = Player.m_localPlayer;
            // Until Loaded has run once, _loadedKey is null and nothing is written.
            if (!player || _loadedKey == null)
            {
                return;
            }
            if (Records.Count == 0)
            {
                // An empty list removes the key instead of storing an empty string.
                player.m_customData.Remove(_loadedKey);
                return;
            }
            // E.g. "Copper|12.5|-40.25|a;b|Copper deposit". Fields before the label must not
            // contain '|', a spot must not contain ';', and no field may hold a newline, or the
            // line reads back differently.
            player.m_customData[_loadedKey] = string.Join("\n", Records.Select(kept =>
                string.Join("|",
                    kept.Sprite,
                    kept.Pos.x.ToString("R", CultureInfo.InvariantCulture),
                    kept.Pos.z.ToString("R", CultureInfo.InvariantCulture),
                    string.Join(";", kept.Spots),
                    kept.Label)));
        }

        private static readonly MethodInfo TakeInput =
            AccessTools.Method(typeof(Player), "TakeInput");
    }
}
