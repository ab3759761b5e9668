/*
 * Makes a camera item from another plugin work when it is picked up straight into a player's
 * inventory. Harmony patches let its Start run at most once per instance, and let the grab and
 * slot-switch paths run Start early, after moving the object under an active container. Other
 * patches skip screen coloring when the screen material is absent, and route the battery indicator
 * toggle through a null check. Patches are installed only when the dependency's version is exactly
 * 1.0.1. Both transpilers throw unless they find exactly one target call, so patching fails
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace PolaroidInventario;

[BepInPlugin("pellatro.polaroidinventario", "Compatibilidad de la Polaroid", "1.0.0")]
[BepInDependency("LethalSnapReborn", BepInDependency.DependencyFlags.HardDependency)]
public sealed class Plugin : BaseUnityPlugin
{
	private static Type? cameraType;
	private static ManualLogSource log = null!;
	/// <summary>
	/// Records instances whose Start has completed; weak keys let destroyed items be collected
	/// without removing them.
	/// </summary>
	private static readonly ConditionalWeakTable<GrabbableObject, object> started = new();
	private static readonly MethodInfo transfer = AccessTools.Method(typeof(NetworkObject), nameof(NetworkObject.ChangeOwnership), [typeof(ulong)])!;
	private static readonly MethodInfo setEnabled = AccessTools.PropertySetter(typeof(Renderer), nameof(Renderer.enabled))!;

	private void Awake()
	{
		PluginInfo dependency = Chainloader.PluginInfos["LethalSnapReborn"];
		// Any other version returns before log and cameraType are set, so no patch is installed
		// and nothing reads them.
		if (!dependency.Metadata.Version.Equals(new Version(1, 0, 1))) return;
		log = Logger;
		// Passing true makes GetType throw when the type is missing, instead of returning null.
		cameraType = dependency.Instance.GetType().Assembly.GetType("LethalSnapProject.Behaviour.PolaroidItem", true)!;
		Harmony harmony = new("pellatro.polaroidinventario");
		harmony.Patch(AccessTools.DeclaredMethod(cameraType, "Start")!, prefix: Patch(nameof(BeforeStart)), postfix: Patch(nameof(AfterStart)));
		harmony.Patch(AccessTools.DeclaredMethod(cameraType, "SetScreenColor")!, prefix: Patch(nameof(ScreenExists)));
		harmony.Patch(AccessTools.DeclaredMethod(cameraType, "PocketItem")!, transpiler: Patch(nameof(GuardBatteryIndicator)));
		harmony.Patch(AccessTools.Method(typeof(PlayerControllerB), "GrabObjectServerRpc")!, transpiler: Patch(nameof(PrepareAcceptedGrab)));
		harmony.Patch(AccessTools.Method(typeof(PlayerControllerB), "SwitchToItemSlot")!, prefix: Patch(nameof(PrepareReceivedItem)));
		Logger.LogInfo("Compatibilidad de la Polaroid instalada para LethalSnapReborn 1.0.1.");
	}

	private static HarmonyMethod Patch(string name) => new(typeof(Plugin), name);
	/// <summary>
	/// Returning false makes Harmony skip the original Start; PrepareCamera also uses this as an
	/// "already started" test.
	/// </summary>
	private static bool BeforeStart(GrabbableObject __instance) => !started.TryGetValue(__instance, out _);
	private static void AfterStart(GrabbableObject __instance, bool __runOriginal)
	{
		// Keep original lifecycle intact unless this instance was already complete.
		if (__runOriginal) started.GetOrCreateValue(__instance);
	}

	/// <summary>
	/// Replaces the single ChangeOwnership call with TransferAcceptedItem. The stack already holds
	/// the NetworkObject and client id, and the inserted ldarg_0 adds the player instance as the
	/// third argument.
	/// </summary>
	private static IEnumerable<CodeInstruction> PrepareAcceptedGrab(IEnumerable<CodeInstruction> instructions)
	{
		int seen = 0;
		foreach (CodeInstruction instruction in instructions)
		{
			if (instruction.Calls(transfer))
			{
				seen++;
				// Moving labels keeps any branch that targeted the removed call landing on the new
				// first instruction.
				yield return new CodeInstruction(OpCodes.Ldarg_0).MoveLabelsFrom(instruction);
				yield return new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(Plugin), nameof(TransferAcceptedItem)));
				continue;
			}
			yield return instruction;
		}
		// The check runs after enumeration; the exception makes Harmony's patch fail rather than
		// install an altered method.
		if (seen != 1) throw new InvalidOperationException("Unexpected ownership transfer in GrabObjectServerRpc.");
	}

	private static void TransferAcceptedItem(NetworkObject networkObject, ulong clientId, PlayerControllerB player)
	{
		// Reproduce Start's parent selection while the reference is still readable.
		if (networkObject.GetComponent(cameraType!) is GrabbableObject item && item) PrepareCamera(player, item);
		// Non-camera items fail the component test above and go straight to the ownership change.
		networkObject.ChangeOwnership(clientId);
	}

	private static void PrepareReceivedItem(PlayerControllerB __instance, GrabbableObject fillSlotWithItem)
	{
		if (fillSlotWithItem && fillSlotWithItem.GetType() == cameraType) PrepareCamera(__instance, fillSlotWithItem);
	}

	private static void PrepareCamera(PlayerControllerB player, GrabbableObject item)
	{
		if (!item.IsSpawned) return;
		// Start reads parentObject once. Choose the same container it would choose by the
		// time the accepted item is processed, without activating an idle generic item.
		GameObject go = item.gameObject;
		Transform? parent = go.transform.parent;
		// Reparents only when both the item and its parent are inactive. For example, a player in
		// the elevator moves it under elevatorTransform, keeping its world position.
		if (!go.activeInHierarchy && parent && !parent!.gameObject.activeInHierarchy && player.playersManager)
		{
			Transform target = player.isInElevator ? player.playersManager.elevatorTransform : player.playersManager.propsContainer;
			if (target && target.gameObject.activeInHierarchy) go.transform.SetParent(target, true);
		}
		if (!go.activeSelf) go.SetActive(true);
		// The call goes through the patched Start, so the postfix records the instance and Unity's
		// own later Start is skipped.
		if (!item.isActiveAndEnabled || !BeforeStart(item)) return;
		try { item.Start(); }
		catch (Exception error) { log.LogWarning("La Polaroid no pudo inicializarse al recogerla: " + error); }
	}

	/// <summary>
	/// Unity's object-to-bool conversion is false for a missing or destroyed material, and a false
	/// prefix skips SetScreenColor.
	/// </summary>
	private static bool ScreenExists(Material ___screenMat) => ___screenMat;
	private static void SetIndicator(Renderer indicator, bool enabled)
	{
		// Preserve the vanilla indicator whenever its component exists.
		if (indicator) indicator.enabled = enabled;
	}

	private static IEnumerable<CodeInstruction> GuardBatteryIndicator(IEnumerable<CodeInstruction> instructions)
	{
		int seen = 0;
		foreach (CodeInstruction instruction in instructions)
		{
			if (instruction.Calls(setEnabled))
			{
				seen++;
				// SetIndicator takes the renderer and bool already on the stack, so only the call
				// target changes; mutating the instruction in place keeps its labels.
				instruction.opcode = OpCodes.Call;
				instruction.operand = AccessTools.Method(typeof(Plugin), nameof(SetIndicator));
			}
			yield return instruction;
		}
		if (seen != 1) throw new InvalidOperationException("Unexpected battery indicator in PolaroidItem.PocketItem.");
	}
}
