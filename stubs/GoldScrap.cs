// Stand-in for the gold scrap add-on LCGoldScrapMod 2.2.7.
using BepInEx;

[BepInPlugin("LCGoldScrapMod", "GoldScrap", "2.2.7")]
public class GoldScrapPlugin : BaseUnityPlugin
{
	public static List<ItemData> allGoldGrabbableObjects = [];
}

public class ItemData
{
	public Item itemProperties = null!;
	public bool isStoreItem;
}

public static class RegisterGoldScrap
{
	// Adds each gold scrap item, store items aside, to every level's scrap table that lacks it.
	public static void RegisterGoldScrapModded()
	{
		foreach (SelectableLevel level in StartOfRound.Instance.levels)
			foreach (ItemData gold in GoldScrapPlugin.allGoldGrabbableObjects)
				if (!gold.isStoreItem && !level.spawnableScrap.Exists(entry => entry.spawnableItem == gold.itemProperties))
					level.spawnableScrap.Add(new SpawnableItemWithRarity { spawnableItem = gold.itemProperties, rarity = RarityManager.CalculateRarity(gold.itemProperties, level) });
	}
}

public static class RarityManager
{
	// A gold item weighs as the rarest other scrap of the level, 1 when there is none.
	public static int CalculateRarity(Item item, SelectableLevel? level) =>
		level?.spawnableScrap.Where(entry => entry.spawnableItem != item).Select(entry => entry.rarity).DefaultIfEmpty(1).Min() ?? 1;
}
