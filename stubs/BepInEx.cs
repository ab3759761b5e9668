// Stand-in for the BepInEx loader.
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
	public class BepInPlugin(string GUID, string Name, string Version) : Attribute
	{
		public string GUID { get; } = GUID;
		public string Name { get; } = Name;
		public Version Version { get; } = new(Version);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInDependency(string DependencyGUID, BepInDependency.DependencyFlags Flags = BepInDependency.DependencyFlags.HardDependency) : Attribute
	{
		public enum DependencyFlags { HardDependency = 1 }

		public BepInDependency(string DependencyGUID, string MinimumDependencyVersion) : this(DependencyGUID) => MinimumVersion = new(MinimumDependencyVersion);

		public string DependencyGUID { get; } = DependencyGUID;
		public DependencyFlags Flags { get; } = Flags;
		public Version MinimumVersion { get; } = new();
	}

	public abstract class BaseUnityPlugin : MonoBehaviour
	{
		protected BaseUnityPlugin() => Logger = new(GetType().GetCustomAttribute<BepInPlugin>()!.Name);

		protected ManualLogSource Logger { get; }
	}

	public class PluginInfo
	{
		public BepInPlugin Metadata = null!;
		public BaseUnityPlugin Instance = null!;
	}
}

namespace BepInEx.Bootstrap
{
	public static class Chainloader
	{
		public static Dictionary<string, PluginInfo> PluginInfos { get; } = [];

		// Loads the plug-in types afresh, each after those it depends on.
		public static void Start(params Type[] pluginTypes)
		{
			// Unlike BepInEx, whose Chainloader.Start takes no arguments and finds plug-ins on
			// disk, this stub loads only the types passed in.
			PluginInfos.Clear();
			HashSet<Type> seen = [];
			void Load(Type type)
			{
				if (!seen.Add(type)) return;
				BepInPlugin metadata = type.GetCustomAttribute<BepInPlugin>()!;
				foreach (BepInDependency dependency in type.GetCustomAttributes<BepInDependency>())
				{
					foreach (Type other in pluginTypes.Where(other => other.GetCustomAttribute<BepInPlugin>()!.GUID == dependency.DependencyGUID)) Load(other);
					if (dependency.Flags.HasFlag(BepInDependency.DependencyFlags.HardDependency) &&
						(!PluginInfos.TryGetValue(dependency.DependencyGUID, out PluginInfo? loaded) || loaded.Metadata.Version < dependency.MinimumVersion))
					{
						new ManualLogSource("BepInEx").LogWarning($"Skipping {metadata.Name}: it needs {dependency.DependencyGUID} {dependency.MinimumVersion}");
						return;
					}
				}
				PluginInfo info = new() { Metadata = metadata };
				PluginInfos[metadata.GUID] = info;
				info.Instance = (BaseUnityPlugin)new GameObject(metadata.Name).AddComponent(type);
			}
			foreach (Type type in pluginTypes) Load(type);
		}
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource(string sourceName)
	{
		public void LogInfo(object data) => Log("Info", data);
		public void LogWarning(object data) => Log("Warning", data);

		private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
	}
}
