/*
 * Holds the fixed lists of things the radar can pin and ties each one to BepInEx config switches.
 * Bind must run before any lookup. It creates the three catch-all entries, binds one bool per
 * entry under its section, attaches the category's shared group switch, and fills case-insensitive
 * dictionaries from every listed name. Lookups by prefab, item name or dungeon enter text then
 * return the matching Entry, a catch-all, or null. Custom pins come from a settings string parsed
 * into a separate dictionary, and those entries have no per-entry toggle.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// One kind of pin: a shown name, the lookup names that lead to it, an optional icon item and
    /// the config switches that decide whether it shows. Several game names can share one Entry;
    /// "boar", "boar_piggy" and "boar_spiritcaller" all resolve to the Boar entry.
    /// </summary>
    internal class Entry
    {
        /// <summary>
        /// Config section the Toggle is bound under. Custom entries carry "11 - Custom", but they
        /// are never bound, so there it is only a label.
        /// </summary>
        public readonly string Section;
        /// <summary>
        /// Shown name. With the characters in InvalidKeyChars removed, it is also the config key of
        /// the Toggle.
        /// </summary>
        public readonly string Display;
        /// <summary>
        /// Lookup keys that BindAll registers in the category dictionary. This is empty for the
        /// three catch-all entries, which are reached only as fallbacks.
        /// </summary>
        public readonly string[] Names;
        /// <summary>
        /// Item name for the pin icon, or null when none is given. Custom pins turn an empty icon
        /// field into null as well.
        /// </summary>
        public readonly string IconItem;
        /// <summary>
        /// Default for the Toggle when BindOne binds it. It has no effect on a value already stored
        /// in the config file.
        /// </summary>
        public readonly bool DefaultOn;
        /// <summary>
        /// Per-entry switch set by BindOne. It stays null for custom pins, and Enabled treats null
        /// as on.
        /// </summary>
        public ConfigEntry<bool> Toggle;
        /// <summary>
        /// Category-wide switch shared by every entry of one category. BindOne sets it, and for
        /// custom pins ParseCustom copies it from the setting Bind stored.
        /// </summary>
        public ConfigEntry<bool> Group;
        /// <summary>
        /// Only dungeon entries, the dungeon catch-all and custom pins get this. It stays null
        /// everywhere else.
        /// </summary>
        public ConfigEntry<bool> NameSetting;

        /// <summary>
        /// Leaves Toggle, Group and NameSetting null. Bind or ParseCustom must fill Group before
        /// Enabled is read.
        /// </summary>
        public Entry(string section, string display, string[] names, string iconItem, bool defaultOn = true)
        {
            Section = section;
            Display = display;
            Names = names;
            IconItem = iconItem;
            DefaultOn = defaultOn;
        }

        /// <summary>
        /// Group gates everything, and the entry toggle can only narrow it. Group on and Toggle off
        /// gives false. Group on and Toggle null (a custom pin) gives true. Group off gives false
        /// whatever the toggle says. Group.Value is read first, so Group must already be set.
        /// </summary>
        public bool Enabled => Group.Value && (Toggle == null || Toggle.Value);
    }

    /// <summary>
    /// Static registry behind every radar category. All state is filled by Bind, so before then the
    /// dictionaries are empty and the catch-all properties are null.
    /// </summary>
    internal static class Catalog
    {
        /// <summary>
        /// Maps creature prefab names to entries. Like the other dictionaries here, it ignores
        /// case, so "Boar" and "BOAR" reach the same entry.
        /// </summary>
        private static readonly Dictionary<string, Entry> Creatures = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps fish prefab names to entries. It has no catch-all.
        /// </summary>
        private static readonly Dictionary<string, Entry> Fish = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by item name rather than prefab. Misses fall to OtherPickables.
        /// </summary>
        private static readonly Dictionary<string, Entry> Pickables = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Entry> Ores = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by dungeon enter text such as "$location_forestcrypt", not by prefab.
        /// </summary>
        private static readonly Dictionary<string, Entry> Dungeons = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Entry> Locations = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Entry> Pois = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Custom pins from the settings string. ParseCustom rebuilds it completely on every call.
        /// </summary>
        private static readonly Dictionary<string, Entry> Custom = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        // Configuration Characters should not use.
        private static readonly char[] InvalidKeyChars = { '=', '\n', '\t', '\\', '"', '\'', '[', ']' };
        /// <summary>
        /// Stored by Bind so that ParseCustom can attach them to each custom entry. If ParseCustom
        /// ran before Bind, its entries would get a null Group.
        /// </summary>
        private static ConfigEntry<bool> _customGroup, _customNames;
        /// <summary>
        /// Icon value of the Runestones entry. It is stored whole, '|' included, as that entry's
        /// IconItem.
        /// </summary>
        private const string RunestoneIcon = "TankardAnniversary|Thunderstone";

        /// <summary>
        /// Catch-all for creatures that have no listed name and match no NotCreatures pattern. Each
        /// Bind call creates it anew.
        /// </summary>
        public static Entry OtherCreatures { get; private set; }
        /// <summary>
        /// Fallback for every item name that Pickable does not find. Its toggle defaults to off.
        /// </summary>
        public static Entry OtherPickables { get; private set; }
        /// <summary>
        /// Fallback for any dungeon enter text that is not listed, and for null enter text.
        /// </summary>
        public static Entry OtherDungeons { get; private set; }

        /// <summary>
        /// Wires each category to its group switch, binds one toggle per entry, fills the lookups,
        /// and finally parses the custom pins. The catch-alls must exist before their BindOne
        /// calls, and the custom settings must be stored before ParseCustom reads them.
        /// </summary>
        public static void Bind(ConfigFile config, Config settings)
        {
            // The catch-alls have no names, so they never enter a dictionary and are returned only
            // as fallbacks.
            OtherCreatures = new Entry("03 - Creatures (Other)", "Other Creatures", new string[0], null, true);
            OtherPickables = new Entry("05 - Pickables", "Other Pickables", new string[0], null, false);
            OtherDungeons = new Entry("07 - Dungeons", "Other Dungeons", new string[0], null, true);

            // Each BindAll call gives every entry of one array the same group switch and maps all
            // of its names into that category's dictionary.
            BindAll(config, CreatureEntries, settings.GroupCreatures, Creatures);
            // Bound right after its list, under the creatures group but in its own section "03 -
            // Creatures (Other)".
            BindOne(config, OtherCreatures, settings.GroupCreatures, "Creatures not listed above, such as ones other mods add.");
            BindAll(config, FishEntries, settings.GroupFish, Fish);
            BindAll(config, PickableEntries, settings.GroupPickables, Pickables);
            // Shares the pickables group with the listed pickables. Its own toggle was created
            // with a default of off.
            BindOne(config, OtherPickables, settings.GroupPickables, "Pickables not listed above.");
            BindAll(config, OreEntries, settings.GroupOres, Ores);
            BindAll(config, DungeonEntries, settings.GroupDungeons, Dungeons);
            BindOne(config, OtherDungeons, settings.GroupDungeons, "Dungeons not listed above, such as ones other mods add.");
            // This runs after BindAll because BindOne never sets NameSetting. The catch-all gets
            // the same setting on the next line, so listed and unlisted dungeons follow one
            // switch.
            foreach (Entry c in DungeonEntries) c.NameSetting = settings.DungeonNames;
            OtherDungeons.NameSetting = settings.DungeonNames;
            // Points of interest and locations get separate groups and separate dictionaries, even
            // though both are keyed by prefab name.
            BindAll(config, PoiEntries, settings.GroupPois, Pois);
            BindAll(config, LocationEntries, settings.GroupLocations, Locations);

            // Must come before ParseCustom, which copies these two settings into every custom
            // entry it builds.
            _customGroup = settings.GroupCustom;
            _customNames = settings.CustomNames;
            // Custom reflects only the string passed here until ParseCustom is called again with a
            // new value.
            ParseCustom(settings.CustomPins.Value);
        }

        /// <summary>
        /// Parses text such as "Troll=TrophyForestTroll=Big Troll; wolf". That example gives
        /// Custom["Troll"] with icon "TrophyForestTroll" and display "Big Troll", and
        /// Custom["wolf"] with a null icon and display "wolf". Pairs split on ',' or ';', and each
        /// pair splits into name, icon and display on '='.
        /// </summary>
        public static void ParseCustom(string value)
        {
            // Clearing first makes each call a full replacement, so pins removed from the string
            // also disappear from the lookup.
            Custom.Clear();
            // RemoveEmptyEntries drops the gaps in ",," or ";;". A whitespace-only piece still
            // gets through, and the empty-name check below skips it.
            foreach (string pair in value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Fields past the third are ignored. A piece with no '=' gives a one-field array
                // holding just the name.
                string[] kv = pair.Split(new[] { '=' });
                string name = kv[0].Trim();
                // A piece like "=Icon" has no name and adds nothing.
                if (name.Length == 0) continue;
                // "name" and "name=" both leave icon empty, which becomes a null IconItem below.
                string icon = kv.Length > 1 ? kv[1].Trim() : "";
                // Display falls back to the name when the third field is missing or blank; for
                // example, "wolf=TrophyWolf= " shows "wolf".
                string display = kv.Length > 2 && kv[2].Trim().Length > 0 ? kv[2].Trim() : name;
                // Assigning through the indexer means a repeated name, in any case, replaces the
                // earlier entry instead of throwing. No Toggle is bound, so only the custom group
                // switch decides Enabled.
                Custom[name] = new Entry("11 - Custom", display, new[] { name }, icon.Length > 0 ? icon : null)
                {
                    // Every custom entry shares these two settings, so one switch turns all custom
                    // pins or all their names on or off.
                    Group = _customGroup, NameSetting = _customNames
                };
            }
        }

        /// <summary>
        /// Exact, case-insensitive match on the prefab, with no patterns and no catch-all. Unknown
        /// prefabs give null.
        /// </summary>
        public static Entry CustomFor(string prefab) => Custom.TryGetValue(prefab, out Entry e) ? e : null;

        /// <summary>
        /// If a name is listed under two entries of the same array, it ends up mapped to the later
        /// one, because the indexer overwrites.
        /// </summary>
        private static void BindAll(ConfigFile config, Entry[] entries, ConfigEntry<bool> group, Dictionary<string, Entry> lookup)
        {
            foreach (Entry entry in entries)
            {
                // Every listed entry gets the same generated description. Only the catch-alls
                // receive their own text, passed in from Bind.
                BindOne(config, entry, group, "Show " + entry.Display + " on the radar.");
                foreach (string name in entry.Names)
                    lookup[name] = entry;
            }
        }

        /// <summary>
        /// Shared by BindAll and the catch-all bindings. It sets the group and binds the toggle,
        /// but leaves Names unregistered, so catch-alls stay out of the dictionaries.
        /// </summary>
        private static void BindOne(ConfigFile config, Entry entry, ConfigEntry<bool> group, string description)
        {
            entry.Group = group;
            // Splitting on the banned characters and concatenating the pieces drops those
            // characters while keeping spaces. For example, a display of "Dvergr [Mage]" gives the
            // key "Dvergr Mage".
            string key = string.Concat(entry.Display.Split(InvalidKeyChars));
            // The returned entry is kept on the Entry, which is how Enabled later reads the user's
            // choice.
            entry.Toggle = config.Bind(entry.Section, key, entry.DefaultOn, description);
        }

        /// <summary>
        /// Exact names are checked before the exclusion patterns, so a listed name always wins.
        /// "skeleton" hits the Skeleton entry directly. "charred_melee_dyrnwyn" is not listed,
        /// matches a NotCreatures pattern and gives null. An unknown prefab such as "foo" gives
        /// OtherCreatures.
        /// </summary>
        public static Entry Creature(string prefab)
        {
            if (Creatures.TryGetValue(prefab, out Entry entry)) return entry;
            return Matches(NotCreatures, prefab) ? null : OtherCreatures;
        }

        // Game names often carry extra words, so "*" against either end is allowed:
        // "fenring_cultist_hildir*" pins the faction, "*_summoned" pins the summon.
        private static bool Matches(string[] patterns, string prefab)
        {
            // The first matching pattern ends the loop. An empty pattern list returns false.
            foreach (string pattern in patterns)
            {
                // A leading star selects the suffix test, and that branch is checked before the
                // trailing star. A pattern starred at both ends is therefore tested as a suffix
                // only.
                bool starts = pattern.StartsWith("*");
                bool ends = pattern.EndsWith("*");
                // Trim('*') removes the stars from both ends; for example, "aspect_*" becomes
                // "aspect_".
                string text = pattern.Trim('*');
                // "*_summoned" against "Troll_Summoned" is true, because the suffix test ignores
                // case. "frozenking*" matches any prefab that starts with "frozenking". A plain
                // "hive" matches only "hive", not "thehive", which is why that name is listed
                // separately.
                bool hit = starts ? prefab.EndsWith(text, StringComparison.OrdinalIgnoreCase)
                         : ends ? prefab.StartsWith(text, StringComparison.OrdinalIgnoreCase)
                         : prefab.Equals(text, StringComparison.OrdinalIgnoreCase);
                if (hit) return true;
            }
            return false;
        }

        /// <summary>
        /// Fish has no catch-all, so unknown prefabs return null.
        /// </summary>
        public static Entry FishKind(string prefab) => Fish.TryGetValue(prefab, out Entry entry) ? entry : null;
        /// <summary>
        /// Unlike the fish, ore, location and poi lookups, an unknown item here falls to
        /// OtherPickables instead of null.
        /// </summary>
        public static Entry Pickable(string item) => Pickables.TryGetValue(item, out Entry entry) ? entry : OtherPickables;
        /// <summary>
        /// Keyed by item name; for example, "ironscrap" and "ironore" both map to Iron. A miss
        /// gives null.
        /// </summary>
        public static Entry Ore(string item) => Ores.TryGetValue(item, out Entry entry) ? entry : null;

        // Keyed by the game's enter text; unknown dungeons fall to the catch-all.
        public static Entry Dungeon(string enterText) => enterText != null && Dungeons.TryGetValue(enterText, out Entry entry) ? entry : OtherDungeons;
        /// <summary>
        /// Covers only the listed dungeons; OtherDungeons is not part of it. It hands out the
        /// backing array typed as IEnumerable.
        /// </summary>
        public static IEnumerable<Entry> AllDungeons => DungeonEntries;
        /// <summary>
        /// Misses give null, so unlisted locations get no pin or fallback entry from here.
        /// </summary>
        public static Entry Location(string prefab) => Locations.TryGetValue(prefab, out Entry entry) ? entry : null;
        /// <summary>
        /// Misses give null, as with locations.
        /// </summary>
        public static Entry Poi(string prefab) => Pois.TryGetValue(prefab, out Entry entry) ? entry : null;

        /// <summary>
        /// Creature prefab names grouped into one config section per biome. Some entries name a
        /// trophy item as their icon. Because Creature checks this list before NotCreatures,
        /// listing a name here overrides any exclusion pattern it would match.
        /// </summary>
        private static readonly Entry[] CreatureEntries =
        {
            new Entry("03 - Creatures (Meadows)", "Boar", new[] { "boar", "boar_piggy", "boar_spiritcaller" }, "TrophyBoar"),
            new Entry("03 - Creatures (Meadows)", "Neck", new[] { "neck" }, null),
            new Entry("03 - Creatures (Meadows)", "Deer", new[] { "deer", "deer_white" }, "TrophyDeer"),
            new Entry("03 - Creatures (Meadows)", "Greyling", new[] { "greyling" }, "TrophyGreydwarf"),
            new Entry("03 - Creatures (Meadows)", "Hen", new[] { "hen", "chicken" }, null),

            new Entry("03 - Creatures (Black Forest)", "Greydwarf", new[] { "greydwarf" }, null),
            new Entry("03 - Creatures (Black Forest)", "Greydwarf Brute", new[] { "greydwarf_elite" }, null),
            new Entry("03 - Creatures (Black Forest)", "Greydwarf Shaman", new[] { "greydwarf_shaman" }, null),
            new Entry("03 - Creatures (Black Forest)", "Skeleton", new[] { "skeleton", "skeleton_noarcher" }, "TrophySkeleton"),
            new Entry("03 - Creatures (Black Forest)", "Rancid Remains", new[] { "skeleton_poison" }, null),
            new Entry("03 - Creatures (Black Forest)", "Troll", new[] { "troll" }, null),
            new Entry("03 - Creatures (Black Forest)", "Bear", new[] { "bjorn", "bjorn_spiritcaller" }, "TrophyBjorn"),
            new Entry("03 - Creatures (Black Forest)", "Ghost", new[] { "ghost" }, null),

            new Entry("03 - Creatures (Swamp)", "Draugr", new[] { "draugr", "draugr_ranged" }, "TrophyDraugr"),
            new Entry("03 - Creatures (Swamp)", "Draugr Elite", new[] { "draugr_elite" }, null),
            new Entry("03 - Creatures (Swamp)", "Blob", new[] { "blob" }, null),
            new Entry("03 - Creatures (Swamp)", "Oozer", new[] { "blobelite" }, null),
            new Entry("03 - Creatures (Swamp)", "Leech", new[] { "leech", "leech_cave" }, "TrophyLeech"),
            new Entry("03 - Creatures (Swamp)", "Wraith", new[] { "wraith" }, null),
            new Entry("03 - Creatures (Swamp)", "Abomination", new[] { "abomination" }, null),
            new Entry("03 - Creatures (Swamp)", "Surtling", new[] { "surtling" }, null),
            new Entry("03 - Creatures (Swamp)", "Writhan", new[] { "writhan" }, null),
            new Entry("03 - Creatures (Swamp)", "Kvastur", new[] { "bogwitchkvastur" }, null),

            new Entry("03 - Creatures (Mountain)", "Wolf", new[] { "wolf", "wolf_cub", "wolf_spiritcaller" }, "TrophyWolf"),
            new Entry("03 - Creatures (Mountain)", "Fenring", new[] { "fenring" }, null),
            new Entry("03 - Creatures (Mountain)", "Cultist", new[] { "fenring_cultist" }, null),
            new Entry("03 - Creatures (Mountain)", "Ulv", new[] { "ulv" }, null),
            new Entry("03 - Creatures (Mountain)", "Stone Golem", new[] { "stonegolem" }, null),
            new Entry("03 - Creatures (Mountain)", "Drake", new[] { "hatchling" }, null),
            new Entry("03 - Creatures (Mountain)", "Bat", new[] { "bat" }, null),
            new Entry("03 - Creatures (Mountain)", "Gammeltroll", new[] { "trollfrost" }, null),
            new Entry("03 - Creatures (Mountain)", "Frost Wisp", new[] { "frostwisp" }, null),

            new Entry("03 - Creatures (Plains)", "Lox", new[] { "lox", "lox_calf" }, "TrophyLox"),
            new Entry("03 - Creatures (Plains)", "Deathsquito", new[] { "deathsquito" }, null),
            new Entry("03 - Creatures (Plains)", "Fuling", new[] { "goblin", "goblinarcher" }, "TrophyGoblin"),
            new Entry("03 - Creatures (Plains)", "Fuling Berserker", new[] { "goblinbrute" }, null),
            new Entry("03 - Creatures (Plains)", "Fuling Shaman", new[] { "goblinshaman" }, null),
            new Entry("03 - Creatures (Plains)", "Riktig Fuling", new[] { "goblin_gem" }, null),
            new Entry("03 - Creatures (Plains)", "Growth", new[] { "blobtar" }, null),
            new Entry("03 - Creatures (Plains)", "Vile", new[] { "unbjorn" }, null),

            new Entry("03 - Creatures (Mistlands)", "Seeker", new[] { "seeker" }, null),
            new Entry("03 - Creatures (Mistlands)", "Seeker Brood", new[] { "seekerbrood" }, "TrophySeeker"),
            new Entry("03 - Creatures (Mistlands)", "Seeker Soldier", new[] { "seekerbrute" }, null),
            new Entry("03 - Creatures (Mistlands)", "Gjall", new[] { "gjall" }, null),
            new Entry("03 - Creatures (Mistlands)", "Tick", new[] { "tick" }, null),
            new Entry("03 - Creatures (Mistlands)", "Dvergr Rogue", new[] { "dverger", "dvergerashlands" }, null),
            new Entry("03 - Creatures (Mistlands)", "Dvergr Mage", new[] { "dvergermage", "dvergermagefire", "dvergermageice", "dvergermagesupport" }, null),
            new Entry("03 - Creatures (Mistlands)", "Hare", new[] { "hare" }, null),

            new Entry("03 - Creatures (Ashlands)", "Asksvin", new[] { "asksvin", "asksvin_hatchling" }, "TrophyAsksvin"),
            new Entry("03 - Creatures (Ashlands)", "Charred Warrior", new[] { "charred_melee" }, null),
            new Entry("03 - Creatures (Ashlands)", "Charred Marksman", new[] { "charred_archer" }, null),
            new Entry("03 - Creatures (Ashlands)", "Charred Warlock", new[] { "charred_mage" }, null),
            new Entry("03 - Creatures (Ashlands)", "Charred Twitcher", new[] { "charred_twitcher" }, null),
            new Entry("03 - Creatures (Ashlands)", "Fallen Valkyrie", new[] { "fallenvalkyrie" }, null),
            new Entry("03 - Creatures (Ashlands)", "Lava Blob", new[] { "bloblava" }, null),
            new Entry("03 - Creatures (Ashlands)", "Morgen", new[] { "morgen", "morgen_nonsleeping" }, null),
            new Entry("03 - Creatures (Ashlands)", "Volture", new[] { "volture" }, null),
            new Entry("03 - Creatures (Ashlands)", "Bonemaw", new[] { "bonemawserpent" }, null),

            new Entry("03 - Creatures (Deep North)", "Moose", new[] { "moose", "moose_calf", "moose_spiritcaller" }, "TrophyMoose"),
            new Entry("03 - Creatures (Deep North)", "Seal", new[] { "seal", "seal_pup" }, "TrophySeal"),
            new Entry("03 - Creatures (Deep North)", "Barka", new[] { "barka" }, null),
            new Entry("03 - Creatures (Deep North)", "Elaking", new[] { "elaking", "elakinglantern" }, null),
            new Entry("03 - Creatures (Deep North)", "Eyeless One", new[] { "elakingmole" }, null),
            new Entry("03 - Creatures (Deep North)", "Hexen", new[] { "jotunwitch" }, null),
            new Entry("03 - Creatures (Deep North)", "Krigen", new[] { "jotunwarrior", "jotunwarriordualwield" }, null),
            new Entry("03 - Creatures (Deep North)", "Shadow", new[] { "shadowperson" }, null),
            new Entry("03 - Creatures (Deep North)", "Frysling", new[] { "frysling" }, null),
            new Entry("03 - Creatures (Deep North)", "Fallen Warrior", new[] { "fallenwarrior" }, null),

            new Entry("03 - Creatures (Ocean)", "Sea Serpent", new[] { "serpent" }, null),
        };

        // Bosses, quest variants, summons and helpers that never fall to the catch-all.
        private static readonly string[] NotCreatures =
        {
            "eikthyr", "gd_king", "bonemass", "dragon", "goblinking", "seekerqueen", "fader", "frozenking*", "aspect_*", "thehive", "hive",
            "charred_melee_dyrnwyn", "skeleton_hildir*", "fenring_cultist_hildir*", "goblinbrute_hildir", "goblinshaman_hildir*",
            "goblinbrutebros*", "*_summoned", "charred_archer_fader", "charred_melee_fader",
            "staff_*", "tentaroot", "skeleton_friendly", "trainingdummy", "dvergertest", "mistile", "dvergerdeepnorth", "goblindeepnorth"
        };

        /// <summary>
        /// Fish prefab names for FishKind. Every entry defaults to on, and none has an icon item.
        /// </summary>
        private static readonly Entry[] FishEntries =
        {
            new Entry("04 - Fish", "Perch", new[] { "fish1" }, null),
            new Entry("04 - Fish", "Pike", new[] { "fish2" }, null),
            new Entry("04 - Fish", "Tuna", new[] { "fish3" }, null),
            new Entry("04 - Fish", "Tetra", new[] { "fish4_cave" }, null),
            new Entry("04 - Fish", "Trollfish", new[] { "fish5" }, null),
            new Entry("04 - Fish", "Giant Herring", new[] { "fish6" }, null),
            new Entry("04 - Fish", "Grouper", new[] { "fish7" }, null),
            new Entry("04 - Fish", "Coral Cod", new[] { "fish8" }, null),
            new Entry("04 - Fish", "Anglerfish", new[] { "fish9" }, null),
            new Entry("04 - Fish", "Northern Salmon", new[] { "fish10" }, null),
            new Entry("04 - Fish", "Magmafish", new[] { "fish11" }, null),
            new Entry("04 - Fish", "Pufferfish", new[] { "fish12" }, null),
        };

        /// <summary>
        /// Keyed by item names, which is why crops list both the seed and the crop, such as
        /// "carrotseeds" and "carrot". The last seven entries default to off.
        /// </summary>
        private static readonly Entry[] PickableEntries =
        {
            new Entry("05 - Pickables", "Raspberries", new[] { "raspberry" }, null),
            new Entry("05 - Pickables", "Blueberries", new[] { "blueberries" }, null),
            new Entry("05 - Pickables", "Cloudberries", new[] { "cloudberry" }, null),
            new Entry("05 - Pickables", "Lingonberries", new[] { "lingonberry" }, null),
            new Entry("05 - Pickables", "Vineberries", new[] { "vineberry" }, null),
            new Entry("05 - Pickables", "Mushrooms", new[] { "mushroom" }, null),
            new Entry("05 - Pickables", "Yellow Mushrooms", new[] { "mushroomyellow" }, null),
            new Entry("05 - Pickables", "Blue Mushrooms", new[] { "mushroomblue" }, null),
            new Entry("05 - Pickables", "Magecaps", new[] { "mushroommagecap" }, null),
            new Entry("05 - Pickables", "Jotun Puffs", new[] { "mushroomjotunpuffs" }, null),
            new Entry("05 - Pickables", "Smoke Puffs", new[] { "mushroomsmokepuff" }, null),
            new Entry("05 - Pickables", "Dandelions", new[] { "dandelion" }, null),
            new Entry("05 - Pickables", "Thistle", new[] { "thistle" }, null),
            new Entry("05 - Pickables", "Fiddleheads", new[] { "fiddleheadfern" }, null),
            new Entry("05 - Pickables", "Carrots", new[] { "carrotseeds", "carrot" }, null),
            new Entry("05 - Pickables", "Turnips", new[] { "turnipseeds", "turnip" }, null),
            new Entry("05 - Pickables", "Onions", new[] { "onionseeds", "onion" }, null),
            new Entry("05 - Pickables", "Kale", new[] { "kaleseeds", "kale" }, null),
            new Entry("05 - Pickables", "Oats", new[] { "oatseeds" }, null),
            new Entry("05 - Pickables", "Poteitr", new[] { "poteitr" }, null),
            new Entry("05 - Pickables", "Barley", new[] { "barley" }, null),
            new Entry("05 - Pickables", "Flax", new[] { "flax" }, null),

            new Entry("05 - Pickables", "Surtling Cores", new[] { "surtlingcore" }, null),
            new Entry("05 - Pickables", "Black Cores", new[] { "blackcore" }, null),
            new Entry("05 - Pickables", "Molten Cores", new[] { "moltencore" }, null),
            new Entry("05 - Pickables", "Frost Cores", new[] { "frostcore" }, null),
            new Entry("05 - Pickables", "Crystals", new[] { "crystal" }, null),
            new Entry("05 - Pickables", "Dragon Eggs", new[] { "dragonegg" }, null),
            new Entry("05 - Pickables", "Volture Eggs", new[] { "voltureegg" }, null),
            new Entry("05 - Pickables", "Fenris Hair", new[] { "wolfhairbundle" }, null),
            new Entry("05 - Pickables", "Royal Jelly", new[] { "royaljelly" }, null),
            new Entry("05 - Pickables", "Sulfur", new[] { "sulfurstone" }, null),
            new Entry("05 - Pickables", "Tar", new[] { "tar" }, null),
            new Entry("05 - Pickables", "Fuling Totems", new[] { "goblintotem" }, null),
            new Entry("05 - Pickables", "Luminous Larva", new[] { "glowworm" }, null),
            new Entry("05 - Pickables", "Pot Shards", new[] { "pot_shard_green" }, null, false),
            new Entry("05 - Pickables", "Meat Piles", new[] { "entrails" }, null, false),
            new Entry("05 - Pickables", "Grausten", new[] { "grausten" }, null, false),
            new Entry("05 - Pickables", "Flint", new[] { "flint" }, null, false),
            new Entry("05 - Pickables", "Stones", new[] { "stone" }, null, false),
            new Entry("05 - Pickables", "Branches", new[] { "wood" }, null, false),
            new Entry("05 - Pickables", "Snowballs", new[] { "snowball" }, null, false),
        };

        /// <summary>
        /// Item names for Ore. All ten entries default to on with no icon item.
        /// </summary>
        private static readonly Entry[] OreEntries =
        {
            new Entry("06 - Ores", "Copper", new[] { "copperore" }, null),
            new Entry("06 - Ores", "Tin", new[] { "tinore" }, null),
            new Entry("06 - Ores", "Iron", new[] { "ironscrap", "ironore" }, null),
            new Entry("06 - Ores", "Silver", new[] { "silverore" }, null),
            new Entry("06 - Ores", "Obsidian", new[] { "obsidian" }, null),
            new Entry("06 - Ores", "Flametal", new[] { "flametalorenew" }, null),
            new Entry("06 - Ores", "Black Marble", new[] { "blackmarble" }, null),
            new Entry("06 - Ores", "Soft Tissue", new[] { "softtissue" }, null),
            new Entry("06 - Ores", "Leviathan", new[] { "chitin" }, null),
            new Entry("06 - Ores", "Guck", new[] { "guck" }, null),
        };

        /// <summary>
        /// Names are "$location_" enter-text tokens matched by Dungeon, not prefab names. Bind adds
        /// the dungeon name setting to each entry after binding.
        /// </summary>
        private static readonly Entry[] DungeonEntries =
        {
            new Entry("07 - Dungeons", "Burial Chambers", new[] { "$location_forestcrypt" }, "SurtlingCore"),
            new Entry("07 - Dungeons", "Sunken Crypts", new[] { "$location_sunkencrypt" }, "WitheredBone"),
            new Entry("07 - Dungeons", "Troll Caves", new[] { "$location_forestcave" }, "TrophyForestTroll"),
            new Entry("07 - Dungeons", "Mountain Caves", new[] { "$location_mountaincave" }, "JuteRed"),
            new Entry("07 - Dungeons", "Bear Caves", new[] { "$location_bearcave" }, "TrophyBjorn"),
            new Entry("07 - Dungeons", "Infested Mines", new[] { "$location_dvergrtown" }, "BlackCore"),
            new Entry("07 - Dungeons", "Morgen Holes", new[] { "$location_morgenhole" }, "TrophyMorgen"),
        };

        /// <summary>
        /// Prefab names for Poi, all defaulting to on. The last three entries have no icon item.
        /// </summary>
        private static readonly Entry[] PoiEntries =
        {
            new Entry("08 - Points of Interest", "Wild Beehives", new[] { "beehive" }, "QueenBee"),
            new Entry("08 - Points of Interest", "Greydwarf Nests", new[] { "spawner_greydwarfnest" }, "AncientSeed"),
            new Entry("08 - Points of Interest", "Body Piles", new[] { "spawner_draugrpile" }, "TrophyDraugr"),
            new Entry("08 - Points of Interest", "Evil Bone Piles", new[] { "bonepilespawner" }, "TrophySkeleton"),
            new Entry("08 - Points of Interest", "Effigies of Malice", new[] { "spawner_charredcross" }, null),
            new Entry("08 - Points of Interest", "Monuments of Torment", new[] { "spawner_charredstone", "spawner_charredstone_elite" }, null),
            new Entry("08 - Points of Interest", "Malicious Ice", new[] { "blackice_core" }, null),
        };

        // Big countable structures and nests. Small clutter stays off by default.
        private static readonly Entry[] LocationEntries =
        {
            new Entry("09 - Locations", "Runestones", new[] { "runestone_greydwarfs", "runestone_blackforest", "runestone_meadows", "runestone_boars", "runestone_mistlands", "runestone_mountains", "runestone_draugr", "runestone_swamps", "runestone_plains", "runestone_ashlands", "drakelorestone" }, RunestoneIcon),
            new Entry("09 - Locations", "Drake Nest", new[] { "drakenest01" }, "DragonEgg"),
            new Entry("09 - Locations", "Tar Pit", new[] { "tarpit1", "tarpit2", "tarpit3" }, "Tar"),
            new Entry("09 - Locations", "Fuling Camp", new[] { "goblincamp2" }, "GoblinTotem"),
            new Entry("09 - Locations", "Charred Fortress", new[] { "charredfortress" }, null),

            new Entry("09 - Locations", "Shipwreck", new[] { "shipwreck01", "shipwreck02", "shipwreck03", "shipwreck04" }, null, false),
            new Entry("09 - Locations", "Black Forest Ruins", new[] { "ruin1", "ruin2", "combatruin01" }, null, false),
            new Entry("09 - Locations", "Stone Tower Ruins", new[] { "stonetowerruins03", "stonetowerruins04", "stonetowerruins05", "stonetowerruins07", "stonetowerruins08", "stonetowerruins09", "stonetowerruins10" }, null, false),
            new Entry("09 - Locations", "Greydwarf Camp", new[] { "greydwarf_camp1" }, null, false),
            new Entry("09 - Locations", "Wood House", new[] { "woodhouse1", "woodhouse2", "woodhouse3", "woodhouse4", "woodhouse5", "woodhouse6", "woodhouse7", "woodhouse8", "woodhouse9", "woodhouse10", "woodhouse11", "woodhouse12", "woodhouse13" }, null, false),
            new Entry("09 - Locations", "Abandoned Farm", new[] { "woodfarm1" }, null, false),
            new Entry("09 - Locations", "Abandoned Village", new[] { "woodvillage1" }, null, false),
            new Entry("09 - Locations", "Ship Setting", new[] { "shipsetting01" }, null, false),
            new Entry("09 - Locations", "Stone Circle", new[] { "stonecircle" }, null, false),
            new Entry("09 - Locations", "Dolmen", new[] { "dolmen01", "dolmen02", "dolmen03" }, null, false),
            new Entry("09 - Locations", "Swamp Hut", new[] { "swamphut1", "swamphut2", "swamphut3", "swamphut4", "swamphut5" }, null, false),
            new Entry("09 - Locations", "Swamp Ruin", new[] { "swampruin1", "swampruin2" }, null, false),
            new Entry("09 - Locations", "Fire Hole", new[] { "firehole" }, null, false),
            new Entry("09 - Locations", "Infested Tree", new[] { "infestedtree01" }, "Guck", false),
            new Entry("09 - Locations", "Grave", new[] { "grave1", "mountaingrave01" }, null, false),
            new Entry("09 - Locations", "Well", new[] { "swampwell1", "mountainwell1" }, null, false),
            new Entry("09 - Locations", "Log Cabin", new[] { "abandonedlogcabin02", "abandonedlogcabin03", "abandonedlogcabin04" }, null, false),
            new Entry("09 - Locations", "Waymarker", new[] { "waymarker01", "waymarker02" }, null, false),
            new Entry("09 - Locations", "Stone Henge", new[] { "stonehenge1", "stonehenge2", "stonehenge3", "stonehenge4", "stonehenge5", "stonehenge6" }, null, false),
            new Entry("09 - Locations", "Stone House", new[] { "stonehouse1_heath", "stonehouse2_heath", "stonehouse3", "stonehouse4", "stonehouse5_heath" }, null, false),
            new Entry("09 - Locations", "Stone Tower", new[] { "stonetower1", "stonetower3", "ruin3" }, null, false),
            new Entry("09 - Locations", "Dvergr Excavation", new[] { "mistlands_excavation1", "mistlands_excavation2", "mistlands_excavation3" }, null, false),
            new Entry("09 - Locations", "Dvergr Guard Tower", new[] { "mistlands_guardtower1_new", "mistlands_guardtower2_new", "mistlands_guardtower3_new", "mistlands_guardtower1_ruined_new", "mistlands_guardtower1_ruined_new2", "mistlands_guardtower3_ruined_new" }, null, false),
            new Entry("09 - Locations", "Dvergr Harbour", new[] { "mistlands_harbour1" }, null, false),
            new Entry("09 - Locations", "Dvergr Lighthouse", new[] { "mistlands_lighthouse1_new" }, null, false),
            new Entry("09 - Locations", "Giant Remains", new[] { "mistlands_giant1", "mistlands_giant2" }, null, false),
            new Entry("09 - Locations", "Sword Stones", new[] { "mistlands_swords1", "mistlands_swords2", "mistlands_swords3" }, null, false),
            new Entry("09 - Locations", "Road Post", new[] { "mistlands_roadpost1" }, null, false),
            new Entry("09 - Locations", "Statues", new[] { "mistlands_statue1", "mistlands_statue2", "mistlands_statuegroup1" }, null, false),
            new Entry("09 - Locations", "Viaduct", new[] { "mistlands_viaduct1", "mistlands_viaduct2" }, null, false),
            new Entry("09 - Locations", "Rock Spire", new[] { "mistlands_rockspire1" }, null, false),
            new Entry("09 - Locations", "Charred Ruin", new[] { "charredruins1", "charredruins2", "charredruins3", "charredruins4" }, null, false),
            new Entry("09 - Locations", "Charred Tower", new[] { "charredtowerruins1", "charredtowerruins1_dvergr", "charredtowerruins2", "charredtowerruins3" }, null, false),
            new Entry("09 - Locations", "Fortress Ruin", new[] { "fortressruins" }, null, false),
            new Entry("09 - Locations", "Ashlands Ruin", new[] { "ashlandruins" }, null, false),
            new Entry("09 - Locations", "Place of Mystery", new[] { "placeofmystery1", "placeofmystery2", "placeofmystery3" }, null, false),
            new Entry("09 - Locations", "Sulfur Arch", new[] { "sulfurarch" }, null, false),
            new Entry("09 - Locations", "Volture Nest", new[] { "volturenest" }, "VoltureEgg", false),
            new Entry("09 - Locations", "Frozen Ship", new[] { "frozenship01_dn", "frozenship02_dn", "frozenship03_dn" }, null, false),
            new Entry("09 - Locations", "North Village", new[] { "northvillage" }, null, false),
            new Entry("09 - Locations", "Lumber Camp", new[] { "lumbercamp" }, null, false),
            new Entry("09 - Locations", "North Memorial", new[] { "northmemorialplace" }, null, false),
        };
    }
}
