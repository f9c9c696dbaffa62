using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace LorsaVel.RadarLove;

// Right-click removes a radar pin for good, for this world, unless it is
// restored. Your own pins are never touched.
//
// Saved per world UID as kind@x,z spots in the player's custom data, so they
// survive zones streaming out and logging back in.
//
// A radar number removes every pin inside it on the map, so each dismissal
// carries all its member spots and every one has to be stored.
internal static class Dismissals
{
    /// <summary>
    /// Measured in seconds against Time.time.
    /// </summary>
    private const float ConfirmWindow = 3f;

    private static readonly AccessTools.FieldRef<Minimap, List<Minimap.PinData>> PinsRef =
        AccessTools.FieldRefAccess<Minimap, List<Minimap.PinData>>("m_pins");

    /// <summary>
    /// Loaded lazily for whichever Player.m_localPlayer is current, and stored as spots joined with
    /// ';'.
    /// </summary>
    private class SpotStore
    {
        private readonly string _prefix;
        private readonly HashSet<string> _spots = new();
        private Player _loadedFor;

        public SpotStore(string prefix) => _prefix = prefix;

        public bool Contains(string spot) => Loaded().Contains(spot);
        public void Add(string spot) => Loaded().Add(spot);
        public void Remove(string spot) => Loaded().Remove(spot);
        public void Clear() => Loaded().Clear();
        public void Save() => SaveIn(Player.m_localPlayer);

        private string Key()
        {
            if (!ZNet.instance) return null;
            return _prefix + ZNet.instance.GetWorldUID();
        }

        private HashSet<string> Loaded()
        {
            var player = Player.m_localPlayer;
            // A change of local player, such as a relog or another character, reloads the set from
            // that player's data.
            if (player == _loadedFor)
                return _spots;

            _loadedFor = player;
            _spots.Clear();
            string key = Key();
            if (player && key != null && player.m_customData.TryGetValue(key, out var value))
                foreach (var spot in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    _spots.Add(spot);
            return _spots;
        }

        private void SaveIn(Player player)
        {
            string key = Key();
            if (!player || key == null)
                return;
            // An empty set removes the key rather than storing an empty string.
            if (_spots.Count == 0)
                player.m_customData.Remove(key);
            else
                player.m_customData[key] = string.Join(";", _spots);
        }
    }

    private static readonly SpotStore Dismissed = new("lorsavel.radarlove.dismissed.");
    private static readonly SpotStore Crossed = new("lorsavel.radarlove.checked.");
    private static Blip _pending;
    private static float _pendingUntil;

    /// <summary>
    /// Moving blips are never stored by spot because their position keeps changing. Their crossed
    /// state lives only on the blip.
    /// </summary>
    public static bool IsDismissed(Blip blip) => !blip.Moves && Dismissed.Contains(SpotOf(blip));
    public static bool IsCrossed(Blip blip) => !blip.Moves ? Crossed.Contains(SpotOf(blip)) : blip.Crossed;
    /// <summary>
    /// An empty member list never counts as crossed.
    /// </summary>
    public static bool IsCrossed(List<Blip> members) => members.Count > 0 && members.All(IsCrossed);

    // returns false if the right-click was not over one of our pins
    public static bool TryDismiss(Minimap minimap, Vector3 pointer, float radius)
    {
        var blip = RadarPinUnder(minimap, pointer, radius);
        if (blip == null)
            return false;

        if (RadarLovePlugin.Settings.ConfirmDismiss.Value)
        {
            // the first right-click only asks; a second one over the same pin
            // within a few seconds removes it
            if (_pending != blip || Time.time > _pendingUntil)
            {
                _pending = blip;
                _pendingUntil = Time.time + ConfirmWindow;
                string what = blip.Members.Count > 1 ? $"these {blip.Members.Count} pins" : $"the {blip.Name()} pin";
                Player.m_localPlayer?.Message(MessageHud.MessageType.Center, $"Right-click again to remove {what}");
                return true;
            }
        }
        // Cleared so that the next right-click on any pin asks again.
        _pending = null;

        foreach (var member in blip.Members)
        {
            member.Hidden = true;
            // A member with no source left gives no spot, so it stays hidden only until the radar
            // forgets it.
            if (!member.Moves && member.Source)
                Dismissed.Add(SpotOf(member));
        }
        Dismissed.Save();
        Radar.Unpin(blip);
        return true;
    }

    public static void TryToggleCross(Minimap minimap, Vector3 pointer, float radius)
    {
        var blip = RadarPinUnder(minimap, pointer, radius);
        if (blip == null)
            return;
        // If every member is already crossed, all are uncrossed. Otherwise all are crossed, so a
        // mixed group becomes crossed.
        bool crossed = !IsCrossed(blip.Members);
        foreach (var member in blip.Members)
        {
            if (member.Moves)
                member.Crossed = crossed;
            else if (member.Source && crossed)
                Crossed.Add(SpotOf(member));
            else if (member.Source)
                Crossed.Remove(SpotOf(member));
        }
        Crossed.Save();
        blip.Pin.m_checked = crossed;
    }

    public static void RestoreAll()
    {
        Dismissed.Clear();
        Dismissed.Save();
        Radar.ClearHidden();
    }

    internal static Blip RadarPinUnder(Minimap minimap, Vector3 pointer, float radius)
    {
        // a pin of the player's own wins over the radar underneath it
        var pins = PinsRef(minimap);
        // Returning null makes the click count as not ours, so the game handles the player's own
        // pin.
        if (pins.Any(p => p.m_save && Visible(p) && Utils.DistanceXZ(pointer, p.m_pos) < radius))
            return null;
        return Radar.ClosestPinned(pointer, radius);
    }

    private static bool Visible(Minimap.PinData pin)
        => pin.m_uiElement && pin.m_uiElement.gameObject.activeInHierarchy;

    // Remembered on the blip and never recomputed, so it stays the same after
    // its source is gone.
    internal static string SpotOf(Blip blip)
    {
        if (blip.Spot == null)
        {
            var pos = blip.Source.transform.position;
            // The kind goes with it so different kinds at one spot do not share a mark.
            blip.Spot = $"{blip.Entry.Display}@{Mathf.RoundToInt(pos.x)},{Mathf.RoundToInt(pos.z)}";
        }
        return blip.Spot;
    }
}
