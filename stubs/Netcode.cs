// Stand-in for Unity Netcode.
using UnityEngine;

namespace Unity.Netcode;

public class NetworkObject : MonoBehaviour
{
	public bool IsSpawned { get; set; }
	public ulong OwnerClientId { get; private set; }

	/// <summary>
	/// Sets the owner outright, without Netcode's server-only and spawned checks.
	/// </summary>
	public void ChangeOwnership(ulong newOwnerClientId) => OwnerClientId = newOwnerClientId;
}

public class NetworkBehaviour : MonoBehaviour
{
	public bool IsSpawned => GetComponent(typeof(NetworkObject)) is NetworkObject networkObject && networkObject.IsSpawned;
}
