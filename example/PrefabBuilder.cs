// Registers every prefab the code loads by path, as the project's prefab files would, derived from
// the tables so data and prefabs agree. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each table row's prefab path is built once into an inactive template and passed to
/// Engine.RegisterPrefab. s_done skips a path already built, so a path shared by two tables keeps
/// the first build, in the order heroes, monsters, effects, shots, items.
/// </summary>
public static class PrefabBuilder
{
	static HashSet<string> s_done = new HashSet<string>();

	public static void Register(TableMgr tables)
	{
		// Cleared so each GameHost.Start rebuilds every prefab for the freshly reset engine.
		s_done.Clear();
		foreach (TableHero.Param hero in tables.m_tableHero.m_list)
			Unit(hero.Prefab, typeof(Player), 10, tables.m_tableFsm);
		foreach (TableMonster.Param monster in tables.m_tableMonster.m_list)
			Unit(monster.Prefab, typeof(Monster), 11, tables.m_tableFsm);
		foreach (TableEffect.Param effect in tables.m_tableEffect.m_list)
		{
			GameObject obj = Root(effect.Prefab, 0, typeof(Effect));
			if (obj == null)
				continue;
			Child(obj, "Particle", 0).AddComponent<ParticleSystem>();
			Done(effect.Prefab, obj);
		}
		foreach (TableShot.Param shot in tables.m_tableShot.m_list)
		{
			GameObject obj = Root(shot.Prefab, 13, typeof(Shot));
			if (obj == null)
				continue;
			SphereCollider sphere = obj.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 0.3f;
			// A kinematic Rigidbody lets the trigger report contacts without physics moving the
			// shot.
			obj.AddComponent<Rigidbody>().isKinematic = true;
			Child(obj, "Particle", 13).AddComponent<ParticleSystem>();
			Done(shot.Prefab, obj);
		}
		foreach (TableItem.Param item in tables.m_tableItem.m_list)
		{
			GameObject obj = Root(item.Prefab, 12, typeof(Item));
			if (obj == null)
				continue;
			SphereCollider sphere = obj.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 0.5f;
			Done(item.Prefab, obj);
		}

		// The HP bars and damage texts come from fixed paths rather than from the tables.
		foreach (string path in new[] { "Gui/GuiHpPlayer", "Gui/GuiHpEnemy" })
		{
			GameObject obj = Root(path, 5, typeof(GuiHp));
			obj.AddComponent<UISprite>();
			UiBuilder.Set(obj.GetComponent<GuiHp>(), "m_offsetY", 2.5f);
			Done(path, obj);
		}
		foreach (string path in new[] { "Gui/GuiDamageNumber", "Gui/GuiDamageNumber1", "Gui/GuiDamageCritical", "Gui/GuiDamageMiss" })
		{
			// Both Number paths get GuiDamageNumber with the label wired to m_label; the other two
			// get GuiDamageCritical with fixed text, Miss for GuiDamageMiss and Critical
			// otherwise.
			bool number = path.Contains("Number");
			GameObject obj = Root(path, 5, number ? typeof(GuiDamageNumber) : typeof(GuiDamageCritical));
			Component script = obj.GetComponent(number ? typeof(GuiDamageNumber) : typeof(GuiDamageCritical));
			UILabel label = obj.AddComponent<UILabel>();
			if (number)
				UiBuilder.Set(script, "m_label", label);
			else
				label.text = path.Contains("Miss") ? "Miss" : "Critical";
			// Rises one unit over its life at full size.
			UiBuilder.Set(script, "m_posCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
			UiBuilder.Set(script, "m_scaleCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
			Done(path, obj);
		}
	}

	// A hero or monster: Model (clips, rim-light body), MoveCollider, Collider/<attack colliders>,
	// Effect/<attack points> from its FSM rows, and a weapon trail on heroes.
	static void Unit(string path, Type script, int layer, TableFsm fsm)
	{
		GameObject obj = Root(path, layer, null);
		if (obj == null)
			return;
		// Rows are matched on the object name, which is the last path segment: a prefab at
		// Unit/Knight takes the FSM rows whose Unit is Knight.
		List<TableFsm.Param> rows = fsm.m_list.Where(r => r.Unit == obj.name).ToList();
		obj.AddComponent<Rigidbody>().useGravity = false;
		obj.AddComponent<NavMeshAgent>();

		GameObject model = Child(obj, "Model", layer);
		Animation ani = model.AddComponent<Animation>();
		Clip(ani, "Idle", 1f, WrapMode.Loop);
		Clip(ani, "Run", 1f, WrapMode.Loop);
		Clip(ani, "Attack", 1f, WrapMode.Once);
		Clip(ani, "Damage", 0.5f, WrapMode.Once);
		Clip(ani, "Death", 1f, WrapMode.Once);
		// Each row adds a clip lasting Frame / 30 seconds, so a 45-frame row gives 1.5 s.
		foreach (TableFsm.Param row in rows)
			Clip(ani, row.Name, row.Frame / 30f, WrapMode.Once);
		Material material = new Material(Shader.Find("RimLight"));
		material.SetFloat("_RimPower", 2f);
		material.SetFloat("_RimIntensity", 0f);
		Child(model, "Body", layer).AddComponent<SkinnedMeshRenderer>().sharedMaterial = material;

		// The capsule is 2 high with its centre 1 up, so it spans from the unit's feet to 2 units
		// up; it always sits on layer 9, whatever the unit's layer.
		CapsuleCollider capsule = Child(obj, "MoveCollider", 9).AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.radius = 0.5f;
		capsule.height = 2f;

		GameObject colliders = Child(obj, "Collider", 0);
		// One trigger box is made per distinct non-empty collider name: 1.5 wide and deep, 2 high,
		// centred 1 up and 1 forward, so it covers from 0.25 to 1.75 units ahead of the unit.
		foreach (string name in rows.Select(r => r.Collider).Where(c => !string.IsNullOrEmpty(c)).Distinct())
		{
			BoxCollider box = Child(colliders, name, 0).AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(1.5f, 2f, 1.5f);
			box.center = new Vector3(0f, 1f, 1f);
		}
		GameObject effects = Child(obj, "Effect", layer);
		// One empty point is made per distinct row name, placed 1 up and 1 forward.
		foreach (string name in rows.Select(r => r.Name).Distinct())
			Child(effects, name, layer).transform.localPosition = new Vector3(0f, 1f, 1f);

		Component unit = obj.AddComponent(script);
		// Heroes also get a Trail child, whose Trail component is assigned to the Player's m_trail
		// field.
		if (script == typeof(Player))
		{
			GameObject trail = Child(obj, "Trail", layer);
			trail.AddComponent<MeshRenderer>();
			trail.AddComponent<WeaponTrail>();
			UiBuilder.Set(unit, "m_trail", trail.AddComponent<Trail>());
		}
		Done(path, obj);
	}

	static void Clip(Animation ani, string name, float length, WrapMode wrapMode)
	{
		ani.AddClip(new AnimationClip { name = name, length = length, wrapMode = wrapMode }, name);
	}

	// An inactive root named after the last path segment; null when the path is already built.
	static GameObject Root(string path, int layer, Type script)
	{
		if (string.IsNullOrEmpty(path) || s_done.Contains(path))
			return null;
		// The name is the text after the last slash, or the whole path when it has none:
		// Effect/Hit gives Hit.
		GameObject obj = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		obj.SetActive(false);
		obj.layer = layer;
		if (script != null)
			obj.AddComponent(script);
		return obj;
	}

	static GameObject Child(GameObject parent, string name, int layer)
	{
		// UiBuilder.Child copies the parent's layer; the given layer then overrides it.
		GameObject obj = UiBuilder.Child(parent.transform, name);
		obj.layer = layer;
		return obj;
	}

	static void Done(string path, GameObject obj)
	{
		s_done.Add(path);
		Engine.RegisterPrefab(path, obj);
	}
}
