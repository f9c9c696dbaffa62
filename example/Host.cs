using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using LorsaVel.RadarLove;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The example host: does what BepInEx and the game do around the plug-in, on the stand-ins in
/// stubs/, one command a line. The player's messages and the console's lines print as they come.
/// </summary>
public class Host
{
    /// <summary>
    /// The words for the enter-text tokens the example's dungeons use.
    /// </summary>
    private static readonly Dictionary<string, string> Words = new()
    {
        ["location_forestcrypt"] = "Burial Chambers",
        ["location_sunkencrypt"] = "Sunken Crypt",
        ["location_forestcave"] = "Troll Cave",
        ["location_mountaincave"] = "Frost Caves",
    };

    private readonly GameObject _main;
    private readonly ObjectDB _db;
    private readonly Terminal _terminal;
    private readonly GameCamera _camera;
    private Minimap _map;
    private Player _player;

    /// <summary>
    /// Everything spawned, with how it was spawned, so a relog can spawn it again.
    /// </summary>
    private readonly List<(GameObject Go, string Kind, string Prefab, string Item)> _spawned = new();

    /// <summary>
    /// Starts a world with an item prefab for each name given; spawns add the items they name.
    /// </summary>
    public Host(params string[] items)
    {
        _main = new GameObject("_GameMain");
        _main.AddComponent<ZNet>().m_worldUID = 1;
        _db = _main.AddComponent<ObjectDB>();
        _terminal = _main.AddComponent<Terminal>();
        _camera = new GameObject("Main Camera").AddComponent<GameCamera>();
        foreach (string item in items)
            Item(item);
        foreach (var word in Words)
            Localization.instance.AddWord(word.Key, word.Value);
        StartMap(Enumerable.Empty<Minimap.PinData>());
        StartPlayer(new Dictionary<string, string>(), default);
    }

    private static RadarLovePlugin Plugin => Object.FindObjectsOfType<RadarLovePlugin>().First();

    /// <summary>
    /// As BepInEx does: a GameObject with the plug-in added, whose Awake binds the config, patches
    /// the game and registers the command.
    /// </summary>
    public void LoadPlugin() => new GameObject("BepInEx_Manager").AddComponent<RadarLovePlugin>();

    /// <summary>
    /// Runs one command, then a frame.
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "spawn":
                Spawn(words[1], words[2], At(words, 3), words.Length > 5 ? words[5] : null);
                break;
            case "walk":
                _player.transform.position = _camera.transform.position = At(words, 1);
                break;
            case "look":
                Look(At(words, 1));
                break;
            case "pick":
                Nearest(At(words, 1), go => go.GetComponent<Pickable>()).GetComponent<Pickable>().m_picked = true;
                break;
            case "destroy":
                Object.Destroy(Nearest(At(words, 1), go => true));
                break;
            case "click":
                Click("OnMapLeftClick", At(words, 1));
                break;
            case "shift-click":
                Input.held.Add(KeyCode.LeftShift);
                Click("OnMapLeftClick", At(words, 1));
                Input.held.Remove(KeyCode.LeftShift);
                break;
            case "right-click":
                Click("RemovePinUnderPointer", At(words, 1));
                break;
            case "key":
                // Shift held and P pressed for one frame.
                Input.held.Add(KeyCode.LeftShift);
                Input.pressedThisFrame.Add(KeyCode.P);
                Frame();
                Input.held.Remove(KeyCode.LeftShift);
                return;
            case "console":
                _terminal.TryRunCommand(rest);
                break;
            case "set":
                Set(rest);
                break;
            case "wait":
                Time.time += float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "relog":
                Relog();
                break;
            case "map":
                foreach (Minimap.PinData pin in Pins(_map))
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "pin {0} '{1}' {2:0.##},{3:0.##} {4} {5} {6}",
                        pin.m_type, pin.m_name, pin.m_pos.x, pin.m_pos.z, pin.m_icon ? pin.m_icon.name : "-",
                        pin.m_checked ? "crossed" : "-", pin.m_save ? "saved" : "-"));
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Frame();
    }

    /// <summary>
    /// Logs out and saves the config.
    /// </summary>
    public void End()
    {
        Plugin.Config.Save();
        foreach (var thing in _spawned)
            Object.Destroy(thing.Go);
        Object.Destroy(_player.gameObject);
        Object.Destroy(_map.gameObject);
        Object.Destroy(_camera.gameObject);
        Object.Destroy(_main);
    }

    private static void Frame()
    {
        Time.time += 0.02f;
        Plugin.gameObject.SendMessage("Update");
        Input.pressedThisFrame.Clear();
    }

    private static Vector3 At(string[] words, int i)
        => new(float.Parse(words[i], CultureInfo.InvariantCulture), 0f, float.Parse(words[i + 1], CultureInfo.InvariantCulture));

    private static List<Minimap.PinData> Pins(Minimap map)
        => (List<Minimap.PinData>)typeof(Minimap).GetField("m_pins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);

    /// <summary>
    /// Built the way the game's prefab would be: filled in while inactive, then woken.
    /// </summary>
    private GameObject Spawn(string kind, string prefab, Vector3 pos, string item)
    {
        var go = new GameObject(prefab + "(Clone)");
        go.SetActive(false);
        go.transform.position = pos;
        // A location's collider sits on a child mesh without a network view, as in the game's prefabs.
        GameObject body = go;
        if (kind == "location" || kind == "dungeon")
        {
            body = new GameObject("Mesh");
            body.transform.parent = go.transform;
            body.transform.position = pos;
        }
        else
            go.AddComponent<ZNetView>();
        body.AddComponent<SphereCollider>().radius = 1f;
        switch (kind)
        {
            case "rock":
                go.AddComponent<MineRock5>().m_dropItems = Drops(item);
                break;
            case "minerock":
                go.AddComponent<MineRock>().m_dropItems = Drops(item);
                break;
            case "drops":
                go.AddComponent<DropOnDestroyed>().m_dropWhenDestroyed = Drops(item);
                break;
            case "destructible":
                var rock = new GameObject(prefab + "_frac");
                rock.SetActive(false);
                rock.AddComponent<MineRock5>().m_dropItems = Drops(item);
                go.AddComponent<Destructible>().m_spawnWhenDestroyed = rock;
                break;
            case "pickable":
                go.AddComponent<Pickable>().m_itemPrefab = Item(item);
                break;
            case "creature":
                go.AddComponent<Humanoid>().m_name = prefab;
                if (item != null)
                    go.AddComponent<CharacterDrop>().m_drops.Add(new CharacterDrop.Drop { m_prefab = Item(item) });
                break;
            case "fish":
                go.AddComponent<Fish>();
                go.AddComponent<ItemDrop>().m_itemData.m_shared.m_icons = new[] { new Sprite(prefab) };
                break;
            case "object":
                break;
            case "location":
                go.AddComponent<Location>();
                break;
            case "dungeon":
                go.AddComponent<Location>();
                var entrance = new GameObject("Entrance");
                entrance.transform.parent = go.transform;
                entrance.AddComponent<Teleport>().m_enterText = item;
                break;
            default:
                Console.WriteLine("unknown kind: " + kind);
                Object.Destroy(go);
                return null;
        }
        _spawned.Add((go, kind, prefab, item));
        go.SetActive(true);
        return go;
    }

    private DropTable Drops(string item)
    {
        var table = new DropTable();
        if (item != null)
            table.m_drops.Add(new DropTable.DropData { m_item = Item(item) });
        return table;
    }

    /// <summary>
    /// The item prefab of that name, made on first use with a sprite named after it.
    /// </summary>
    private GameObject Item(string name)
    {
        GameObject prefab = _db.GetItemPrefab(name);
        if (prefab)
            return prefab;
        prefab = new GameObject(name);
        prefab.SetActive(false);
        ItemDrop.ItemData.SharedData shared = prefab.AddComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_name = name;
        shared.m_icons = new[] { new Sprite(name) };
        shared.m_itemType = name.StartsWith("Trophy") ? ItemDrop.ItemData.ItemType.Trophy : ItemDrop.ItemData.ItemType.Material;
        _db.m_items.Add(prefab);
        return prefab;
    }

    private GameObject Nearest(Vector3 pos, Func<GameObject, bool> match)
        => _spawned.Where(s => s.Go && match(s.Go)).OrderBy(s => Utils.DistanceXZ(pos, s.Go.transform.position))
            .Select(s => s.Go).FirstOrDefault();

    private void Look(Vector3 pos)
    {
        GameObject target = Nearest(pos, go => true);
        // As the game does, the hover object is the one holding the collider the crosshair meets.
        _player.m_hovering = target ? target.GetComponentsInChildren<Collider>()[0].gameObject : null;
        _player.m_hoveringCreature = target ? target.GetComponent<Character>() : null;
        if (target)
            _camera.transform.forward = (target.transform.position - _camera.transform.position).normalized;
    }

    /// <summary>
    /// On the open map: the pointer over that world spot, then the map's own click method.
    /// </summary>
    private void Click(string method, Vector3 pos)
    {
        Input.mousePosition = new Vector3(pos.x, pos.z, 0f);
        typeof(Minimap).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_map, null);
    }

    /// <summary>
    /// As a config manager does: "SECTION KEY VALUE", the longest section and key that fit.
    /// </summary>
    private static void Set(string text)
    {
        ConfigFile config = Plugin.Config;
        ConfigDefinition setting = config.Keys
            .Where(d => text == $"{d.Section} {d.Key}" || text.StartsWith($"{d.Section} {d.Key} "))
            .OrderByDescending(d => d.Key.Length).FirstOrDefault();
        if (setting == null)
        {
            Console.WriteLine("no such setting: " + text);
            return;
        }
        config[setting].SetSerializedValue(text.Substring(setting.Section.Length + setting.Key.Length + 1).Trim());
    }

    /// <summary>
    /// The map and its own icons; the saved pins come back, each on its type's sprite.
    /// </summary>
    private void StartMap(IEnumerable<Minimap.PinData> saved)
    {
        var go = new GameObject("Minimap");
        go.SetActive(false);
        _map = go.AddComponent<Minimap>();
        _map.m_icons.Add(new Minimap.SpriteData { m_name = Minimap.PinType.Icon3, m_icon = new Sprite("mapicon_pin") });
        foreach (string location in new[] { "Runestone_Meadows", "Crypt2", "TrollCave02" })
            _map.m_locationIcons.Add(new Minimap.LocationSpriteData { m_name = location, m_icon = new Sprite("mapicon_" + location) });
        go.SetActive(true);
        foreach (Minimap.PinData pin in saved)
            _map.AddPin(pin.m_pos, pin.m_type, pin.m_name, true, pin.m_checked);
    }

    private void StartPlayer(Dictionary<string, string> customData, Vector3 pos)
    {
        var go = new GameObject("Player(Clone)");
        go.SetActive(false);
        go.transform.position = _camera.transform.position = pos;
        go.AddComponent<SphereCollider>();
        _player = go.AddComponent<Player>();
        _player.m_customData = customData;
        go.SetActive(true);
        Player.m_localPlayer = _player;
    }

    /// <summary>
    /// Out and back in: a new player with the same data, a new map with only the saved pins, and
    /// the world's objects spawned again where they are.
    /// </summary>
    private void Relog()
    {
        var saved = Pins(_map).Where(p => p.m_save).ToList();
        var world = _spawned.Where(s => s.Go).ToList();
        Vector3 pos = _player.transform.position;
        Object.Destroy(_map.gameObject);
        Object.Destroy(_player.gameObject);
        _spawned.Clear();
        StartMap(saved);
        StartPlayer(_player.m_customData, pos);
        foreach (var thing in world)
        {
            Pickable pickable = thing.Go.GetComponent<Pickable>();
            bool picked = pickable && pickable.m_picked;
            Object.Destroy(thing.Go);
            GameObject again = Spawn(thing.Kind, thing.Prefab, thing.Go.transform.position, thing.Item);
            if (picked)
                again.GetComponent<Pickable>().m_picked = true;
        }
    }
}
