// The two scenes as their scene files would build them: objects made inactive, fields wired, then
// activated so Awake sees everything in place.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each builder makes a fresh camera and stage object; the persistent UI from UiBuilder is only
/// shown, hidden and rewired.
/// </summary>
public static class SceneBuilder
{
	public static void Register()
	{
		Engine.RegisterScene("StageTitle", Title);
		Engine.RegisterScene("Dungeon_1", Dungeon);
	}

	static void Title()
	{
		GameObject cam = MainCamera();
		cam.AddComponent<TwirlEffect>().shader = Shader.Find("Hidden/Twirl Effect");
		cam.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Vortex Effect");
		GameObject stageObj = new GameObject("StageTitle");
		stageObj.SetActive(false);
		AudioSource bgm = stageObj.AddComponent<AudioSource>();
		bgm.loop = true;
		UiBuilder.Set(stageObj.AddComponent<StageTitle>(), "m_audioBgm", bgm);

		UIButton start = UiBuilder.BtnStart.GetComponent<UIButton>();
		// BtnStart lives under the persistent UI root, so clearing it first keeps repeated visits
		// to the title from stacking ChangeStage handlers.
		start.onClick.Clear();
		start.onClick.Add(new EventDelegate(SingletonMono<StageMgr>.Instance, "ChangeStage", EStage.Game));
		UiBuilder.Menu.SetActive(false);
		stageObj.SetActive(true);
		UiBuilder.BtnStart.SetActive(true);
	}

	static void Dungeon()
	{
		MainCamera();
		// Spawn groups around the origin, points 6 to 10 units out; the player starts near the origin.
		List<GameObject> spawnList = new List<GameObject>();
		for (int g = 0; g < 3; ++g)
		{
			GameObject group = new GameObject("SpawnGroup_" + g);
			for (int p = 0; p < 5; ++p)
			{
				// Group g covers g*120 to g*120+80 degrees in 20-degree steps at radius 6 + p; for
				// example, group 1, point 2 sits at 160 degrees, 8 units out.
				float angle = (g * 120f + p * 20f) * Mathf.Deg2Rad;
				UiBuilder.Child(group.transform, "Point_" + p).transform.position = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * (6f + p);
			}
			spawnList.Add(group);
		}
		List<Transform> playerSpawnList = new List<Transform>();
		for (int i = 0; i < 2; ++i)
		{
			GameObject point = new GameObject("PlayerSpawn_" + i);
			// The two player spawns sit at x = -1 and x = 1.
			point.transform.position = new Vector3(i * 2f - 1f, 0f, 0f);
			playerSpawnList.Add(point.transform);
		}

		GameObject ground = new GameObject("Ground") { layer = 8 };
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.size = new Vector3(100f, 1f, 100f);
		// The 100 by 100 floor is 1 thick and centred half a unit down, so its top face is at y =
		// 0.
		floor.center = new Vector3(0f, -0.5f, 0f);

		GameObject stageObj = new GameObject("StageGame");
		stageObj.SetActive(false);
		StageGame stage = stageObj.AddComponent<StageGame>();
		UiBuilder.Set(stage, "m_spawnList", spawnList);
		UiBuilder.Set(stage, "m_playerSpawnList", playerSpawnList);
		UiBuilder.BtnStart.SetActive(false);
		UIButton title = UiBuilder.BtnTitle.GetComponent<UIButton>();
		// Cleared for the same reason as the title's start button: BtnTitle persists across
		// dungeon visits.
		title.onClick.Clear();
		title.onClick.Add(new EventDelegate(SingletonMono<StageMgr>.Instance, "ChangeStage", EStage.Title));
		stageObj.SetActive(true);
		UiBuilder.Menu.SetActive(true);
	}

	static GameObject MainCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// The camera looks down at the origin from 8 units up and 10 units back.
		cam.transform.position = new Vector3(0f, 8f, -10f);
		cam.transform.LookAt(Vector3.zero);
		return cam;
	}
}
