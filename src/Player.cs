/*
 * Spawn resets the unit and calls InitState, and State_Init hands over to Idle a frame later. From
 * then on each State_* coroutine loops while m_eState still holds its own state, calling
 * UpdateUnit and PostUpdate every frame. It then calls ChangeState with whatever state was set
 * meanwhile. UseSkill, UpdateUnit, OnTriggerEnter and the end of a clip move between states by
 * writing m_eState directly, never by calling ChangeState. UpdateAction reads a unit's FSM rows
 * and times colliders, effect, shot, sound and lunge against m_stateTime. OnTriggerEnter turns
 * monster hits into evasion or damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hero. With targeting (the dungeon's player) and auto attack it runs to the nearest monster
/// and attacks through its FSM rows (combo Attack1..N, Skill rows for skills); without targeting
/// (title and costume previews) it only idles.
/// </summary>
public class Player : Unit
{
    /// <summary>
    /// Spawn takes the HP from this, TimeScale the agent speed and a finished combo attack its cool
    /// time.
    /// </summary>
    public TableHero.Param HeroData { get { return m_heroData; } set { m_heroData = value; } }
    /// <summary>
    /// When false, UpdateUnit clears the target and holds Idle even with targeting on.
    /// </summary>
    public bool IsAutoAttack { get { return m_isAutoAttack; } set { m_isAutoAttack = value; } }
    /// <summary>
    /// When true, UpdateUnit tries slots 1 to 3 in order before a normal attack.
    /// </summary>
    public bool IsAutoSkill { get { return m_isAutoSkill; } set { m_isAutoSkill = value; } }

    /// <summary>
    /// Expects children named Collider and Effect; InitModel also expects Model and MoveCollider.
    /// </summary>
    void Awake()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            // The lunge in UpdateAction moves this body through Rigidbody.MovePosition.
            body.isKinematic = false;
        }

        // The agent only runs in MoveNavi.
        m_naviMeshAgent = GetComponent<NavMeshAgent>();
        if (m_naviMeshAgent != null)
        {
            m_naviMeshAgent.enabled = false;
        }

        InitModel();
        // The move collider stays off until State_Init turns it on a frame after spawning.
        SetCollision(false);

        // Attack colliders stay off outside their frame window; effect children are shot origins.
        foreach (Transform child in transform.Find("Collider"))
        {
            // FSM rows name attack colliders by these keys, and Add throws on two children with
            // the same name.
            m_colliderList.Add(child.name, child.gameObject);
            child.gameObject.SetActive(false);
        }
        foreach (Transform child in transform.Find("Effect"))
        {
            // Keys are matched against m_attackName to find where a shot starts.
            m_effectList.Add(child.name, child.gameObject);
            child.gameObject.SetActive(false);
        }

        // A trail set in the inspector is kept; otherwise the child named Trail is used, if any.
        if (m_trail == null && transform.Find("Trail") != null)
        {
            m_trail = transform.Find("Trail").GetComponent<Trail>();
        }

        SetAnimation("Idle");
    }

    /// <summary>
    /// Agent speed follows the time scale too: a move speed of 4 at scale 0.5 gives 2, and 0 stops
    /// the agent.
    /// </summary>
    public override void TimeScale(float timeScale)
    {
        base.TimeScale(timeScale);

        if (m_naviMeshAgent != null && m_heroData != null)
        {
            m_naviMeshAgent.speed = Func.GetPlayerMoveSpeed(m_heroData) * timeScale;
        }
    }

    public override void Spawn(Vector3 pos, Quaternion rot)
    {
        base.Spawn(pos, rot);

        // Base.Spawn has stopped the coroutines, so colliders a cut-off attack left on are turned
        // off here.
        EndAction();
        m_targetUnit = null;
        if (m_naviMeshAgent != null)
        {
            m_naviMeshAgent.enabled = false;
        }
        TimeScale(Singleton<TimeMgr>.Instance.GetTimeScale("Game"));

        // HP is full again on every spawn.
        m_hp = Func.GetPlayerHp(m_heroData);
        m_curHp = m_hp;

        InitState();

        // Only the fighting player shows its HP bar.
        if (m_isTargeting && m_guiHp == null)
        {
            // The bar is kept until Unit.OnStopHp clears the reference, so it is not requested
            // twice.
            m_guiHp = SingletonMono<HpMgr>.Instance.Play(this);
        }
    }

    // Lets the dungeon's player pick monsters as targets and take hits.
    public void CreateTargeting()
    {
        // Without this, UseSkill, the auto targeting in UpdateUnit and OnTriggerEnter all do
        // nothing.
        m_isTargeting = true;
    }

    // Stops the current action and goes back to Idle.
    public void Rebirth()
    {
        m_targetUnit = null;
        EndAction();
        // Target and colliders are cleared even here, but a unit that is not running or is dying
        // keeps its state.
        if (m_eState == EState.Init || m_eState == EState.Death || m_eState == EState.End)
        {
            return;
        }

        // Stopping the running state coroutine first keeps it from also calling ChangeState when
        // its loop ends.
        StopAllCoroutines();
        if (m_naviMeshAgent != null)
        {
            m_naviMeshAgent.enabled = false;
        }
        ChangeState(EState.Idle);
    }

    // slot 1..3 -> hero Skill_1..3; nothing while its cool time runs.
    public void UseSkill(int slot)
    {
        if (!m_isTargeting || m_heroData == null || slot < 1 || slot > 3)
        {
            return;
        }
        // Skill is left out, so a skill cannot cut off another skill.
        if (m_eState != EState.Idle && m_eState != EState.MoveNavi && m_eState != EState.Attack && m_eState != EState.Damage)
        {
            return;
        }

        // Any slot other than 1 or 2 reaching here is 3.
        int index = (slot == 1) ? m_heroData.Skill_1 : (slot == 2) ? m_heroData.Skill_2 : m_heroData.Skill_3;
        TableSkill.Param skill = SingletonMono<TableMgr>.Instance.m_tableSkill.Find(index);
        // The skill needs FSM rows under this object's name, since UpdateAction plays nothing
        // without them.
        if (skill == null || FindFsm(gameObject.name, skill.Name) == null || SingletonMono<GuiPlayerSkill>.Instance.IsCoolTime(slot))
        {
            return;
        }

        // An interrupted attack drops its colliders now, before they can hit under the skill's name.
        EndAction();
        m_attackName = skill.Name;
        // Writing the state directly ends the running state's loop, and that coroutine then calls
        // ChangeState(Skill) itself.
        m_eState = EState.Skill;
        // The cool time starts when the skill is chosen, not when it ends.
        SingletonMono<GuiPlayerSkill>.Instance.PlayCoolTime(slot, skill.CoolTime);
    }

    // Targeting: nearest live monster; chase it when out of range, else skill or attack.
    protected override void UpdateUnit()
    {
        base.UpdateUnit();

        // During Attack, Skill and Damage this only ticks the base timers, because those states
        // also call it every frame.
        if (m_eState != EState.Idle && m_eState != EState.MoveNavi)
        {
            return;
        }

        // The target is chosen again every frame, so the player turns to a closer monster as soon
        // as one appears.
        m_targetUnit = (m_isTargeting && m_isAutoAttack) ? FindTarget() : null;
        if (m_targetUnit == null)
        {
            m_eState = EState.Idle;
            return;
        }

        // With a range of 1.5, a target 2.0 away is chased and one 1.2 away is attacked.
        if (Vector3.Distance(transform.position, m_targetUnit.transform.position) > m_attackRange)
        {
            if (m_naviMeshAgent != null)
            {
                m_naviMeshAgent.enabled = true;
                // The destination is renewed every frame because the monster moves.
                m_naviMeshAgent.SetDestination(m_targetUnit.transform.position);
            }
            m_eState = EState.MoveNavi;
            return;
        }

        m_eState = EState.Idle;
        // The loop stops once a UseSkill call switches the state to Skill; failed calls leave it
        // Idle for the next slot.
        for (int slot = 1; m_isAutoSkill && slot <= 3 && m_eState == EState.Idle; ++slot)
        {
            UseSkill(slot);
        }

        // While the attack cool time runs, the player waits in range in Idle.
        if (m_eState == EState.Idle && m_attackCoolTime <= 0.0f)
        {
            m_eState = EState.Attack;
        }
    }

    /// <summary>
    /// Compares straight-line distance, not path length, and returns null when no live monster is
    /// left.
    /// </summary>
    Unit FindTarget()
    {
        Unit target = null;
        float targetDist = float.MaxValue;
        foreach (Monster monster in SingletonMono<UnitManager>.Instance.MonsterList)
        {
            if (monster == null || monster.State == EState.Death || monster.State == EState.End)
            {
                continue;
            }

            float dist = Vector3.Distance(transform.position, monster.transform.position);
            // The strict comparison keeps the earlier monster when two are equally near.
            if (dist < targetDist)
            {
                targetDist = dist;
                target = monster;
            }
        }

        return target;
    }

    // Attack colliders off, trail ended.
    void EndAction()
    {
        // Every attack collider is turned off, whichever one the action used.
        foreach (GameObject obj in m_colliderList.Values)
        {
            obj.SetActive(false);
        }

        if (m_trail != null)
        {
            // The trail is ended and its drawn segment cleared right away.
            m_trail.EndTrail();
            m_trail.ClearTrail();
        }
    }

    //----------------------------------------------------------------------
    #region STATE Logic

    protected IEnumerator State_Init()
    {
        // Waits one frame before the move collider goes on.
        yield return null;

        SetCollision(true);
        ChangeState(EState.Idle);
    }

    protected IEnumerator State_Idle()
    {
        SetAnimation("Idle");
        // Applied on each entry to Idle, so a change of the Game time scale reaches the animations
        // and agent here.
        TimeScale(Singleton<TimeMgr>.Instance.GetTimeScale("Game"));

        while (m_eState == EState.Idle)
        {
            UpdateUnit();
            PostUpdate();
            yield return null;
        }

        // Starts the coroutine of the state UpdateUnit chose; this one then finishes.
        ChangeState(m_eState);
    }

    protected IEnumerator State_MoveNavi()
    {
        SetAnimation("Run");

        while (m_eState == EState.MoveNavi)
        {
            UpdateUnit();
            PostUpdate();
            yield return null;
        }

        // Whatever state follows the chase, the agent no longer steers.
        if (m_naviMeshAgent != null)
        {
            m_naviMeshAgent.enabled = false;
        }
        ChangeState(m_eState);
    }

    protected IEnumerator State_Attack()
    {
        // The combo count picks the row set: count 2 plays Attack2.
        m_attackName = "Attack" + m_attackCount;
        // StartCoroutine runs the iterator UpdateAction returns, so both states share one loop.
        return UpdateAction();
    }

    protected IEnumerator State_Skill()
    {
        return UpdateAction();
    }

    // Attack or Skill: the FSM rows of m_attackName drive colliders, effect, shot, sound, lunge and
    // trail, as Monster.State_Attack does; the unit's clip of the row name plays meanwhile.
    IEnumerator UpdateAction()
    {
        // The state is kept to notice when something else changes m_eState and to choose the combo
        // step afterwards.
        EState state = m_eState;
        List<TableFsm.Param> rows = FindFsm(gameObject.name, m_attackName);
        // The first row gives the clip, effect, shot, sound, lunge and end frame; every row can
        // give a collider.
        TableFsm.Param fsm = (rows != null) ? rows[0] : null;
        if (fsm == null)
        {
            Log.LogDebug("no fsm rows: " + gameObject.name + " " + m_attackName);
            // Setting Idle skips the loop below, so the missing rows are never read there.
            m_eState = EState.Idle;
        }
        else
        {
            SetAnimation(fsm.Name);
            if (fsm.IsTrail && m_trail != null)
            {
                m_trail.StartTrail();
            }

            // face the target
            if (m_targetUnit != null)
            {
                Vector3 targetAt = m_targetUnit.transform.position;
                targetAt.y = transform.position.y;
                transform.LookAt(targetAt);
            }
        }

        // Frames become seconds by dividing by this rate: at 30 frames per second, frame 6 is 0.2
        // s and frame 12 is 0.4 s.
        float rate = AppDef.ANI_FRAME_RATE;
        TableEffect.Param effectData = (fsm != null && !string.IsNullOrEmpty(fsm.Effect)) ? SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect(fsm.Effect) : null;
        TableShot.Param shotData = (fsm != null && !string.IsNullOrEmpty(fsm.Shot)) ? SingletonMono<TableMgr>.Instance.m_tableShot.Find(fsm.Shot) : null;
        bool isPlaySound = false;
        // Holds the rows whose collider window has passed, so those rows do not turn the collider
        // on again.
        List<int> disableCollider = new List<int>();

        while (m_eState == state)
        {
            float dt = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
            // Advances m_stateTime, which all the frame checks below compare against.
            UpdateUnit();

            // each row's collider is on from its start to its end frame, once
            for (int i = 0; i < rows.Count; ++i)
            {
                string colliderName = rows[i].Collider;
                if (disableCollider.Contains(i) || string.IsNullOrEmpty(colliderName) || !m_colliderList.ContainsKey(colliderName))
                {
                    continue;
                }

                GameObject col = m_colliderList[colliderName];
                // A collider goes on only if it is off and the state time lies inside its row's
                // window.
                if (!col.activeSelf && m_stateTime >= rows[i].ColliderStartFrame / rate && m_stateTime <= rows[i].ColliderEndFrame / rate)
                {
                    col.SetActive(true);
                }
                else if (col.activeSelf && m_stateTime > rows[i].ColliderEndFrame / rate)
                {
                    disableCollider.Add(i);
                    col.SetActive(false);
                }
            }

            // Clearing the data makes the effect play only once per action.
            if (effectData != null && m_stateTime > effectData.DelayFrame / rate)
            {
                SingletonMono<EffectMgr>.Instance.Play(effectData, transform.position, transform);
                effectData = null;
            }

            // the shot starts at the effect child named after the attack
            if (shotData != null && m_stateTime > shotData.DelayFrame / rate)
            {
                GameObject point;
                // Without an effect child named after the attack no shot is fired, and the data is
                // cleared anyway so it is not tried again.
                if (m_effectList.TryGetValue(m_attackName, out point))
                {
                    // Line shots get the player's position as their second point; other shots get
                    // the target unit.
                    if (shotData.Type == Shot.EType.Line)
                    {
                        SingletonMono<ShotMgr>.Instance.Play(shotData, this, point.transform.position, transform.position);
                    }
                    else
                    {
                        SingletonMono<ShotMgr>.Instance.Play(shotData, this, point.transform.position, m_targetUnit);
                    }
                }
                shotData = null;
            }

            // Sound and voice play once; SoundMgr.Play ignores empty names.
            if (!isPlaySound && m_stateTime > fsm.SoundFrame / rate)
            {
                isPlaySound = true;
                SingletonMono<SoundMgr>.Instance.Play(fsm.Sound);
                SingletonMono<SoundMgr>.Instance.Play(fsm.Voice);
            }

            // lunge forward between MoveStartFrame and MoveEndFrame
            if (fsm.MoveSpeed > 0.0f && m_stateTime >= fsm.MoveStartFrame / rate && m_stateTime <= fsm.MoveEndFrame / rate)
            {
                // A MoveSpeed of 5 at dt 0.02 moves the player 0.1 forward that frame.
                GetComponent<Rigidbody>().MovePosition(transform.position + transform.forward * fsm.MoveSpeed * dt);
            }

            // The action ends when the clip stops or the row's Frame passes, whichever comes
            // first.
            if (!IsAnimPlay() || m_stateTime > fsm.Frame / rate)
            {
                m_eState = EState.Idle;
            }

            PostUpdate();
            yield return null;
        }

        // Colliders go off on every way out, including a skill or death cutting the action short.
        EndAction();

        // next combo row, back to Attack1 past the last
        if (state == EState.Attack)
        {
            // After Attack2 with an Attack3 row the count goes to 3; after the last row it goes
            // back to 1.
            m_attackCount = (FindFsm(gameObject.name, "Attack" + (m_attackCount + 1)) != null) ? m_attackCount + 1 : 1;
            // Only normal attacks set the cool time; skills leave it as it is.
            m_attackCoolTime = m_heroData.AttackCoolTime;
        }

        // Usually Idle, but Skill or Death if UseSkill or a hit changed the state during the
        // action.
        ChangeState(m_eState);
    }

    protected IEnumerator State_Damage()
    {
        SetAnimation("Damage");

        while (m_eState == EState.Damage)
        {
            UpdateUnit();
            // With no Damage clip this is false at once, so the player goes back to Idle on the
            // next frame.
            if (!IsAnimPlay("Damage"))
            {
                m_eState = EState.Idle;
            }

            PostUpdate();
            yield return null;
        }

        ChangeState(m_eState);
    }

    protected IEnumerator State_Death()
    {
        // No UpdateUnit runs here, so the state time, cool time and flash stop ticking while
        // dying.
        SetAnimation("Death");
        SetCollision(false);
        EndAction();

        while (IsAnimPlay("Death"))
        {
            PostUpdate();
            yield return null;
        }

        // Only a StageGame stage is told; other stages get no callback.
        StageGame stage = SingletonMono<StageMgr>.Instance.CurrentStage as StageGame;
        if (stage != null)
        {
            stage.OnDeathPlayer();
        }

        // The move collider stays off until Spawn runs State_Init again.
        ChangeState(EState.End);
    }

    // Dead until the stage spawns the player again.
    protected IEnumerator State_End()
    {
        // Ends without a ChangeState, so no state coroutine runs until Spawn calls InitState.
        yield break;
    }
    #endregion

    //-------------------------------------
    #region EVENT Logic

    // Hits from a monster's attack collider or shot. The player's own attacks on monsters are
    // handled by Monster.OnTriggerEnter.
    void OnTriggerEnter(Collider other)
    {
        // world and move colliders
        int layer = other.gameObject.layer;
        // Ground and move colliders are not attacks.
        if (layer == LayerMask.NameToLayer("World") || layer == LayerMask.NameToLayer("Collider"))
        {
            return;
        }

        // Preview heroes and players not in play ignore hits.
        if (!m_isTargeting || m_eState == EState.Init || m_eState == EState.Death || m_eState == EState.End)
        {
            return;
        }

        // A collider under a monster is a direct hit with that monster's current attack; anything
        // else must be a shot.
        Monster monster = other.transform.GetComponentInParent<Monster>();
        Shot shot = null;
        string attackName = null;
        if (monster != null)
        {
            attackName = monster.AttackName;
        }
        else
        {
            shot = other.transform.GetComponentInParent<Shot>();
            if (shot == null)
            {
                return;
            }
            // A shot whose owner is not a Monster leaves monster null, and the null rows below
            // stop the hit.
            monster = shot.Owner as Monster;
            attackName = shot.AttackName;
        }

        // Rows are looked up by the monster's GameObject name.
        List<TableFsm.Param> rows = (monster != null) ? FindFsm(monster.name, attackName) : null;
        if (rows == null)
        {
            return;
        }
        TableFsm.Param fsm = rows[0];

        // evade
        if (Func.IsPercentRate(Func.GetPlayerEvadeRate(m_heroData)))
        {
            // An evaded hit costs no HP, plays no flash and does not change the state.
            SingletonMono<DamageMissMgr>.Instance.Play(this);
            return;
        }

        // monster atk * DamageRate at 0.8..1.2, minus defence (hero and armour), at least 1
        float atk = Func.GetMonsterAtk(monster.MonsterData) * fsm.DamageRate;
        // atk 100 at DamageRate 1.5 is 150, rolled in 120..180; a roll of 140 minus defences of 20
        // and 10 gives 110, and defences above the roll still leave 1.
        int damage = Mathf.FloorToInt(UnityEngine.Random.Range(atk * 0.8f, atk * 1.2f)) - Func.GetPlayerDef(m_heroData) - Func.GetItemDef();
        damage = Mathf.Max(damage, 1);

        SingletonMono<DamageNumberMgr>.Instance.Play(this, damage);

        m_curHp -= damage;
        // A hit only interrupts Idle; moving, attacking and skills go on, but death always takes
        // over.
        if (m_curHp <= 0)
        {
            m_eState = EState.Death;
        }
        else if (m_eState == EState.Idle)
        {
            m_eState = EState.Damage;
        }

        // The bar appears with the first hit if it is not already shown.
        if (m_guiHp == null)
        {
            m_guiHp = SingletonMono<HpMgr>.Instance.Play(this);
        }

        // hit effect, shake and sound for direct hits (a shot plays its own)
        if (shot == null)
        {
            TableEffect.Param effectData = string.IsNullOrEmpty(fsm.HitEffect) ? null : SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect(fsm.HitEffect);
            if (effectData != null)
            {
                SingletonMono<EffectMgr>.Instance.Play(effectData, m_collider.transform.position, m_collider.transform);
            }

            if (fsm.ShakeAmount > 0.0f)
            {
                SingletonMono<CameraMgr>.Instance.ShakePlay(fsm.ShakeDelayTime, fsm.ShakeLifeTime, fsm.ShakeAmount);
            }

            SingletonMono<SoundMgr>.Instance.Play(fsm.HitSound);
        }

        // The flash wears off in UpdateUnit after 0.3 s of game time.
        PlayFlash();
    }
    #endregion

    private NavMeshAgent m_naviMeshAgent;

    // attack colliders and effect points by name
    private Dictionary<string, GameObject> m_colliderList = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> m_effectList = new Dictionary<string, GameObject>();

    /// <summary>
    /// Renewed each Idle or MoveNavi frame; UpdateAction uses it to face the monster and aim shots.
    /// </summary>
    private Unit m_targetUnit;

    // distance from the target at which the player stops and attacks
    [SerializeField]
    private float m_attackRange = 1.5f;

    [SerializeField]
    private Trail m_trail;

    private TableHero.Param m_heroData = null;
    private bool m_isAutoAttack = true;
    private bool m_isAutoSkill = false;
    /// <summary>
    /// Off until CreateTargeting, so a spawned hero only idles unless it is the dungeon's player.
    /// </summary>
    private bool m_isTargeting = false;
}
