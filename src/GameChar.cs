/*
 * Builds a character as a MonoBehaviour that owns separate controller objects for movement,
 * animation, fighting, skills, states, operations, effects and sound, plus one replaceable core AI
 * control. Awake creates the "modelroot" child. Init assigns the instance ID, creates and
 * initializes the controllers with animation first, registers the character with CharacterManager,
 * and then tells the owner. One of the GameChar_*Init or ChangeTo* methods installs the core.
 * Update and LateUpdate do nothing until Init has run. ChangeModel swaps the visible model,
 * rebuilds the node table, bounds and height, and then runs model-change handlers from a short
 * timer.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.CharState;
using VeldaVel.Base.AI;
using VeldaVel.Base.Effect;
using VeldaVel.Base.Oper;
using VeldaVel.Char;
using VeldaVel.Events;
using VeldaVel.Manager;
using VeldaVel.Skill;
using VeldaVel.Sound;
using UnityEngine;

// ------------------------------------------------------------------
// 角色构成：有四部份构成，其中GameChar部份是基本的GameObject，
//           包含了CharacterController，Animation以及角色模型
//			 而且角色不是灵巧的GameObject，角色就是角色，角色的基本晶片就是GameObject和CharacterController
//
//			 AI（CCharAI），Ai只是一组操作队列，角色根据自己的阶段来判定下一步的操作
//			 AI分为战士AI（CCharAIFighter），本身具有操作行为的AI，玩家则是之扥来源
//			 - 玩家 玩家的AI由玩家的输入队列来提供
//			 - 怪物(死的人或植物不具名) 怪物根据自己的强势弱势程度来决定要不要去攻击某个玩家或者家族
////			 - 智能角色  智能角色由规则来产生操作队列，注意这种规则是需要事件体系来辅助的（包括主动行为）
////			 名将（红脸关羽，具有某种主动行为规则的）
////			 士兵（需要跟随名将或者主角）
////			 NPC（具有主角活动轨迹的，主动行为，带有任务标示物的）
//			 - 采集型角色   绑定采集AI，选中他们会提示或者显示进度条提示等
//			
//           角色对象池 创建过的角色初始化后不会释放 而是在暂时不用的时候回收 提供给对象池，等待下一个地图的需要
//		     角色状态池 具有状态变化的角色异能（比如灼烧状态，或者无敌状态），角色状态是一个队列的，类似于Model/View的MVC结构
//			 角色操作队列 角色的操作队列，角色是无法直接控制的，需要通过一套连贯的处理，
// -------------------------------------------------------------------
public class GameChar : MonoBehaviour {

    /// <summary>
    /// Handler signature for AddModelChangeHandler; it receives this character and the new model,
    /// which is null when ChangeModel was given null.
    /// </summary>
    public delegate void OnModelChanged( GameChar c, Transform model );

    /// <summary>
    /// Counter shared by every GameChar; Init pre-increments it, so the first character gets ID 1
    /// and the next gets 2.
    /// </summary>
    static int nInstantIDAlloced = 0;

    /// <summary>
    /// Stays -1 until Init runs, so -1 marks a character that has not been initialized.
    /// </summary>
    public int nInstantID = -1;	// 战斗实例ID
    /// <summary>
    /// When true, InitControls overwrites the GameObject's tag with "GameChar".
    /// </summary>
    public bool m_bSetTag = true;

    /// <summary>
    /// Set by InitControls; Update and LateUpdate return early while it is false.
    /// </summary>
    bool m_bInit = false;
    bool _bEnableAnimateAlways = true;
    /// <summary>
    /// Last visibility seen by UpdateRendered. It starts true, so a character without a visible
    /// model sends OnCharOutRender once on its first Update.
    /// </summary>
    bool m_bLastRendered = true;

    /// <summary>
    /// Added to the renderer's object by ChangeModel; it stays null until a model with a mesh
    /// renderer is set.
    /// </summary>
    IsRendered m_isRendered;
    Transform _modelRoot;

    // 角色基本属性
    // 模型的基础属性 角色的动作，朝向可以由封装后的方法来做处理
    // 不过由于动作的特殊性，需要开放动作播放方法（这对动作播放时判断当前动作播放还有多少时间来接动作切换是需要的）
    public int m_iModelID = 2;
    /// <summary>
    /// Current visible model; ChangeModel destroys the previous one when it is given a different
    /// transform.
    /// </summary>
    public Transform tranModel = null;
    public string strModelName = string.Empty; // 纯粹记录模型文件名
    /// <summary>
    /// Local bounds of the model's first skinned or plain mesh; ChangeModel derives modelHeight
    /// from its extents.
    /// </summary>
    Bounds m_modelBounds;
    public bool bEnableAnimateAlways
    {
        get
        {
            return _bEnableAnimateAlways;
        }
        set
        {
            // Setting true applies AlwaysAnimate right away when a model Animation exists; setting
            // false leaves the current cullingType as it is.
            _bEnableAnimateAlways = value;
            SetAnimAlways();
        }
    }

    // 查询角色渲染是否可见
    public bool bIsRendered
    {
        get
        {
            // Reads false before any model with a renderer has been attached.
            if( m_isRendered == null ) {
                return false;
            }
            return m_isRendered.bIsRendered;
        }
    }

    // 模型容器
    public Transform modelRoot
    {
        get
        {
            return _modelRoot;
        }
    }

    // 角色类型
    int m_iCharType;
    public int charType
    {
        get
        {
            return m_iCharType;
        }
        set
        {
            m_iCharType = value;
        }
    }

    // 角色编辑用的 头顶模型高度
    private float m_modelHeight = 0;
    /// <summary>
    /// ChangeModel overwrites this with half the model's bounds height, so a value set through the
    /// setter lasts only until the next model change.
    /// </summary>
    public float modelHeight
    {
        get
        {
            return m_modelHeight;
        }
        set
        {
            m_modelHeight = value;
        }
    }

    // 角色事件
    VeldaVel.Events.EventDispatcher m_eventd = new VeldaVel.Events.EventDispatcher();
    /// <summary>
    /// Per-character dispatcher. ChangeModel sends "OnModelChanged" and UpdateRendered sends
    /// "OnCharInRender" and "OnCharOutRender" through it.
    /// </summary>
    public VeldaVel.Events.EventDispatcher eventd
    {
        get
        {
            return m_eventd;
        }
    }

    /// <summary>
    /// One attachment per name; Attach replaces an existing entry after detaching it.
    /// </summary>
    Dictionary<string, BaseCharAttach> _attachs = new Dictionary<string, BaseCharAttach>();

    /// <summary>
    /// Created on first AddModelChangeHandler; null means no handlers.
    /// </summary>
    List<OnModelChanged> _onModelChanged;
    /// <summary>
    /// Marks a pending model change so that handlers run once, however many timer callbacks arrive.
    /// </summary>
    bool _bModelDirt;

    public GameChar()
    {
        _bModelDirt = false;
    }

    #region 访问角色的对象

    // 获取角色的CharacterController对象
    protected CharacterController m_controller = null;
    /// <summary>
    /// Returns null after InitControls, which destroys any CharacterController found on the object
    /// and clears this field.
    /// </summary>
    public CharacterController GetCharacterController()
    {
        return this.m_controller;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    // 获取动画对象
    public Animation GetAnimation()
    {
        // Uses the legacy Animation on the model root itself; returns null while there is no
        // model.
        if( this.tranModel != null ) {
            return this.tranModel.animation;
        }
        return null;
    }
    #endregion

    #region 角色的控制对象
    // 角色移动控制
    MoveController m_ctrlMove = null;

    // 角色动画控制
    AnimController m_ctrlAnim = null;

    // 战斗控制
    FightController m_ctrlFight = null;

    // 控制器
    CoreControl m_ctrlCore = null;

    // 技能控制对象
    SkillController m_ctrlSkill = null;

    // 状态控制对象
    StateController m_ctrlState = null;

    // 战斗角色操作器
    VeldaVel.Base.Oper.OperController m_ctrlOper = null;

    // 通用特效播放控制器
    EffectController m_ctrlEffect = null;

    // 通用声音播放控制器
    SoundController m_ctrlSound = null;

    // 主角控制器
    ICharOwner m_charOwner = null;

    // 具备的方法
    public MoveController GetMoveCtrl()
    {
        return this.m_ctrlMove;
    }
    public AnimController GetAnimCtrl()
    {
        return this.m_ctrlAnim;
    }
    public FightController GetFightCtrl()
    {
        return this.m_ctrlFight;
    }
    public CoreControl GetCoreCtrl()
    {
        return this.m_ctrlCore;
    }
    public SkillController GetSkillCtrl()
    {
        return this.m_ctrlSkill;
    }
    public StateController GetStateCtrl()
    {
        return this.m_ctrlState;
    }
    public OperController GetOperCtrl()
    {
        return m_ctrlOper;
    }
    public EffectController GetEffectCtrl()
    {
        return m_ctrlEffect;
    }
    public SoundController GetSoundCtrl()
    {
        return m_ctrlSound;
    }
    public Transform GetModel()
    {
        return this.tranModel;
    }
    #endregion

    #region Char的节点管理

    CharNodes _nodes = new CharNodes();
    public CharNodes Nodes()
    {
        return _nodes;
    }

    #endregion

    #region 初始化方法
    public void SetCharOwner( ICharOwner o )
    {
        this.m_charOwner = o;
    }
    public ICharOwner GetCharOwner()
    {
        return m_charOwner;
    }

    // 注册角色
    public void Init()
    {
        // Pre-increment, so IDs start at 1 and each call, even a repeated one on the same object,
        // takes a new ID.
        nInstantID = ++GameChar.nInstantIDAlloced;
        InitControls();
        // The owner is optional; when present, OnInitOver runs only after every controller exists
        // and the character is registered.
        if( m_charOwner == null ) {
            return;
        }
        this.m_charOwner.OnInitOver();
    }
    // 初始化全部脚本控制器
    void InitControls()
    {

        // Set first, so the next Update already runs the controllers created below.
        this.m_bInit = true;
        if( m_bSetTag ) {
            this.gameObject.tag = "GameChar";
        }

        // 获取角色控制器的基本控制器
        this.m_controller = this.GetComponent<CharacterController>();
        // A CharacterController on the object is destroyed rather than kept, so callers of
        // GetCharacterController get null from here on.
        if( this.m_controller ) {
            GameObject.Destroy( m_controller );
            m_controller = null;
        }

        // 创建角色移动脚本
        this.m_ctrlMove = new MoveController();
        // Every controller is constructed before any Init call below, so each Init can already
        // reach the others through this character's getters.
        this.m_ctrlAnim = new AnimController();
        this.m_ctrlFight = new FightController();

        this.m_ctrlSkill = new SkillController();
        this.m_ctrlState = new StateController();
        this.m_ctrlOper = new OperController();
        this.m_ctrlEffect = new EffectController();
        this.m_ctrlSound = new SoundController();
        // 动画控制器必须在最前初始化
        this.m_ctrlAnim.Init( this );
        // Movement and fight set up right after animation; the fight controller must exist before
        // any GameChar_*Init call sets HP or side on it.
        this.m_ctrlMove.Init( this );
        this.m_ctrlFight.Init( this );

        // 其它脚本
        this.m_ctrlSkill.Init( this );
        this.m_ctrlState.Init( this );
        this.m_ctrlOper.Init( this );
        this.m_ctrlEffect.Init( this );
        // Sound is bound to the GameObject instead of the GameChar.
        this.m_ctrlSound.Init( gameObject );

        // 加入角色节点
        _nodes.Init( this );

        // Registration is undone in OnDestroy through RemoveChar.
        CharacterManager.Instance.AddChar( this );
    }
    #endregion

    /// <summary>
    /// Only the ARPG role path sets a fixed 1000 HP (and maximum) here; the other init paths leave
    /// HP to the fight controller.
    /// </summary>
    public void GameChar_InitRole()
    {
        // 创角色
        this.m_ctrlCore = new VeldaVel.Base.AI.RoleCoreControl();
        // Requires Init to have run, because the fight controller set below is created there; any
        // core installed earlier is replaced.
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.AIState_RoleIdle );

        // 现在的主机
        this.m_ctrlFight.SetHPMax( 1000 );
        this.m_ctrlFight.SetHP( 1000 );

        // 主角永远都有没攻击吟唱时间，这是外面的按键特性，而不是AI特性
        this.m_ctrlCore.GetSpeciality().AttackPrepareTime = 0;
    }

    /// <summary>
    /// Installs an AI core that starts in AIState_Idle, sets AIState_WatchEnemy as its combat
    /// state, a 2-second trace timeout and a 5-second attack interval, then puts the character on
    /// side 1. Like the other GameChar_*Init methods, it needs Init first.
    /// </summary>
    public void GameChar_ARPG_InitAI()
    {
        // 创AI 有AI特性加持
        this.m_ctrlCore = new VeldaVel.Base.AI.AICoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.AIState_Idle );

        //AICoreControl将FollowCore的动作转为索敌
        var cr = this.m_ctrlCore as VeldaVel.Base.AI.AICoreControl;
        // The object was just created as an AICoreControl, so this cast always succeeds and the
        // block always runs.
        if( cr != null ) {
            // 进入观测距离则将对手设置为主目标
            cr.SetCombatState( VeldaVel.Base.AI.AIState.enumAIState.AIState_WatchEnemy );

            // 设置追敌超时
            cr.SetTraceTimeOut( 2.0f );

            // 设置攻击间隔
            this.m_ctrlFight.SetAttackInterval( 5.0f );
        }

        // Side 1 is set by this method and by both round-based inits; GameChar_InitRole does not
        // set a side.
        this.m_ctrlFight.SetSide( 1 );
    }

    /// <summary>
    /// Same body as GameChar_RRPGAI_Init: a round core starting in RAIState_Idle with the same
    /// combat state, side 1 and SetMoveSpeed(16, 0).
    /// </summary>
    public void GameChar_RRPG_Init()
    {
        // 创AI 有RoundAI特性加持
        this.m_ctrlCore = new VeldaVel.Base.AI.RoundAICoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.RAIState_Idle );

        var cr = this.m_ctrlCore as VeldaVel.Base.AI.RoundAICoreControl;
        if( cr != null ) {
            cr.SetCombatState( VeldaVel.Base.AI.AIState.enumAIState.RAIState_Idle );
        }

        this.m_ctrlFight.SetSide( 1 );

        // 设置移动速度
        GetMoveCtrl().SetMoveSpeed( 16.0f, 0.0f );
    }

    /// <summary>
    /// Same steps as GameChar_RRPG_Init; only the enum value passed by GameCharCustom chooses
    /// between the two.
    /// </summary>
    public void GameChar_RRPGAI_Init()
    {
        // 创AI 有RoundAI特性加持
        this.m_ctrlCore = new VeldaVel.Base.AI.RoundAICoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.RAIState_Idle );

        var cr = this.m_ctrlCore as VeldaVel.Base.AI.RoundAICoreControl;
        if( cr != null ) {
            cr.SetCombatState( VeldaVel.Base.AI.AIState.enumAIState.RAIState_Idle );
        }

        this.m_ctrlFight.SetSide( 1 );

        // 设置移动速度
        GetMoveCtrl().SetMoveSpeed( 16.0f, 0.0f );
    }

    // GC申请创建 生命周期的入口函数
    void Awake()
    {
        // Runs before Init, so modelRoot already exists when CustomNode.Create parents helper
        // nodes under it.
        CreateCustomTransforms();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // Unity calls OnEnable right after Awake, before any Init, when the animation controller
        // is still null.
        if( m_ctrlAnim == null ) {
            return;
        }
        m_ctrlAnim.OnEnable();
    }

    void CreateCustomTransforms()
    {
        // 虚点自动生成
        GameObject small = new GameObject();
        // An empty child named "modelroot" with identity local position, rotation and unit scale,
        // so its children line up with the character's own transform.
        _modelRoot = small.transform;
        _modelRoot.name = "modelroot";
        _modelRoot.parent = transform;

        _modelRoot.localPosition = Vector3.zero;
        _modelRoot.localRotation = Quaternion.identity;
        _modelRoot.localScale = Vector3.one;
    }

    public void NotifyEventCharCreated()
    {
    }

    // GC申请释放 生命周期的出口函数
    public void OnDestroy()
    {
        // A character destroyed before Init has no controllers to clean up.
        if( m_ctrlEffect == null ) {
            // Without the effect controller, Init never ran, and the other controllers and the
            // manager registration are absent as well.
            return;
        }
        // 清理特效
        this.m_ctrlEffect.ClearAll();
        // 清理其它角色的承受技能
        this.m_ctrlSkill.Stop();
        // Animation is cleared after effects and skills, and the character is removed from
        // CharacterManager last.
        this.m_ctrlAnim.Clear();
        CharacterManager.Instance.RemoveChar( this );
    }

    //------------------
    // 毛坯程序
    //------------------
    #region Attachs

    public void Attach( string name, BaseCharAttach attach )
    {
        // Replacing a name detaches the old attachment first; the new one is stored before its
        // Attach(this) runs.
        BaseCharAttach old;
        if( _attachs.TryGetValue( name, out old ) ) {
            old.Detach();
        }
        _attachs[ name ] = attach;
        attach.Attach( this );
    }

    public void Detach( string name )
    {
        BaseCharAttach old;
        // An unknown name is ignored.
        if( _attachs.TryGetValue( name, out old ) ) {
            old.Detach();
            _attachs.Remove( name );
        }
    }

    public BaseCharAttach GetAttach( string name )
    {
        BaseCharAttach attach;
        if( _attachs.TryGetValue( name, out attach ) ) {
            return attach;
        }
        return null;
    }

    void UpdateAttachs()
    {
        if( _attachs.Count == 0 ) {
            return;
        }
        // Runs each attachment once per frame; calling Attach or Detach from inside an
        // attachment's Update would change the dictionary during this enumeration and throw.
        foreach( var attach in _attachs.Values ) {
            attach.Update();
        }
    }

    #endregion

    #region 底层技能代理将CharSkill的消息通知到Char上
    /// <summary>
    /// Passes skill IDs on to the owner; with no owner they are dropped.
    /// </summary>
    public void Char_OnPostSkill( object skillID )
    {
        if( m_charOwner == null ) {
            return;
        }
        m_charOwner.PostSkill( skillID );
    }
    #endregion

    #region Model相关

    public void AddModelChangeHandler( OnModelChanged handler )
    {
        // Duplicates are allowed, and a handler added twice runs twice per change.
        if( _onModelChanged == null ) {
            _onModelChanged = new List<OnModelChanged>();
        }
        _onModelChanged.Add( handler );
    }

    public void RemoveModelChangeHandler( OnModelChanged handler )
    {
        if( _onModelChanged == null ) {
            return;
        }
        // Removes only the first matching entry, so a handler added twice needs two removals.
        for( int i = 0; i < _onModelChanged.Count; i++ ) {
            if( _onModelChanged[ i ] == handler ) {
                _onModelChanged.RemoveAt( i );
                return;
            }
        }
    }

    void CallModelChanged()
    {
        if( _onModelChanged == null ) {
            return;
        }
        // Each handler runs in its own try, so an exception is logged and the later handlers still
        // run.
        for( int i = 0; i < _onModelChanged.Count; i++ ) {
            try {
                _onModelChanged[i]( this, tranModel );
            }
            catch( Exception e ) {
                Debug.LogError( e );
            }
        }
    }

    void SetModelDirt()
    {
        _bModelDirt = true;
    }

    /// <summary>
    /// Clearing the flag before calling ensures that only the first check after a change runs the
    /// handlers.
    /// </summary>
    void CheckCallModelChange()
    {
        if( !_bModelDirt ) {
            return;
        }

        _bModelDirt = false;
        CallModelChanged();
    }

    // 帧结束将数据立刻提交
    void StartTimerModelChange()
    {
        // If ChangeModel runs twice before the timer fires, two timers are queued; the first
        // clears the flag and calls the handlers, and the second finds the flag false and returns.
        _bModelDirt = true;
        TimerManager.Instance.addTimer( OnTimerModelChange, 0.001f );
    }

    void OnTimerModelChange( object[] args )
    {
        CheckCallModelChange();
    }

    // 资源加载结束后 替换模型
    public void ChangeModel( Transform model, string modelName = null )
    {
        // Passing the current model again keeps it, and passing null destroys the old model and
        // leaves none. Listeners on eventd get "OnModelChanged" at the end of this call, while
        // handlers from AddModelChangeHandler run later from the timer.
        if( this.tranModel != null && model != this.tranModel ) {
            // 这个才是body 旧版本的body实际上已经改为model name 短些方便访问
            GameObject.Destroy( this.tranModel.gameObject );
        }
        this.tranModel = model;

        // 设置角色身上的信息
        if( this.tranModel != null ) {
            // 初始化自定义节点
            _nodes.InitNodes( model );

            // 记住模型名
            if( string.IsNullOrEmpty( modelName ) ) {
                // With no modelName given, the model object's own name is recorded.
                strModelName = model.name;
            }
            else {
                strModelName = modelName;
            }

            // 设置角色的碰撞半径
            m_modelBounds.SetMinMax( new Vector3(), new Vector3() );
            GameObject modelObj = null;
            // A SkinnedMeshRenderer takes priority; otherwise the first MeshRenderer's MeshFilter
            // supplies the shared mesh bounds.
            SkinnedMeshRenderer mesh = this.tranModel.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if( mesh ) {
                m_modelBounds = mesh.localBounds;
                modelObj = mesh.gameObject;
            } else {
                MeshRenderer mesh1 = this.tranModel.gameObject.GetComponentInChildren<MeshRenderer>();
                if( mesh1 ) {
                    modelObj = mesh1.gameObject;
                    MeshFilter meshFilter = mesh1.GetComponent<MeshFilter>();
                    if( meshFilter != null ) {
                        m_modelBounds = meshFilter.sharedMesh.bounds;
                    }
                }
            }

            if( modelObj != null ) {
                // Each model change adds a new IsRendered to the new model's renderer object,
                // which bIsRendered then reads.
                m_isRendered = modelObj.AddComponent<IsRendered>();
            }

            // Extents are half the size, so a mesh 1.8 units tall gives a modelHeight of 0.9.
            m_modelHeight = m_modelBounds.extents.y;
        }

        if( m_ctrlAnim != null ) {
            // The animation controller is set up again against the new model, and the culling
            // choice is reapplied because the Animation component is new.
            m_ctrlAnim.Init( this );
            SetAnimAlways();
        }

        // 发消息
        eventd.dispatchEvent( new VeldaVel.Events.HEvent( "OnModelChanged" ) );

        // 将数据立刻提交 否则请求数据尽快提交
        StartTimerModelChange();
    }
    #endregion

    #region 接管 Unity3d基本生命周期的函数

    // 每帧更新 生命周期的访问函数 每帧一次访问
    void Update()
    {
        // Until Init has run the controllers are null, so nothing below may run.
        if( !m_bInit ) {
            // 返回 没初始化
            return;
        }

        // The owner updates before this character's own controllers in the same frame.
        if( m_charOwner != null ) {
            this.m_charOwner.Update();
        }

        // Visibility events fire before the controllers update in the same frame.
        UpdateRendered();

        this.m_ctrlOper.Update();
        UpdateMove();
        this.m_ctrlAnim.Update();

        // 更新技能
        this.m_ctrlSkill.Update();

        this.m_ctrlEffect.Update();
        UpdateAttachs();

        // The core is null until a GameChar_*Init or ChangeTo* method installs one.
        if( m_ctrlCore != null ) {
            m_ctrlCore.Update();
        }
    }

    void LateUpdate()
    {
        if( !m_bInit ) {
            return;
        }

        // Custom nodes run in LateUpdate, after this frame's Update calls, including animation,
        // have moved the transforms they follow.
        _nodes.LateUpdate();

        // 主角的控制器也应该更新
        if( m_charOwner != null ) {
            this.m_charOwner.LateUpdate();
        }
    }
    #endregion

    #region Rendered功能
    void UpdateRendered()
    {
        // Reads false whenever no IsRendered component exists.
        bool tempRender = bIsRendered;
        if( m_bLastRendered == tempRender ) {
            return;
        }

        // An event fires only on a change: false then true sends OnCharInRender, true then false
        // sends OnCharOutRender, and an unchanged value returns above.
        if( !m_bLastRendered ) {
            if( tempRender ) {
                OnCharInRender();
            }
        }

        if( m_bLastRendered && !tempRender ) {
            OnCharOutRender();
        }

        m_bLastRendered = tempRender;
    }

    void OnCharInRender()
    {
        eventd.dispatchEvent( new HEvent( "OnCharInRender" ) );
    }

    void OnCharOutRender()
    {
        eventd.dispatchEvent( new HEvent( "OnCharOutRender" ) );
    }
    #endregion

    // 显示底
    void OnDrawGizmos()
    {
        // 显示一个黄色点
        Gizmos.color = UnityEngine.Color.yellow;
        // Editor-only marker: a yellow sphere of radius 0.2 at the character's position.
        Gizmos.DrawSphere( this.transform.position, 0.2f );
    }

    // 更新移动
    void UpdateMove()
    {
        m_ctrlMove.UpdateMoving();
    }

    void UpdateAnim()
    {

    }

    void SetAnimAlways()
    {
        // Applied only when enabled and the model has an Animation.
        if( bEnableAnimateAlways && GetAnimation() != null ) {
            GetAnimation().cullingType = AnimationCullingType.AlwaysAnimate;
        }
    }

    /// <summary>
    /// Requires Init, a core control and an owner, because each is called without a check. Skills
    /// and core stop first, then movement stops and the "dead" clip plays.
    /// </summary>
    public void OnDead()
    {
        this.m_ctrlSkill.OnDead();
        m_ctrlCore.OnDead();
        this.m_ctrlMove.Stop();
        // The looping state animation is set to the empty name before "dead" is played.
        this.m_ctrlAnim.SetLoopStateAnim( "" );
        this.m_ctrlAnim.PlayAnim( "dead", 0.0f );
        // The global event carries this character as its parameter.
        GlobalEvents.It.events.dispatchEvent( new HEventWithParams( "OnCharDead", this ) );
        m_charOwner.OnDead();
    }

    public void OnBeAttacked( GameChar charAttacker )
    {
        // Requires a core control; after it is told about the attacker, it receives a 0.5 freeze.
        m_ctrlCore.OnBeAttacked( charAttacker );
        // 攻击者被攻击后会被硬直
        m_ctrlCore.BeAttackFreeze( 0.5f );
    }

    public void OnEnterState( enumCharState state )
    {
        // CharState_CanNotCharStartInitiativeSkill has no action here. BeAttackFreeze stops the
        // current skill, while Freeze only pauses animation until OnLeaveState.
        switch( state ) {
            case enumCharState.CharState_CanNotMove:
                //停止移动
                GetMoveCtrl().Stop();
                break;
            case enumCharState.CharState_CanNotCharStartInitiativeSkill:
                //停止主动攻击
                break;
            case enumCharState.CharState_BeAttackFreeze:
                //硬直的时候
                m_ctrlSkill.Stop();
                break;
            case enumCharState.CharState_Freeze:
                //硬直的时候
                m_ctrlAnim.SetFreezeAnim( true );
                break;
        }
    }

    public void OnLeaveState( enumCharState state )
    {
        switch( state ) {
            // Leaving BeAttackFreeze does nothing, so a skill stopped on entry stays stopped.
            case enumCharState.CharState_BeAttackFreeze:
                break;
            case enumCharState.CharState_Freeze:
                //不硬直了
                m_ctrlAnim.SetFreezeAnim( false );
                break;
        }
    }

    // 随时可以在AI状态下按AI的要求改变成基本Core AI

    // 随时可以变成AICore
    public void ChangeToAICore()
    {
        // Replaces the core with a plain AI core in AIState_Idle, without the watch state, timeout
        // or attack interval set by GameChar_ARPG_InitAI.
        this.m_ctrlCore = new VeldaVel.Base.AI.AICoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.AIState_Idle );
    }

    // 伪具备攻击AI（提示，如果是进入玩家控制的图）
    public void ChangeToEmptyCore()
    {
        // Base CoreControl starting in AIState_Idle.
        this.m_ctrlCore = new VeldaVel.Base.AI.CoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.AIState_Idle );
    }

    // 还原控制角色（收回伪具备的主角AI）
    public void ChangeToRoleCore()
    {
        // Starts in AIState_Idle, not AIState_RoleIdle as in GameChar_InitRole, and does not set
        // AttackPrepareTime to 0.
        this.m_ctrlCore = new VeldaVel.Base.AI.RoleCoreControl();
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.AIState_Idle );
    }
    public void ChangeToRAICore()
    {
        var rcore = new VeldaVel.Base.AI.RoundAICoreControl();
        // The combat state is set before Init and uses RAIState_CombatWait, unlike the
        // RAIState_Idle combat state set by the round-based inits.
        rcore.SetCombatState( VeldaVel.Base.AI.AIState.enumAIState.RAIState_CombatWait );

        this.m_ctrlCore = rcore;
        this.m_ctrlCore.Init( this, VeldaVel.Base.AI.AIState.enumAIState.RAIState_Idle );
    }


    // 通知AI直接跟踪
    public void FollowTarget( Transform tran )
    {
        Debug.Log( "FollowTarget:" );
        Debug.Log( m_ctrlCore );
        // Only an AICoreControl can follow; with any other core the call does nothing beyond
        // logging.
        var cr = this.m_ctrlCore as VeldaVel.Base.AI.AICoreControl;
        if( cr == null ) {
            return;
        }
        cr.FollowTarget( tran );
    }

    public void SetLayer( int nLayer )
    {
        // The layer is set on the character's hierarchy first, then on the effects held by the
        // effect controller, which is skipped before Init.
        VeldaVel.Util.TransformUtil.SetLayer( this.transform, nLayer );

        if( this.m_ctrlEffect == null ) {
            return;
        }
        this.m_ctrlEffect.SetLayer( nLayer );
    }

    public Transform FindNode( string name )
    {
        // Unity's bool check returns null for a destroyed character.
        if( !this || !this.transform ) {
            return null;
        }
        Transform t = _nodes.FindNode( name );
        // An unknown name falls back to the character's own transform, so a live character always
        // yields a usable position.
        if( t == null ) {
            return this.transform;
        }

        return t;
    }

    public void Show( bool bShow )
    {
        if( !this.gameObject ) {
            return;
        }

        // Already in the requested state means no change; otherwise effects are shown or hidden
        // with the object, which requires Init.
        if( this.gameObject.activeSelf == bShow ) {
            return;
        }
        this.gameObject.SetActive( bShow );
        this.GetEffectCtrl().Show( bShow );
    }
}
