// Builds "UI Root/Camera" with every screen as the scene file would: one child per serialized
// widget field, grid item templates, and buttons/toggles/tweens wired to their handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class UiBuilder
{
	public static GameObject Root, BtnStart, BtnTitle, Menu;

	const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

	// Widgets the code finds by name rather than by field name.
	static readonly Dictionary<string, string> s_names = new Dictionary<string, string>
	{
		{ "m_toggleKorean", "TabKorean" }, { "m_toggleEnglish", "TabEnglish" }, { "m_toggleJapan", "TabJapan" },
	};

	// Toggle handler -> its toggles, their group and the one that starts on (-1: none).
	static readonly Dictionary<string, (string[] names, int group, int on)> s_toggles = new Dictionary<string, (string[], int, int)>
	{
		{ "GuiMenu.OnToggle_AutoAttack", (new[] { "ToggleAutoAttack" }, 0, 0) },
		{ "GuiOption.OnToggle_Language", (new[] { "TabKorean", "TabEnglish", "TabJapan" }, 1, -1) },
		{ "GuiItem.OnToggle_Type", (new[] { "TabWeapon", "TabArmor" }, 3, 0) },
	};

	// Buttons that sit under a panel of their screen instead of the screen itself.
	static readonly Dictionary<string, string[]> s_btnParents = new Dictionary<string, string[]>
	{
		{ "GuiMsgBox.OnButton_Ok", new[] { "TypeOk", "TypeOkCancel" } },
		{ "GuiMsgBox.OnButton_Cancel", new[] { "TypeOkCancel" } },
		{ "GuiOption.OnButton_Load", new[] { "BtnDataSave" } },
		{ "GuiOption.OnButton_Save", new[] { "BtnDataSave" } },
	};

	static readonly string[] s_menuLabels = { "Skill", "Item", "Stat", "Shop", "Mission", "Costume", "Rebirth", "Option" };

	public static void Build()
	{
		// Kept away from the battlefield so previews under the UI never touch the fight's colliders.
		Root = new GameObject("UI Root");
		Root.layer = 5;
		Root.transform.position = new Vector3(0f, 1000f, 0f);
		Root.SetActive(false);
		Transform camera = Child(Root.transform, "Camera").transform;
		camera.gameObject.AddComponent<Camera>().orthographic = true;

		Assembly game = typeof(GuiMenu).Assembly;
		foreach (Type t in game.GetTypes().Where(IsScreen).OrderBy(t => t.Name == "GuiTip" ? 1 : 0).ThenBy(t => t.Name))
		{
			// The tip shows inside the loading screen, active with it.
			GameObject screen = Child(t.Name == "GuiTip" ? camera.Find("GuiLoading") : camera, t.Name);
			Wire((MonoBehaviour)screen.AddComponent(t));
			screen.SetActive(t.Name == "GuiTip");
		}
		Menu = camera.Find("GuiMenu").gameObject;

		// The skill buttons of the HUD: GuiPlayerSkill reads the slot number from the button name.
		GameObject skillObj = Child(Menu.transform, "GuiPlayerSkill");
		GuiPlayerSkill skill = skillObj.AddComponent<GuiPlayerSkill>();
		List<GuiPlayerSkill_Slot> slots = new List<GuiPlayerSkill_Slot>();
		for (int i = 1; i <= 4; ++i)
		{
			GameObject btn = Child(skillObj.transform, "BtnSkill_" + i);
			btn.AddComponent<UIButton>().onClick.Add(new EventDelegate(skill, "OnButton_Skill", btn));
			GuiPlayerSkill_Slot slot = btn.AddComponent<GuiPlayerSkill_Slot>();
			Wire(slot);
			btn.transform.Find("SprCoolTime").GetComponent<UISprite>().fillAmount = 0f;
			slots.Add(slot);
		}
		Set(skill, "m_skillSlot", slots);

		// The title's start button; the scene builders show it on the title only.
		BtnStart = Child(camera, "BtnStart");
		BtnStart.AddComponent<UIButton>();
		Localize(Child(BtnStart.transform, "Label"), "title_start");
		BtnStart.SetActive(false);
		Localize(camera.Find("GuiLoading/LabelLoading").gameObject, "loading");
		// The HUD's way back to the title; the dungeon builder wires it.
		BtnTitle = Child(Menu.transform, "BtnTitle");
		BtnTitle.AddComponent<UIButton>();

		UnityEngine.Object.DontDestroyOnLoad(Root);
		Root.SetActive(true);
	}

	// A static text: the label shows the TableText entry of key in the current language.
	static void Localize(GameObject obj, string key)
	{
		if (obj.GetComponent<UILabel>() == null)
			obj.AddComponent<UILabel>();
		Set(obj.AddComponent<GuiLocalize>(), "m_key", key);
	}

	static bool IsScreen(Type t)
	{
		return !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonUi<>);
	}

	// Creates the widgets of comp's serialized fields and wires its handlers.
	static void Wire(MonoBehaviour comp)
	{
		Type type = comp.GetType();
		Transform tm = comp.transform;
		List<FieldInfo> fields = Fields(type).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).ToList();
		foreach (FieldInfo f in fields.OrderBy(f => f.Name == "m_gridItem" ? 1 : 0))
		{
			bool isList = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
			Type et = isList ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
			if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et))
				continue;
			string name = s_names.ContainsKey(f.Name) ? s_names[f.Name] : char.ToUpper(f.Name[2]) + f.Name.Substring(3);
			if (!isList)
			{
				f.SetValue(comp, Widget(comp, f, tm, name, et, null));
				continue;
			}
			// Lists are per equipment type: index 0 Weapon, 1 Armor.
			IList list = (IList)Activator.CreateInstance(f.FieldType);
			foreach (string suffix in Enum.GetNames(typeof(TableEquipment.EType)))
				list.Add(Widget(comp, f, tm, name + suffix, et, list.Count));
			f.SetValue(comp, list);
		}

		foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			string key = type.Name + "." + m.Name;
			if (m.Name.StartsWith("OnButton_") && m.GetParameters().Length == 0)
			{
				string x = m.Name.Substring(9);
				string[] parents = s_btnParents.ContainsKey(key) ? s_btnParents[key] : new string[] { null };
				foreach (string parent in parents)
				{
					UIButton btn = (UIButton)Make(parent == null ? tm : tm.Find(parent), "Btn" + x, typeof(UIButton));
					btn.onClick.Add(new EventDelegate(comp, m.Name));
					if (type == typeof(GuiMenu) && s_menuLabels.Contains(x))
						Localize(Child(btn.transform, "Label"), "menu_" + x.ToLower());
				}
			}
			else if (m.Name.StartsWith("OnToggle_") && m.Name != "OnToggle_Select")
			{
				(string[] names, int group, int on) spec = s_toggles.ContainsKey(key) ? s_toggles[key] : (new[] { "Toggle" + m.Name.Substring(9) }, 0, -1);
				for (int i = 0; i < spec.names.Length; ++i)
					Toggle(((UIToggle)Make(tm, spec.names[i], typeof(UIToggle))).gameObject, spec.group, i == spec.on, comp, m.Name);
			}
		}
	}

	// The widget for one field; a grid item template goes under the screen's grid of the same index.
	static object Widget(MonoBehaviour comp, FieldInfo f, Transform tm, string name, Type et, int? index)
	{
		if (f.Name != "m_gridItem")
		{
			object widget = Make(tm, name, et);
			UITweener tween = widget as UITweener;
			if (tween != null)
			{
				tween.duration = 0.4f;
				tween.enabled = false;
				if (tween is TweenAlpha)
					((TweenAlpha)tween).from = 0f;
				else
					((TweenScale)tween).from = new Vector3(0.5f, 0.5f, 0.5f);
				foreach (string handler in new[] { "OnFinish", "OnTweenFinish" })
				{
					if (comp.GetType().GetMethod(handler) != null)
						tween.onFinished.Add(new EventDelegate(comp, handler));
				}
			}
			return widget;
		}

		object grid = Fields(comp.GetType()).First(g => g.Name == "m_grid").GetValue(comp);
		Transform gridTm = ((UIGrid)(index == null ? grid : ((IList)grid)[index.Value])).transform;
		GameObject item = Child(gridTm, name);
		Type itemType = comp.GetType().Assembly.GetTypes().First(t => t.Name.StartsWith(comp.GetType().Name + "_Grid"));
		Wire((MonoBehaviour)item.AddComponent(itemType));
		if (comp.GetType().GetMethod("OnToggle_Select") != null)
			Toggle(item, 2, false, comp, "OnToggle_Select");
		item.SetActive(false);
		return item;
	}

	static void Toggle(GameObject obj, int group, bool on, MonoBehaviour target, string handler)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if (toggle == null)
			toggle = obj.AddComponent<UIToggle>();
		toggle.group = group;
		toggle.value = on;
		toggle.onChange.Add(new EventDelegate(target, handler, obj));
	}

	// The named child of parent (made when missing) as a GameObject, its Transform or a component.
	static object Make(Transform parent, string name, Type type)
	{
		Transform found = parent.Find(name);
		GameObject obj = found != null ? found.gameObject : Child(parent, name);
		if (type == typeof(GameObject))
			return obj;
		if (type == typeof(Transform))
			return obj.transform;
		Component comp = obj.GetComponent(type);
		return comp != null ? comp : obj.AddComponent(type);
	}

	public static GameObject Child(Transform parent, string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent, false);
		obj.layer = parent.gameObject.layer;
		return obj;
	}

	static IEnumerable<FieldInfo> Fields(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Members))
				yield return f;
		}
	}

	// Sets a field the way the inspector does, private ones included.
	public static void Set(object target, string field, object value)
	{
		Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
	}
}
