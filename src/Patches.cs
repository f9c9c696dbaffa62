using HarmonyLib;
using UnityEngine;

namespace LorsaVel.RadarLove
{
    /// <summary>
    /// Each postfix runs after the vanilla Awake or Start, so the component's own fields are
    /// already set up.
    /// </summary>
    [HarmonyPatch(typeof(Location), "Awake")]
    internal static class LocationAwakePatch
    {
        private static void Postfix(Location __instance) => Radar.AddLocation(__instance);
    }

    [HarmonyPatch(typeof(Pickable), "Awake")]
    internal static class PickableAwakePatch
    {
        private static void Postfix(Pickable __instance) => Radar.AddPickable(__instance);
    }

    [HarmonyPatch(typeof(Character), "Awake")]
    internal static class CharacterAwakePatch
    {
        private static void Postfix(Character __instance) => Radar.AddCreature(__instance);
    }

    /// <summary>
    /// Fish are not Characters, so they get their own hook.
    /// </summary>
    [HarmonyPatch(typeof(Fish), "Awake")]
    internal static class FishAwakePatch
    {
        private static void Postfix(Fish __instance) => Radar.AddFish(__instance);
    }

    /// <summary>
    /// Ores that drop through DropOnDestroyed rather than a MineRock.
    /// </summary>
    [HarmonyPatch(typeof(DropOnDestroyed), "Awake")]
    internal static class DropOnDestroyedAwakePatch
    {
        private static void Postfix(DropOnDestroyed __instance) =>
            Radar.AddOre(__instance, __instance.m_dropWhenDestroyed);
    }

    /// <summary>
    /// Destructibles, including those that spawn a mineable piece when destroyed.
    /// </summary>
    [HarmonyPatch(typeof(Destructible), "Awake")]
    internal static class DestructibleAwakePatch
    {
        private static void Postfix(Destructible __instance) => Radar.AddDestructible(__instance);
    }

    /// <summary>
    /// Any other networked object.
    /// </summary>
    [HarmonyPatch(typeof(ZNetView), "Awake")]
    internal static class ZNetViewAwakePatch
    {
        /// <summary>
        /// Fires for objects the hooks above also see, so one object can reach Radar more than
        /// once.
        /// </summary>
        private static void Postfix(ZNetView __instance) => Radar.AddNetworked(__instance);
    }

    /// <summary>
    /// Start rather than Awake for MineRock, with its drop table handed to AddOre.
    /// </summary>
    [HarmonyPatch(typeof(MineRock), "Start")]
    internal static class MineRockStartPatch
    {
        private static void Postfix(MineRock __instance) =>
            Radar.AddOre(__instance, __instance.m_dropItems);
    }

    /// <summary>
    /// MineRock5 keeps its yields in m_dropItems too.
    /// </summary>
    [HarmonyPatch(typeof(MineRock5), "Awake")]
    internal static class MineRock5AwakePatch
    {
        private static void Postfix(MineRock5 __instance) =>
            Radar.AddOre(__instance, __instance.m_dropItems);
    }

    /// <summary>
    /// Pin removal goes through Dismissals first; a radar pin under the pointer is
    /// dismissed and the vanilla removal skipped.
    /// </summary>
    [HarmonyPatch(typeof(Minimap), "RemovePinUnderPointer")]
    internal static class MinimapRemovePinUnderPointerPatch
    {
        internal static readonly System.Reflection.MethodInfo ScreenToWorldPoint =
            AccessTools.Method(typeof(Minimap), "ScreenToWorldPoint");
        internal static readonly System.Reflection.MethodInfo PinInteractRadius =
            AccessTools.PropertyGetter(typeof(Minimap), "PinInteractRadius");

        private static bool Prefix(Minimap __instance)
        {
            // Both private members are reached by reflection, pointer position to world position
            // and the pick radius.
            Vector3 world = (Vector3)ScreenToWorldPoint.Invoke(__instance, new object[] { ZInput.pointerPosition });
            float radius = (float)PinInteractRadius.Invoke(__instance, null);
            // Returning false skips the vanilla removal, so dismissing a radar pin does not also
            // delete a vanilla pin at the same spot.
            return !Dismissals.TryDismiss(__instance, world, radius);
        }
    }

    /// <summary>
    /// Shift and left click keeps the radar pin under the pointer; a plain left click
    /// toggles its cross and lets the vanilla click run.
    /// </summary>
    [HarmonyPatch(typeof(Minimap), "OnMapLeftClick")]
    internal static class MinimapOnMapLeftClickPatch
    {
        private static bool Prefix(Minimap __instance)
        {
            Vector3 world = (Vector3)MinimapRemovePinUnderPointerPatch.ScreenToWorldPoint.Invoke(
                __instance, new object[] { ZInput.pointerPosition });
            float radius = (float)MinimapRemovePinUnderPointerPatch.PinInteractRadius.Invoke(
                __instance, null);
            if ((ZInput.GetKey(KeyCode.LeftShift, true) || ZInput.GetKey(KeyCode.RightShift, true))
                && KeptPins.TryKeep(__instance, world, radius))
            {
                // A successful keep consumes the click: no cross toggle and no vanilla click.
                return false;
            }
            Dismissals.TryToggleCross(__instance, world, radius);
            // Runs whether or not a cross was toggled, so the vanilla left click still happens.
            return true;
        }
    }
}
