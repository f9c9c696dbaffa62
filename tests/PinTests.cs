/*
 * Scripts player actions through Run and reads pins back from Map. Each pin line gives its type,
 * label, position, icon, a crossed mark and a saved mark, with '-' where a mark is absent.
 * Dismissing, crossing out, keeping and dungeon auto-pinning are each checked. Their records are
 * read from CustomData under lorsavel.radarlove keys, and a relog shows they persist.
 */
using UnityEngine;
using Xunit;

namespace LorsaVel.RadarLove.Tests
{
    /// <summary>
    /// What the player does with the pins: jobs 6 to 12.
    /// </summary>
    public class PinTests : PluginTest
    {
        [Fact]
        public void Right_clicking_twice_dismisses_a_whole_group_for_good()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre", "spawn rock rock4_copper 26 8 CopperOre");
            // With confirmation on, the first right-click only warns. The rocks at 20,5 and 26,8
            // share one pin labelled '2', and the warning counts both.
            Assert.Contains("[Center] Right-click again to remove these 2 pins", Run("right-click 20 5"));
            Assert.Contains("pin Icon3 '2' 20,5", Map());
            // A second click inside the window removes both pins, and the relog shows the
            // dismissal is stored rather than just hidden.
            Assert.Empty(Run("right-click 20 5", "map"));
            Assert.Empty(Run("relog", "map"));
        }

        [Fact]
        public void The_confirm_window_runs_out_and_can_be_switched_off()
        {
            // After 'wait 4' the earlier click no longer counts, so this click warns again instead
            // of dismissing. The rock at 60,0 has its own pin, so the warning names a single
            // Copper pin.
            Run("spawn rock rock4_copper 20 5 CopperOre", "spawn rock rock4_copper 60 0 CopperOre", "right-click 20 5", "wait 4");
            Assert.Contains("Right-click again to remove the Copper pin", Run("right-click 20 5"));
            Assert.Contains("20,5", Map());
            string said = Run("set 01 - General Confirm Before Dismiss false", "right-click 60 0", "map");
            Assert.DoesNotContain("60,0", said);
            Assert.DoesNotContain("Right-click again", said);
        }

        [Fact]
        public void The_players_own_pin_under_the_pointer_wins_over_a_radar_pin()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre");
            // The player's own pin lies 1 unit from the radar pin, and the click goes to it. The
            // player's pin is deleted, no warning appears, and the radar pin stays.
            Minimap.instance.AddPin(new Vector3(21f, 0f, 5f), Minimap.PinType.Icon3, "mine", true, false);
            Assert.DoesNotContain("Right-click again", Run("right-click 20 5"));
            string map = Map();
            Assert.DoesNotContain("mine", map);
            Assert.Contains("pin Icon3 '' 20,5 CopperOre - -", map);
        }

        [Fact]
        public void Restore_brings_back_dismissed_pins_and_switches_itself_off()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre", "set 01 - General Confirm Before Dismiss false", "right-click 20 5");
            Assert.Empty(Map());
            // Turning restore on brings the pin back at once, and the setting then reads false
            // again, so it acts as a one-shot switch.
            Assert.Contains("pin Icon3 '' 20,5 CopperOre", Run("set 01 - General Restore Dismissed Pins true", "map"));
            Assert.False(RadarLovePlugin.Settings.RestoreDismissed.Value);
        }

        [Fact]
        public void Left_click_crosses_a_pin_out_and_back_across_relogs()
        {
            // The crossed mark survives a relog, and a second left-click clears it.
            Assert.Contains("pin Icon3 '' 20,5 CopperOre crossed -", Run("spawn rock rock4_copper 20 5 CopperOre", "click 20 5", "map"));
            Assert.Contains("pin Icon3 '' 20,5 CopperOre crossed -", Run("relog", "map"));
            Assert.Contains("pin Icon3 '' 20,5 CopperOre - -", Run("click 20 5", "map"));
        }

        [Fact]
        public void Shift_click_keeps_a_radar_pin_as_a_saved_pin()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre", "set 01 - General Show Labels true");
            // With labels on, the kept pin carries the name Copper and is saved, and no unsaved
            // copy stays behind.
            Assert.Contains("[TopLeft] Copper pinned to map (icon CopperOre)", Run("shift-click 20 5"));
            string map = Map();
            Assert.Contains("pin Icon3 'Copper' 20,5 CopperOre - saved", map);
            Assert.DoesNotContain("- -", map);
        }

        [Fact]
        public void The_keep_key_keeps_what_you_look_at_else_the_nearest_else_your_position()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre", "spawn rock MineRock_Tin 10 0 TinOre", "look 20 5");
            // The first press keeps the copper that is looked at. The second keeps the nearest
            // thing left, the tin at 10,0. The third finds nothing, so it pins the player's spot
            // at 0,0 with the plain mapicon_pin icon.
            Assert.Contains("[TopLeft] Copper pinned to map", Run("key"));
            Assert.Contains("[TopLeft] Tin pinned to map", Run("key"));
            Assert.Contains("[TopLeft] Your position pinned to map", Run("key"));
            Assert.Contains("pin Icon3 '' 0,0 mapicon_pin - saved", Map());
        }

        [Fact]
        public void Kept_pins_get_their_icon_back_after_a_relog_and_lose_their_record_when_deleted()
        {
            Run("spawn rock rock4_copper 20 5 CopperOre", "shift-click 20 5");
            Assert.Contains("pin Icon3 '' 20,5 CopperOre - saved", Run("relog", "map"));
            // The player deletes the kept pin, and the radar shows the rock again.
            Assert.Contains("pin Icon3 '' 20,5 CopperOre - -", Run("right-click 20 5", "map"));
            // Deleting the saved pin also removes its kept record.
            Assert.False(CustomData.ContainsKey("lorsavel.radarlove.kept.1"));
        }

        [Fact]
        public void Dismissing_or_keeping_a_group_stores_every_members_spot()
        {
            Run("set 01 - General Confirm Before Dismiss false",
                "spawn rock rock4_copper 20 5 CopperOre", "spawn rock rock4_copper 26 8 CopperOre",
                "spawn rock MineRock_Tin -20 5 TinOre", "spawn rock MineRock_Tin -26 8 TinOre",
                "right-click 20 5", "shift-click -20 5", "set 01 - General Group Distance 1");
            // Group Distance drops to 1 only after both actions. The records must therefore hold
            // the second members at 26,8 and -26,8, or those would reappear as separate unsaved
            // pins.
            Assert.Contains("Copper@26,8", CustomData["lorsavel.radarlove.dismissed.1"]);
            Assert.Contains("Tin@-26,8", CustomData["lorsavel.radarlove.kept.1"]);
            Assert.DoesNotContain("- -", Map());
        }

        [Fact]
        public void Reaching_a_dungeon_pins_it_once_and_hides_its_radar_marker()
        {
            Assert.Contains("pin Icon3 'Burial Chambers' 50,0 SurtlingCore - -", Run("spawn dungeon Crypt2 50 0 $location_forestcrypt", "map"));
            // Walking to 35,0, 15 units from the entrance, turns the marker into a saved Boss pin
            // and removes the radar pin.
            Assert.Contains("[TopLeft] Burial Chambers pinned to map (icon SurtlingCore)", Run("walk 35 0"));
            string map = Map();
            Assert.Contains("pin Boss 'Burial Chambers' 50,0 SurtlingCore - saved", map);
            Assert.DoesNotContain("Icon3", map);
            // Leaving and returning gives no second message, so a dungeon is auto-pinned only
            // once.
            Assert.DoesNotContain("pinned", Run("walk 0 0", "walk 35 0"));
            Assert.Contains("pin Boss '' 50,0 SurtlingCore - saved", Run("set 01 - General Show Dungeon Names false", "map"));
        }

        [Fact]
        public void Older_dungeon_records_are_upgraded_and_read_back_after_a_relog()
        {
            // A saved pin and an entrance, each with a record from before records held a position.
            CustomData["lorsavel.radarlove.dungeon.1.1.0"] = "SurtlingCore|Burial Chambers";
            CustomData["lorsavel.radarlove.dungeon.1.0.1"] = "SurtlingCore|Burial Chambers";
            Minimap.instance.AddPin(new Vector3(60f, 0f, 0f), Minimap.PinType.Boss, "Burial Chambers", true, false);
            Run("spawn dungeon Crypt2 0 60 $location_forestcrypt");
            // Both records are rewritten as icon|x|z|name. The saved pin's record takes the Boss
            // pin's 60,0, and the entrance's record takes the entrance's 0,60.
            Assert.Equal("SurtlingCore|60|0|Burial Chambers", CustomData["lorsavel.radarlove.dungeon.1.1.0"]);
            Assert.Equal("SurtlingCore|0|60|Burial Chambers", CustomData["lorsavel.radarlove.dungeon.1.0.1"]);

            Assert.Contains("pin Boss 'Burial Chambers' 60,0 SurtlingCore - saved", Run("relog", "map"));
            // An entrance that has a record is not pinned again; its radar marker only goes.
            string said = Run("walk 0 45", "map");
            Assert.DoesNotContain("pinned", said);
            Assert.DoesNotContain("0,60", said);
        }

        [Fact]
        public void Discover_distance_sets_the_reach_and_a_saved_pin_nearby_blocks_auto_pinning()
        {
            Run("set 10 - Dungeon Pins Discover Distance 0", "spawn dungeon Crypt2 50 0 $location_forestcrypt",
                "spawn dungeon Crypt2 -50 0 $location_forestcrypt");
            // With Discover Distance 0, 12 units from the entrance at 50,0 is out of reach and 9
            // units is within it.
            Assert.DoesNotContain("pinned", Run("walk 38 0"));
            Assert.Contains("Burial Chambers pinned to map", Run("walk 41 0"));
            // A saved pin 5 units from the western entrance stops that entrance being auto-pinned,
            // even with the player standing on it.
            Minimap.instance.AddPin(new Vector3(-45f, 0f, 0f), Minimap.PinType.Icon3, "", true, false);
            Assert.DoesNotContain("pinned", Run("walk -50 0"));
            Assert.DoesNotContain("pin Boss 'Burial Chambers' -50,0", Map());
        }
    }
}
