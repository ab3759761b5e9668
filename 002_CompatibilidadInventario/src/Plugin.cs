/*
 * At startup, if both required plugins are loaded at exactly the versions checked, it finds one
 * named transpiler that the second plugin added to PlayerControllerB.DestroyItemInSlot(int) and
 * removes it, leaving every other patch on that method in place.
 */
using BepInEx;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.Reflection;

namespace CompatibilidadInventario {
    [BepInPlugin("lethalpack.compatibilidadinventario", "Compatibilidad del inventario", "1.0.0")]
    [BepInDependency("com.github.teamxiaolan.dawnlib", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("JacobG5.DestroyItemInSlotFix", BepInDependency.DependencyFlags.HardDependency)]
    public sealed class Plugin : BaseUnityPlugin {
        private const string Dawn = "com.github.teamxiaolan.dawnlib";
        private const string Jacob = "JacobG5.DestroyItemInSlotFix";

        private void Awake() {
            // Equals requires an exact version match, so any other version of either plugin skips
            // the whole adjustment.
            if (!Chainloader.PluginInfos[Dawn].Metadata.Version.Equals(new Version(0, 9, 27)) ||
                !Chainloader.PluginInfos[Jacob].Metadata.Version.Equals(new Version(1, 0, 0))) return;

            MethodInfo original = AccessTools.Method(typeof(PlayerControllerB), "DestroyItemInSlot", new Type[] { typeof(int) });
            Patches patches = Harmony.GetPatchInfo(original);
            // Null means the method has no Harmony patches at all, so there is nothing to remove.
            if (patches is null) return;

            foreach (Patch patch in patches.Transpilers) {
                // Both owner and method name must match, so other transpilers from that plugin
                // stay applied.
                if (patch.owner != Jacob || patch.PatchMethod.Name != "FindObjectTranspiler") continue;
                new Harmony("lethalpack.compatibilidadinventario").Unpatch(original, patch.PatchMethod);
                Logger.LogInfo("Inventario preparado con la corrección de DawnLib y sin la sustitución duplicada de JacobG5.");
                // Stops after the first match, so at most one transpiler is removed.
                return;
            }
        }
    }
}
