/*
 * Drives an enemy unit through a set of coroutine states. Each State_ coroutine loops while
 * m_eState still holds its own value, calling UpdateUnit and PostUpdate once per frame, and then
 * calls ChangeState with whatever state the loop left behind. UpdateUnit picks the player as the
 * target, chases it on the NavMesh while it is beyond m_attackRange, and switches to Attack once
 * it is in range and the cooldown allows. State_Attack reads rows of the per-monster FSM table to
 * time hit colliders, effects, shots, sounds and a forward lunge. OnTriggerEnter resolves hits
 * from the player or from player-owned shots into evasion, critical, damage, HP, flash and
 * knockback.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Monster : Unit
{
   
    /// <summary>
    /// Table row for this monster. TimeScale and Spawn read it for move speed, State_Init reads it
    /// for HP, and OnTriggerEnter reads it for the evade rate. Spawn skips setting the speed when
    /// it is null, so assign it before spawning.
    /// </summary>
    public TableMonster.Param MonsterData { get { return m_monsterData; } set { m_monsterData = value; } }

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Caches components and child objects that the states later toggle by name. Expects children
    /// named "MoveCollider", "Collider", "Effect" and "Model" under this transform.
    /// </summary>
    void Awake()
    {
        if (GetComponent<Rigidbody>() != null)
        {
            // Physics stays non-kinematic, but collision is off until State_Init turns it on.
            GetComponent<Rigidbody>().isKinematic = false;
            SetCollision(false);
        }

        m_naviMeshAgent = GetComponent<NavMeshAgent>();
        if (m_naviMeshAgent != null)
        {
            // The agent stays off until Spawn enables it. MoveNavi also disables it on exit, and
            // UpdateUnit re-enables it when a chase starts.
            m_naviMeshAgent.enabled = false;
        }
        if (transform.Find("Model") != null)
        {
            m_ani = transform.Find("Model").GetComponent<Animation>();
        }
        if (transform.Find("Model") != null)
        {
            m_animator = transform.Find("Model").GetComponent<Animator>();
        }

        if (m_ani != null)
        {
            // AlwaysAnimate keeps clips advancing while the model is off-screen. The IsAnimPlay
            // checks in the Damage, Attack and Death loops depend on those clips ending.
            m_ani.cullingType = AnimationCullingType.AlwaysAnimate;
        }

        m_collider = transform.Find("MoveCollider").GetComponent<Collider>();

        // Attack colliders are keyed by child name, which the FSM table's Collider column refers
        // to. Dictionary.Add throws on duplicate child names. Every collider starts inactive and
        // is enabled only inside its attack window.
        m_colliderList.Clear();
        Transform collider = transform.Find("Collider");
        foreach (Transform child in collider)
        {
            m_colliderList.Add(child.name, child.gameObject);
            child.gameObject.SetActive(false);
        }

        m_effectList.Clear();
        Transform effect = transform.Find("Effect");
        // Effect children are keyed by name. State_Attack looks up the child whose name matches
        // the current attack (for example "Attack1") and uses its position as the shot origin.
        foreach (Transform child in effect)
        {
            child.gameObject.SetActive(false);
            m_effectList.Add(child.name, child.gameObject);
        }

        m_materialList.Clear();

        Transform model = transform.Find("Model");
        foreach (Transform child in model)
        {
            if (child.GetComponent<SkinnedMeshRenderer>() == null)
            {
                continue;
            }
            // Renderer.material gives this renderer its own material instance, so the hit flash
            // changes only this monster.
            Material material = child.GetComponent<SkinnedMeshRenderer>().material;
            m_materialList.Add(material);

            // 셰이더 림라이트 있는지
            if (material.shader.name.Equals(m_rimLightName))
            {
                // Saves the rim-light values as the originals to return to after a flash. When
                // several materials use the rim shader, the last one found wins.
                m_originRimPower = material.GetFloat(m_rimPowerName);
                m_originRimIntensity = material.GetFloat(m_rimIntensityName);
            }
        }

        if (m_trail != null)
        {
            m_trail.enabled = false;
        }

    }

    // 타임 스케일 변경
    public override void TimeScale(float timeScale)
    {
        base.TimeScale(timeScale);

        if (m_naviMeshAgent != null)
        {
            // Agent speed scales with the game time scale; for example, MoveSpeed 3.5 at timeScale
            // 0.5 gives 1.75.
            m_naviMeshAgent.speed = m_monsterData.MoveSpeed * timeScale;
        }
    }

    void Update()
    {

    }

    // 유닛 업데이트
    protected override void UpdateUnit()
    {
        base.UpdateUnit();

        // Targeting and range checks run only in these four states. Damage, KnockBack, Death and
        // End skip them.
        if (m_eState == EState.Idle ||
           m_eState == EState.MoveNavi ||
           m_eState == EState.Attack ||
           m_eState == EState.Skill)
        {
            // 타겟 체크
            if (m_targetUnit != null)
            {
                // 플레이어가 파괴되었으면 타겟 삭제
                if (m_targetUnit.State == EState.Death ||
                   m_targetUnit.State == EState.End)
                {
                    // A dead or finished target is dropped, so the range check below never chases
                    // it.
                    m_targetUnit = null;
                }
            }

            // 대기 중이고 타겟이 없으면 플레이어를 타겟으로
            if (m_eState == EState.Idle && m_targetUnit == null)
            {
                // Only an idle monster acquires a new target, and only a live player.
                Player playerUnit = SingletonMono<UnitManager>.Instance.Player;
                if (playerUnit != null)
                {
                    if (playerUnit.State != EState.Death &&
                       playerUnit.State != EState.End)
                    {
                        m_targetUnit = playerUnit;
                    }
                }
            }

            // 타겟 체크
            if (m_eState == EState.Idle ||
                m_eState == EState.MoveNavi ||
                m_eState == EState.Attack)
            {
                // 타겟 유무 체크
                if (m_targetUnit != null)
                {
                    // Distance is full 3D, so height difference counts toward the attack range.
                    float distFromTarget = Vector3.Distance(transform.position, m_targetUnit.transform.position);
                    // 멀면 타겟으로 이동
                    if (distFromTarget > m_attackRange)
                    {
                        // Only Idle or MoveNavi start a chase. A target stepping out of range
                        // during Attack lets the attack play out.
                        if (m_eState == EState.Idle ||
                           m_eState == EState.MoveNavi)
                        {
                            // NavMeshAgent 활성화
                            m_naviMeshAgent.enabled = true;
                            m_naviMeshAgent.SetDestination(m_targetUnit.transform.position);
                            m_eState = EState.MoveNavi;
                        }
                    }
                    // 가까우면 공격 상태로
                    else
                    {
                        // In range, Attack starts once the cooldown is at or below zero. With the
                        // default range of 1.0, a target at 0.8 triggers Attack, while a target at
                        // 1.5 triggers MoveNavi. The cooldown is set to 0.5 each time an attack
                        // ends.
                        if (m_attackCoolTime <= 0.0f)
                        {
                            m_eState = EState.Attack;
                        }
                    }
                }
            }
        }

        //--------------------------------
        // 넉백
        if (m_eShot == EShot.KnockBack)
        {
            // A knockback hit during Attack or Skill moves the unit without interrupting the
            // action. Any other state switches to KnockBack, whose coroutine clears m_eShot.
            if (m_eState == EState.Attack ||
               m_eState == EState.Skill)
            {
                UpdateKnockBack();
            }
            else
            {
                m_eState = EState.KnockBack;
            }
        }
    }

    // 유닛 나중에 업데이트
    protected override void PostUpdate()
    {
        base.PostUpdate();
    }

    // 스폰
    public override void Spawn(Vector3 pos, Quaternion rot)
    {
        // Re-enables the agent and hides the trail until State_Init clears and shows it, so no
        // trail is drawn from the old position.
        base.Spawn(pos, rot);

        // NavMeshAgent 활성화
        m_naviMeshAgent.enabled = true;

        if (m_trail != null)
        {
            m_trail.enabled = false;
        }

        // 이동 속도            
        float timeScale = Singleton<TimeMgr>.Instance.GetTimeScale("Game");
        if (m_monsterData != null)
        {
            // Speed uses the "Game" time scale current at spawn. Idle reapplies it on every entry.
            m_naviMeshAgent.speed = m_monsterData.MoveSpeed * timeScale;
        }

        InitState();
    }

    //----------------------------------------------------------------------
    #region STATE Logic


    // 초기화
    protected IEnumerator State_Init()
    {
        // Waits one frame after entry before resetting the trail, HP and collision.
        yield return null;

        if (m_trail != null)
        {
            m_trail.enabled = true;
            m_trail.ClearTrail();
        }

        // 체력 초기화
        m_hp = Func.GetMonsterHp(m_monsterData);
        // m_hp holds the maximum and m_curHp the value that hits reduce.
        m_curHp = m_hp;

        SetCollision(true);

        m_eState = EState.Idle;

        ChangeState(m_eState);
    }

    // 대기
    protected IEnumerator State_Idle()
    {
        SetAnimation("Idle");

        // timeScale
        float timeScale = Singleton<TimeMgr>.Instance.GetTimeScale("Game");
        // Refreshes the agent speed on each entry to Idle, so time-scale changes made meanwhile
        // take effect.
        TimeScale(timeScale);

        // 루프
        while (m_eState == EState.Idle)
        {
            // 유닛 업데이트
            UpdateUnit();
            PostUpdate();
            yield return null;
        }

        ChangeState(m_eState);
    }



    // NavMesh 이동
    protected IEnumerator State_MoveNavi()
    {
        SetAnimation("Run");
        // Body collision is off while the agent steers and is restored on exit.
        SetCollision(false);

        // 루프
        while (m_eState == EState.MoveNavi)
        {
            // 유닛 업데이트
            UpdateUnit();

            // auto find target
            Player playerUnit = SingletonMono<UnitManager>.Instance.Player;
            if (playerUnit != null && playerUnit.State != EState.Death && playerUnit.State != EState.End)
            {
                // Re-targets the live player every frame, so a chase keeps following the player's
                // position.
                m_targetUnit = playerUnit;
            }

            // Idle once there is no live target left to chase, or the agent has reached its
            // destination.
            if (m_targetUnit == null || m_naviMeshAgent.destination == transform.position)
            {
                m_eState = EState.Idle;
            }

            PostUpdate();
            yield return null;
        }

        SetCollision(true);
        // Disabling the agent on exit hands movement back to the Rigidbody and attack lunges.
        m_naviMeshAgent.enabled = false;
        ChangeState(m_eState);
    }

    // 공격    
    protected IEnumerator State_Attack()
    {
        // The clip key is "Attack" plus the combo counter; for example, count 1 gives "Attack1".
        m_attackName = String.Format("Attack{0}", m_attackCount);

        SetAnimation("Attack");
        if (m_trail != null)
        {
            m_trail.StartTrail();
        }

        // 타겟 바라보게
        Vector3 unitPos = transform.position;
        // Snaps to the ground, then turns toward the target with its height flattened, so the
        // monster only yaws.
        GetGroundPos(ref unitPos);
        transform.position = unitPos;

        Vector3 targetAt = m_targetUnit.transform.position;
        targetAt.y = transform.position.y;
        transform.LookAt(targetAt);

        // Rows are looked up by this object's name, then state name, then attack name. Row 0
        // supplies timing, effect, shot and sound, and every row may name a collider.
        var fsmList = SingletonMono<TableMgr>.Instance.m_tableFsm.m_listMap[gameObject.name][m_eState.ToString()];
        var fsm = fsmList[m_attackName][0];

        // Frame counts divided by ANI_FRAME_RATE become seconds compared against m_stateTime.
        var moveDelayTime = fsm.MoveStartFrame / AppDef.ANI_FRAME_RATE;
        var moveTime = fsm.MoveEndFrame / AppDef.ANI_FRAME_RATE;
        var moveSpeed = fsm.MoveSpeed;
        var frameTime = fsm.Frame / AppDef.ANI_FRAME_RATE;

        TableEffect.Param effectData = null;
        if (string.IsNullOrEmpty(fsm.Effect) == false)
        {
            effectData = SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect(fsm.Effect);
        }

        TableShot.Param shotData = null;
        if (string.IsNullOrEmpty(fsm.Shot) == false)
        {
            shotData = SingletonMono<TableMgr>.Instance.m_tableShot.Find(fsm.Shot);
        }

        bool isPlaySound = false;
        // Holds the indices of rows whose collider window has already closed, so a collider is not
        // reactivated later in the same attack.
        List<int> disableCollider = new List<int>();

        while (m_eState == EState.Attack)
        {
            float dt = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");

            // 유닛 업데이트
            UpdateUnit();

            // collider
            for (int i = 0; i < fsmList[m_attackName].Count; ++i)
            {
                if (disableCollider.Contains(i) == true)
                {
                    continue;
                }

                var colliderName = fsmList[m_attackName][i].Collider;
                if (string.IsNullOrEmpty(colliderName) == true)
                {
                    continue;
                }

                var colliderStartTime = fsmList[m_attackName][i].ColliderStartFrame / AppDef.ANI_FRAME_RATE;
                var colliderEndTime = fsmList[m_attackName][i].ColliderEndFrame / AppDef.ANI_FRAME_RATE;

                if (m_colliderList[colliderName].activeSelf == false)
                {
                    // The window is inclusive. With start 0.1 s and end 0.3 s, the collider is
                    // active from 0.1 to 0.3 s and is turned off on the first frame after 0.3 s.
                    if (m_stateTime >= colliderStartTime && m_stateTime <= colliderEndTime)
                    {
                        m_colliderList[colliderName].SetActive(true);
                    }
                }
                else
                {
                    if (m_stateTime > colliderEndTime)
                    {
                        disableCollider.Add(i);
                        m_colliderList[colliderName].SetActive(false);
                    }
                }
            }

            //-----------------------------
            // effect logic
            if (effectData != null)
            {
                var delayTime = effectData.DelayFrame / AppDef.ANI_FRAME_RATE;

                if (m_stateTime > delayTime)
                {
                    // effect 실행
                    SingletonMono<EffectMgr>.Instance.Play(effectData, transform.position, transform);
                    // Clearing effectData makes the effect fire once per attack.
                    effectData = null;
                }
            }

            //-----------------------------
            // shot logic
            if (shotData != null)
            {
                var delayTime = shotData.DelayFrame / AppDef.ANI_FRAME_RATE;

                if (m_stateTime > delayTime)
                {
                    // The shot needs an Effect child named like the attack for its start position.
                    // It is cleared below even if it did not fire, so a missed shot is not
                    // retried.
                    if (m_effectList.ContainsKey(m_attackName))
                    {
                        Vector3 startPos = m_effectList[m_attackName].transform.position;

                        // shot 실행
                        if (shotData.Type == Shot.EType.Line)
                        {
                            // Line shots get the monster's own position as the second point, while
                            // Homing shots get the target unit and fire only if it is alive.
                            SingletonMono<ShotMgr>.Instance.Play(shotData, this, startPos, transform.position);
                        }
                        else if (shotData.Type == Shot.EType.Homing)
                        {
                            if (m_targetUnit != null)
                            {
                                if (m_targetUnit.State != EState.Death && m_targetUnit.State != EState.End)
                                {
                                    SingletonMono<ShotMgr>.Instance.Play(shotData, this, startPos, m_targetUnit);
                                }
                            }
                        }
                    }

                    shotData = null;
                }

            }

            //-----------------------------
            // sound logic
            if (isPlaySound == false)
            {
                var delayTime = fsm.SoundFrame / AppDef.ANI_FRAME_RATE;

                if (m_stateTime > delayTime)
                {
                    // The flag makes sound and voice play once, after SoundFrame.
                    isPlaySound = true;

                    // Fsm sound
                    SingletonMono<SoundMgr>.Instance.Play(fsm.Sound);
                    
                    // Fsm voice
                    SingletonMono<SoundMgr>.Instance.Play(fsm.Voice);
                }
            }

            //--------------------------------
            // 공격시 이동이 있다면 이동한다 타입
            if ((moveSpeed > 0.0f) && (m_stateTime >= moveDelayTime && m_stateTime <= moveTime))
            {
                // Lunges forward only inside the move window. Distance per frame is speed times
                // game delta; for example, 4 × 0.016 gives 0.064.
                var pos = transform.position + transform.forward * moveSpeed * dt;
                GetComponent<Rigidbody>().MovePosition(pos);
            }


            // auto find target
            if (SingletonMono<UnitManager>.Instance.Player != null)
            {
                // Keeps the target pointed at the player whenever UnitManager has one.
                m_targetUnit = SingletonMono<UnitManager>.Instance.Player;
            }

            //--------------------------------
            // 애니메이션 완료시
            if (IsAnimPlay() == false || m_stateTime > frameTime)
            {
                m_eState = EState.Idle;

                // colliders
                for (int i = 0; i < fsmList[m_attackName].Count; ++i)
                {
                    var colliderName = fsmList[m_attackName][i].Collider;
                    if (string.IsNullOrEmpty(colliderName) == true)
                    {
                        continue;
                    }
                    m_colliderList[colliderName].SetActive(false);
                }

                disableCollider.Clear();
            }

            PostUpdate();
            yield return null;
        }

        //--------------------------------


        for (int i = 0; i < fsmList[m_attackName].Count; ++i)
        {
            var colliderName = fsmList[m_attackName][i].Collider;
            if (string.IsNullOrEmpty(colliderName) == true)
            {
                continue;
            }
            m_colliderList[colliderName].SetActive(false);
        }

        foreach (var it in m_colliderList)
        {
            if (it.Value.activeSelf == true)
            {
                it.Value.SetActive(false);
            }
        }

        // 공격 콤보, 공격 쿨타임
        m_attackCount = 1;
        m_attackCoolTime = 0.5f;

        if (m_trail != null)
        {
            m_trail.EndTrail();
            m_trail.ClearTrail();
        }

        ChangeState(m_eState);
    }

    // 대미지
    protected IEnumerator State_Damage()
    {
        // A hit during Damage does not restart the clip, since OnTriggerEnter only moves Idle to
        // Damage. A fatal hit still ends it through Death.
        SetAnimation("Damage");

        // 루프
        while (m_eState == EState.Damage)
        {
            // 유닛 업데이트
            UpdateUnit();


            if (IsAnimPlay() == false)
            {
                m_eState = EState.Idle;
            }

            PostUpdate();
            yield return null;
        }

        ChangeState(m_eState);
    }

    // 넉백
    protected IEnumerator State_KnockBack()
    {
        SetAnimation("Damage");

        // Cleared before the loop so UpdateUnit does not send the unit back into KnockBack. This
        // loop itself never changes m_eState.
        m_eShot = EShot.Null;

        // 루프
        while (m_eState == EState.KnockBack)
        {
            // 유닛 업데이트
            UpdateUnit();

            UpdateKnockBack();

            PostUpdate();
            yield return null;
        }

        ChangeState(m_eState);
    }

    // 죽음
    protected IEnumerator State_Death()
    {
        SetAnimation("Death");

        SetCollision(false);

        // The kill counter, floor GUI and the monster-kill mission are updated once, when the unit
        // enters Death.
        Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster += 1;
        SingletonUi<GuiMenu>.Instance.RefreshFloor();

        // quest
        Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.MonsterKill);

        // 루프
        while (m_eState == EState.Death)
        {
            // This loop skips UpdateUnit, so a dying monster neither retargets nor moves. It ends
            // once the Death clip is no longer playing.
            if (IsAnimPlay() == false)
            {
                m_eState = EState.End;
            }
            else if (IsAnimPlay("Death") == false)
            {
                m_eState = EState.End;
            }

            PostUpdate();
            yield return null;
        }

        ChangeState(m_eState);
    }

    protected IEnumerator State_End()
    {
        // death effect
        TableEffect.Param effectData = SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect("Death");
        if (effectData != null)
        {
            SingletonMono<EffectMgr>.Instance.Play(effectData, transform.position, transform);
        }

        // gold
        int itemCount = UnityEngine.Random.Range(1, 5);
        TableItem.Param itemData = SingletonMono<TableMgr>.Instance.m_tableItem.Find("GoldDrop");
        if (itemData != null && Func.IsPercentRate(itemData.DropRate) == true)
        {
            for (int i = 0; i < itemCount; ++i)
            {
                // Each coin scatters up to 1.5 units horizontally and from 0 to 1.5 units above
                // the collider.
                Vector3 pos = Collider.transform.position;
                pos.x += UnityEngine.Random.Range(-1.5f, 1.5f);
                pos.y += UnityEngine.Random.Range( 0.0f, 1.5f);
                pos.z += UnityEngine.Random.Range(-1.5f, 1.5f);

                SingletonMono<ItemMgr>.Instance.Play(itemData, pos);
            }
        }

        // pet coin
        itemData = SingletonMono<TableMgr>.Instance.m_tableItem.Find("BlueDrop");
        if (itemData != null && Func.IsPercentRate(itemData.DropRate) == true)
        {
            // Spawns exactly one blue drop when its own rate roll succeeds.
            for (int i = 0; i < 1; ++i)
            {
                Vector3 pos = Collider.transform.position;
                pos.x += UnityEngine.Random.Range(-1.5f, 1.5f);
                pos.y += UnityEngine.Random.Range(0.0f, 1.5f);
                pos.z += UnityEngine.Random.Range(-1.5f, 1.5f);

                SingletonMono<ItemMgr>.Instance.Play(itemData, pos);
            }
        }

        // Removal happens after both drop rolls, and this coroutine yields once afterward.
        SingletonMono<UnitManager>.Instance.DestroyMonster(this);
        yield return null;
    }
    #endregion

    //-------------------------------------
    #region EVENT Logic


    // 충돌이 일어난 시점
    void OnCollisionEnter(Collision collision)
    {
        // 물리 충돌시 미끄러지는 현상 방지
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    // 충돌이 끝나고 떨어진 시점
    void OnCollisionExit(Collision collision)
    {
        // 물리 충돌시 미끄러지는 현상 방지
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    /// <summary>
    /// Handles hits from player melee colliders or player shots. The World and Collider layers are
    /// masked out; for example, layer 8 becomes bit 256.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // 월드 충돌, 몬스터 충돌
        var layer = 1 << LayerMask.NameToLayer("World");
        layer |= 1 << LayerMask.NameToLayer("Collider");
        if (((1 << other.gameObject.layer) & layer) != 0)
        {
            return;
        }

        // A dying or finished monster takes no further hits.
        if (m_eState == EState.Death ||
            m_eState == EState.End)
        {
            return;
        }

        var player = other.transform.GetComponentInParent<Player>();
        var shot = other.transform.GetComponentInParent<Shot>();

        // When the collider is not part of a Player, a Shot owned by a Player counts as that
        // player's hit. When a shot is found, its attack name replaces the player's.
        if (player == null)
        {
            shot = other.transform.GetComponentInParent<Shot>();
            if (shot != null)
            {
                player = shot.Owner as Player;
            }
        }

        if (player != null)
        {
            var playerName = player.name;

            var attackName = player.AttackName;
            if (shot != null)
            {
                attackName = shot.AttackName;
            }

            if (string.IsNullOrEmpty(attackName))
            {
                Log.LogDebug("attackName is null");
                return;
            }

            EState eState = EState.Attack;
            // A name containing "Attack", such as "Attack2", reads the Attack table. Any other
            // name reads Skill.
            if (attackName.Contains(EState.Attack.ToString()))
            {
                eState = EState.Attack;
            }
            else
            {
                eState = EState.Skill;
            }

            // Hits with no matching table entry for this player or state are ignored before any
            // damage.
            if (SingletonMono<TableMgr>.Instance.m_tableFsm.m_listMap.ContainsKey(playerName) == false ||
                SingletonMono<TableMgr>.Instance.m_tableFsm.m_listMap[playerName].ContainsKey(eState.ToString()) == false)
            {
                return;
            }

            var fsmList = SingletonMono<TableMgr>.Instance.m_tableFsm.m_listMap[playerName][eState.ToString()];
            var fsm = fsmList[attackName][0];

            // evade
            int evadeRate = Func.GetMonsterEvadeRate(m_monsterData);
            // Evasion is rolled before damage and shows a miss with HP unchanged.
            if (Func.IsPercentRate(evadeRate) == true)
            {
                SingletonMono<DamageMissMgr>.Instance.Play(this);
                return;
            }

            // critical
            bool hasCritical = false;
            int criRate = Func.GetPlayerCriRate(player.HeroData);
            if (Func.IsPercentRate(criRate) == true)
            {
                hasCritical = true;
            }

            // atk
            int atk = Func.GetPlayerAtk(player.HeroData) + Func.GetItemAtk();
            if (eState == EState.Skill)
            {
                atk += Func.GetPlayerSkillPower(player.HeroData, attackName);
            }

            // Example: atk 100 with DamageRate 1.5 gives 150. A critical doubles that to 300. The
            // roll falls between 240 and 360 and is floored, and a critical adds the player's
            // critical power on top.
            float atkRate = atk * fsm.DamageRate;
            if (hasCritical == true)
            {
                atkRate *= 2.0f;
            }

            int damage = Mathf.FloorToInt(UnityEngine.Random.Range((atkRate * 0.8f), (atkRate * 1.2f)));
            if (hasCritical == true)
            {
                damage += Mathf.FloorToInt(Func.GetPlayerCriPower(player.HeroData));
            }

            // gui damage play
            SingletonMono<DamageNumberMgr>.Instance.Play(this, damage);

            if (hasCritical == true)
            {
                SingletonMono<DamageCriticalMgr>.Instance.Play(this);
            }

            // Only an idle monster is staggered into Damage. Chasing or attacking monsters keep
            // their state unless HP reaches zero or below, which always sends them to Death.
            m_curHp -= damage;

            // damage
            if (m_curHp > 0)
            {
                // idle or damage
                if (m_eState == EState.Idle)
                {
                    m_eState = EState.Damage;
                }
            }
            // death
            else
            {
                m_eState = EState.Death;
            }

            // gui hp
            if (m_guiHp == null)
            {
                // The HP bar is created on the first hit and reused for later hits.
                m_guiHp = SingletonMono<HpMgr>.Instance.Play(this);
            }

            //--------------------------------
            // hit effect
            var hitEffect = fsm.HitEffect;

            // Hit effect, camera shake and hit sound come from the FSM row only for melee hits.
            // Shot hits skip them.
            if (shot == null)
            {
                // FSM appointed
                var effectData = SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect(hitEffect);
                if (effectData != null)
                {
                    var effectStartPos = m_collider.transform.position;
                    SingletonMono<EffectMgr>.Instance.Play(effectData, effectStartPos, m_collider.transform);
                }

                // shake
                if (fsm.ShakeAmount > 0.0f)
                {
                    SingletonMono<CameraMgr>.Instance.ShakePlay(fsm.ShakeDelayTime, fsm.ShakeLifeTime, fsm.ShakeAmount);
                }

                // sound
                SingletonMono<SoundMgr>.Instance.Play(fsm.HitSound);
            }

            //--------------------------------
            // flash percent
            m_enableFlash = true;
            // Sets the 0.3 s flash and swaps in the flash rim values on rim-shader materials. The
            // originals were saved in Awake.
            m_flashLifeTime = 0.3f;
            for (int i = 0; i < m_materialList.Count; ++i)
            {
                if (m_materialList[i].shader.name.Equals(m_rimLightName))
                {
                    m_materialList[i].SetFloat(m_rimPowerName, m_flashRimPower);
                    m_materialList[i].SetFloat(m_rimIntensityName, m_flashRimIntensity);
                }
            }

            //--------------------------------
            // knockback                        
            if (m_eState != EState.Skill)
            {
                for (int i = 0; i < fsmList[attackName].Count; ++i)
                {
                    var shotInfo = fsmList[attackName][i];
                    if (shotInfo.KnockBackSpeed <= 0.0f)
                    {
                        continue;
                    }

                    m_eShot = EShot.KnockBack;
                    m_knockBackDir = transform.position - player.transform.position;
                    m_knockBackDir.y = 0.0f;
                    m_knockBackDir.Normalize();
                    m_knockBackTime = shotInfo.KnockBackTime;
                    m_knockBackSpeed = shotInfo.KnockBackSpeed;
                }
            }
        }
    }

    // 충돌이 지속되는 동안 
    void OnTriggerStay(Collider other)
    {

    }

    void OnDrawGizmos()
    {

    }

    void OnDrawGizmosSelected()
    {
    }


    #endregion

    private Vector3 m_postPos;
    private Vector3 m_movePos = Vector3.zero;              // next move pos (for ai)
    private Vector3 m_velocity = Vector3.zero;

    // knockback
    private Vector3 m_rigidVelocity = Vector3.zero;
    /// <summary>
    /// Agent used only for chasing. Spawn, UpdateUnit and MoveNavi switch it on and off.
    /// </summary>
    private NavMeshAgent m_naviMeshAgent;
    private Vector3 m_naviTargetPos = Vector3.zero;

    // collider list
    private Dictionary<string, GameObject> m_colliderList = new Dictionary<string, GameObject>();

    // effect list
    private Dictionary<string, GameObject> m_effectList = new Dictionary<string, GameObject>();

    /// <summary>
    /// Current chase or attack target. UpdateUnit clears it when the target dies.
    /// </summary>
    private Unit m_targetUnit;

    // 몬스터가 플레이어에게 공격할 수 있는 범위
    [SerializeField]
    private float m_attackRange = 1.0f;         // 몬스터가 공격 하기 위해 타겟과의 사정거리    
    [SerializeField]
    private Color m_attackRangeColor = Color.white;

    /// <summary>
    /// Optional weapon trail, shown from State_Init onward and restarted and cleared around each
    /// attack.
    /// </summary>
    [SerializeField]
    private Trail m_trail;

    TableMonster.Param m_monsterData = null;
}
