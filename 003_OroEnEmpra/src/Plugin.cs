using BepInEx;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OroEnEmpra
{
    [BepInPlugin("pellatro.oroenempra", "Oro en Empra", "1.0.0")]
    [BepInDependency("LCGoldScrapMod", "2.2.7")]
    public sealed class Plugin : BaseUnityPlugin
    {
        internal const int PesoBase = 5;

        private void Awake()
        {
            new Harmony("pellatro.oroenempra").PatchAll(typeof(Plugin).Assembly);
        }

        /// <summary>
        /// Null gives false; either the planet name or the scene name matches, ignoring case.
        /// </summary>
        internal static bool EsEmpra(SelectableLevel luna)
        {
            return luna != null && (
                string.Equals(luna.PlanetName, "555 Empra", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(luna.sceneName, "EmpraScene", StringComparison.OrdinalIgnoreCase));
        }
    }

    // Inclusión del ítem dorado en la tabla de chatarra de Empra, una vez registrado todo.
    [HarmonyPatch(typeof(RegisterGoldScrap), nameof(RegisterGoldScrap.RegisterGoldScrapModded))]
    internal static class Registro
    {
        private static void Postfix()
        {
            // Solo los ítems inyectados como chatarra; se ignoran los de tienda (isStoreItem).
            HashSet<Item> oro = new HashSet<Item>();
            foreach (ItemData it in GoldScrapPlugin.allGoldGrabbableObjects)
            {
                if (it != null && !it.isStoreItem && it.itemProperties != null)
                    oro.Add(it.itemProperties);
            }

            // StartOfRound.Instance must already exist when the gold scrap registration runs.
            foreach (SelectableLevel luna in StartOfRound.Instance.levels)
            {
                if (!Plugin.EsEmpra(luna) || luna.spawnableScrap == null) continue;

                foreach (SpawnableItemWithRarity e in luna.spawnableScrap)
                {
                    // Only entries already in Empra's table change, each set to PesoBase whatever
                    // its weight was; gold items missing from the table are not added.
                    if (e != null && oro.Contains(e.spawnableItem))
                        e.rarity = Plugin.PesoBase; // escribe el scriptable compartido del juego
                }
            }
        }
    }

    // En Empra la rareza calculada se multiplica por PesoBase.
    [HarmonyPatch(typeof(RarityManager), nameof(RarityManager.CalculateRarity))]
    internal static class Recalculo
    {
        /// <summary>
        /// Harmony binds __1 by position to the second argument of CalculateRarity, so the level
        /// must stay in that slot.
        /// </summary>
        private static void Postfix(SelectableLevel __1, ref int __result)
        {
            if (Plugin.EsEmpra(__1))
                __result = __result * Plugin.PesoBase;
        }
    }
}
