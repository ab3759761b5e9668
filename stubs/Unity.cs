// Stand-in for the Unity engine.
using HarmonyLib;

namespace UnityEngine;

public class Object
{
	public string name = "";

	/// <summary>
	/// Only null is false here; Unity also treats destroyed objects as false.
	/// </summary>
	public static implicit operator bool(Object? o) => o is not null;
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; } = null!;
	public Transform transform => gameObject.transform;

	public Component? GetComponent(Type type) => gameObject.GetComponent(type);
}

public class Behaviour : Component
{
	public bool enabled = true;
	public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour;

public class GameObject : Object
{
	private readonly List<Component> components = [];

	public GameObject(string name = "")
	{
		this.name = name;
		transform = AddComponent<Transform>();
	}

	public Transform transform { get; }
	public bool activeSelf { get; private set; } = true;
	public bool activeInHierarchy => activeSelf && (transform.parent is not { } parent || parent.gameObject.activeInHierarchy);

	public void SetActive(bool value) => activeSelf = value;

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component AddComponent(Type type)
	{
		Component component = (Component)Activator.CreateInstance(type)!;
		component.gameObject = this;
		components.Add(component);
		// Awake runs at once even when inactive, unlike Unity, which waits for activation; nothing
		// here calls Start.
		AccessTools.Method(type, "Awake")?.Invoke(component, null);
		return component;
	}

	public Component? GetComponent(Type type) => components.Find(type.IsInstanceOfType);
}

public class Transform : Component
{
	public Transform? parent { get; private set; }

	public void SetParent(Transform? parent, bool worldPositionStays) => this.parent = parent;
}

public class Renderer : Component
{
	public bool enabled { get; set; } = true;
}

public class Material : Object
{
	public System.Drawing.Color color;
}

public class ScriptableObject : Object;
