using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// The radar itself: tracks what the Awake and Start patches hand it, and every frame pins
    /// what is in range on the map, one pin for each group of things of the same kind.
    /// </summary>
    internal static class Radar
    {
        /// <summary>
        /// Keyed by the tracked object, so an object that reaches the radar through several hooks
        /// is tracked once.
        /// </summary>
        private static readonly Dictionary<GameObject, Blip> Tracked = new();

        /// <summary>
        /// The map the pins were added to. A new one, after a relog, holds none of them.
        /// </summary>
        private static Minimap _map;

        public static void AddLocation(Location location)
        {
            string prefab = PrefabName(location.gameObject);
            // Only a dungeon's entrance has enter text.
            string enterText = DungeonPins.EnterText(location);
            if (enterText == null)
            {
                Entry entry = Catalog.Location(prefab);
                Track(location, entry, () => entry.Display, () => Icons.VanillaLocationIcon(prefab));
                return;
            }
            DungeonPins.Track(location);
            Track(location, Catalog.Dungeon(enterText), () => DungeonPins.NameFor(location),
                () => DungeonPins.IconFor(location) ?? Icons.VanillaLocationIcon(prefab));
        }

        public static void AddPickable(Pickable pickable)
        {
            GameObject item = pickable.m_itemPrefab;
            Entry entry = item ? Catalog.Pickable(item.name) : null;
            Track(pickable, entry, NameOf(entry, () => Localize(item.GetComponent<ItemDrop>().m_itemData.m_shared.m_name)),
                () => Icons.ItemIcon(item), pickable: pickable);
        }

        public static void AddCreature(Character character)
        {
            // Players are characters too, but never creatures.
            if (character is Player)
            {
                return;
            }
            Entry entry = Catalog.Creature(PrefabName(character.gameObject));
            Track(character, entry, NameOf(entry, () => Localize(character.m_name)), () => Icons.FromDrops(character),
                moves: true);
        }

        public static void AddFish(Fish fish)
        {
            Entry entry = Catalog.FishKind(PrefabName(fish.gameObject));
            // A fish is an item itself, and its own item icon is its look.
            Track(fish, entry, () => entry.Display, () => Icons.ItemIcon(fish.gameObject), moves: true);
        }

        /// <summary>
        /// Tracked under the first drop in the table that is a known ore, with that drop's icon.
        /// </summary>
        public static void AddOre(Component source, DropTable drops)
        {
            List<GameObject> items = drops == null
                ? new List<GameObject>()
                : drops.m_drops.Select(d => d.m_item).Where(i => i).ToList();
            GameObject ore = items.FirstOrDefault(i => Catalog.Ore(i.name) != null);
            Entry entry = ore ? Catalog.Ore(ore.name) : null;
            GameObject iconItem = ore ? ore : items.FirstOrDefault();
            Track(source, entry, () => entry.Display, () => Icons.ItemIcon(iconItem));
        }

        /// <summary>
        /// A destructible that spawns a rock when destroyed is tracked as that rock's ore.
        /// </summary>
        public static void AddDestructible(Destructible destructible)
        {
            GameObject spawned = destructible.m_spawnWhenDestroyed;
            MineRock5 rock5 = spawned ? spawned.GetComponent<MineRock5>() : null;
            MineRock rock = spawned ? spawned.GetComponent<MineRock>() : null;
            DropOnDestroyed drops = spawned ? spawned.GetComponent<DropOnDestroyed>() : null;
            AddOre(destructible, rock5 ? rock5.m_dropItems : rock ? rock.m_dropItems : drops ? drops.m_dropWhenDestroyed : null);
        }

        /// <summary>
        /// Spawners, beehives and Custom Pins that none of the other hooks covers.
        /// </summary>
        public static void AddNetworked(ZNetView view)
        {
            Entry entry = Catalog.Poi(PrefabName(view.gameObject));
            Track(view, entry, () => entry.Display, () => null);
        }

        /// <summary>
        /// A Custom Pins entry for the prefab wins over the kind's own entry. The entry's icon item
        /// comes first, then the thing's own icon.
        /// </summary>
        private static void Track(Component source, Entry entry, System.Func<string> name, System.Func<Sprite> ownIcon,
            bool moves = false, Pickable pickable = null)
        {
            Entry custom = Catalog.CustomFor(PrefabName(source.gameObject));
            if (custom != null)
            {
                entry = custom;
                name = () => custom.Display;
            }
            if (entry == null)
            {
                return;
            }
            // The ZNetView hook fires for every networked object, so the hook of the object's own
            // kind, which knows more about it, replaces what it tracked.
            if (Tracked.TryGetValue(source.gameObject, out Blip old))
            {
                if (!(old.Source is ZNetView) || source is ZNetView)
                {
                    return;
                }
                Unpin(old);
            }
            Tracked[source.gameObject] = new Blip
            {
                Source = source,
                Entry = entry,
                Name = name,
                FindIcon = () => Icons.ItemIcon(entry.IconItem) ?? ownIcon(),
                Moves = moves,
                Pickable = pickable,
            };
        }

        /// <summary>
        /// A catch-all entry names the thing by its own name rather than "Other ...".
        /// </summary>
        private static System.Func<string> NameOf(Entry entry, System.Func<string> ownName)
            => entry == Catalog.OtherCreatures || entry == Catalog.OtherPickables ? ownName : () => entry.Display;

        public static void Tick()
        {
            Player player = Player.m_localPlayer;
            Minimap map = Minimap.instance;
            if (!player || !map)
            {
                return;
            }
            if (map != _map)
            {
                _map = map;
                foreach (Blip blip in Tracked.Values)
                {
                    blip.Pin = null;
                    blip.PinCount = 0;
                }
            }

            Vector3 here = player.transform.position;
            // Dungeon pins have their own switch, so they run even with the radar disabled.
            DungeonPins.Tick(here);
            DungeonPins.Sync(map);
            KeptPins.Sync(map);

            foreach (var gone in Tracked.Where(pair => !pair.Value.Source).ToList())
            {
                Unpin(gone.Value);
                Tracked.Remove(gone.Key);
            }

            Config settings = RadarLovePlugin.Settings;
            var shown = new List<Blip>();
            foreach (Blip blip in Tracked.Values)
            {
                blip.InRange = Utils.DistanceXZ(here, blip.Source.transform.position) <= settings.Radius.Value;
                if (settings.Enabled.Value && Shows(blip))
                {
                    shown.Add(blip);
                }
                else
                {
                    blip.Members.Clear();
                    Unpin(blip);
                }
            }

            // Pinned leaders go first, so a group keeps its leader, and its pin, while it lasts.
            var leaders = new List<Blip>();
            foreach (Blip blip in shown.OrderBy(b => b.Pin == null))
            {
                float distance = blip.Moves ? settings.CreatureGroupDistance.Value : settings.GroupDistance.Value;
                Vector3 pos = blip.Source.transform.position;
                Blip leader = leaders.FirstOrDefault(
                    l => l.Entry == blip.Entry && Utils.DistanceXZ(l.Source.transform.position, pos) < distance);
                blip.Members.Clear();
                if (leader == null)
                {
                    blip.Members.Add(blip);
                    leaders.Add(blip);
                }
                else
                {
                    leader.Members.Add(blip);
                    Unpin(blip);
                }
            }
            foreach (Blip leader in leaders)
            {
                Draw(leader);
            }
        }

        private static bool Shows(Blip blip)
            => blip.InRange && blip.Entry.Enabled && !(blip.Pickable && blip.Pickable.m_picked) && !blip.Hidden
               && !blip.Suppressed && !Dismissals.IsDismissed(blip) && !KeptPins.IsKept(blip);

        /// <summary>
        /// The pin is replaced only when its group or label changes; its place and cross follow the
        /// leader on every update.
        /// </summary>
        private static void Draw(Blip leader)
        {
            string label = LabelFor(leader);
            if (leader.Pin != null && (leader.PinCount != leader.Members.Count || leader.Pin.m_name != label))
            {
                Unpin(leader);
            }
            if (leader.Pin == null)
            {
                leader.Pin = _map.AddPin(leader.Source.transform.position, Minimap.PinType.Icon3, label, false, false);
                leader.PinCount = leader.Members.Count;
                if (leader.Icon)
                {
                    leader.Pin.m_icon = leader.Icon;
                }
            }
            leader.Pin.m_pos = leader.Source.transform.position;
            leader.Pin.m_checked = Dismissals.IsCrossed(leader.Members);
        }

        /// <summary>
        /// A label setting changed: every pin redrawn with its new label.
        /// </summary>
        public static void Refresh()
        {
            Minimap map = Minimap.instance;
            if (!map)
            {
                return;
            }
            if (map == _map)
            {
                foreach (Blip leader in Tracked.Values.Where(b => b.Pin != null).ToList())
                {
                    Draw(leader);
                }
            }
            DungeonPins.Sync(map);
        }

        /// <summary>
        /// Custom Pins changed: everything is forgotten and every live object tracked again.
        /// </summary>
        public static void Rescan()
        {
            foreach (Blip blip in Tracked.Values)
            {
                Unpin(blip);
            }
            Tracked.Clear();
            DungeonPins.Clear();
            foreach (Location location in Object.FindObjectsOfType<Location>()) AddLocation(location);
            foreach (Pickable pickable in Object.FindObjectsOfType<Pickable>()) AddPickable(pickable);
            foreach (Character character in Object.FindObjectsOfType<Character>()) AddCreature(character);
            foreach (Fish fish in Object.FindObjectsOfType<Fish>()) AddFish(fish);
            foreach (DropOnDestroyed drops in Object.FindObjectsOfType<DropOnDestroyed>()) AddOre(drops, drops.m_dropWhenDestroyed);
            foreach (Destructible destructible in Object.FindObjectsOfType<Destructible>()) AddDestructible(destructible);
            foreach (MineRock rock in Object.FindObjectsOfType<MineRock>()) AddOre(rock, rock.m_dropItems);
            foreach (MineRock5 rock in Object.FindObjectsOfType<MineRock5>()) AddOre(rock, rock.m_dropItems);
            foreach (ZNetView view in Object.FindObjectsOfType<ZNetView>()) AddNetworked(view);
        }

        /// <summary>
        /// With Show Labels off, a name only where the entry's own name setting asks for one or the
        /// thing has no icon of its own. A group of more than one shows its count.
        /// </summary>
        public static string LabelFor(Blip leader)
        {
            Config settings = RadarLovePlugin.Settings;
            bool named = settings.ShowLabels.Value || (leader.Entry.NameSetting != null && leader.Entry.NameSetting.Value)
                         || !leader.Icon;
            string name = named ? leader.Name() : "";
            int count = leader.Members.Count;
            return count <= 1 ? name : named ? $"{name} ({count})" : count.ToString();
        }

        public static void Unpin(Blip blip)
        {
            if (blip.Pin != null && _map)
            {
                _map.RemovePin(blip.Pin);
            }
            blip.Pin = null;
            blip.PinCount = 0;
        }

        public static void ClearHidden()
        {
            foreach (Blip blip in Tracked.Values)
            {
                blip.Hidden = false;
            }
        }

        public static void Suppress(Location location)
        {
            if (Tracked.TryGetValue(location.gameObject, out Blip blip))
            {
                blip.Suppressed = true;
                Unpin(blip);
            }
        }

        /// <summary>
        /// The pinned leader nearest to pos on the XZ plane within radius, or null.
        /// </summary>
        public static Blip ClosestPinned(Vector3 pos, float radius)
        {
            return Tracked.Values
                .Where(b => b.Pin != null && Utils.DistanceXZ(pos, b.Pin.m_pos) < radius)
                .OrderBy(b => Utils.DistanceXZ(pos, b.Pin.m_pos))
                .FirstOrDefault();
        }

        /// <summary>
        /// The pinned leader of the group holding the thing tracked for this object or its
        /// networked root, or null.
        /// </summary>
        public static Blip LeaderOf(GameObject go)
        {
            if (!go)
            {
                return null;
            }
            ZNetView view = go.GetComponentInParent<ZNetView>();
            if (!Tracked.TryGetValue(go, out Blip blip) && !(view && Tracked.TryGetValue(view.gameObject, out blip)))
            {
                return null;
            }
            return Tracked.Values.FirstOrDefault(l => l.Pin != null && l.Members.Contains(blip));
        }

        /// <summary>
        /// The object's name without the "(Clone)" the engine adds to instances.
        /// </summary>
        public static string PrefabName(GameObject go) => go.name.Replace("(Clone)", "");

        public static string Localize(string text) => Localization.instance.Localize(text);
    }
}
