/*
 * Runs the radar_hover console command through PluginTest's Run in four cases: with nothing aimed
 * at; after spawning a destructible and a location and aiming at the destructible; when aiming at
 * a location whose collider has no network view; and after the local player is removed.
 */
using Xunit;
using Object = UnityEngine.Object;

namespace LorsaVel.RadarLove.Tests
{
    public class HoverTests : PluginTest
    {
        [Fact]
        public void Radar_hover_reports_what_is_under_the_crosshair_and_where_you_stand()
        {
            Assert.Contains("radar_hover: nothing under the crosshair.", Run("console radar_hover"));

            string said = Run("spawn destructible rock_destructible 20 5 CopperOre", "spawn location Runestone_Meadows 0 0",
                "look 20 5", "console radar_hover");
            Assert.Contains("rock_destructible  (gives: CopperOre)", said);
            Assert.Contains("  Custom Pins: rock_destructible=CopperOre", said);
            Assert.Contains("  Components: ZNetView, Destructible", said);
            Assert.Contains("  Destructible: blunt Normal, slash Normal, pierce Normal, chop Normal, pickaxe Normal, tool tier 0", said);
            Assert.Contains("Standing in location: Runestone_Meadows", said);

            // A location's collider sits on a child without a network view; the location is named.
            said = Run("spawn location Crypt2 30 0", "look 30 0", "console radar_hover");
            Assert.Contains("  Custom Pins: Crypt2=", said);

            // This check needs the player gone, so it comes after every other check.
            Object.Destroy(Player.m_localPlayer.gameObject);
            Assert.Contains("radar_hover: no player.", Run("console radar_hover"));
        }
    }
}
