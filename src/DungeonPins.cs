using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace LorsaVel.RadarLove;

// Dungeon entrances that pin themselves the first time you reach them. They go
// into your save with everything else you keep, so they come back next session.
//
// Each one keeps its icon item, its position and its name in a record in the
// player's custom data, keyed by world and zone.
internal static class DungeonPins
{
    private static readonly AccessTools.FieldRef<Minimap, List<Minimap.PinData>> PinsRef =
        AccessTools.FieldRefAccess<Minimap, List<Minimap.PinData>>("m_pins");

    private static readonly List<Location> Dungeons = new();

    /// <summary>
    /// Saved dungeon pins are told apart by this type together with a record under their zone's
    /// key.
    /// </summary>
    private const Minimap.PinType SavedType = Minimap.PinType.Boss;
    private const string PinnedKeyPrefix = "lorsavel.radarlove.dungeon.";

    public static void Track(Location location)
    {
        // Locations whose prefab name starts with Hildir_ are never tracked or pinned.
        if (Radar.PrefabName(location.gameObject).StartsWith("Hildir_", StringComparison.OrdinalIgnoreCase))
            return;
        if (!Dungeons.Contains(location))
            Dungeons.Add(location);

        var player = Player.m_localPlayer;
        Vector3 pos = location.transform.position;
        string key = PinnedKey(pos);
        if (!player || key == null)
            return;

        // A record in the older "icon|name" form is rewritten as "icon|x|z|name" now that the
        // position is known. A record with no '|' is left for Sync to handle.
        if (player.m_customData.TryGetValue(key, out string record) && !TryParse(record, out _, out _, out _))
        {
            int bar = record.IndexOf('|');
            if (bar >= 0)
                player.m_customData[key] = Record(record.Substring(0, bar), pos, record.Substring(bar + 1));
        }
    }

    public static void Clear() => Dungeons.Clear();

    public static void Tick(Vector3 here)
    {
        if (!RadarLovePlugin.Settings.AutoPinDungeons.Value)
            return;

        float near = RadarLovePlugin.Settings.DiscoverDistance.Value;

        // The loop runs backwards so that RemoveAt does not skip the next entry.
        for (int i = Dungeons.Count - 1; i >= 0; i--)
        {
            Location location = Dungeons[i];
            if (!location)
            {
                Dungeons.RemoveAt(i);
                continue;
            }

            Vector3 pos = location.transform.position;
            // For example, an exterior radius of 12 with a Discover Distance of 10 gives a reach
            // of 22 m, measured on the XZ plane.
            float reach = location.m_exteriorRadius + near;
            if (Utils.DistanceXZ(here, pos) > reach)
                continue;

            // The location is dropped before discovery, so it is handled at most once while
            // tracked.
            Dungeons.RemoveAt(i);
            Discover(location, pos);
        }
    }

    private static void Discover(Location location, Vector3 pos)
    {
        string key = PinnedKey(pos);
        Player player = Player.m_localPlayer;
        // A record already exists for this zone, so only the radar marker is hidden.
        if (key == null || player.m_customData.ContainsKey(key))
        {
            Radar.Suppress(location);
            return;
        }

        // A saved pin of any kind near the entrance blocks auto-pinning. The radius is at least 10
        // m.
        if (HasSavedPinNear(pos, Mathf.Max(location.m_exteriorRadius, 10f)))
            return;

        // Missing icons become an empty string so the record always keeps four fields.
        string iconItem = Catalog.Dungeon(EnterText(location)).IconItem ?? "";
        string name = NameFor(location);
        player.m_customData[key] = Record(iconItem, pos, name);

        Sprite icon = Icons.ItemIcon(iconItem);
        AddPin(Minimap.instance, pos, name, icon, false);
        Radar.Suppress(location);
        if (RadarLovePlugin.Settings.PinMessage.Value)
            player.Message(MessageHud.MessageType.TopLeft, $"{name} pinned to map", 0, icon);
    }

    // A pin without an icon of its own always shows its name.
    private static bool ShowName(Sprite icon) => RadarLovePlugin.Settings.DungeonNames.Value || !icon;

    private static Minimap.PinData AddPin(Minimap minimap, Vector3 pos, string name, Sprite icon, bool isChecked)
    {
        // The name is left blank when an icon is present and dungeon names are switched off.
        var pin = minimap.AddPin(pos, SavedType, ShowName(icon) ? name : "", save: true, isChecked, 0L,
            new Splatform.PlatformUserID());
        if (icon)
            pin.m_icon = icon;
        return pin;
    }

    // Bring existing dungeon pins up to date with their record's name and icon.
    // Pins are matched through the record kept for their zone rather than by
    // their text, which is localised.
    public static void Sync(Minimap minimap)
    {
        var player = Player.m_localPlayer;
        if (!player)
            return;

        var pins = PinsRef(minimap);
        // The loop runs backwards because pins are removed and re-added inside it. AddPin appends
        // past index i, so re-added pins are never revisited.
        for (int i = pins.Count - 1; i >= 0; i--)
        {
            var pin = pins[i];
            if (!pin.m_save || pin.m_type != SavedType)
                continue;
            string key = PinnedKey(pin.m_pos);
            if (key == null || !player.m_customData.TryGetValue(key, out string record))
                continue;

            if (!TryParse(record, out var iconItem, out var spot, out var name))
            {
                // Saved before the record held a position, so the item is a
                // guess and the place is remembered from the pin.
                if (pin.m_name.Length == 0 || !IsDungeonName(record, pin.m_name))
                    continue;
                int bar = record.IndexOf('|');
                iconItem = bar < 0
                    ? Catalog.AllDungeons.First(e => e.Names.Any(t => Radar.Localize(t) == pin.m_name)).IconItem ?? ""
                    : record.Substring(0, bar);
                name = pin.m_name;
                spot = pin.m_pos;
                player.m_customData[key] = Record(iconItem, spot, name);
            }

            // A pin more than 1 m from the recorded spot is another pin in the same zone and is
            // left alone.
            if (Utils.DistanceXZ(pin.m_pos, spot) > 1f)
                continue;

            // Catalog changes to the icon carry through.
            var entry = Catalog.AllDungeons.FirstOrDefault(e => e.Names.Any(t => Radar.Localize(t) == name));
            if (entry != null && entry.IconItem != null && entry.IconItem != iconItem)
            {
                iconItem = entry.IconItem;
                player.m_customData[key] = Record(iconItem, spot, name);
            }
            // A pin showing some other non-empty name is not treated as the dungeon's pin and is
            // left as it is. Blank-named pins are still updated.
            if (pin.m_name != name && pin.m_name.Length > 0)
                continue;

            var icon = Icons.ItemIcon(iconItem);
            // The label is only set through AddPin, so a label change means replacing the pin
            // while keeping its checked state.
            if (pin.m_name != (ShowName(icon) ? name : ""))
            {
                minimap.RemovePin(pin);
                AddPin(minimap, pin.m_pos, name, icon, pin.m_checked);
            }
            else if (icon && pin.m_icon != icon)
            {
                pin.m_icon = icon;
                if (pin.m_iconElement)
                    pin.m_iconElement.sprite = icon;
            }
        }
    }

    public static Sprite IconFor(Location location) => Icons.ItemIcon(Catalog.Dungeon(EnterText(location)).IconItem);

    public static string NameFor(Location location)
    {
        string text = EnterText(location);
        return text != null ? Radar.Localize(text) : Radar.PrefabName(location.gameObject);
    }

    // What the entrance itself says when you are standing on it, or null if it
    // says nothing but the exit text.
    public static string EnterText(Location location)
        => location.GetComponentsInChildren<Teleport>(true)
            .FirstOrDefault(t => !string.IsNullOrEmpty(t.m_enterText) && t.m_enterText != "$location_exit")
            ?.m_enterText;

    private static string Record(string iconItem, Vector3 pos, string name)
        => string.Join("|", iconItem,
            pos.x.ToString("R", CultureInfo.InvariantCulture),
            pos.z.ToString("R", CultureInfo.InvariantCulture), name);

    private static bool TryParse(string record, out string iconItem, out Vector3 spot, out string name)
    {
        iconItem = name = null;
        spot = default;
        // Splitting into at most four parts keeps any '|' inside the name intact.
        var parts = record.Split(new[] { '|' }, 4);
        if (parts.Length < 4
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
            return false;
        iconItem = parts[0];
        spot = new Vector3(x, 0f, z);
        name = parts[3];
        return true;
    }

    // A record from before it stored the entrance's position.
    private static bool IsDungeonName(string record, string pinName)
    {
        int bar = record.IndexOf('|');
        return bar >= 0
            ? record.Substring(bar + 1) == pinName
            : Catalog.AllDungeons.Any(e => e.Names.Any(t => Radar.Localize(t) == pinName));
    }

    private static bool HasSavedPinNear(Vector3 pos, float radius)
        => PinsRef(Minimap.instance).Any(p => p.m_save && Utils.DistanceXZ(p.m_pos, pos) < radius);

    // Keyed by world and zone, so a dungeon's record is found from its position alone.
    private static string PinnedKey(Vector3 pos)
    {
        if (!ZNet.instance)
            return null;
        // Two dungeons in the same zone share one key and one record.
        Vector2s zone = ZoneSystem.GetZone(pos);
        return $"{PinnedKeyPrefix}{ZNet.instance.GetWorldUID()}.{zone.x}.{zone.y}";
    }
}
