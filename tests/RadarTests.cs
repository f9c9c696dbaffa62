/*
 * Spawns things around the player at the origin and checks the unsaved radar pins that Map lists.
 * It covers range, removal when a thing is picked, destroyed or its kind switched off, grouping of
 * nearby things of one kind, labels that follow settings, and pins from the Custom Pins setting.
 * Settings change either through a 'set' script line or through Set, and Map is read straight
 * after with no rescan step.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LorsaVel.RadarLove.Tests
{
    /// <summary>
    /// What the radar shows: jobs 2 to 5.
    /// </summary>
    public class RadarTests : PluginTest
    {
        [Fact]
        public void Things_in_range_are_pinned_with_their_icon_until_gone()
        {
            string map = Run("spawn rock rock4_copper 20 5 CopperOre", "spawn rock rock4_copper 100 0 CopperOre",
                "spawn pickable Pickable_Mushroom -20 0 Mushroom", "spawn minerock MineRock_Tin 0 30 TinOre",
                "spawn creature Stranger 0 -30", "map");
            Assert.Contains("pin Icon3 '' 20,5 CopperOre - -", map);
            Assert.Contains("pin Icon3 '' -20,0 Mushroom - -", map);
            Assert.Contains("pin Icon3 '' 0,30 TinOre - -", map);
            // An unlisted creature with no icon of its own shows its own name.
            Assert.Contains("pin Icon3 'Stranger' 0,-30 mapicon_pin - -", map);
            // The rock at 100,0 starts out of range. Walking to 80,0 later brings it within 20
            // units and onto the map.
            Assert.DoesNotContain("100,0", map);

            // Each remaining pin goes a different way: picked, destroyed twice, and Tin switched
            // off under 06 - Ores.
            Run("pick -20 0", "destroy 20 5", "destroy 0 -30", "set 06 - Ores Tin false");
            Assert.Empty(Map());
            Assert.Contains("pin Icon3 '' 100,0 CopperOre - -", Run("walk 80 0", "map"));
        }

        [Theory]
        [InlineData("02 - Groups Ores false")]
        [InlineData("01 - General Enabled false")]
        public void A_group_switch_or_the_radar_switch_takes_the_pins_off(string setting)
        {
            // Either the Ores group switch or the master Enabled switch alone clears the copper
            // pin.
            Run("spawn rock rock4_copper 20 5 CopperOre", "set " + setting);
            Assert.Empty(Map());
        }

        [Fact]
        public void Things_of_one_kind_close_together_share_a_pin_and_a_creature_pin_follows_it()
        {
            string map = Run("spawn rock rock4_copper 20 5 CopperOre", "spawn rock rock4_copper 26 8 CopperOre",
                "spawn rock rock4_copper 50 5 CopperOre", "spawn rock MineRock_Tin 22 5 TinOre",
                "spawn creature Boar -15 10 TrophyBoar", "spawn creature Boar -18 12 TrophyBoar", "map");
            // Copper at 20,5 and 26,8 shares one pin labelled 2 at the first rock's spot. Copper
            // at 50,5 is too far to join it, and tin at 22,5, though close, is another kind.
            Assert.Contains("pin Icon3 '2' 20,5 CopperOre", map);
            Assert.Contains("pin Icon3 '' 50,5 CopperOre", map);
            Assert.Contains("pin Icon3 '' 22,5 TinOre", map);
            Assert.Contains("pin Icon3 '2' -15,10 TrophyBoar", map);

            // Creatures use a separate distance: at 1 the two boars split, while the copper rocks
            // stay grouped.
            map = Run("set 01 - General Creature Group Distance 1", "map");
            Assert.Contains("pin Icon3 '' -15,10 TrophyBoar", map);
            Assert.Contains("pin Icon3 '' -18,12 TrophyBoar", map);
            Assert.Contains("pin Icon3 '2' 20,5 CopperOre", map);

            // After one boar moves to -30,30, a 'wait 0' step is enough for its pin to follow.
            Object.FindObjectsOfType<Humanoid>().First(h => h.name == "Boar(Clone)").transform.position = new Vector3(-30f, 0f, 30f);
            Assert.Contains("pin Icon3 '' -30,30 TrophyBoar", Run("wait 0", "map"));
        }

        [Fact]
        public void Labels_follow_the_settings_as_soon_as_they_change()
        {
            string map = Run("spawn rock rock4_copper 20 5 CopperOre", "spawn dungeon Crypt2 0 40 $location_forestcrypt",
                "spawn object MyRock 30 -20", "set 11 - Custom Custom Pins MyRock=TinOre=Mine", "map");
            Assert.Contains("pin Icon3 '' 20,5 CopperOre", map);
            Assert.Contains("pin Icon3 'Burial Chambers' 0,40 SurtlingCore", map);
            Assert.Contains("pin Icon3 '' 30,-20 TinOre", map);

            // Each Set is followed straight by Map, so labels must change when the setting
            // changes.
            Set("01 - General", "Show Dungeon Names", false);
            Assert.Contains("pin Icon3 '' 0,40 SurtlingCore", Map());
            Set("01 - General", "Show Custom Names", true);
            Assert.Contains("pin Icon3 'Mine' 30,-20 TinOre", Map());
            // Show Labels names the ore and still shows the dungeon name, even though Show Dungeon
            // Names was turned off above.
            Set("01 - General", "Show Labels", true);
            map = Map();
            Assert.Contains("pin Icon3 'Copper' 20,5 CopperOre", map);
            Assert.Contains("pin Icon3 'Burial Chambers' 0,40 SurtlingCore", map);
        }

        [Fact]
        public void Custom_pins_rescan_what_is_loaded_with_the_given_icon_and_name()
        {
            // The plain object gets no pin until Custom Pins names it. The object already loaded
            // is then pinned with TrophyBoar as its icon and 'Spooky Thing' as its label.
            Assert.Empty(Run("spawn object MyThing 10 10", "map"));
            Run("set 01 - General Show Labels true", "set 11 - Custom Custom Pins MyThing=TrophyBoar=Spooky Thing");
            Assert.Contains("pin Icon3 'Spooky Thing' 10,10 TrophyBoar - -", Map());
        }

        [Fact]
        public void A_custom_pin_without_an_icon_takes_the_things_own_or_shows_its_name()
        {
            // Set first, so the networked hook meets the pickable before its own hook does.
            string map = Run("set 11 - Custom Custom Pins Pickable_Odd, MyThing",
                "spawn pickable Pickable_Odd -10 10 OddBerry", "spawn object MyThing 10 10", "map");
            // Pickable_Odd is named without an icon and keeps its own OddBerry icon. MyThing has
            // no icon of its own, so it falls back to mapicon_pin labelled with its name.
            Assert.Contains("pin Icon3 '' -10,10 OddBerry - -", map);
            Assert.Contains("pin Icon3 'MyThing' 10,10 mapicon_pin - -", map);
        }
    }
}
