using System.Linq;
using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// Radar Love's only command — read what you are looking at. The crosshair is the
    /// only way to land on the object you actually want (several loot spots can share
    /// one tile), so this reports the prefab name of whatever is under it. Use the name
    /// as the "prefab" part of a Custom Pins entry. Lists nothing; just says.
    /// </summary>
    internal static class HoverCommand
    {
        private const float Reach = 50f;

        public static void Register()
        {
            // The instance is not kept; the lambda hands the console that ran the command on to
            // Run.
            new Terminal.ConsoleCommand(
                "radar_hover",
                "Radar Love: shows the prefab name of what you are looking at, for the Custom Pins setting.",
                args => Run(args.Context));
        }

        private static void Run(Terminal terminal)
        {
            Player player = Player.m_localPlayer;
            // Unity's Object truth test, so a destroyed player counts as absent as well as a null
            // one.
            if (!player)
            {
                Say(terminal, "radar_hover: no player.");
                return;
            }

            // The player's own hover object and creature, then the camera ray.
            // De-duplicate across them.
            var seen = new System.Collections.Generic.HashSet<GameObject>();
            // Report returns early on null, so an empty hover costs nothing; seen stops the same
            // root being printed twice.
            Report(terminal, player.GetHoverObject(), seen);

            Character creature = player.GetHoverCreature();
            if (creature)
            {
                Report(terminal, creature.gameObject, seen);
            }

            Transform cam = GameCamera.instance ? GameCamera.instance.transform : null;
            if (cam)
            {
                // Everything along the central ray, nearest first, passing over players
                // to reach the first networked object or location.
                var hits = Physics.RaycastAll(cam.position, cam.forward, Reach)
                    .OrderBy(h => h.distance);
                // RaycastAll gives no order of its own, so the sort is what makes the first match
                // below the nearest one.
                foreach (RaycastHit hit in hits)
                {
                    // The ray starts at the camera and can pass through the local player's own
                    // body first, which would otherwise be reported.
                    if (hit.collider.GetComponentInParent<Player>()) continue;
                    if (hit.collider.GetComponentInParent<ZNetView>()
                        || hit.collider.GetComponentInParent<Location>())
                    {
                        Report(terminal, hit.collider.gameObject, seen);
                        // Only the nearest networked object or location is reported; anything
                        // behind it is ignored.
                        break;
                    }
                }
            }

            // Standing in a dungeon or ruin: the crosshair never reaches the location
            // itself from inside.
            Location inside = Location.GetLocation(player.transform.position, true);
            if (inside)
            {
                string kind = Radar.PrefabName(inside.gameObject);
                // The location is reported apart from seen, so standing inside one never
                // suppresses or duplicates the crosshair report.
                Say(terminal, "Standing in location: " + kind);
                // Right side left empty for the player to fill in.
                Say(terminal, "  Custom Pins: " + kind + "=");
            }

            // seen holds one root per object printed, so zero means neither the hovers nor the ray
            // produced a report.
            if (seen.Count == 0 && !inside)
            {
                Say(terminal, "radar_hover: nothing under the crosshair.");
            }
        }

        /// <summary>
        /// Prints to the console window and writes to BepInEx's LogOutput.log.
        /// </summary>
        private static void Say(Terminal terminal, string text)
        {
            terminal.AddString(text);
            RadarLovePlugin.Log.LogInfo("[radar_hover] " + text);
        }

        private static void Report(
            Terminal terminal,
            GameObject go,
            System.Collections.Generic.HashSet<GameObject> seen)
        {
            if (!go)
            {
                return;
            }

            // The hit lands on a child collider — report the root the prefab is named for.
            ZNetView netView = go.GetComponentInParent<ZNetView>();
            // Without a ZNetView a location hit reports the location's own object, and anything
            // else the hit object itself.
            Location location = go.GetComponentInParent<Location>();
            GameObject root = netView ? netView.gameObject : location ? location.gameObject : go;
            // A root already reported through the hover object, the creature or the ray is
            // skipped.
            if (!seen.Add(root))
            {
                return;
            }

            string prefab = Radar.PrefabName(root);
            System.Collections.Generic.List<string> yields = DropNames(root);
            // A thing's own name leads, even for something that gives no drops.
            Say(terminal, yields.Count > 0
                ? prefab + "  (gives: " + string.Join(", ", yields) + ")"
                : prefab);

            // Lead a "Custom Pins" line a player can paste verbatim, so they do not have
            // to derive the right side. Prefer an ore over a stray drop from the same tile.
            string pick = yields.FirstOrDefault(d => Catalog.Ore(d) != null) ?? yields.FirstOrDefault();
            // With no yields, pick is null and the line ends in "=", since concatenating null adds
            // nothing.
            Say(terminal, "  Custom Pins: " + prefab + "=" + pick);

            // Where(c => c) drops components whose script is missing, which read as null; Distinct
            // folds repeats of the same type.
            Say(terminal, "  Components: " + string.Join(", ",
                root.GetComponents<MonoBehaviour>().Where(c => c).Select(c => c.GetType().Name).Distinct()));

            // Damage modifiers and minimum tool tier, for each mining component present.
            Destructible destructible = root.GetComponent<Destructible>();
            if (destructible)
            {
                // A root can carry several mining components, and each is printed on its own line.
                Say(terminal, "  Destructible: " + Damage(destructible.m_damages, destructible.m_minToolTier));
            }
            MineRock rock = root.GetComponent<MineRock>();
            if (rock)
            {
                Say(terminal, "  MineRock: " + Damage(rock.m_damageModifiers, rock.m_minToolTier));
            }
            MineRock5 rock5 = root.GetComponent<MineRock5>();
            if (rock5)
            {
                Say(terminal, "  MineRock5: " + Damage(rock5.m_damageModifiers, rock5.m_minToolTier));
            }
        }

        /// <summary>
        /// The damage modifiers next to the minimum tool tier.
        /// </summary>
        private static string Damage(HitData.DamageModifiers d, int minToolTier)
        {
            return $"blunt {d.m_blunt}, slash {d.m_slash}, pierce {d.m_pierce}, chop {d.m_chop}, pickaxe {d.m_pickaxe}, tool tier {minToolTier}";
        }

        /// <summary>
        /// Sees through to the point of the object: the item a pickable grants, a
        /// creature's drops with trophies first, the drop tables of rocks and
        /// destructibles, and those of what a destructible spawns when destroyed.
        /// </summary>
        private static System.Collections.Generic.List<string> DropNames(GameObject root)
        {
            // Order of insertion: pickable item, creature drops, rock tables, DropOnDestroyed,
            // then what is spawned on destruction. AddItemToList skips duplicates, so a name keeps
            // its first place.
            var names = new System.Collections.Generic.List<string>();

            Pickable pickable = root.GetComponent<Pickable>();
            if (pickable)
            {
                AddItemToList(pickable.m_itemPrefab, names);
            }

            CharacterDrop characterDrop = root.GetComponent<CharacterDrop>();
            if (characterDrop)
            {
                // Trophies lead, ahead of the rest of the table.
                foreach (CharacterDrop.Drop drop in characterDrop.m_drops.Where(d => IsTrophy(d.m_prefab)))
                {
                    AddItemToList(drop.m_prefab, names);
                }
                // Trophies come up again here, but AddItemToList skips names already present, so
                // they stay at the front.
                foreach (CharacterDrop.Drop drop in characterDrop.m_drops)
                {
                    AddItemToList(drop.m_prefab, names);
                }
            }

            MineRock5 mineRock5 = root.GetComponent<MineRock5>();
            if (mineRock5)
            {
                IterateDropTable(mineRock5.m_dropItems, names);
            }
            MineRock mineRock = root.GetComponent<MineRock>();
            if (mineRock)
            {
                IterateDropTable(mineRock.m_dropItems, names);
            }

            DropOnDestroyed dropOnDestroyed = root.GetComponent<DropOnDestroyed>();
            if (dropOnDestroyed)
            {
                IterateDropTable(dropOnDestroyed.m_dropWhenDestroyed, names);
            }

            Destructible destructible = root.GetComponent<Destructible>();
            // Only one step is followed: the spawned prefab's own spawn-on-destroy is not read.
            if (destructible && destructible.m_spawnWhenDestroyed)
            {
                GameObject spawned = destructible.m_spawnWhenDestroyed;
                // Read from the prefab asset itself, without instantiating it.
                if (spawned.GetComponent<MineRock5>())
                {
                    IterateDropTable(spawned.GetComponent<MineRock5>().m_dropItems, names);
                }
                if (spawned.GetComponent<MineRock>())
                {
                    IterateDropTable(spawned.GetComponent<MineRock>().m_dropItems, names);
                }
                if (spawned.GetComponent<DropOnDestroyed>())
                {
                    IterateDropTable(spawned.GetComponent<DropOnDestroyed>().m_dropWhenDestroyed, names);
                }
            }
            return names;
        }

        private static bool IsTrophy(GameObject item)
        {
            // A null prefab, or one without an ItemDrop, is not a trophy.
            ItemDrop drop = item ? item.GetComponent<ItemDrop>() : null;
            return drop && drop.m_itemData.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Trophy;
        }

        private static void IterateDropTable(DropTable dt, System.Collections.Generic.List<string> names)
        {
            // A component with no table assigned adds nothing.
            if (dt is null)
            {
                return;
            }

            foreach (DropTable.DropData drop in dt.m_drops)
            {
                AddItemToList(drop.m_item, names);
            }
        }

        private static void AddItemToList(GameObject item, System.Collections.Generic.List<string> names)
        {
            // Deduplicated by object name, so two prefabs sharing a name appear once.
            if (item && !names.Contains(item.name))
            {
                names.Add(item.name);
            }
        }
    }
}
