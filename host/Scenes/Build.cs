// What the scene setups share: objects by path, blank art (meshes, materials, colliders), UI
// panels, placeholder clips, and the defaults Unity's serializer gives inspector fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Build
	{
		/// <summary>The object at path under parent (a scene root when null), made with the
		/// components where missing; under a RectTransform the new objects are UI objects.</summary>
		public static GameObject Go(Transform parent, string path, params Type[] components)
		{
			GameObject go = null;
			foreach (string part in path.Split('/'))
			{
				Transform t = parent != null ? parent.Find(part) : GameObject.Find("/" + part)?.transform;
				bool ui = parent is RectTransform || components.Contains(typeof(RectTransform));
				if (t == null)
				{
					t = new GameObject(part, ui ? new[] { typeof(RectTransform) } : new Type[0]).transform;
					if (parent != null) t.SetParent(parent, false);
				}
				parent = t;
				go = t.gameObject;
			}
			foreach (Type c in components) if (go.GetComponent(c) == null) go.AddComponent(c);
			return go;
		}
		public static GameObject Root(string path, params Type[] components) { return Go((Transform)null, path, components); }
		/// <summary>A curve from start to 1 over time 0..1.</summary>
		public static AnimationCurve Curve(float start) { return new AnimationCurve(new Keyframe(0f, start), new Keyframe(1f, 1f)); }
		public static GameObject Go(GameObject parent, string path, params Type[] components) { return Go(parent.transform, path, components); }
		public static T Add<T>(GameObject parent, string path) where T : Component { return Go(parent.transform, path, typeof(T)).GetComponent<T>(); }

		public static GameObject Layer(this GameObject go, string layer) { go.layer = LayerMask.NameToLayer(layer); return go; }
		public static GameObject At(this GameObject go, float x, float y, float z, float rotY = 0f)
		{
			go.transform.localPosition = new Vector3(x, y, z);
			go.transform.localEulerAngles = new Vector3(0f, rotY, 0f);
			return go;
		}
		public static GameObject Inactive(this GameObject go) { go.SetActive(false); return go; }

		/// <summary>A blank mesh with new materials of the names the code looks for.</summary>
		public static GameObject Mesh(this GameObject go, params string[] materials) { return go.Mesh(materials.Select(Mat).ToArray()); }
		/// <summary>A blank mesh with the given materials, shared with the other objects given them.</summary>
		public static GameObject Mesh(this GameObject go, params Material[] materials)
		{
			if (go.GetComponent<MeshFilter>() == null) go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			var r = go.GetComponent<MeshRenderer>() ?? go.AddComponent<MeshRenderer>();
			r.sharedMaterials = materials;
			return go;
		}
		public static GameObject Skinned(this GameObject go, params string[] materials)
		{
			var r = go.AddComponent<SkinnedMeshRenderer>();
			r.sharedMesh = new Mesh();
			r.sharedMaterials = materials.Select(Mat).ToArray();
			return go;
		}
		public static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

		/// <summary>One blank logo a store (Stores.xml lists two), named Store_N.</summary>
		public static List<Sprite> StoreLogos()
		{
			return Enumerable.Range(0, 2).Select(i => { Sprite b = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero); b.name = "Store_" + i; return b; }).ToList();
		}

		/// <summary>A box collider: what the game's raycasts hit.</summary>
		public static GameObject Box(this GameObject go, float x, float y, float z, float cy = 0f)
		{
			var b = go.AddComponent<BoxCollider>();
			b.size = new Vector3(x, y, z);
			b.center = new Vector3(0f, cy, 0f);
			return go;
		}

		/// <summary>A placeholder clip: setting parameter to value (null = trigger) fires the animation
		/// event function after length seconds, as the clip would.</summary>
		public static GameObject Clip(this GameObject go, string parameter, object value, float length, string function, object argument = null)
		{
			(go.GetComponent<Animator>() ?? go.AddComponent<Animator>()).AddClip(parameter, value, length, function, argument);
			return go;
		}

		/// <summary>A UI panel driven by the Animator bool "IsOpen" (Menu.cs), inactive until shown
		/// (MenuManager.ShowMenu activates it).</summary>
		public static Menu Menu(Transform parent, string path)
		{
			// Its opening clip locks the GUI while it plays (Menu.LockGUI/UnlockGUI); its closing clip
			// unlocks it, should it close while opening, and hides it at its end (Menu.ResetObject), so
			// MenuManager.ShowPreviousMenu, which looks at which menus are active, finds it closed.
			return Go(parent, path, typeof(RectTransform), typeof(Animator), typeof(CanvasGroup), typeof(Menu))
				.Clip("IsOpen", true, 0f, "LockGUI").Clip("IsOpen", true, 0.25f, "UnlockGUI")
				.Clip("IsOpen", false, 0.25f, "UnlockGUI").Clip("IsOpen", false, 0.25f, "ResetObject")
				.Inactive().GetComponent<Menu>();
		}

		/// <summary>A menu with a list: ScrollRect/Holder/Content/ButtonForInstantiate (ScrollManger)
		/// and the item's children by path (Text on names that show text, Image on the rest).</summary>
		public static GameObject Scroll(Transform parent, string path, string item, params string[] itemChildren)
		{
			return Scroll(parent, path, item, false, itemChildren);
		}
		/// <summary>A vertical list is a grid whose items load their thumbnails with LazyLoadVerticalManager.</summary>
		public static GameObject Scroll(Transform parent, string path, string item, bool vertical, params string[] itemChildren)
		{
			Type lazy = vertical ? typeof(LazyLoadVerticalManager) : typeof(LazyLoadManager);
			GameObject menu = Go(parent, path, typeof(RectTransform), typeof(Animator));
			GameObject rect = Go(menu, "ScrollRect", typeof(ScrollRect), lazy);
			GameObject content = Go(rect, "Holder/Content", vertical ? typeof(GridLayoutGroup) : typeof(HorizontalLayoutGroup));
			rect.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
			GameObject btn = Go(content, item, typeof(Button), typeof(Image), typeof(ScrollItemButique.ScrollItem), lazy);
			GameObject thumb = Go(btn, "Thumb", typeof(Image), typeof(Animator));
			if (vertical) btn.GetComponent<LazyLoadVerticalManager>().imageObj = thumb; else btn.GetComponent<LazyLoadManager>().imageObj = thumb;
			foreach (string c in itemChildren) Go(btn, c, IsText(c) ? typeof(Text) : typeof(Image));
			btn.SetActive(false);
			return menu;
		}
		static readonly string[] textNames = { "Price", "Experience", "Time", "ParsedTime", "level", "Count", "Text", "x", "Level" };
		public static bool IsText(string path) { return textNames.Contains(path.Split('/').Last()); }

		/// <summary>What Unity's serializer gives a component's inspector fields that a scene leaves
		/// unset: empty lists, arrays and strings, curves; engine objects left unassigned in the
		/// inspector get a blank object named after the field under holder (a UI object under a
		/// RectTransform), so each field the code reads holds something.</summary>
		public static void Fill(Component c, Transform holder, params string[] unset)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null || unset.Contains(f.Name)) continue;
					object v = Default(f.FieldType, f.Name, holder);
					if (v != null) f.SetValue(c, v);
				}
		}
		/// <summary>The serializer's defaults (no placeholder objects) for every script in the scene.</summary>
		public static void Defaults()
		{
			foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
				foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(mb, null);
		}
		static object Default(Type t, string name, Transform holder)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(AnimationCurve)) return Curve(0f);
			if (t == typeof(Material)) return Mat(name);
			if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
			if (t == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
			if (holder == null || (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) && t != typeof(Menu)) return null;
			if (t == typeof(GameObject)) return Go(holder, name);
			if (t == typeof(Transform) || t == typeof(RectTransform)) return Go(holder, name).transform;
			if (t == typeof(Menu)) return Menu(holder, name);
			if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return Go(holder, name, t).GetComponent(t);
			if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
			return null;
		}
	}
}
