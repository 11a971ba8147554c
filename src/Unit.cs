using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of Monster and Player: state machine (each state is a State_* coroutine of the subclass,
/// started by name), HP, animation, hit flash and knockback.
/// </summary>
public class Unit : MonoBehaviour
{
    public enum EState
    {
        Init,
        Idle,
        MoveNavi,
        Attack,
        Skill,
        Damage,
        KnockBack,
        Death,
        End,
    }

    public enum EShot
    {
        Null,
        KnockBack,
    }

    public EState State { get { return m_eState; } }
    public int Hp { get { return m_hp; } }
    public int CurHp { get { return m_curHp; } }
    public string AttackName { get { return m_attackName; } }
    public Collider Collider { get { return m_collider; } }

    public virtual void Init()
    {
        m_eState = EState.Init;
        m_eShot = EShot.Null;
        m_attackName = string.Empty;
        m_attackCount = 1;
        m_attackCoolTime = 0.0f;
    }

    // Animation speeds follow the game time scale (0 pauses them).
    public virtual void TimeScale(float timeScale)
    {
        if (m_ani != null)
        {
            foreach (AnimationState state in m_ani)
            {
                state.speed = timeScale;
            }
        }

        if (m_animator != null)
        {
            m_animator.speed = timeScale;
        }
    }

    protected virtual void UpdateUnit()
    {
        float dt = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
        m_stateTime += dt;

        if (m_attackCoolTime > 0.0f)
        {
            m_attackCoolTime -= dt;
        }

        // The hit flash wears off back to the rim values saved from the material.
        if (m_enableFlash)
        {
            m_flashLifeTime -= dt;
            if (m_flashLifeTime <= 0.0f)
            {
                m_enableFlash = false;
                SetRim(m_originRimPower, m_originRimIntensity);
            }
        }
    }

    // After the frame's movement the unit stands on the ground.
    protected virtual void PostUpdate()
    {
        Vector3 pos = transform.position;
        GetGroundPos(ref pos);
        transform.position = pos;
    }

    public virtual void Spawn(Vector3 pos, Quaternion rot)
    {
        // A respawn drops whatever state coroutine was still running.
        StopAllCoroutines();

        transform.position = pos;
        transform.rotation = rot;
        gameObject.SetActive(true);

        m_stateTime = 0.0f;
        m_eShot = EShot.Null;
        m_knockBackTime = 0.0f;
        m_attackCount = 1;
    }

    public void InitState()
    {
        ChangeState(EState.Init);
    }

    // Starts the subclass coroutine State_<state>.
    public void ChangeState(EState state)
    {
        m_eState = state;
        m_stateTime = 0.0f;
        StartCoroutine("State_" + state.ToString());
    }

    public void SetAnimation(string name)
    {
        if (m_ani != null && m_ani.GetClip(name) != null)
        {
            m_ani[name].time = 0.0f;
            m_ani.CrossFade(name);
        }
    }

    public bool IsAnimPlay()
    {
        return m_ani != null && m_ani.isPlaying;
    }

    public bool IsAnimPlay(string name)
    {
        return m_ani != null && m_ani.IsPlaying(name);
    }

    public void SetCollision(bool enable)
    {
        // Monster.Awake calls this before its move collider is looked up.
        if (m_collider != null)
        {
            m_collider.enabled = enable;
        }
    }

    // The height of the World ground just under pos; without ground nearby pos stays.
    public void GetGroundPos(ref Vector3 pos)
    {
        RaycastHit hit;
        if (Physics.Raycast(pos + Vector3.up, Vector3.down, out hit, 3.0f, 1 << LayerMask.NameToLayer("World")))
        {
            pos.y = hit.point.y;
        }
    }

    protected void UpdateKnockBack()
    {
        float dt = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
        if (m_knockBackTime > 0.0f)
        {
            transform.position += m_knockBackDir * m_knockBackSpeed * dt;
            m_knockBackTime -= dt;
        }

        if (m_knockBackTime <= 0.0f)
        {
            m_eShot = EShot.Null;
            if (m_eState == EState.KnockBack)
            {
                m_eState = EState.Idle;
            }
        }
    }

    public void OnStopHp()
    {
        m_guiHp = null;
    }

    // A unit destroyed while its HP bar shows (a costume change, a cleared wave) hands the bar back.
    void OnDestroy()
    {
        if (m_guiHp != null)
        {
            m_guiHp.Stop();
        }
    }

    // Model animation, move collider and rim-light materials with their base rim values.
    protected void InitModel()
    {
        Transform model = transform.Find("Model");
        m_ani = model.GetComponent<Animation>();
        m_animator = model.GetComponent<Animator>();
        if (m_ani != null)
        {
            m_ani.cullingType = AnimationCullingType.AlwaysAnimate;
        }

        m_collider = transform.Find("MoveCollider").GetComponent<Collider>();

        m_materialList.Clear();
        foreach (Transform child in model)
        {
            SkinnedMeshRenderer skin = child.GetComponent<SkinnedMeshRenderer>();
            if (skin == null)
            {
                continue;
            }

            Material material = skin.material;
            m_materialList.Add(material);
            if (material.shader.name.Equals(m_rimLightName))
            {
                m_originRimPower = material.GetFloat(m_rimPowerName);
                m_originRimIntensity = material.GetFloat(m_rimIntensityName);
            }
        }
    }

    protected void PlayFlash()
    {
        m_enableFlash = true;
        m_flashLifeTime = 0.3f;
        SetRim(m_flashRimPower, m_flashRimIntensity);
    }

    protected void SetRim(float power, float intensity)
    {
        foreach (Material material in m_materialList)
        {
            if (material.shader.name.Equals(m_rimLightName))
            {
                material.SetFloat(m_rimPowerName, power);
                material.SetFloat(m_rimIntensityName, intensity);
            }
        }
    }

    // FSM rows of a unit's attack ("Attack1".. in state "Attack") or skill (state "Skill"); null if none.
    protected static List<TableFsm.Param> FindFsm(string unitName, string attackName)
    {
        if (string.IsNullOrEmpty(attackName))
        {
            return null;
        }

        string state = attackName.Contains(EState.Attack.ToString()) ? EState.Attack.ToString() : EState.Skill.ToString();
        Dictionary<string, Dictionary<string, List<TableFsm.Param>>> stateMap;
        Dictionary<string, List<TableFsm.Param>> nameMap;
        List<TableFsm.Param> rows;
        if (SingletonMono<TableMgr>.Instance.m_tableFsm.m_listMap.TryGetValue(unitName, out stateMap) &&
            stateMap.TryGetValue(state, out nameMap) &&
            nameMap.TryGetValue(attackName, out rows) && rows.Count > 0)
        {
            return rows;
        }

        return null;
    }

    protected EState m_eState = EState.Init;
    protected EShot m_eShot = EShot.Null;

    protected int m_hp;
    protected int m_curHp;

    protected Animation m_ani;
    protected Animator m_animator;
    protected Collider m_collider;

    // hit flash on the rim-light materials
    protected List<Material> m_materialList = new List<Material>();
    protected string m_rimLightName = "RimLight";
    protected string m_rimPowerName = "_RimPower";
    protected string m_rimIntensityName = "_RimIntensity";
    protected float m_originRimPower;
    protected float m_originRimIntensity;
    [SerializeField]
    protected float m_flashRimPower = 0.5f;
    [SerializeField]
    protected float m_flashRimIntensity = 3.0f;
    protected bool m_enableFlash;
    protected float m_flashLifeTime;

    protected float m_stateTime;

    // attack
    protected string m_attackName = string.Empty;
    protected int m_attackCount = 1;
    protected float m_attackCoolTime;

    // knockback
    protected Vector3 m_knockBackDir = Vector3.zero;
    protected float m_knockBackTime;
    protected float m_knockBackSpeed;

    protected GuiHp m_guiHp;
}
