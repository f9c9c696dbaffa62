// Stand-in for the game's own classes (global namespace), which can't be had here: plain versions
// doing what the game does for the members the plug-in calls, and the fields a host fills the way
// the game's prefabs and its player would (local player, hover object, world UID, pointer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    public string m_name = "";

    // Not inlined into Player.Awake, so a patch on it fires for players too.
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Awake()
    {
    }
}

public class Humanoid : Character
{
}

public class Player : Humanoid
{
    public static Player m_localPlayer;

    public Dictionary<string, string> m_customData = new();

    /// <summary>What the crosshair rests on, set by a host.</summary>
    public GameObject m_hovering;
    public Character m_hoveringCreature;

    protected override void Awake() => base.Awake();

    public GameObject GetHoverObject() => m_hovering;

    public Character GetHoverCreature() => m_hoveringCreature;

    /// <summary>Shows a message on the screen; here, a line on standard output.</summary>
    public void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null)
        => Console.WriteLine($"[{type}] {msg}" + (icon ? $" (icon {icon.name})" : ""));

    private bool TakeInput() => true;
}

public class MessageHud
{
    public enum MessageType
    {
        TopLeft = 1,
        Center = 2,
    }
}

public class Location : MonoBehaviour
{
    public float m_exteriorRadius = 10f;

    private void Awake()
    {
    }

    /// <summary>The location whose exterior radius holds the point, or null.</summary>
    public static Location GetLocation(Vector3 point, bool checkDungeons = true)
        => UnityEngine.Object.FindObjectsOfType<Location>()
            .FirstOrDefault(l => Utils.DistanceXZ(point, l.transform.position) < l.m_exteriorRadius);
}

public class Teleport : MonoBehaviour
{
    public string m_enterText = "";
}

public class Pickable : MonoBehaviour
{
    public GameObject m_itemPrefab;
    public bool m_picked;

    private void Awake()
    {
    }
}

public class Fish : MonoBehaviour
{
    private void Awake()
    {
    }
}

public class ZNetView : MonoBehaviour
{
    private void Awake()
    {
    }
}

public class HitData
{
    public enum DamageModifier
    {
        Normal,
        Resistant,
        Weak,
        Immune,
    }

    public struct DamageModifiers
    {
        public DamageModifier m_blunt, m_slash, m_pierce, m_chop, m_pickaxe;
    }
}

public class DropTable
{
    public struct DropData
    {
        public GameObject m_item;
    }

    public List<DropData> m_drops = new();
}

public class Destructible : MonoBehaviour
{
    public HitData.DamageModifiers m_damages;
    public int m_minToolTier;
    public GameObject m_spawnWhenDestroyed;

    private void Awake()
    {
    }
}

public class DropOnDestroyed : MonoBehaviour
{
    public DropTable m_dropWhenDestroyed = new();

    private void Awake()
    {
    }
}

public class MineRock : MonoBehaviour
{
    public DropTable m_dropItems = new();
    public HitData.DamageModifiers m_damageModifiers;
    public int m_minToolTier;

    private void Start()
    {
    }
}

public class MineRock5 : MonoBehaviour
{
    public DropTable m_dropItems = new();
    public HitData.DamageModifiers m_damageModifiers;
    public int m_minToolTier;

    private void Awake()
    {
    }
}

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public enum ItemType
        {
            Material,
            Trophy,
        }

        public class SharedData
        {
            public string m_name = "";
            public ItemType m_itemType;
            public Sprite[] m_icons = new Sprite[0];
        }

        public SharedData m_shared = new();
    }

    public ItemData m_itemData = new();
}

public class CharacterDrop : MonoBehaviour
{
    public class Drop
    {
        public GameObject m_prefab;
    }

    public List<Drop> m_drops = new();
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance { get; private set; }

    public List<GameObject> m_items = new();

    private void Awake() => instance = this;

    public GameObject GetItemPrefab(string name) => m_items.FirstOrDefault(item => item && item.name == name);
}

public class ZNet : MonoBehaviour
{
    public static ZNet instance { get; private set; }

    /// <summary>The loaded world's UID, set by a host.</summary>
    public long m_worldUID;

    private void Awake() => instance = this;

    public long GetWorldUID() => m_worldUID;
}

public struct Vector2s
{
    public short x, y;

    public Vector2s(int x, int y)
    {
        this.x = (short)x;
        this.y = (short)y;
    }
}

public class ZoneSystem
{
    /// <summary>The 64 m zone holding the point; zone 0,0 is centred on the origin.</summary>
    public static Vector2s GetZone(Vector3 point)
        => new(Mathf.FloorToInt((point.x + 32f) / 64f), Mathf.FloorToInt((point.z + 32f) / 64f));
}

public static class ZInput
{
    public static Vector3 pointerPosition => Input.mousePosition;

    public static bool GetKey(KeyCode key, bool logWarning = true) => Input.GetKey(key);
}

public static class Utils
{
    public static float DistanceXZ(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x, dz = a.z - b.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }
}

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance { get; private set; }

    private void Awake() => instance = this;
}

public class Localization
{
    public static Localization instance { get; } = new();

    private readonly Dictionary<string, string> m_translations = new();

    public void AddWord(string key, string value) => m_translations[key] = value;

    /// <summary>Puts the words it holds in place of $tokens; unknown tokens stay as they are.</summary>
    public string Localize(string text)
        => Regex.Replace(text, @"\$(\w+)", m => m_translations.TryGetValue(m.Groups[1].Value, out string word) ? word : m.Value);
}

/// <summary>The in-game console: commands register themselves by name, lines print to standard output.</summary>
public class Terminal : MonoBehaviour
{
    public class ConsoleEventArgs
    {
        public string[] Args;
        public Terminal Context;
    }

    public delegate void ConsoleEvent(ConsoleEventArgs args);

    public class ConsoleCommand
    {
        public readonly string Command;
        public readonly string Description;
        private readonly ConsoleEvent _action;

        public ConsoleCommand(string command, string description, ConsoleEvent action)
        {
            Command = command;
            Description = description;
            _action = action;
            commands[command] = this;
        }

        public void RunAction(ConsoleEventArgs args) => _action(args);
    }

    public static readonly Dictionary<string, ConsoleCommand> commands = new(StringComparer.OrdinalIgnoreCase);

    public void AddString(string text) => Console.WriteLine(text);

    /// <summary>Runs a line typed into the console.</summary>
    public void TryRunCommand(string text)
    {
        string[] args = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
            return;
        if (commands.TryGetValue(args[0], out ConsoleCommand command))
            command.RunAction(new ConsoleEventArgs { Args = args, Context = this });
        else
            AddString("Unknown command " + args[0]);
    }
}

namespace Splatform
{
    public struct PlatformUserID
    {
    }
}

public class Minimap : MonoBehaviour
{
    public static Minimap instance { get; private set; }

    public enum PinType
    {
        Icon0,
        Icon1,
        Icon2,
        Icon3,
        Icon4,
        Boss,
    }

    public class PinData
    {
        public string m_name;
        public PinType m_type;
        public Sprite m_icon;
        public Vector3 m_pos;
        public bool m_save;
        public bool m_checked;
        public RectTransform m_uiElement;
        public Image m_iconElement;
    }

    public class SpriteData
    {
        public PinType m_name;
        public Sprite m_icon;
    }

    public class LocationSpriteData
    {
        public string m_name;
        public Sprite m_icon;
    }

    public List<SpriteData> m_icons = new();
    public List<LocationSpriteData> m_locationIcons = new();
    private readonly List<PinData> m_pins = new();
#pragma warning disable CS0414 // read by the plug-in through reflection
    private bool m_hasGenerated;
#pragma warning restore CS0414

    private void Awake() => instance = this;

    // Stands in for generating the world map, which the game does once the map exists.
    private void Start() => m_hasGenerated = true;

    public PinData AddPin(Vector3 pos, PinType type, string name, bool save, bool isChecked, long ownerID = 0L,
        Splatform.PlatformUserID author = default)
    {
        var ui = new GameObject("pin");
        ui.transform.parent = transform;
        var pin = new PinData
        {
            m_name = name, m_type = type, m_pos = pos, m_save = save, m_checked = isChecked,
            m_icon = m_icons.FirstOrDefault(s => s.m_name == type)?.m_icon,
            m_uiElement = ui.AddComponent<RectTransform>(),
        };
        m_pins.Add(pin);
        return pin;
    }

    public void RemovePin(PinData pin)
    {
        if (pin.m_uiElement)
            Destroy(pin.m_uiElement.gameObject);
        m_pins.Remove(pin);
    }

    /// <summary>The pointer's x and y read as world x and z: the map is laid flat, one unit a metre.</summary>
    private Vector3 ScreenToWorldPoint(Vector3 mousePos) => new(mousePos.x, 0f, mousePos.y);

    private float PinInteractRadius => 5f;

    private PinData PinUnder(bool ownOnly)
    {
        Vector3 pos = ScreenToWorldPoint(ZInput.pointerPosition);
        return m_pins.Where(p => (!ownOnly || p.m_save) && Utils.DistanceXZ(pos, p.m_pos) < PinInteractRadius)
            .OrderBy(p => Utils.DistanceXZ(pos, p.m_pos)).FirstOrDefault();
    }

    /// <summary>Right-click: removes the player's own pin under the pointer.</summary>
    private void RemovePinUnderPointer()
    {
        PinData pin = PinUnder(true);
        if (pin != null)
            RemovePin(pin);
    }

    /// <summary>Left-click: crosses out, or uncrosses, the pin under the pointer.</summary>
    private void OnMapLeftClick()
    {
        PinData pin = PinUnder(false);
        if (pin != null)
            pin.m_checked = !pin.m_checked;
    }
}
