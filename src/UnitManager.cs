using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates and removes the player and the monsters. The player is kept under this object, which
/// survives scene loads, so the title's preview player is the one the dungeon uses.
/// </summary>
public class UnitManager : SingletonMono<UnitManager>
{
    public Player Player { get; set; }

    // the monsters the player targets
    public List<Monster> MonsterList { get { return m_monsterList; } }

    // Made idle and visible at the prefab's pose; callers place it (and StageGame spawns it again).
    public Player CreatePlayer(TableHero.Param hero)
    {
        GameObject prefab = SingletonMono<AssetBundleMgr>.Instance.Load(hero.Prefab, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            return null;
        }

        GameObject obj = Instantiate(prefab);
        // FSM rows and GuiCostume key on the prefab name, without "(Clone)".
        obj.name = prefab.name;
        obj.transform.parent = transform;

        Player player = obj.GetComponent<Player>();
        player.HeroData = hero;
        player.Init();
        player.Spawn(prefab.transform.position, prefab.transform.rotation);
        return player;
    }

    public void DestroyPlayer()
    {
        if (Player != null)
        {
            Destroy(Player.gameObject);
        }
        Player = null;
    }

    public void SpawnMonster(TableMonster.Param row, Transform point)
    {
        GameObject prefab = SingletonMono<AssetBundleMgr>.Instance.Load(row.Prefab, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            return;
        }

        GameObject obj = Instantiate(prefab);
        obj.name = prefab.name;

        Monster monster = obj.GetComponent<Monster>();
        monster.MonsterData = row;
        monster.Init();
        monster.Spawn(point.position, point.rotation);
        m_monsterList.Add(monster);
    }

    // A dead monster leaves; the stage counts it and refills the wave when none is left.
    public void DestroyMonster(Monster monster)
    {
        m_monsterList.Remove(monster);
        // monsters gone with an unloaded scene
        m_monsterList.RemoveAll(x => x == null);
        Destroy(monster.gameObject);

        StageGame stage = SingletonMono<StageMgr>.Instance.CurrentStage as StageGame;
        if (stage != null)
        {
            stage.OnDeathMonster();
            if (m_monsterList.Count == 0)
            {
                stage.OnAllDeathMonster();
            }
        }
    }

    // Removes every monster without stage callbacks.
    public void ClearMonster()
    {
        foreach (Monster monster in m_monsterList)
        {
            if (monster != null)
            {
                Destroy(monster.gameObject);
            }
        }
        m_monsterList.Clear();
    }

    public void TimeScale(float timeScale)
    {
        if (Player != null)
        {
            Player.TimeScale(timeScale);
        }

        foreach (Monster monster in m_monsterList)
        {
            if (monster != null)
            {
                monster.TimeScale(timeScale);
            }
        }
    }

    private List<Monster> m_monsterList = new List<Monster>();
}
