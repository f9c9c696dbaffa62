/*
 * Checks what plug-in loading leaves behind, and tests two of Catalog's lookup rules directly. The
 * load test reads the written config file for every section header and a few saved values, then
 * asserts Harmony patches under RadarLovePlugin.Guid and a registered radar_hover command. The
 * custom-pin test ends by parsing the bound setting again, because each ParseCustom call replaces
 * the whole map.
 */
using System.IO;
using HarmonyLib;
using Xunit;

namespace LorsaVel.RadarLove.Tests
{
    public class LoadTests : PluginTest
    {
        [Fact]
        public void Loading_writes_every_section_keeps_saved_values_patches_and_registers_the_command()
        {
            string file = File.ReadAllText(ConfigPath);
            foreach (string section in new[]
                     {
                         "01 - General", "02 - Groups", "03 - Creatures (Meadows)", "03 - Creatures (Other)", "04 - Fish",
                         "05 - Pickables", "06 - Ores", "07 - Dungeons", "08 - Points of Interest", "09 - Locations",
                         "10 - Dungeon Pins", "11 - Custom",
                     })
            {
                Assert.Contains($"[{section}]", file);
            }
            Assert.Contains("Boar = true", file);
            Assert.Contains("Other Creatures = true", file);
            Assert.Contains("Keep Pin Key = P + LeftShift", file);
            Assert.Contains("Pot Shards = true", file);
            Assert.True(Harmony.HasAnyPatches(RadarLovePlugin.Guid));
            Assert.True(Terminal.commands.ContainsKey("radar_hover"));
        }

        [Fact]
        public void Custom_pins_split_on_both_separators_trim_and_let_a_later_duplicate_win()
        {
            // Entries split on ';' and ',' and are trimmed, and empty entries drop out. 'beehive =
            // QueenBee = Bees' gives icon QueenBee and name Bees. 'troll=Tar' is replaced by the
            // later 'TROLL==', which has no icon and the name TROLL. '=Nothing' has no key, so it
            // adds nothing.
            Catalog.ParseCustom(" beehive = QueenBee = Bees ;;troll=Tar, =Nothing,TROLL== ");
            Assert.Equal("QueenBee", Catalog.CustomFor("Beehive").IconItem);
            Assert.Equal("Bees", Catalog.CustomFor("beehive").Display);
            Assert.Null(Catalog.CustomFor("troll").IconItem);
            Assert.Equal("TROLL", Catalog.CustomFor("troll").Display);
            Assert.Null(Catalog.CustomFor("Nothing"));

            // Each call starts the map afresh.
            Catalog.ParseCustom("troll");
            Assert.Null(Catalog.CustomFor("beehive"));
            Catalog.ParseCustom(RadarLovePlugin.Settings.CustomPins.Value);
        }

        [Fact]
        public void Creatures_listed_come_first_then_patterns_at_either_end_then_the_catch_all()
        {
            Assert.Equal("Cultist", Catalog.Creature("Fenring_Cultist").Display);
            Assert.Null(Catalog.Creature("fenring_cultist_hildir_nochains"));
            Assert.Null(Catalog.Creature("Boar_summoned"));
            Assert.Null(Catalog.Creature("gd_king"));
            // Assert.Same requires the shared catch-all instance itself to come back, not merely
            // an equal one.
            Assert.Same(Catalog.OtherCreatures, Catalog.Creature("gd_king_minion"));
        }
    }
}
