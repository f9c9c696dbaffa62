/*
 * Declares the player's settings as BepInEx config entries and reacts when some of them change.
 * The constructor binds each entry with its section, default and description. Where a range is
 * attached, BepInEx clamps values to it. Change handlers then pass edits on: the three label
 * switches call Radar.Refresh, a new Custom Pins string is reparsed by Catalog.ParseCustom before
 * Radar.Rescan, and Restore Dismissed acts as a one-shot button that calls Dismissals.RestoreAll.
 * Catalog.Bind runs last, so it receives an instance whose properties are all assigned.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace LorsaVel.RadarLove;

// Everything the player can change. Sections are numbered so they sort in this
// order in the config file.
internal class Config
{
    public ConfigEntry<bool> Enabled { get; }
    public ConfigEntry<float> Radius { get; }
    public ConfigEntry<bool> ShowLabels { get; }
    public ConfigEntry<bool> DungeonNames { get; }
    public ConfigEntry<bool> CustomNames { get; }
    public ConfigEntry<float> GroupDistance { get; }
    public ConfigEntry<float> CreatureGroupDistance { get; }
    public ConfigEntry<bool> RestoreDismissed { get; }
    public ConfigEntry<bool> ConfirmDismiss { get; }
    public ConfigEntry<KeyboardShortcut> KeepKey { get; }
    public ConfigEntry<bool> GroupCreatures { get; }
    public ConfigEntry<bool> GroupFish { get; }
    public ConfigEntry<bool> GroupPickables { get; }
    public ConfigEntry<bool> GroupOres { get; }
    public ConfigEntry<bool> GroupDungeons { get; }
    public ConfigEntry<bool> GroupPois { get; }
    public ConfigEntry<bool> GroupCustom { get; }
    public ConfigEntry<string> CustomPins { get; }
    public ConfigEntry<bool> GroupLocations { get; }
    public ConfigEntry<bool> AutoPinDungeons { get; }
    public ConfigEntry<float> DiscoverDistance { get; }
    public ConfigEntry<bool> PinMessage { get; }

    /// <summary>
    /// Dismissals and DungeonPins read these entries through RadarLovePlugin.Settings at the moment
    /// they act, so a changed value applies from the next right-click or tick.
    /// </summary>
    public Config(ConfigFile config)
    {
        Enabled = config.Bind("01 - General", "Enabled", true, "Turn the radar on or off. Dungeon pins have their own switch.");
        Radius = config.Bind("01 - General", "Radius", 70f,
            new ConfigDescription("How close something has to be, in metres, before it appears on the map.",
                new AcceptableValueRange<float>(10f, 150f)));
        ShowLabels = config.Bind("01 - General", "Show Labels", false,
            "Show a name under every radar icon. When off, a name only appears under icons that do not already say what they are.");
        DungeonNames = config.Bind("01 - General", "Show Dungeon Names", true,
            "Show the dungeon's name under dungeon pins, both on the radar and on the pins saved when you find one.");
        CustomNames = config.Bind("01 - General", "Show Custom Names", false,
            "Show the name under pins you added in Custom Pins.");
        // Each of these three only calls Radar.Refresh. Unlike Custom Pins, none of them reparses
        // or rescans.
        ShowLabels.SettingChanged += (_, __) => Radar.Refresh();
        DungeonNames.SettingChanged += (_, __) => Radar.Refresh();
        CustomNames.SettingChanged += (_, __) => Radar.Refresh();

        GroupDistance = config.Bind("01 - General", "Group Distance", 15f,
            new ConfigDescription("Things of the same kind closer together than this, in metres, share one pin with a count.",
                new AcceptableValueRange<float>(1f, 50f)));
        CreatureGroupDistance = config.Bind("01 - General", "Creature Group Distance", 15f,
            new ConfigDescription("The same for creatures and fish. Lower it to see them one by one.",
                new AcceptableValueRange<float>(1f, 50f)));
        // TryDismiss reads this on each right-click. When it is false, the first right-click over
        // a radar pin removes it, with no three-second window for a second click.
        ConfirmDismiss = config.Bind("01 - General", "Confirm Before Dismiss", true,
            "Ask before a right-click removes a radar pin: right-click once, then again within a few seconds to remove it. Your own pins are not affected.");
        // The default shortcut is P with Left Shift as the modifier.
        KeepKey = config.Bind("01 - General", "Keep Pin Key", new KeyboardShortcut(KeyCode.P, KeyCode.LeftShift),
            "Saves the nearest radar pin to your map, or pins where you stand if there is none nearby.");
        RestoreDismissed = config.Bind("01 - General", "Restore Dismissed Pins", false,
            "Set to true to bring back every radar pin you right-clicked away in this world. It switches itself back off.");
        RestoreDismissed.SettingChanged += (_, __) =>
        {
            // Writing false at the end raises SettingChanged again. This check makes that second
            // call return, so RestoreAll runs once each time the entry is set to true, and the
            // entry ends up false again.
            if (!RestoreDismissed.Value)
                return;
            Dismissals.RestoreAll();
            RestoreDismissed.Value = false;
        };

        GroupCreatures = config.Bind("02 - Groups", "Creatures", true, "Show creatures. Each one also has its own switch.");
        GroupFish = config.Bind("02 - Groups", "Fish", true, "Show fish. Each one also has its own switch.");
        GroupPickables = config.Bind("02 - Groups", "Pickables", true, "Show pickables. Each one also has its own switch.");
        GroupOres = config.Bind("02 - Groups", "Ores", true, "Show ore deposits. Each one also has its own switch.");
        GroupDungeons = config.Bind("02 - Groups", "Dungeons", true, "Show dungeon entrances. Each one also has its own switch.");
        GroupPois = config.Bind("02 - Groups", "Points of Interest", true, "Show spawners and wild beehives. Each one also has its own switch.");
        GroupLocations = config.Bind("02 - Groups", "Locations", true, "Show runestones, ruins and other locations. Each one also has its own switch.");
        GroupCustom = config.Bind("02 - Groups", "Custom", true, "Show what you have added under Custom Pins.");

        CustomPins = config.Bind("11 - Custom", "Custom Pins", "",
            "Add anything the radar does not already know, such as things from other mods. " +
            "Write the prefab name, then = and the item whose icon to show, separated by commas: " +
            "MyOreRock=CopperOre, SomeCave=TrophySkeleton. " +
            "Add a third part for the name shown under the pin: SomeCave=TrophySkeleton=Spooky Cave. " +
            "Leave the icon out to use the object's own. Look at the thing and use the radar_hover console command to get its prefab name.");
        CustomPins.SettingChanged += (_, __) =>
        {
            // ParseCustom runs before Rescan so the rescan works from the newly parsed list.
            Catalog.ParseCustom(CustomPins.Value);
            Radar.Rescan();
        };

        // DungeonPins.Tick returns at once while this is off, so nothing new is pinned. Records
        // and pins already saved stay.
        AutoPinDungeons = config.Bind("10 - Dungeon Pins", "Auto-Pin Dungeons", true,
            "Pin a dungeon entrance to your map the first time you reach it. These pins are saved like your own.");
        // Tick adds this to the location's exterior radius and measures on the XZ plane. For
        // example, an exterior radius of 20 with the default 10 pins the entrance within 30 m,
        // while 0 means reaching the exterior radius itself.
        DiscoverDistance = config.Bind("10 - Dungeon Pins", "Discover Distance", 10f,
            new ConfigDescription("How close to the edge of a dungeon entrance you have to come, in metres, for it to be pinned.",
                new AcceptableValueRange<float>(0f, 50f)));
        // Only the on-screen message depends on this. Discover saves the record and adds the pin
        // either way.
        PinMessage = config.Bind("10 - Dungeon Pins", "Pinned Message", true, "Show a message when a dungeon is pinned.");

        Catalog.Bind(config, this);
    }
}
