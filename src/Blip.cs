using System.Collections.Generic;
using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// One tracked thing: a location, pickable, creature, fish or ore. Blips sharing a
    /// tile merge under one leader.
    /// </summary>
    internal class Blip
    {
        /// <summary>
        /// Tested with Unity's truth test, so a destroyed source reads as gone.
        /// </summary>
        public Component Source;
        public Entry Entry;
        public System.Func<Sprite> FindIcon;
        /// <summary>Display name, for labels and messages.</summary>
        public System.Func<string> Name;

        /// <summary>Set for things that wander; those are never kept.</summary>
        public bool Moves;

        /// <summary>Set on pickables only.</summary>
        public Pickable Pickable;

        public bool Suppressed;

        public bool Hidden;

        /// <summary>Crossed out with a left-click on the map.</summary>
        public bool Crossed;

        /// <summary>
        /// Where this thing is, as kind@x,z: the key its dismissal, cross and kept pin are
        /// stored under. Set once by Dismissals.SpotOf.
        /// </summary>
        public string Spot;

        public bool InRange;

        /// <summary>The minimap pin while marked.</summary>
        public Minimap.PinData Pin;

        public int PinCount;

        private Sprite _icon;
        private bool _iconResolved;

        /// <summary>
        /// FindIcon runs at most once. A null result is cached too, so an icon that appears later
        /// is never picked up.
        /// </summary>
        public Sprite Icon
        {
            get
            {
                // Resolved once, on first use.
                if (!_iconResolved)
                {
                    _icon = FindIcon();
                    _iconResolved = true;
                }
                return _icon;
            }
        }

        /// <summary>
        /// The tracked objects merged into this blip.
        /// </summary>
        public readonly List<Blip> Members = new();
    }
}
