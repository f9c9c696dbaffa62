using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// Icon resolution: the vanilla location icon for ruins and dungeons, item icons by
    /// prefab or name, and for creatures the icon of their drops, a trophy first.
    /// </summary>
    internal static class Icons
    {
        /// <summary>Item names already said not to exist, so a bad config entry logs once.</summary>
        private static readonly System.Collections.Generic.HashSet<string> MissingLogged =
            new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Null for a missing prefab, a missing ItemDrop or an empty icon array; only the first
        /// icon is used.
        /// </summary>
        public static Sprite ItemIcon(GameObject itemPrefab)
        {
            ItemDrop item = itemPrefab ? itemPrefab.GetComponent<ItemDrop>() : null;
            var icons = item ? item.m_itemData.m_shared.m_icons : null;
            return icons is { Length: > 0 } ? icons[0] : null;
        }

        /// <summary>
        /// What a Custom Pins icon name resolves to, as an item's icon. Accepts '|'-separated
        /// alternatives; the first that names an item with an icon wins. A missing item is
        /// worth one warning.
        /// </summary>
        public static Sprite ItemIcon(string itemNames)
        {
            // Before ObjectDB exists nothing resolves and nothing is warned about.
            if (!ObjectDB.instance || string.IsNullOrEmpty(itemNames))
            {
                return null;
            }

            // "A|B" tries A, then B. Names are not trimmed, so "A| B" looks up " B".
            foreach (string itemName in itemNames.Split('|'))
            {
                Sprite icon = ItemIcon(ObjectDB.instance.GetItemPrefab(itemName));
                if (icon != null)
                {
                    return icon;
                }
                // A missing name is warned about only once.
                if (MissingLogged.Add(itemName))
                {
                    // Also fires for an item that exists but has no icon. The set is never
                    // cleared, so each name warns once per session.
                    RadarLovePlugin.Log.LogWarning($"No item named '{itemName}' to take an icon from.");
                }
            }
            return null;
        }

        public static Sprite FromDrops(Character character)
        {
            CharacterDrop drops = character.GetComponent<CharacterDrop>();
            if (!drops)
            {
                return null;
            }

            // The first non-trophy icon is held back while the scan goes on; a trophy anywhere in
            // the list wins.
            Sprite fallback = null;
            foreach (CharacterDrop.Drop drop in drops.m_drops)
            {
                ItemDrop item = drop.m_prefab ? drop.m_prefab.GetComponent<ItemDrop>() : null;
                if (!item)
                {
                    continue;
                }
                // A trophy outranks any other drop.
                if (item.m_itemData.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Trophy)
                {
                    return ItemIcon(drop.m_prefab);
                }
                // ??= keeps the earliest icon, but a drop with no icon leaves it null for a later
                // drop to fill.
                fallback ??= ItemIcon(drop.m_prefab);
            }
            return fallback;
        }

        /// <summary>What the vanilla map shows for an undiscovered location of this prefab.</summary>
        public static Sprite VanillaLocationIcon(string prefabName)
        {
            if (!Minimap.instance)
            {
                return null;
            }
            foreach (Minimap.LocationSpriteData data in Minimap.instance.m_locationIcons)
            {
                // Matched on the location prefab name; the first entry wins.
                if (data.m_name == prefabName)
                {
                    return data.m_icon;
                }
            }
            return null;
        }

        private static ObjectDB _indexedFor;
        private static readonly System.Collections.Generic.Dictionary<string, Sprite> SpritesByName =
            new System.Collections.Generic.Dictionary<string, Sprite>();

        /// <summary>
        /// A kept pin's icon by name. Tries item icons first, then Minimap's location
        /// icons. Null when neither has it; the caller keeps the pin's current icon.
        /// </summary>
        public static Sprite ByName(string spriteName)
        {
            if (string.IsNullOrEmpty(spriteName) || !ObjectDB.instance)
            {
                return null;
            }

            // One sweep covers every item icon, indexed once per ObjectDB instance.
            if (_indexedFor != ObjectDB.instance)
            {
                // A different ObjectDB rebuilds the index from scratch, so sprites from an earlier
                // one are not served.
                _indexedFor = ObjectDB.instance;
                SpritesByName.Clear();
                foreach (GameObject go in ObjectDB.instance.m_items)
                {
                    ItemDrop item = go ? go.GetComponent<ItemDrop>() : null;
                    if (!item || item.m_itemData.m_shared.m_icons is not { } icons)
                    {
                        continue;
                    }
                    foreach (Sprite icon in icons)
                    {
                        // The first icon with a given name wins.
                        if (icon && !SpritesByName.ContainsKey(icon.name))
                        {
                            SpritesByName[icon.name] = icon;
                        }
                    }
                }
            }

            // Item icons shadow a location icon of the same name.
            if (SpritesByName.TryGetValue(spriteName, out Sprite sprite))
            {
                return sprite;
            }
            if (Minimap.instance)
            {
                foreach (Minimap.LocationSpriteData data in Minimap.instance.m_locationIcons)
                {
                    if (data.m_icon && data.m_icon.name == spriteName)
                    {
                        return data.m_icon;
                    }
                }
            }
            return null;
        }

        public static Sprite Generic()
        {
            if (!Minimap.instance)
            {
                return null;
            }
            foreach (Minimap.SpriteData data in Minimap.instance.m_icons)
            {
                if (data.m_name == Minimap.PinType.Icon3)
                {
                    return data.m_icon;
                }
            }
            return null;
        }
    }
}
