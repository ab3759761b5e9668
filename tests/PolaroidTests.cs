/*
 * Checks PolaroidInventario's handling of LethalSnap cameras that are idle, inactive under an
 * inactive container and never started. Each test loads LethalSnap 1.0.1 with the plug-in and
 * builds a player whose round has an elevator and a props container; Idle makes an inactive item
 * under the inactive idle object with a NetworkObject, and Grab sends the server grab for client 7
 * and returns the new owner. An accepted grab or slot switch of a spawned idle camera is expected
 * to reparent, start and activate it, while other items stay as they were.
 */
using System.Drawing;
using GameNetcodeStuff;
using LethalSnapProject;
using LethalSnapProject.Behaviour;
using Unity.Netcode;
using UnityEngine;

public class PolaroidTests
{
	private readonly PlayerControllerB player = new GameObject().AddComponent<PlayerControllerB>();
	private readonly StartOfRound round = new GameObject().AddComponent<StartOfRound>();
	private readonly GameObject idle = new();

	public PolaroidTests()
	{
		Host.Load(typeof(LethalSnapPlugin), typeof(PolaroidInventario.Plugin));
		player.playersManager = round;
		round.elevatorTransform = new GameObject().transform;
		round.propsContainer = new GameObject().transform;
		// With the container inactive, a child is never active in the hierarchy even once its own
		// activeSelf is set.
		idle.SetActive(false);
	}

	private T Idle<T>(bool spawned = true) where T : GrabbableObject
	{
		GameObject item = new();
		item.transform.SetParent(idle.transform, true);
		item.SetActive(false);
		item.AddComponent<NetworkObject>().IsSpawned = spawned;
		return item.AddComponent<T>();
	}

	private ulong Grab(GrabbableObject item)
	{
		NetworkObject networkObject = (NetworkObject)item.GetComponent(typeof(NetworkObject))!;
		player.GrabObjectServerRpc(networkObject, 7);
		return networkObject.OwnerClientId;
	}

	[Fact]
	public void LoadsOnlyForCamera101()
	{
		Assert.Contains("instalada para LethalSnapReborn 1.0.1.", Host.Load(typeof(LethalSnapPlugin), typeof(PolaroidInventario.Plugin)));
		Assert.Empty(Host.Load(typeof(OtherCamera), typeof(PolaroidInventario.Plugin)));
		// After the 1.0.2 load an idle camera's screenMat is still null, so SetScreenColor throws.
		Assert.Throws<NullReferenceException>(() => Idle<PolaroidItem>().SetScreenColor(Color.Red));
	}

	[Fact]
	public void CameraMethodsWithoutAndAfterOneStart()
	{
		PolaroidItem camera = Idle<PolaroidItem>();
		// With the plug-in loaded, these calls on an unstarted camera are expected not to throw
		// despite null screenMat and batteryIndicator.
		camera.SetScreenColor(Color.Red);
		camera.PocketItem();
		camera.Start();
		Material screen = camera.screenMat;
		// The stub's Start makes a new Material each time, so keeping the same one means the
		// second call did not run it again.
		camera.Start();
		Assert.Same(screen, camera.screenMat);
		camera.SetScreenColor(Color.Red);
		camera.PocketItem();
		Assert.Equal(Color.Red, camera.screenMat.color);
		Assert.False(camera.batteryIndicator.enabled);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AcceptedGrabPreparesIdleCamera(bool inElevator)
	{
		player.isInElevator = inElevator;
		PolaroidItem camera = Idle<PolaroidItem>();
		Assert.Equal(7ul, Grab(camera));
		// parentObject is copied from transform.parent in Start, so this shows the camera was
		// reparented before being started.
		Assert.Same(inElevator ? round.elevatorTransform : round.propsContainer, camera.parentObject);
		Assert.True(camera.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AcceptedGrabLeavesOthers()
	{
		// An unspawned camera and a plain item still change owner to 7 but stay inactive.
		foreach (GrabbableObject item in new[] { Idle<PolaroidItem>(spawned: false), Idle<GrabbableObject>() })
		{
			Assert.Equal(7ul, Grab(item));
			Assert.False(item.gameObject.activeSelf);
		}
		// The player is not in the elevator, so the target is the props container; with it
		// inactive the camera stays under idle and unstarted.
		round.propsContainer.gameObject.SetActive(false);
		PolaroidItem camera = Idle<PolaroidItem>();
		Grab(camera);
		Assert.Same(idle.transform, camera.transform.parent);
		Assert.Null(camera.screenMat);
	}

	[Fact]
	public void ReceivedCameraIsPrepared()
	{
		PolaroidItem camera = Idle<PolaroidItem>();
		GrabbableObject other = Idle<GrabbableObject>();
		// Putting an idle camera into a slot prepares it as a grab does; the plain item in slot 1
		// stays inactive.
		player.SwitchToItemSlot(0, camera);
		player.SwitchToItemSlot(1, other);
		Assert.Same(round.propsContainer, camera.parentObject);
		Assert.False(other.gameObject.activeSelf);
	}
}
