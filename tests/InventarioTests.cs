/*
 * Checks that CompatibilidadInventario drops the duplicate DestroyItemInSlot transpiler only for
 * the exact DawnLib and DestroyItemInSlotFix versions it targets. Transpilers returns the Harmony
 * owner id of each transpiler on the game's DestroyItemInSlot.
 */
using Dawn;
using DestroyItemInSlotFix;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

public class InventarioTests
{
	private static string[] Transpilers() => Harmony.GetPatchInfo(AccessTools.Method(typeof(PlayerControllerB), "DestroyItemInSlot")).Transpilers.Select(patch => patch.owner).ToArray();

	[Fact]
	public void RemovesDuplicateFix()
	{
		Assert.Contains("sin la sustitución duplicada de JacobG5.", Host.Load(typeof(CompatibilidadInventario.Plugin), typeof(DawnPlugin), typeof(DestroyItemInSlotFixPlugin)));
		Assert.Equal(["com.github.teamxiaolan.dawnlib"], Transpilers());
		PlayerControllerB player = new GameObject().AddComponent<PlayerControllerB>();
		player.SwitchToItemSlot(2, new GameObject().AddComponent<GrabbableObject>());
		// Destroying must still clear the slot with only DawnLib's replacement of SetActive left.
		player.DestroyItemInSlot(2);
		Assert.Null(player.ItemSlots[2]);
	}

	[Theory]
	[InlineData(typeof(OtherDawn), typeof(DestroyItemInSlotFixPlugin))]
	[InlineData(typeof(DawnPlugin), typeof(OtherFix))]
	public void OtherVersionsKeepBothFixes(Type dawn, Type fix)
	{
		// An empty log means no plug-in was skipped and nothing was reported, and both transpilers
		// stay in place.
		Assert.Empty(Host.Load(dawn, fix, typeof(CompatibilidadInventario.Plugin)));
		Assert.Equal(2, Transpilers().Length);
	}
}
