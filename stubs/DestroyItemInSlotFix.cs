// Stand-in for the DestroyItemInSlotFix add-on 1.0.0.
using GameNetcodeStuff;
using HarmonyLib;
using BepInEx;
using UnityEngine;

namespace DestroyItemInSlotFix;

[BepInPlugin("JacobG5.DestroyItemInSlotFix", "DestroyItemInSlotFix", "1.0.0")]
public class DestroyItemInSlotFixPlugin : BaseUnityPlugin
{
	private void Awake() => new Harmony("JacobG5.DestroyItemInSlotFix").Patch(AccessTools.Method(typeof(PlayerControllerB), "DestroyItemInSlot"), transpiler: new(typeof(DestroyItemInSlotFixPlugin), nameof(FindObjectTranspiler)));

	private static IEnumerable<CodeInstruction> FindObjectTranspiler(IEnumerable<CodeInstruction> instructions) =>
		Transpilers.MethodReplacer(instructions, AccessTools.Method(typeof(GameObject), nameof(GameObject.SetActive)), AccessTools.Method(typeof(DestroyItemInSlotFixPlugin), nameof(Hide)));

	private static void Hide(GameObject item, bool value)
	{
		if (item) item.SetActive(value);
	}
}
