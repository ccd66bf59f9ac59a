// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour as plain C# objects. Engine.cs drives them frame by frame; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		public string name;

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)(Object)Engine.Clone(original as GameObject ?? ((Component)(Object)original).gameObject);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.KeepOnLoad(target as GameObject ?? ((Component)target).gameObject);
		}

		// As in the engine, an object of an unloaded scene compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Compares references only, so a destroyed object is not Equals(null) here, unlike Unity,
		/// where it is.
		/// </summary>
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return id;
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.AddRoot(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				Engine.ActiveChanged(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		// The object itself first, whether active or not, then its children depth first; inactive children
		// only when asked.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			// Unity returns a component only from an active GameObject unless includeInactive is
			// set; this stub returns the object's own component even when it is inactive.
			T own = GetComponent<T>();
			if (own != null)
			{
				return own;
			}
			foreach (Transform child in transform.children)
			{
				if (includeInactive || child.gameObject.activeInHierarchy)
				{
					T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}
	}

	// Positions follow the parent by translation only; rotations compose with the parent's.
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
		}

		/// <summary>
		/// Only the world position is kept across the change; Unity's SetParent also keeps the
		/// world rotation and scale.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			else
			{
				Engine.RemoveRoot(gameObject);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			else
			{
				Engine.AddRoot(gameObject);
			}
			position = world;
		}

		public Vector3 position
		{
			// Unlike Unity, the parent's rotation and scale do not move the child's world
			// position.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so changing it calls no OnEnable or OnDisable, unlike Unity's
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingFor;
		internal float since;
		internal bool stopped;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
