// Stand-in for the DawnLib add-on 0.9.27.
using GameNetcodeStuff;
using HarmonyLib;
using BepInEx;
using UnityEngine;

namespace Dawn;

[BepInPlugin("com.github.teamxiaolan.dawnlib", "DawnLib", "0.9.27")]
public class DawnPlugin : BaseUnityPlugin
{
	private void Awake() => new Harmony("com.github.teamxiaolan.dawnlib").Patch(AccessTools.Method(typeof(PlayerControllerB), "DestroyItemInSlot"), transpiler: new(typeof(DawnPlugin), nameof(Transpiler)));

	private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) =>
		Transpilers.MethodReplacer(instructions, AccessTools.Method(typeof(GameObject), nameof(GameObject.SetActive)), AccessTools.Method(typeof(DawnPlugin), nameof(SetActive)));

	private static void SetActive(GameObject item, bool value)
	{
		if (item) item.SetActive(value);
	}
}
