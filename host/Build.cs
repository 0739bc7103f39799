// Small helpers to put GameObjects together as a Unity scene or prefab file holds them: a node
// with its components and the serialized values the game's code reads.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WeldeMex;
using WeldeMex.UI;

namespace Host
{
	static class Build
	{
		/// <summary>A GameObject under parent (a root when null) at a local position; UI nodes get a RectTransform.</summary>
		public static GameObject Go(string name, Transform parent = null, bool ui = false, bool active = true, float x = 0, float y = 0)
		{
			var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			if (!active) go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		/// <summary>The root of a prefab asset: inactive while it is put together, so no message runs.</summary>
		public static GameObject Prefab(string name) => Go(name, null, false, false);

		public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
		{
			T c = go.AddComponent<T>();
			init?.Invoke(c);
			return c;
		}

		public static T Add<T>(this Component c, Action<T> init = null) where T : Component => c.gameObject.Add(init);

		/// <summary>A private [SerializeField] value, as the scene file sets it.</summary>
		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		#region UI
		public static GameObject Ui(string name, Component parent, bool active = true) => Go(name, parent.transform, true, active);

		public static RectTransform Rt(string name, Component parent) => (RectTransform)Ui(name, parent).transform;

		public static TextMeshProUGUI Tmp(string name, Component parent, string text = "") => Ui(name, parent).Add<TextMeshProUGUI>(t => t.text = text);

		/// <summary>A text showing the language file's value for key.</summary>
		public static TextMeshProUGUI Loc(string key, Component parent, string name = null)
		{
			TextMeshProUGUI t = Tmp(name ?? key, parent);
			t.Add<UILocalizedText>(l => l.localizedKey = key);
			return t;
		}

		public static Image Img(string name, Component parent) => Ui(name, parent).Add<Image>();

		/// <summary>An image whose material the game tints (UIColoredCustomMaterial makes its own copy).</summary>
		public static UIColoredCustomMaterial Colored(string name, Component parent) => Img(name, parent).Add<UIColoredCustomMaterial>();

		/// <summary>A clickable button with a localized label (if a key is given) and the game script
		/// that listens to it.</summary>
		public static T Btn<T>(string name, Component parent, string labelKey, Action<T> init) where T : Component
		{
			GameObject go = Ui(name, parent);
			go.Add<Image>();
			go.Add<Button>();
			if (labelKey != null) Loc(labelKey, go.transform, "Label");
			return go.Add(init);
		}

		public static UIMenuActionButton MenuBtn(string name, Component parent, UIMenuActionType type) =>
			Btn<UIMenuActionButton>(name, parent, "Button-" + type, b => b.menuActionType = type);
		#endregion
	}
}
