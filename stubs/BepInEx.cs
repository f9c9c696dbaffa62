// Stand-in for BepInEx (BepInEx, BepInEx.Configuration, BepInEx.Logging), which no registry here
// serves: a small working replacement for the parts the plug-in calls. A plug-in gets a logger and
// a config file named after its GUID under BepInEx/config, written as [Section] and Key = value
// lines and read back on the next load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2,
        }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            // The path here is relative to the working directory, while BepInEx puts the file in
            // its own config folder under the game root.
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>Writes its lines to standard error, tagged with level and source.</summary>
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public void LogInfo(object data) => Console.Error.WriteLine($"[Info   :{SourceName}] {data}");

        public void LogWarning(object data) => Console.Error.WriteLine($"[Warning:{SourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public string Section { get; }
        public string Key { get; }

        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
        public abstract string ToDescriptionString();
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue { get; }
        public T MaxValue { get; }

        /// <summary>
        /// This constructor does not check that the minimum is below the maximum; BepInEx throws an
        /// ArgumentException when it is not.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override object Clamp(object value)
            => MinValue.CompareTo(value) > 0 ? MinValue : MaxValue.CompareTo(value) < 0 ? MaxValue : value;

        public override string ToDescriptionString() => $"# Acceptable value range: From {MinValue} to {MaxValue}";
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public object DefaultValue { get; }

        protected ConfigEntryBase(ConfigFile file, ConfigDefinition definition, object defaultValue, ConfigDescription description)
        {
            ConfigFile = file;
            Definition = definition;
            DefaultValue = defaultValue;
            Description = description;
        }

        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue() => TomlTypeConverter.ConvertToString(BoxedValue);

        /// <summary>Sets the value from its text in the file; text that does not read as the type is ignored.</summary>
        public void SetSerializedValue(string value)
        {
            // Only a FormatException is swallowed here, and silently; BepInEx catches any
            // exception and logs a warning that the value is ignored.
            try
            {
                BoxedValue = TomlTypeConverter.ConvertToValue(value, DefaultValue.GetType());
            }
            catch (FormatException)
            {
            }
        }

        protected object ClampValue(object value) => Description?.AcceptableValues?.Clamp(value) ?? value;
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T _value;

        /// <summary>Raised after the value changes.</summary>
        public event EventHandler SettingChanged;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(file, definition, defaultValue, description)
            => _value = (T)ClampValue(defaultValue);

        public T Value
        {
            get => _value;
            set
            {
                value = (T)ClampValue(value);
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                ConfigFile.Save();
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }

    /// <summary>The text form of the setting types used: bool, float, string and KeyboardShortcut.</summary>
    internal static class TomlTypeConverter
    {
        public static string ConvertToString(object value) => value switch
        {
            bool b => b ? "true" : "false",
            float f => f.ToString(CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        public static object ConvertToValue(string text, Type type)
        {
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(float)) return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(KeyboardShortcut)) return KeyboardShortcut.Deserialize(text);
            return text;
        }
    }

    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> _entries = new();
        // Values read from the file, waiting for the Bind of their section and key.
        private readonly Dictionary<(string, string), string> _saved = new();

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath))
                return;
            string section = "";
            foreach (string raw in File.ReadAllLines(configPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.IndexOf('=') is int eq and > 0)
                    _saved[(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
            }
        }

        public IEnumerable<ConfigDefinition> Keys => _entries.Select(e => e.Definition);

        public ConfigEntryBase this[ConfigDefinition key]
            => _entries.First(e => e.Definition.Section == key.Section && e.Definition.Key == key.Key);

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
            => Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>A value saved in the file wins over the default; the file is written again at once.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            // Binding the same section and key again adds a second entry here, whereas BepInEx
            // returns the entry already bound.
            var entry = new ConfigEntry<T>(this, new ConfigDefinition(section, key), defaultValue, configDescription);
            _entries.Add(entry);
            if (_saved.TryGetValue((section, key), out string text))
                entry.SetSerializedValue(text);
            Save();
            return entry;
        }

        /// <summary>Sections in name order, each setting with its description as comments.</summary>
        public void Save()
        {
            var lines = new List<string>();
            foreach (var section in _entries.GroupBy(e => e.Definition.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                lines.Add($"[{section.Key}]");
                lines.Add("");
                foreach (ConfigEntryBase entry in section)
                {
                    if (!string.IsNullOrEmpty(entry.Description?.Description))
                        lines.Add("## " + entry.Description.Description);
                    lines.Add("# Setting type: " + entry.DefaultValue.GetType().Name);
                    lines.Add("# Default value: " + TomlTypeConverter.ConvertToString(entry.DefaultValue));
                    if (entry.Description?.AcceptableValues != null)
                        lines.Add(entry.Description.AcceptableValues.ToDescriptionString());
                    lines.Add($"{entry.Definition.Key} = {entry.GetSerializedValue()}");
                    lines.Add("");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            File.WriteAllLines(ConfigFilePath, lines);
        }
    }

    /// <summary>A main key and the modifiers held with it, written as "P + LeftShift".</summary>
    public struct KeyboardShortcut
    {
        private readonly KeyCode[] _modifiers;

        public KeyCode MainKey { get; }
        public IEnumerable<KeyCode> Modifiers => _modifiers ?? new KeyCode[0];

        public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
        {
            MainKey = mainKey;
            _modifiers = modifiers;
        }

        /// <summary>The main key went down this frame while every modifier is held.</summary>
        public bool IsDown() => MainKey != KeyCode.None && Input.GetKeyDown(MainKey) && Modifiers.All(Input.GetKey);

        public override string ToString()
            => MainKey == KeyCode.None ? "Not set" : string.Join(" + ", Modifiers.Prepend(MainKey));

        public override bool Equals(object obj) => obj is KeyboardShortcut other && ToString() == other.ToString();

        public override int GetHashCode() => ToString().GetHashCode();

        public static KeyboardShortcut Deserialize(string text)
        {
            // An unknown key name throws from Enum.Parse here, while BepInEx's Deserialize logs an
            // error and returns an empty shortcut.
            KeyCode[] keys = text.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)).ToArray();
            return new KeyboardShortcut(keys[0], keys.Skip(1).ToArray());
        }
    }
}
