// Stand-in for the Unity engine's player loop: loaded scenes and objects kept across loads, the script
// lifecycle (Awake, OnEnable, Start, Update), Invoke, coroutines, trigger events, scene loads and Instantiate.
// The host registers how each scene is built, loads the first one and calls Frame once per 1/60 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs one frame in this order: Start for behaviours not yet started, physics, Update, Invokes
	/// that are due, coroutines, and then any requested scene swap. Unlike Unity, unloading a scene
	/// in SwapScene or clearing everything in Reset only marks objects and components destroyed.
	/// Neither OnDisable nor OnDestroy is called for them, whereas Unity calls both when objects
	/// are unloaded.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<GameObject> keptRoots = new List<GameObject>();
		static List<GameObject> sceneRoots = new List<GameObject>();
		static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static int? pendingScene;
		static bool loading;

		public static int LoadedScene { get; private set; } = -1;

		// Exceptions thrown by scripts are printed and counted, and the frame goes on, as in the engine.
		public static int Errors { get; private set; }

		public static void Reset(int seed)
		{
			foreach (GameObject root in AllRoots())
			{
				Destroy(root);
			}
			keptRoots.Clear();
			sceneRoots = new List<GameObject>();
			invokes.Clear();
			coroutines.Clear();
			pendingScene = null;
			LoadedScene = -1;
			Errors = 0;
			Time.Reset();
			Input.Reset();
			Random.Reset(seed);
			Physics.Reset();
			PlayerPrefs.Load();
			AudioListener.volume = 1f;
			Application.QuitRequested = false;
		}

		public static void RegisterScene(int index, Action build)
		{
			builders[index] = build;
		}

		public static void LoadFirstScene(int index)
		{
			pendingScene = index;
			SwapScene();
		}

		internal static void RequestScene(int index)
		{
			pendingScene = index;
		}

		public static void Frame()
		{
			Time.Advance();
			List<MonoBehaviour> behaviours = Behaviours(true);
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.started && Live(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			if (Time.deltaTime > 0f)
			{
				Physics.Step();
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.started && Live(behaviour))
				{
					Call(behaviour, "Update");
				}
			}
			RunInvokes();
			RunCoroutines();
			Input.EndFrame();
			if (pendingScene != null)
			{
				SwapScene();
			}
		}

		// Every loaded object, the kept ones first, each before its children.
		public static List<GameObject> Objects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in AllRoots())
			{
				Collect(root, all);
			}
			return all;
		}

		public static List<MonoBehaviour> Behaviours(bool activeOnly)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in Objects())
			{
				if (activeOnly && !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in go.components)
				{
					if (component is MonoBehaviour behaviour)
					{
						found.Add(behaviour);
					}
				}
			}
			return found;
		}

		public static void Call(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Errors++;
				Console.Error.WriteLine("Exception in " + target.GetType().Name + "." + method.Name + ": " + e.InnerException);
			}
		}

		internal static void Call(MonoBehaviour target, string name, params object[] args)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method != null && method.GetParameters().Length == args.Length)
			{
				Call(target, method, args);
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method == null && t != null; t = t.BaseType)
				{
					method = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly);
				}
				methods[(type, name)] = method;
			}
			return method;
		}

		static bool Live(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		static IEnumerable<GameObject> AllRoots()
		{
			List<GameObject> roots = new List<GameObject>(keptRoots);
			roots.AddRange(sceneRoots);
			return roots;
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, into);
			}
		}

		internal static void AddRoot(GameObject go)
		{
			sceneRoots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			sceneRoots.Remove(go);
			keptRoots.Remove(go);
		}

		internal static void KeepOnLoad(GameObject go)
		{
			while (go.transform.parent != null)
			{
				go = go.transform.parent.gameObject;
			}
			if (sceneRoots.Remove(go))
			{
				keptRoots.Add(go);
			}
		}

		static void SwapScene()
		{
			int index = pendingScene.Value;
			pendingScene = null;
			foreach (GameObject root in sceneRoots)
			{
				Destroy(root);
			}
			sceneRoots = new List<GameObject>();
			invokes.RemoveAll(i => i.owner.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			LoadedScene = index;
			loading = true;
			builders[index]();
			loading = false;
			foreach (GameObject root in sceneRoots.ToArray())
			{
				WakeActive(root);
			}
		}

		static void Destroy(GameObject go)
		{
			foreach (GameObject each in Objects(go))
			{
				each.destroyed = true;
				foreach (Component component in each.components)
				{
					component.destroyed = true;
				}
			}
		}

		static List<GameObject> Objects(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(root, all);
			return all;
		}

		// Wakes every object of the tree that is active.
		static void WakeActive(GameObject root)
		{
			foreach (GameObject go in Objects(root))
			{
				if (go.activeInHierarchy)
				{
					Wake(go);
				}
			}
		}

		// Awake the first time an object is active, then OnEnable each time it becomes active.
		static void Wake(GameObject go)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					if (!behaviour.awoken)
					{
						behaviour.awoken = true;
						Call(behaviour, "Awake");
					}
					if (behaviour.enabled && go.activeInHierarchy)
					{
						Call(behaviour, "OnEnable");
					}
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (loading || go.destroyed)
			{
				return;
			}
			if (nowActive)
			{
				WakeActive(go);
				return;
			}
			// Deactivation here only stops the coroutines of the object and its children, and no
			// OnDisable is called from this path. Unity calls OnDisable on each enabled script of
			// the deactivated objects.
			foreach (GameObject each in Objects(go))
			{
				foreach (Coroutine routine in coroutines.ToArray())
				{
					if (routine.owner.gameObject == each)
					{
						routine.stopped = true;
						coroutines.Remove(routine);
					}
				}
			}
		}

		// Copies an object with its children and components; references inside the copy point into the copy.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject copy = CloneTree(original, null, map, copies);
			copy.name = original.name + "(Clone)";
			// The copy gets every instance field, private and non-serialized ones too, and lists,
			// arrays, dictionaries and plain objects are deep-copied. Unity's Instantiate copies
			// only serialized fields and leaves the others at their initial values.
			foreach (Component component in copies)
			{
				for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
					{
						field.SetValue(component, CopyValue(field.GetValue(component), map));
					}
				}
			}
			WakeActive(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copies)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			if (parent != null)
			{
				go.transform.SetParent(parent);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component copy = (Component)component.ShallowCopy();
				if (copy is MonoBehaviour behaviour)
				{
					behaviour.awoken = false;
					behaviour.started = false;
				}
				go.Attach(copy);
				map[component] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, go.transform, map, copies);
			}
			return go;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
			{
				return value;
			}
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				map[value] = copy;
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (value is IDictionary dictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
				map[value] = copy;
				foreach (DictionaryEntry entry in dictionary)
				{
					copy[entry.Key] = CopyValue(entry.Value, map);
				}
				return copy;
			}
			object plain = typeof(object).GetMethod("MemberwiseClone", AnyInstance).Invoke(value, null);
			map[value] = plain;
			for (Type t = plain.GetType(); t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					field.SetValue(plain, CopyValue(field.GetValue(plain), map));
				}
			}
			return plain;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add((owner, method, Time.time + delay));
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.owner == owner);
		}

		static void RunInvokes()
		{
			foreach (var invoke in invokes.ToArray())
			{
				if (invoke.time <= Time.time && invokes.Remove(invoke) && !invoke.owner.destroyed)
				{
					Call(invoke.owner, invoke.method);
				}
			}
		}

		// Runs the routine to its first yield at once; the rest goes on after Update in later frames.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.owner == owner)
				{
					coroutine.stopped = true;
					coroutines.Remove(coroutine);
				}
			}
		}

		static void Step(Coroutine coroutine)
		{
			bool more = false;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Errors++;
				Console.Error.WriteLine("Exception in coroutine of " + coroutine.owner.GetType().Name + ": " + e);
			}
			coroutine.waitingFor = more ? coroutine.routine.Current : null;
			coroutine.since = Time.time;
			if (!more || coroutine.stopped)
			{
				coroutine.stopped = true;
				coroutines.Remove(coroutine);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.stopped || coroutine.owner.destroyed)
				{
					continue;
				}
				if (coroutine.waitingFor is WaitForSeconds wait && Time.time < coroutine.since + wait.seconds)
				{
					continue;
				}
				if (coroutine.waitingFor is WWW request && !request.isDone)
				{
					continue;
				}
				// Any other yielded value resumes in the next frame, including a Coroutine
				// returned by a nested StartCoroutine. Unity instead waits for a yielded Coroutine
				// to finish before resuming.
				Step(coroutine);
			}
		}
	}
}
