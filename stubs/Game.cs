// Stand-in for the game.
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

public class GrabbableObject : NetworkBehaviour
{
	public Transform? parentObject;

	public virtual void Start() => parentObject = transform.parent;

	public virtual void PocketItem() { }
}

public class StartOfRound : NetworkBehaviour
{
	public static StartOfRound Instance = null!;

	public SelectableLevel[] levels = [];
	public Transform elevatorTransform = null!;
	public Transform propsContainer = null!;

	private void Awake() => Instance = this;
}

public class SelectableLevel : ScriptableObject
{
	public string PlanetName = "";
	public string sceneName = "";
	public List<SpawnableItemWithRarity> spawnableScrap = [];
}

public class SpawnableItemWithRarity
{
	public Item spawnableItem = null!;
	public int rarity;
}

public class Item : ScriptableObject;

namespace GameNetcodeStuff
{
	public class PlayerControllerB : NetworkBehaviour
	{
		public StartOfRound playersManager = null!;
		public bool isInElevator;
		public GrabbableObject?[] ItemSlots = new GrabbableObject?[4];
		public int currentItemSlot;

		public void GrabObjectServerRpc(NetworkObject grabbedObject, ulong clientId) => grabbedObject.ChangeOwnership(clientId);

		public void SwitchToItemSlot(int slot, GrabbableObject? fillSlotWithItem = null)
		{
			if (fillSlotWithItem) ItemSlots[slot] = fillSlotWithItem;
			currentItemSlot = slot;
		}

		/// <summary>
		/// Only hides the slot's item and empties the slot, unlike the game's method, which also
		/// updates carry weight and the HUD.
		/// </summary>
		public void DestroyItemInSlot(int itemSlot)
		{
			ItemSlots[itemSlot]!.gameObject.SetActive(false);
			ItemSlots[itemSlot] = null;
		}
	}
}
