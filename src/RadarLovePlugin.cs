using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Utils;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// Radar Love: shows resource veins, creatures, fish and named loot on the map, and
    /// lets the player keep chosen marks as saved pins.
    ///
    /// Patching is at the component level (Awake), so objects created later get the
    /// same treatment.
    /// </summary>
    [BepInPlugin(Guid, "Radar Love", "1.4.0")]
    [BepInDependency(Jotunn.Main.ModGuid, BepInDependency.DependencyFlags.HardDependency)]
    [NetworkCompatibility(CompatibilityLevel.ClientMustHaveMod, VersionStrictness.Minor)]
    public class RadarLovePlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Also the Harmony instance id.
        /// </summary>
        public const string Guid = "lorsavel.radarlove";

        internal static ManualLogSource Log;
        internal static Config Settings;

        private void Awake()
        {
            Log = Logger;
            // Log and Settings are assigned before patching, so hooks that fire as soon as patches
            // are live find them set.
            Settings = new Config(Config);
            new Harmony(Guid).PatchAll();
            HoverCommand.Register();
        }

        private void Update()
        {
            // Runs every frame; the radar ticks before the keep key is read.
            Radar.Tick();
            KeptPins.CheckKey();
        }
    }
}
