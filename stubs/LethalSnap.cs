// Stand-in for the camera add-on LethalSnapReborn 1.0.1.
using System.Drawing;
using BepInEx;
using UnityEngine;

namespace LethalSnapProject
{
	[BepInPlugin("LethalSnapReborn", "LethalSnap", "1.0.1")]
	public class LethalSnapPlugin : BaseUnityPlugin;
}

namespace LethalSnapProject.Behaviour
{
	public class PolaroidItem : GrabbableObject
	{
		public Material screenMat = null!;
		public Renderer batteryIndicator = null!;

		public override void Start()
		{
			base.Start();
			screenMat = new Material();
			batteryIndicator = gameObject.AddComponent<Renderer>();
		}

		public void SetScreenColor(Color color) => screenMat.color = color;

		public override void PocketItem() => batteryIndicator.enabled = false;
	}
}
