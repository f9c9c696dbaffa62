using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorsaVel.RadarLove.Tests
{
    /// <summary>
    /// The plug-in is loaded once, as BepInEx loads it, for every test. Each test plays in a world
    /// of its own through the example host, and the settings it changes are put back after it.
    /// </summary>
    public abstract class PluginTest : IDisposable
    {
        internal static readonly string ConfigPath = Path.Combine("BepInEx", "config", RadarLovePlugin.Guid + ".cfg");
        internal static readonly RadarLovePlugin Plugin;
        private static readonly Dictionary<ConfigDefinition, object> Loaded;

        static PluginTest()
        {
            // A value saved in the file before the load, to be kept over its default.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath, "[05 - Pickables]\nPot Shards = true\n");
            Plugin = new GameObject("BepInEx_Manager").AddComponent<RadarLovePlugin>();
            Loaded = Plugin.Config.Keys.ToDictionary(k => k, k => Plugin.Config[k].BoxedValue);
        }

        protected readonly Host Host = new("CopperOre", "TinOre", "TrophyBoar", "SurtlingCore");
        private readonly StringWriter _out = new();
        private readonly TextWriter _console = Console.Out;

        protected PluginTest() => Console.SetOut(_out);

        /// <summary>
        /// Runs the lines through the host and returns what it printed.
        /// </summary>
        protected string Run(params string[] lines)
        {
            _out.GetStringBuilder().Clear();
            foreach (string line in lines)
                Host.Run(line);
            return _out.ToString();
        }

        /// <summary>
        /// The map's pins, printed before the frame that follows, so a change made without a frame
        /// shows as it is.
        /// </summary>
        protected string Map() => Run("map");

        /// <summary>
        /// Changes a setting without running a frame.
        /// </summary>
        protected static void Set(string section, string key, object value)
            => Plugin.Config[new ConfigDefinition(section, key)].BoxedValue = value;

        protected static Dictionary<string, string> CustomData => Player.m_localPlayer.m_customData;

        public void Dispose()
        {
            Host.End();
            foreach (var setting in Loaded)
                Plugin.Config[setting.Key].BoxedValue = setting.Value;
            Console.SetOut(_console);
        }
    }
}
