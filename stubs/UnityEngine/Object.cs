// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour): only what the scripts call. Unity is not on these machines; Engine.cs drives the
// frames that Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones a GameObject with its children and components, or a component's GameObject
		/// (returning the clone's component). Public fields that point inside the original point at
		/// the clone's parts.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
					{
						// Only public fields are copied in this stub, while Unity copies
						// serialized fields, including private ones marked SerializeField.
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						{
							object value = field.GetValue(pair.Key);
							Object mapped;
							if (value is Object && map.TryGetValue((Object)value, out mapped))
							{
								value = mapped;
							}
							field.SetValue(pair.Value, value);
						}
					}
				}
			}
			clone.AwakeAll();
			return (T)map[original];
		}

		private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			// Clones keep the source names in this stub, while Unity adds "(Clone)" to the name of
			// the object it instantiates.
			GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.activeSelf = source.activeSelf;
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform)
			{
				((RectTransform)clone.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
				((RectTransform)clone.transform).anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
			}
			foreach (Component component in source.components)
			{
				if (!(component is Transform))
				{
					map[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType(), true), false);
				}
			}
			foreach (Transform child in source.transform)
			{
				Clone(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		/// <summary>
		/// Destruction takes effect at once in this stub, while Unity's Destroy waits until after
		/// the current frame's Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				foreach (Transform child in gameObject.transform)
				{
					Destroy(child.gameObject);
				}
				foreach (Component component in gameObject.components)
				{
					component.destroyed = true;
				}
				gameObject.transform.SetParent(null, false);
				GameObject.all.Remove(gameObject);
			}
			else if (obj is Component)
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
			// In this stub any object marks its root, while Unity applies DontDestroyOnLoad only
			// to root objects and warns for others.
			gameObject.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in GameObject.all)
			{
				if (gameObject.activeInHierarchy)
				{
					found.AddRange(gameObject.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;

		/// <summary>
		/// As in Unity, naming typeof(RectTransform) gives the object a RectTransform.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			activeSelf = true;
			// Only RectTransform is taken from components in this stub, while Unity adds a
			// component for each listed type.
			Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform(), false);
			all.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf { get; internal set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			AwakeAll();
		}

		public static GameObject Find(string name)
		{
			return all.Find(g => g.name == name && g.activeInHierarchy);
		}

		public T GetComponent<T>() where T : class
		{
			return components.Find(c => c is T) as T;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add(component as T);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Attach((Component)Activator.CreateInstance(typeof(T), true), true);
		}

		internal Component Attach(Component component, bool awake)
		{
			component.gameObject = this;
			components.Add(component);
			if (awake && activeInHierarchy)
			{
				Engine.Awake(component);
			}
			return component;
		}

		internal void AwakeAll()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in components.ToArray())
			{
				Engine.Awake(component);
			}
			foreach (Transform child in transform)
			{
				child.gameObject.AwakeAll();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it calls no OnEnable or OnDisable, as Unity's
		/// enabled property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<KeyValuePair<IEnumerator, int>> coroutines = new List<KeyValuePair<IEnumerator, int>>();

		/// <summary>
		/// Runs the routine to its first yield now; Engine resumes it once a frame from the next
		/// frame on.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				coroutines.Add(new KeyValuePair<IEnumerator, int>(routine, Time.frameCount));
			}
		}
	}
}
