// Stand-in for the Unity engine, which is not rebuilt: only the members that this project calls, and
// PlayFrame in place of the engine's frame loop.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's base object: a destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		bool destroyed;

		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
		}

		static bool Alive(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object lhs, Object rhs)
		{
			return Alive(lhs) || Alive(rhs) ? ReferenceEquals(lhs, rhs) : true;
		}

		public static bool operator !=(Object lhs, Object rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object obj)
		{
			return this == obj as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component
	{
	}

	public static class Time
	{
		public static float deltaTime;
	}

	/// <summary>
	/// An object in the scene with its components; PlayFrame plays one frame for all of them.
	/// </summary>
	public class GameObject : Object
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
		public string name;

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			scene.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		// The engine finds Update by reflection, since scripts keep it private.
		public static void PlayFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (GameObject go in scene.ToArray())
			{
				if (go == null || !go.activeSelf)
				{
					continue;
				}
				foreach (MonoBehaviour behaviour in go.components.ToArray())
				{
					if (behaviour != null)
					{
						behaviour.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
					}
				}
			}
		}
	}
}
