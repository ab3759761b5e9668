/*
 * Checks that OroEnEmpra lowers gold scrap's spawn weight only on Empra and scales
 * RarityManager.CalculateRarity for gold there. Each test reloads both plug-ins and fills the gold
 * list with one ordinary gold item and one store item, leaving bolt out. Level builds a level with
 * gold 30, store gold 20 and bolt 40.
 */
using UnityEngine;

public class OroTests
{
	private readonly Item gold = new(), store = new(), bolt = new();

	public OroTests()
	{
		Host.Load(typeof(GoldScrapPlugin), typeof(OroEnEmpra.Plugin));
		GoldScrapPlugin.allGoldGrabbableObjects.Clear();
		GoldScrapPlugin.allGoldGrabbableObjects.AddRange([new() { itemProperties = gold }, new() { itemProperties = store, isStoreItem = true }]);
	}

	private SelectableLevel Level(string planet, string scene) => new()
	{
		PlanetName = planet,
		sceneName = scene,
		spawnableScrap = [new() { spawnableItem = gold, rarity = 30 }, new() { spawnableItem = store, rarity = 20 }, new() { spawnableItem = bolt, rarity = 40 }],
	};

	/// <summary>
	/// Empra is matched by planet name regardless of case or by scene name; only the ordinary gold
	/// entry changes, from 30 to 5, while store gold, bolt and the other level keep theirs.
	/// </summary>
	[Theory]
	[InlineData("555 empra", "Level")]
	[InlineData("Moon", "EMPRASCENE")]
	public void GoldScrapWeighsFiveOnEmpra(string planet, string scene)
	{
		SelectableLevel empra = Level(planet, scene), other = Level("41 Experimentation", "Level1");
		StartOfRound round = new GameObject().AddComponent<StartOfRound>();
		round.levels = [empra, other];
		RegisterGoldScrap.RegisterGoldScrapModded();
		Assert.Equal([5, 20, 40], empra.spawnableScrap.ConvertAll(entry => entry.rarity));
		Assert.Equal([30, 20, 40], other.spawnableScrap.ConvertAll(entry => entry.rarity));
	}

	[Fact]
	public void CalculateRarityFiveTimesOnEmpra()
	{
		// 100 is five times the 20 given for a planet named plain Empra, so that name does not
		// count as Empra here; with no level the result is 1.
		Assert.Equal(100, RarityManager.CalculateRarity(gold, Level("555 Empra", "")));
		Assert.Equal(20, RarityManager.CalculateRarity(gold, Level("Empra", "")));
		Assert.Equal(1, RarityManager.CalculateRarity(gold, null));
	}
}
