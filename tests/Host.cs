/*
 * Gives the tests a fresh plug-in load with captured console output, plus look-alike plug-ins that
 * reuse real GUIDs under other versions. Load clears patches, sends Console output to a
 * StringWriter and runs the loader, so any warning from the loader or a plug-in comes back as the
 * returned string. The theory checks that a plug-in whose dependency is missing or too old is
 * dropped.
 */
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Same GUID as the camera plug-in at 1.0.2, so tests can check behaviour tied to 1.0.1 alone.
/// </summary>
[BepInPlugin("LethalSnapReborn", "LethalSnap", "1.0.2")]
public class OtherCamera : LethalSnapProject.LethalSnapPlugin;

[BepInPlugin("com.github.teamxiaolan.dawnlib", "DawnLib", "0.9.28")]
public class OtherDawn : Dawn.DawnPlugin;

[BepInPlugin("JacobG5.DestroyItemInSlotFix", "DestroyItemInSlotFix", "1.0.1")]
public class OtherFix : DestroyItemInSlotFix.DestroyItemInSlotFixPlugin;

/// <summary>
/// The test expects this GoldScrap version to be too old for OroEnEmpra, so the loader skips
/// OroEnEmpra.
/// </summary>
[BepInPlugin("LCGoldScrapMod", "GoldScrap", "2.2.6")]
public class OldGold : GoldScrapPlugin;

public class Host
{
	// A fresh game start, without earlier tests' patches; returns the log.
	internal static string Load(params Type[] pluginTypes)
	{
		new Harmony("tests").UnpatchAll();
		StringWriter log = new();
		Console.SetOut(log);
		Chainloader.Start(pluginTypes);
		return log.ToString();
	}

	[Theory]
	[InlineData(typeof(Dawn.DawnPlugin), typeof(CompatibilidadInventario.Plugin))]
	[InlineData(typeof(DestroyItemInSlotFix.DestroyItemInSlotFixPlugin), typeof(CompatibilidadInventario.Plugin))]
	[InlineData(typeof(OroEnEmpra.Plugin))]
	[InlineData(typeof(OldGold), typeof(OroEnEmpra.Plugin))]
	public void SkipsPluginWithoutItsAddOns(params Type[] pluginTypes)
	{
		Assert.Contains("Skipping", Load(pluginTypes));
		// Each case holds exactly one type whose dependency fails, so one entry fewer than types
		// is registered.
		Assert.Equal(pluginTypes.Length - 1, Chainloader.PluginInfos.Count);
	}
}
