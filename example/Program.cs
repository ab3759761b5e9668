// The host's part: a round, the loader with the add-ons and plug-ins, then the game's calls.
using System.Drawing;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using HarmonyLib;
using LethalSnapProject.Behaviour;
using Unity.Netcode;
using UnityEngine;

// Only gold goes into GoldScrapPlugin.allGoldGrabbableObjects, so it counts as gold scrap and bolt
// does not.
Item gold = new() { name = "Golden bolt" }, bolt = new() { name = "Bolt" };
GoldScrapPlugin.allGoldGrabbableObjects.Add(new() { itemProperties = gold });
StartOfRound round = new GameObject().AddComponent<StartOfRound>();
// Both levels give gold rarity 30; the tests expect RegisterGoldScrapModded to turn only the Empra
// entry into 5.
round.levels = [
	new() { PlanetName = "555 Empra", spawnableScrap = [new() { spawnableItem = gold, rarity = 30 }, new() { spawnableItem = bolt, rarity = 40 }] },
	new() { PlanetName = "41 Experimentation", spawnableScrap = [new() { spawnableItem = gold, rarity = 30 }] }];
round.elevatorTransform = new GameObject("Elevator").transform;
round.propsContainer = new GameObject("Props").transform;
PlayerControllerB player = new GameObject().AddComponent<PlayerControllerB>();
player.playersManager = round;
// In the elevator, the tests expect a grabbed idle camera to move under elevatorTransform rather
// than propsContainer.
player.isInElevator = true;

// The loader loads each listed type's dependencies before it, so this order need not follow
// dependency order.
Chainloader.Start(typeof(PolaroidInventario.Plugin), typeof(CompatibilidadInventario.Plugin), typeof(OroEnEmpra.Plugin),
	typeof(LethalSnapProject.LethalSnapPlugin), typeof(Dawn.DawnPlugin), typeof(DestroyItemInSlotFix.DestroyItemInSlotFixPlugin), typeof(GoldScrapPlugin));

// A camera idle in an inactive container, grabbed before its Start ran.
GameObject idle = new("Idle items"), cameraObject = new();
idle.SetActive(false);
cameraObject.SetActive(false);
// Nothing calls Start here, so screenMat and batteryIndicator stay null until something starts the
// camera.
cameraObject.transform.SetParent(idle.transform, true);
NetworkObject networkObject = cameraObject.AddComponent<NetworkObject>();
// The tests show an unspawned camera is left idle when grabbed.
networkObject.IsSpawned = true;
PolaroidItem camera = cameraObject.AddComponent<PolaroidItem>();
player.GrabObjectServerRpc(networkObject, 1);
// screenMat is set only in Start, so its truth shows whether the grab started the camera.
Console.WriteLine($"Polaroid grabbed: parent {camera.transform.parent!.gameObject.name}, active {cameraObject.activeSelf}, owner {networkObject.OwnerClientId}, started {(bool)camera.screenMat}");
camera.SetScreenColor(Color.Red);
camera.PocketItem();
Console.WriteLine($"Polaroid screen {camera.screenMat.color.Name}, battery indicator on {camera.batteryIndicator.enabled}");

// With DawnLib, DestroyItemInSlotFix and CompatibilidadInventario loaded, the tests expect only
// DawnLib's transpiler to remain.
foreach (Patch patch in Harmony.GetPatchInfo(AccessTools.Method(typeof(PlayerControllerB), "DestroyItemInSlot")).Transpilers)
	Console.WriteLine($"DestroyItemInSlot transpiler: {patch.owner} {patch.PatchMethod.Name}");
player.SwitchToItemSlot(0, camera);
player.DestroyItemInSlot(0);
Console.WriteLine($"Slot 0 after DestroyItemInSlot: {(player.ItemSlots[0] ? "full" : "empty")}");

RegisterGoldScrap.RegisterGoldScrapModded();
foreach (SelectableLevel level in round.levels)
	Console.WriteLine($"{level.PlanetName}: {string.Join(", ", level.spawnableScrap.Select(entry => $"{entry.spawnableItem.name} {entry.rarity}"))}; gold CalculateRarity {RarityManager.CalculateRarity(gold, level)}");
