/*
 * Runs one battle of a vertically scrolling shooter as a scene-wide singleton that Lua code can
 * reach. Awake builds the cameras, pools and entity lists. StartBattle then runs a coroutine that
 * reads per-battle-type data and builds the player profile with CreatePlaneProfile. That coroutine
 * calls InitGame, which resets counters, opens the UI, starts the chapter and creates the player
 * plane. Each Update moves the frame through input, the chapter, entity controllers, queued
 * actions and dash speed, and in DOUBLE battles also the revive circle and partner network
 * messages. Defeat, victory and stage chaining all end in the statistics or settlement screens,
 * and EndBattle and ClearAll tear the state down again.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using DG.Tweening;
using Spark;
using Spark.Lua;
using SLua;
using System.IO;
using System.Threading;

namespace LorroVia
{
	/// <summary>
	/// SLua
	/// </summary>
    [CustomLuaClass]
	public class Game : MonoBehaviour 
	{
		/// <summary>
		/// Used both as the minimum number of seconds between two bombs in ShowBomb and as the
		/// divisor that turns chapter distance into distance score in UpdateDistanceScore.
		/// </summary>
		public const float BOMB_CD = 10f;
        public const string BossWaitingAsset = "Prefabs/Model/ui_animation/bossbaojing.prefab";
        public const string BossWaitSound1 = "Audio/bg/Whoosh_01.ogg";
        public const string BossWaitSound2 = "Audio/bg/Alarm.ogg";

		/// <summary>
		/// Assigned in Awake and nulled in OnDestroy. Many methods, including some of this class's
		/// own, reach shared state through it rather than through this.
		/// </summary>
		public static Game instance;

		internal Camera mainCamera;
		internal Camera shadowCamera;
		internal Camera backCamera;
		internal Camera uiCamera;

		private Transform mTrans;

        /// <summary>
        /// World units per game unit. The standard 750x1334 game area becomes 7.5 x 13.34 world
        /// units, and Awake assigns the same value again.
        /// </summary>
        internal float gameScale = 0.01f;
		internal float topSpace;
		internal float cameraScale;
		/// <summary>
		/// screenRect covers exactly the standard area. gameRect widens it by 200 units on each
		/// side and by 100 below and above, giving (-200, -100, 1150, 1534).
		/// </summary>
		internal Rect screenRect;
		internal Rect gameRect;
		/// <summary>
		/// Holds every live controller. The four lists after it are category subsets filled by
		/// AddEntityController and pruned together with it in RemoveDestoryedControllers.
		/// </summary>
		internal List<EntityController> entitys;
		internal List<EntityController> playerEntitys;
		internal List<EntityController> backgroundEntitys;
		internal List<EntityController> monsterEntitys;
		internal List<EntityController> dropItemEntitys;
		internal BackgroundController background;
		/// <summary>
		/// Actions with a non-zero delay wait here, placed by RunAction, until UpdateQueueAction
		/// reaches their time.
		/// </summary>
		internal List<ActionQueueItem> actionQueue;

		internal float backgroundOffestSpeed = 150;
		/// <summary>
		/// dashChapterSpeed scales chapter scrolling and is 1 at normal speed; ENDLESS battles
		/// start it at 0 until the launch finishes. dashStartTime is -1 while no dash runs, and
		/// ShowBomb and StartPowerFury refuse to act while it is 0 or above.
		/// </summary>
		internal float backgroundOffsetMuit = 1;
		internal float dashChapterSpeed = 1;
		private float dashStartTime = -1;
		internal float bossStartTime = -1;
		internal float bossEndTime = -1;

		internal float soundVolume = 1;
		internal float soundPitch = 1;
        internal string log = string.Empty;

		[HideInInspector]
		public PlayerController plane;

		[HideInInspector]
		public PlayerController friendPlane;

        [HideInInspector]
        public PlayerController opponentPlane;

        internal InputController input;

        public bool editorMode = true;
		internal Dictionary<string, object> varObject;
		internal Chapter chapter;

		/// <summary>
		/// Per-battle kill and loss tallies keyed by id or species. ShowSettlements hands them to
		/// the UI and ClearAll empties them.
		/// </summary>
		internal Dictionary<string, int> speciesCount;
		internal Dictionary<string, int> idDieCount;
		internal Dictionary<string, int> speciesDieCount;
		internal Dictionary<string, int> idLostCount;
		internal Dictionary<string, int> speciesLostCount;
		internal int dashCount;
		internal int shieldCount;
		internal int magnetCount;
        internal int powerupCount;
        internal bool isStageClear;

        internal float invincibleTime;
        internal float dashSpeed;

        /// <summary>
        /// Cooldown reference for ShowBomb, plus the dash parameters that SetDashMode stores and
        /// UpdateDash reads every frame.
        /// </summary>
        float prevBombTime;
        bool dashContinue;
        float dashDurTime;
        float dashMaxSpeed;
        float dashMaxChapterSpeed;

		/// <summary>
		/// Battle clock in scaled seconds. InitGame starts it at -2, and Update only advances it
		/// while the stage is not cleared, so the heartbeat and the settlement time stop at stage
		/// clear.
		/// </summary>
		public float time;
        internal float lastExSkillTime = 0;

		/// <summary>
		/// realtimeSinceStartup minus Time.time, sampled in InitGame. GetTimeOffest subtracts it to
		/// report how far real time has drifted from scaled time since the battle began.
		/// </summary>
		private float startRealTimeOffest;
		private float lastBeatTime;

        [HideInInspector]
        public bool enabledBomb = true;

        /// <summary>
        /// One seed per battle. SetRandomSeedLevel derives the four generators below from it, so a
        /// given phase reproduces the same chapter, drop and element-ball sequences.
        /// </summary>
        internal int randomSeed;
		internal System.Random random;
		internal System.Random chapterRandom;
		internal System.Random dropRandom;
		internal System.Random elementBallRandom;

		internal Transform layerMain;

		public NetWorkRender network;

		/// <summary>
		/// World position of game coordinate (0,0), the bottom-left corner of the view. Awake
		/// computes it and every game-to-world conversion adds or subtracts it.
		/// </summary>
		internal Vector2 gameOffest;

		public bool EnableChallengeFight = false;
        private bool bChallengeShowCountDown = false;
		internal float gold;
		internal float gameScore;
        internal int distanceScore;
        internal float endlessBaseScore;
        public float endlessBaseDistance = 0;
        internal int bossDeadCount = 0;
		/// <summary>
		/// Total shown to the player: points added through AddScore plus the distance-based part
		/// that UpdateDistanceScore keeps current.
		/// </summary>
		internal float score
		{
			get
			{
				return gameScore + distanceScore;
			}
		}

		private bool isWin;
		/// <summary>
		/// Stacks of reusable entity controllers keyed by string. ClearPool destroys their
		/// contents, and ClearAll drops the keys.
		/// </summary>
		internal Dictionary<string, Stack<EntityController>> poolController;
		internal Dictionary<string, Stack<AudioRender>> audioPool;

		internal Dictionary<string, float> audioCd;

		internal BattleProfile profile = new BattleProfile();
		internal BattleProfile friendProfile = new BattleProfile();

		internal BattleUI battleUI;


		public bool popupOpened;
		public int dieTimes;
        public int reviveTimes;
		internal int HelpReviveTimes;

        [HideInInspector]
        public bool isStartBattle;
		[HideInInspector]
		public CONSTANT.BATTLE_TYPE battleType;
        [HideInInspector]
        public bool isPreview;

        public bool bombEnabled = true;

		internal doubleBattleInfo doubleBatInfo;
		internal Dictionary<string, string> arenaData;
		internal ChapterExpand chapterExpand;

		internal OpponentInfo opponentInfo;

        public bool startAnimationDone;
        public bool friendStartAnimationDone;
        public bool isGuide;

		/// <summary>
		/// Share of the player's own damage credited to pets in proportion to their elemental
		/// attack when CallShowStatisticsUI splits damage.
		/// </summary>
		const float tempAttackRatio = 0.25f;

        public bool challengeStart;

		/// <summary>
		/// Last HP fractions sent to the challenge HP bars. UpdateChallengeHp only pushes a new
		/// value when it falls far enough below these.
		/// </summary>
		private float lastPlaneHp = 1;
		private float lastOpPlaneHp = 1;

		public bool vipBuffOpen;


        bool isCatapult;

        /// <summary>
        /// Created inactive by PreInitAsset for each battle and destroyed in EndBattle.
        /// </summary>
        internal GameObject BossWarning;
        internal GameObject HurtWarning;

		internal int doubleUseDashCount;

        public bool isStageDashDone;

        private List<GameObject> petImages;

        private GameObject m_ipadBg;

		/// <summary>
		/// Filled from tabData in StartGameBattle for DOUBLE battles. isClient picks which side of
		/// the screen each plane starts on.
		/// </summary>
		public class doubleBattleInfo
		{
			public int roomId;
			public int sid;
			public string pwd;
			public bool isClient;
			public string partner;
			public bool isAI;
			public string userId;
            public float dashTime;
		}

		/// <summary>
		/// CHALLENGE opponent loadout. isWin decides which plane is made to die, and the two speeds
		/// come from the difference in battle force.
		/// </summary>
		public class OpponentInfo
		{
			public string bird;
			public string plane;
			public string weapon;
			public string pet1;
			public string pet2;
			public string pet3;
			public string pet4;
			public bool isWin;
			public float hpDesSpeed1;
			public float hpDesSpeed2;
		}

		internal int stageId;
		internal int nextStageId;
		/// <summary>
		/// Stage kind read from Lua in GetChapterData. In this file 2 adds the score dash buff, 4
		/// and 6 disable weapons and bombs, 5 is forced for arena battles and skips revive buffs,
		/// and 7 adds a friend plane in BATTLE mode.
		/// </summary>
		internal int stageType = 1;
		internal int stageLevel;
		internal int phaseTeamLevel;

        /// <summary>
        /// 章节状态百分比
        /// </summary>
        internal float chapterProgress;

		/// <summary>
		/// 怪物召唤/技能的修正率
		/// </summary>
		internal float hpDegree = 1;
		internal float atkDegree = 1;

		/// <summary>
		/// Reset and filled per stage by GetChapterData. The defaults of 1000 stay only when no
		/// Main component is present.
		/// </summary>
		internal float scoreRatio = 1;
        internal float maxGold;
        internal float dropGold;
        internal float maxExp;
        internal float dropExp;

        /// <summary>
        /// Pass/fail flags for ENDLESS drop boxes. ProEndLessDropBox reads one per call, starting
        /// at the index given to SetEndLessDropBoxData.
        /// </summary>
        private int endLessDropBoxIndex = 0;
        private bool[] endLessDropBoxDatas;

        /// <summary>
        /// bombInitCount is the starting permanent count. tempBombCount is a free bomb that
        /// ShowBomb spends before any permanent one, so bombs used equals bombInitCount minus
        /// bombCount.
        /// </summary>
        internal int bombInitCount;
        internal int bombCount;
        internal int tempBombCount;

        [HideInInspector]
        public bool useEx;

		/// <summary>
		/// scores gets one entry per finished chapter. damages holds the player's share first, then
		/// one entry per pet, rebuilt in CallShowStatisticsUI.
		/// </summary>
		internal List<float> scores = new List<float>();
		internal List<float> damages = new List<float>();

		private string tempEntityId = "mob_spector";
		private string tempEntityPos = "320,100";

		string mPetId = string.Empty;

		/// <summary>
		/// Logical resolution of the playfield. Positions, the shadow texture size and the
		/// letterbox math all refer to it.
		/// </summary>
		public static int standardWidth = 750;
		public static int standardHeight = 1334;

        void Awake()
        {
            // Must come first, since StartBattle further down and the controllers it creates reach
            // the game through the static instance.
            instance = this;

            // The main camera draws only layer 0 (mask 1) at depth 1, above the shadow camera at
            // -10 and the back camera at -20.
            mainCamera = Camera.main;
            mainCamera.clearFlags = CameraClearFlags.SolidColor;
            mainCamera.depth = 1;
            mainCamera.cullingMask = 1;
            mainCamera.transform.localPosition = Vector3.zero;
            BGMManager.Begin(mainCamera.gameObject);

            // Child camera that renders only the "shadow" layer through a replacement shader onto
            // a transparent clear. InitGame gives it a render texture, which is published as a
            // global shader texture.
            shadowCamera = new GameObject("ShadowCamera").AddComponent<Camera>();
            shadowCamera.transform.SetParent(mainCamera.transform);
            shadowCamera.CopyFrom(mainCamera);
            shadowCamera.clearFlags = CameraClearFlags.SolidColor;
            shadowCamera.backgroundColor = Color.clear;
            shadowCamera.cullingMask = LayerMask.GetMask("shadow");
            shadowCamera.SetReplacementShader(Util.GetShder("LorroVia/Plane Shadow (Split)"), string.Empty);
            shadowCamera.depth = -10;
            Shader.SetGlobalVector("_ShadowParams", new Vector4(0, 1));

            // Culling mask 0 makes this camera paint only its black clear behind the letterbox.
            // AddIpadBg later switches its mask to the ipad background layer.
            backCamera = new GameObject("BackCamera").AddComponent<Camera>();
            backCamera.transform.SetParent(mainCamera.transform);
            backCamera.orthographic = true;
            backCamera.clearFlags = CameraClearFlags.SolidColor;
            backCamera.backgroundColor = Color.black;
            backCamera.cullingMask = 0;
            backCamera.depth = -20;

            // The UI camera is taken from the Canvas object when that object carries a Camera
            // component, and it may stay null. UpdateScreen copies the letterbox rect to it.
            Canvas canvas = FindObjectOfType<Canvas>();
            if (canvas != null)
            {
                uiCamera = canvas.GetComponent<Camera>();
            }

            // InitGUIParams restores stageId and the other saved values from PlayerPrefs before
            // anything reads them. UpdateScreen runs again every frame in Update.
            InitGUIParams();
            UpdateScreen();

            Application.targetFrameRate = 60;

            screenRect.Set(0, 0, standardWidth, standardHeight);
            gameRect.Set(-200, -100, standardWidth + 400, standardHeight + 200);

            mTrans = transform;
            mTrans.localPosition = Vector3.zero;
            mTrans.localScale = Vector3.one;

            gameScale = 0.01f;
            // Orthographic half-height in world units: 0.01 * 1334 / 2 = 6.67, so exactly the
            // 1334-unit standard height fits the view.
            cameraScale = gameScale * standardHeight / 2f;
            // With cameraScale 6.67 this gives (-750/1334 * 6.67, -6.67) = (-3.75, -6.67), so game
            // (0,0) lands on the bottom-left corner of the view.
            gameOffest = new Vector2(-(float)standardWidth / standardHeight, -1) * cameraScale;

            layerMain = new GameObject("LayerMain").transform;
            layerMain.SetParent(transform, false);

            poolController = new Dictionary<string, Stack<EntityController>>();
            audioPool = new Dictionary<string, Stack<AudioRender>>();
            audioCd = new Dictionary<string, float>();
            entitys = new List<EntityController>();
            playerEntitys = new List<EntityController>();
            monsterEntitys = new List<EntityController>();
            backgroundEntitys = new List<EntityController>();
            dropItemEntitys = new List<EntityController>();
            speciesCount = new Dictionary<string, int>();
            speciesDieCount = new Dictionary<string, int>();
            speciesLostCount = new Dictionary<string, int>();
            idDieCount = new Dictionary<string, int>();
            idLostCount = new Dictionary<string, int>();
            varObject = new Dictionary<string, object>();
            actionQueue = new List<ActionQueueItem>();

            randomSeed = new System.Random().Next();
            input = new InputController();

            // Without a Main object the scene runs on its own: it loads XML synchronously and
            // starts a battle of type -1 with no formation, the saved stageId and 99 bombs.
            // Otherwise the cameras stay off until StartGameBattle enables them.
            if (Main.instance == null)
            {
                new XMLDataLoader().Init();
                StartBattle(-1, null, stageId, 99);
            }
            else
            {
                mainCamera.enabled = false;
                shadowCamera.enabled = false;
                backCamera.enabled = false;
            }
        }

        public void AddDebugMessage()
        {
            if (Util.isDebug())
            {
                gameObject.AddComponent<HUDFPS>();
            }
        }
		/// <summary>
		/// Runs only when a Main component is present. It asks Lua Profile.GetFormationInfo,
		/// passing the table itself as the first argument. A null answer keeps the default ids and
		/// leaves editorMode true.
		/// </summary>
		private void GetFormationData()
		{
            if (GetComponent<Main>() == null)
            {
                return;
            }
            LuaTable profile = LuaVM.GetObject("Profile") as LuaTable;
            LuaTable formationInfoTable = (profile["GetFormationInfo"] as LuaFunction).call(profile) as LuaTable;
            if (formationInfoTable == null)
            {
                return;
            }
            editorMode = false;

            CreatePlaneProfile(formationInfoTable, this.profile);
		}

        /// <summary>
        /// Fills a BattleProfile from a Lua formation table. Optional scalars are copied only when
        /// present, while the plane, bird, gun, pets, gunsec and the three drop tables are read
        /// unconditionally. Order matters: pet attacks are folded into the bird first, and the
        /// weapon and small gun are then derived from that raised bird attack.
        /// </summary>
        private void CreatePlaneProfile(LuaTable data, BattleProfile profile)
        {
            if (data["ScoreBonus"] != null)
            {
                profile.scoreBonus = System.Convert.ToSingle(data["ScoreBonus"]);
            }
            if (data["GoldBonus"] != null)
            {
                profile.goldBonus = System.Convert.ToSingle(data["GoldBonus"]);
            }
            if (data["TeamLevel"] != null)
            {
                profile.teamLevel = System.Convert.ToInt32(data["TeamLevel"]);
            }
            if (data["FightPower"] != null)
            {
                profile.fightPower = System.Convert.ToInt32(data["FightPower"]);
            }
            if (data["furyEffectId"] != null)
            {
                profile.furyEffectId = System.Convert.ToString(data["furyEffectId"]);
            }

            // Arena and friend battles level entities by fight power, for example 8000 / 400 = 20.
            // Every other type uses the team level directly.
            float fight_level = (battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE) ? profile.fightPower / 400.0f : profile.teamLevel;
            profile.plane.SetData(data["plane"]);
            profile.bird.SetData(data["bird"]);
            profile.weapon.SetData(data["gun"]);

            profile.plane.fightLevel = profile.bird.fightLevel = profile.weapon.fightLevel = fight_level;

            LuaTable pets = data["pets"] as LuaTable;
            // Lua tables are 1-based, so i runs 1..4 against pets[i - 1]. Each pet takes the
            // bird's HP, and a quarter of each of its elemental attacks is added to the bird. For
            // example, four pets with fire 100 raise the bird's fire by 100.
            for (int i = 1; i <= 4; i++)
            {
                EntityProfile pet = profile.pets[i - 1];
                pet.SetData(pets[i]);
                pet.hp = profile.bird.hp;
                pet.fightLevel = fight_level;
                profile.bird.fireAttack += pet.fireAttack * 0.25f;
                profile.bird.waterAttack += pet.waterAttack * 0.25f;
                profile.bird.windAttack += pet.windAttack * 0.25f;
                profile.bird.darkAttack += pet.darkAttack * 0.25f;
                profile.bird.normalAttack += pet.normalAttack * 0.25f;
            }

            // Drop bonuses per pet slot. dropIncAttack starts at 0 and may grow up to the limit
            // read from the "limit" field.
            for (int i = 1; i <= 4; i++)
            {
                EntityProfile pet = profile.pets[i - 1];
                pet.dropIncAttack = 0;
                pet.dropChanceInc = System.Convert.ToSingle((data["dropChanceInc"] as LuaTable)[i]);
                pet.dropChanceIncEx = System.Convert.ToSingle((data["dropChanceIncEx"] as LuaTable)[i]);
                pet.dropIncAttackPlus = System.Convert.ToSingle(((data["dropIncAttack"] as LuaTable)[i] as LuaTable)["inc"]);
                pet.dropIncAttackLimit = System.Convert.ToSingle(((data["dropIncAttack"] as LuaTable)[i] as LuaTable)["limit"]);
            }

            // The weapon gains the bird's attack scaled by (1 + gun ratio) per element, indices
            // 0..4 being fire, water, wind, dark and normal. For example, bird fire 500 with ratio
            // 0.2 adds 600. The small gun is set up the same way.
            profile.weapon.hp = profile.bird.hp;
            profile.weapon.fireAttack += profile.bird.fireAttack * (1 + profile.weapon.gunAttackRatio[0]);
            profile.weapon.waterAttack += profile.bird.waterAttack * (1 + profile.weapon.gunAttackRatio[1]);
            profile.weapon.windAttack += profile.bird.windAttack * (1 + profile.weapon.gunAttackRatio[2]);
            profile.weapon.darkAttack += profile.bird.darkAttack * (1 + profile.weapon.gunAttackRatio[3]);
            profile.weapon.normalAttack += profile.bird.normalAttack * (1 + profile.weapon.gunAttackRatio[4]);
            profile.smallGun.SetData(data["gunsec"]);
            profile.smallGun.fireAttack += profile.bird.fireAttack * (1 + profile.smallGun.gunAttackRatio[0]);
            profile.smallGun.waterAttack += profile.bird.waterAttack * (1 + profile.smallGun.gunAttackRatio[1]);
            profile.smallGun.windAttack += profile.bird.windAttack * (1 + profile.smallGun.gunAttackRatio[2]);
            profile.smallGun.darkAttack += profile.bird.darkAttack * (1 + profile.smallGun.gunAttackRatio[3]);
            profile.smallGun.normalAttack += profile.bird.normalAttack * (1 + profile.smallGun.gunAttackRatio[4]);
		}

		/// <summary>
		/// Starts the asynchronous XML load from a URL. Progress reporting begins at startPercent.
		/// </summary>
		public static void InitXml(string url,Dictionary<string,string> headers,float startPercent = 0f)        
		{
            XMLDataLoader loader = new XMLDataLoader();
            loader.InitAsyn(url, headers, startPercent);
		}
        public static void LoadBattleXml()
        {
            // Guide battles resolve only the guide XML set, all others the full set. The work runs
            // as a coroutine through SparkTools rather than on this component.
            Spark.SparkTools.StartCoroutine(new XMLDataLoader().ResolveAsyn(Game.instance.isGuide?XMLDataLoader.guideXmlName : XMLDataLoader.allXmlName));
        }
        /// <summary>
        /// Polls the global loaded flag once per end of frame. Callers yield on it before touching
        /// XMLStaticData.
        /// </summary>
        public static IEnumerator WaitForXmlInit()
        {
            while (!XMLStaticData.xmlLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }
        public static IEnumerator WaitForAsynXmlInit()
        {
            while (!XMLStaticData.asynXmlLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
            yield break;
        }
        /// <summary>
        /// 加载赛前准备界面anim xml
        /// </summary>
        /// <param name="tableXml">每次加载xml的表</param>
        public void LoadFormationXmlData(string[] tableXml)
        {
            formationXmlLoaded = false;
            List<string> tempXml = new List<string>();
            for (int i = 0; i < tableXml.Length; i++)
            {
                Debug.Log(tableXml[i]);
                tempXml.Add(tableXml[i]);
            }
            tempXml.AddRange(XMLDataLoader.baseXmlName);
            Thread th = new Thread(new ParameterizedThreadStart(LoadFormationXml))
            {
                Priority = System.Threading.ThreadPriority.Highest
            };
            th.Start(tempXml);
        }
        public bool formationXmlLoaded = false;
        /// <summary>
        /// Thread body. The argument arrives as object and is cast back to the list built in
        /// LoadFormationXmlData.
        /// </summary>
        private void LoadFormationXml(object xmlNames)
        {
            XMLDataLoader loader = new XMLDataLoader();
            loader.Resolve(xmlNames as List<string>);
            formationXmlLoaded = true;
        }

		public static bool XmlInited()
		{
			return XMLStaticData.xmlLoaded;
		}

        /// <summary>
        /// Resets one battle and builds it. It clears everything, sets up input and counters,
        /// applies per-type revive rules, opens the UI, starts the chapter, decides bomb use and
        /// then creates the player plane. StartChapter runs before CreatePlane, so stageType has
        /// already been read from Lua when the plane is built.
        /// </summary>
        public void InitGame(bool refreshData, byte[] playBackData = null)
        {
            challengeStart = false;

			// In the editor a refresh reloads all XML synchronously before the battle is rebuilt.
			if (UnityEngine.Application.isEditor && refreshData)
			{
				new XMLDataLoader().Init();
			}

            ClearAll();

            // ClearAll releases the shadow texture, so a new standard-size texture is created here
            // after each reset and bound globally.
            if (shadowCamera != null && shadowCamera.targetTexture == null)
            {
                shadowCamera.targetTexture = new RenderTexture(standardWidth, standardHeight, 0);
                shadowCamera.targetTexture.wrapMode = TextureWrapMode.Repeat;
                Shader.SetGlobalTexture("_ShadowTex", shadowCamera.targetTexture);
            }

            // A recorded byte stream switches input to playback, so the battle replays the
            // recorded inputs.
            input.Reset();
			if (playBackData != null)
			{
				input.PlayBackFromString(playBackData);
			}

			

			gold = 0;
            gameScore = 0;
			stageType = 1;
            stageLevel = 0;
            scores = new List<float>();
			damages = new List<float>();
			log = string.Empty;

			lastPlaneHp = 1;
			lastOpPlaneHp = 1;

            dashSpeed = 0;
            dashChapterSpeed = 1;
            dashStartTime = -1;
            isStartBattle = true;
            popupOpened = false;
            startAnimationDone = false;
            friendStartAnimationDone = false;
            EnableChallengeFight = false;
            bChallengeShowCountDown = false;
            // Both start at -2 so the first DOUBLE heartbeat waits until time passes -1.
            time = lastBeatTime = -2;
            lastExSkillTime = 0;
			startRealTimeOffest = UnityEngine.Time.realtimeSinceStartup - UnityEngine.Time.time;
            dieTimes = 0;
            m_isPauseGame = false;

            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                reviveTimes = 3;
                HelpReviveTimes = 0;
                isSelfGiveUp = false;
                isOtherGiveUp = false;
                doubleUseDashCount = 0;
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE)
            {
                reviveTimes = 0;
            }
            else
            {
                if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                {
                    dashChapterSpeed = 0f;
                    LastDamages.Clear();
                }
                reviveTimes = 3;
            }

			if (battleUI == null)
			{
				battleUI = gameObject.AddComponent<BattleUI>();
			}
			battleUI.Init();
			battleUI.OpenUI();

            if (isGuide)
            {
                battleUI.HideInfo();
            }


			battleUI.SetGold(0);
			battleUI.SetScore(0);
			battleUI.SetFuryTime(0);
            bossDeadCount = 0;

			// stageId 0 starts no chapter. ENDLESS preloads its score-level resources before the
			// chapter starts.
			if (stageId != 0)
			{
                if(battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                {
                    LoadScoreLevelRes();
                }
				StartChapter(stageId, chapterProgress);
			}

            // Arena and friend battles never use bombs, and stageType 6 turns them off too. The
            // value stageType has here comes from the StartChapter call above.
            enabledBomb = battleType != CONSTANT.BATTLE_TYPE.ARENA && battleType != CONSTANT.BATTLE_TYPE.FRIEND_BATTLE;
            if (stageType == 6)
            {
                enabledBomb = false;
            }
            battleUI.SetBombCount(bombCount, tempBombCount, enabledBomb);

			battleUI.ShowLoading(false);
			battleUI.SetBoxNum(0, battleType == CONSTANT.BATTLE_TYPE.ENDLESS);

            PreInitAsset();

            CreatePlane(true);
            // ENDLESS either launches from a catapult or simply resumes normal scrolling speed.
            if(battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                if(isCatapult)
                {
                    CreateCatapult();
                }
                else
                {
                    dashChapterSpeed = 1;
                }
            }
            else if(battleType == CONSTANT.BATTLE_TYPE.BATTLE)
            {
                if (stageType == 7)
                {
                    CreateFriendPlane();
                }
            }
			else if (battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
			{
				var background = XMLStaticData.GetEntity("Background_xingkong").CreateController();
				background.Create();

				battleUI.HideInfo();
				battleUI.DisableCommonHp();

				opponentPlane = new PlayerController(XMLStaticData.GetEntity(opponentInfo.bird));
				opponentPlane.planeInfo = XMLStaticData.GetEntity(opponentInfo.plane);
				opponentPlane.entityProfile = profile.bird;
				opponentPlane.weaponProfile = profile.weapon;
				opponentPlane.position = new Vector2(standardWidth / 2, standardHeight - 200);
				opponentPlane.spinAngle = 180;
				opponentPlane.CreateWeaponList(opponentInfo.weapon);
				opponentPlane.CreateRandom(null);
				opponentPlane.Create();
				opponentPlane.ChangePets(opponentInfo.pet1, opponentInfo.pet2, opponentInfo.pet3, opponentInfo.pet4);
				opponentPlane.SetWeaponLevel(2);
                opponentPlane.SetWeaponEnabled(false);

				plane.SetWeaponLevel(2);
				if(Util.musicOn)
				{
                    var bgmusic = XMLStaticData.GetEntity("bgmusic_battle_01").CreateController();
					bgmusic.Create();
				}
			}
            if (battleUI != null)
            {
                BattleUI.CallAllFunction();
            }

            // Tower battles show the timer that CallShowStatisticsUI hides again at the end.
            if (instance.battleType == CONSTANT.BATTLE_TYPE.TOWER)
            {
                instance.battleUI.ShowArenaTimer(true);
            }
		}

		IEnumerator ChangeResolutionCor()
		{
			yield return new WaitForEndOfFrame();
			ChangeResolution();
		}

		/// <summary>
		/// Public entry point, also used by Lua. All work happens in the coroutine so memory
		/// cleanup and battle setup run on later frames.
		/// </summary>
		public void StartBattle(int type, LuaTable formationData, int id, int bombCount, Dictionary<string,string> tabData = null, object friendData = null, byte[] record = null)
		{

            StartCoroutine(StartGameBattle(type, formationData, id, bombCount, tabData, friendData, record));
            
		}


        /// <summary>
        /// Waits one frame, unloads bundles and clears memory, then waits another frame plus one
        /// second before turning the cameras on and reading battle data.
        /// </summary>
        IEnumerator StartGameBattle(int type, LuaTable formationData, int id, int bombCount, Dictionary<string,string> tabData = null, object friendData = null, byte[] record = null)
        {
            yield return null;
            Spark.Assets.UnloadBundles();
            Util.ClearMem();
            Debug.Log("Start Balttle Clear All mem!");
            yield return null;

            yield return new WaitForSeconds(1);
            Debug.Log ("StartBattle Id = " + id);

            mainCamera.enabled = true;
            shadowCamera.enabled = true;
            backCamera.enabled = true;

            battleType = (CONSTANT.BATTLE_TYPE)type;
            stageId = id;
            chapterProgress = 0;
            nextStageId = 0;
            arenaData = null;
            chapterExpand = null;

            this.bombCount = bombCount;
            tempBombCount = 0;
            // Bomb caps include the one free temporary bomb. STAGE/TOWER cap at 3 and
            // DOUBLE/ENDLESS at 10; other types have cap 0 and no temp bomb. For example, STAGE
            // with 5 owned keeps min(5, 3 - 1) = 2 plus 1 temp.
            int bombLimit = 0;
            switch (battleType)
            {
                case CONSTANT.BATTLE_TYPE.STAGE:
                case CONSTANT.BATTLE_TYPE.TOWER:
                    bombLimit = 3;
                    tempBombCount = 1; //+1次临时炸弹机会
                    break;
                case CONSTANT.BATTLE_TYPE.DOUBLE:
                case CONSTANT.BATTLE_TYPE.ENDLESS:
                    bombLimit = 10;
                    tempBombCount = 1;
                    break;
            }
            this.bombCount = Mathf.Min(this.bombCount, bombLimit - tempBombCount);
            this.bombInitCount = this.bombCount;

            // A fresh profile with default ids. CreatePlaneProfile overwrites them when formation
            // data is available.
            profile = new BattleProfile();

            profile.bird.entityId = "character_1";
            profile.plane.entityId = "plane_1";
            profile.weapon.entityId = "basic_weapon_1";

            // Caller-supplied formation data wins. Only a table without a "plane" entry falls back
            // to asking Lua.
            if (formationData == null || formationData["plane"] == null)
            {
                GetFormationData();
            }
            else
            {
                editorMode = false;

                CreatePlaneProfile(formationData, profile);
            }

            // Both flags are integer strings, and only "1" turns them on.
            if (tabData != null && tabData.ContainsKey("vipBuffOpen") && tabData["vipBuffOpen"] != null)
            {
                this.vipBuffOpen = int.Parse(tabData["vipBuffOpen"]) == 1;
            }

            if(tabData != null && tabData.ContainsKey("enableBackCamera") && tabData["enableBackCamera"] != null)
            {
                bool isIpad = int.Parse(tabData["enableBackCamera"]) == 1;
                if(isIpad)
                {
                    AddIpadBg();
                }
            }

            // DOUBLE requires the roomId, pwd, isClient, partner, userId and dashTime entries. A
            // dashTime of 0 or less marks the stage dash as already done.
            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                doubleBatInfo = new doubleBattleInfo();
                doubleBatInfo.roomId = int.Parse(tabData["roomId"]);
                doubleBatInfo.pwd = tabData["pwd"];
                doubleBatInfo.isClient = bool.Parse(tabData["isClient"]);
                doubleBatInfo.partner = tabData["partner"];
                doubleBatInfo.isAI = doubleBatInfo.partner == "0";// 如果partner 是AI调用 则设置为0
                doubleBatInfo.userId = tabData["userId"];
                doubleBatInfo.dashTime = float.Parse(tabData["dashTime"], CultureInfo.InvariantCulture);
                isStageDashDone = (doubleBatInfo.dashTime <= 0);

                if (friendData != null)
                {
                    CreatePlaneProfile(friendData as LuaTable, this.friendProfile);
                }
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.BATTLE)
            {
                if (friendData != null)
                {
                    CreatePlaneProfile(friendData as LuaTable, this.friendProfile);
                }

                if(tabData.ContainsKey("PlotInfo"))
                {
                    SetGameDialogDatas(tabData["PlotInfo"]);
                }
                else
                {
                    SetGameDialogDatas(string.Empty);
                }
            }
            else if(battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                isCatapult = tabData["isCatapult"] == "1";
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE)
            {
                arenaData = tabData;

				chapterExpand = new ChapterExpand();

				foreach (var data in tabData)
				{
					if (data.Value == "monsterId")
					{
						var mid = int.Parse(data.Key);
						var min = float.Parse(tabData[mid + "_progressMin"], CultureInfo.InvariantCulture);
						var hp = float.Parse(tabData[mid + "_hpDegree"], CultureInfo.InvariantCulture);
						var atk = float.Parse(tabData[mid + "_atkDegree"], CultureInfo.InvariantCulture);
						var ability = tabData[mid + "_ability"];

						chapterExpand.AddData(mid, min, hp, atk, ability);
					}
				}

				chapterExpand.timeLimit = float.Parse(tabData["timeLimit"], CultureInfo.InvariantCulture);
				chapterExpand.phase = int.Parse(tabData["phase"]);
				chapterExpand.level = int.Parse(tabData["level"]);
				chapterExpand.fightPower = int.Parse(tabData["gs"]);
            }
            else if(battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
            {
				opponentInfo = new OpponentInfo();
				opponentInfo.bird = tabData["bird"];
				opponentInfo.plane = tabData["plane"];
				opponentInfo.weapon = tabData["weapon"];
				opponentInfo.pet1 = tabData["pet1"];
				opponentInfo.pet2 = tabData["pet2"];
				opponentInfo.pet3 = tabData["pet3"];
				opponentInfo.pet4 = tabData["pet4"];
				opponentInfo.isWin = int.Parse(tabData["isWin"]) == 0 ? false : true;

				var gs = float.Parse(tabData["hisBattleForce"], CultureInfo.InvariantCulture) - float.Parse(tabData["myBattleForce"], CultureInfo.InvariantCulture);

				opponentInfo.hpDesSpeed1 = 1.95f * (gs / 1000) * (gs / 1000) + 0.1f;
				opponentInfo.hpDesSpeed2 = (2 - Random.value * 0.05f - ((gs / 1000) + 1) + (opponentInfo.isWin ? 0.15f : 0)) * (1.95f * (gs / 1000) * (gs / 1000) + 0.1f);

				Debug.Log("this.opponentInfo.hpDesSpeed1 = " + opponentInfo.hpDesSpeed1);
				Debug.Log("this.opponentInfo.hpDesSpeed2 = " + opponentInfo.hpDesSpeed2);
            }

            // A new seed per battle, so each battle gets different random sequences.
            randomSeed = new System.Random().Next();

            // Every battle gets a network object. For DOUBLE with a human partner InitGame is not
            // called in this method; with an AI partner the connection is dropped and the friend
            // plane is built locally.
            network = new GameObject("Network").AddComponent<NetWorkRender>();
            network.transform.SetParent(transform, false);
            if (battleType != CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                if (record != null && record.Length > 0)
                {
                    InitGame(false, record);
                }
                else
                {
                    InitGame(false);
                }
            }
            else
            {
                if (doubleBatInfo.isAI)
                {
                    network.Disconnect();
                    InitGame(false);
                    instance.CreateFriendPlane();
                }
            }



			// ENDLESS data: baseScore is added once and remembered, and dropBoxs is a string of
			// '0'/'1' flags. Only flags before bossIndex - 1 count toward the shown box total, and
			// reading resumes at that index. For example, "10110" with bossIndex 3 counts 1 box
			// and resumes at index 2.
			if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
			{
                AddScore(int.Parse(tabData["baseScore"]));
                endlessBaseScore = int.Parse(tabData["baseScore"]);
                endlessBaseDistance = int.Parse(tabData["baseDistance"]);
                string drops = tabData["dropBoxs"];
                int bossIndex = int.Parse(tabData["bossIndex"]);
                Debug.Log("bossIndex:" + bossIndex);
                char[] dropChars = drops.ToCharArray();
                bool[] boolDrops = new bool[dropChars.Length];
                int trueCount = 0;
                for (int i = 0; i < dropChars.Length; i++)
                {
                    boolDrops[i] = dropChars[i] == '1';
                    if (i < bossIndex - 1 && boolDrops[i])
                    {
                        trueCount++;
                    }
                }
                SetEndLessDropBoxData(boolDrops, Mathf.Max(0, bossIndex - 1));
                Debug.Log("trueCount:" + trueCount);
                battleUI.SetBoxNum(trueCount, true);
			}
			else if(battleUI != null)
			{
				battleUI.SetBoxNum(0, false);
			}
            // The stage id is saved so InitGUIParams can restore it on the next Awake.
            Util.ClearResMem(false);
			PlayerPrefs.SetInt("stageId", stageId);


        }

		/// <summary>
		/// Preview mode: a plane without game-mode controls over a fixed background. Update cycles
		/// its weapon level while the preview runs.
		/// </summary>
		public void StartPreview()
		{
			GetPreviewData();
			isStartBattle = true;
			isPreview = true;
			randomSeed = new System.Random().Next();
			SetRandomSeedLevel(0);

			time = 0;
			popupOpened = false;

			CreatePlane(false);
			AddSpritePreviewBG("Background_xingkong");
		}

		/// <summary>
		/// Same Lua path as GetFormationData but with the preview formation. A non-empty preview
		/// weapon id overrides the loaded weapon.
		/// </summary>
		private void GetPreviewData()
		{
			profile = new BattleProfile();

			profile.bird.entityId = "character_1";
			profile.plane.entityId = "plane_1";
			profile.weapon.entityId = "basic_weapon_1";

			if (GetComponent<Main>() == null)
			{
				return;
			}

			LuaTable luaProfile = LuaVM.GetObject("Profile") as LuaTable;
			LuaTable formationInfoTable = (luaProfile["GetPreviewFormationInfo"] as LuaFunction).call(luaProfile) as LuaTable;
			if (formationInfoTable == null)
			{
				return;
			}
			editorMode = false;

			CreatePlaneProfile(formationInfoTable, this.profile);

			if (GamePreviewRenderer.setWeaponId != null && GamePreviewRenderer.setWeaponId != string.Empty)
			{
				this.profile.weapon.entityId = GamePreviewRenderer.setWeaponId;
			}

		}


		/// <summary>
		/// The pet-skill coroutine was started by name, so stopping it by the same name cancels a
		/// pending preview callback.
		/// </summary>
		public void EndPreview()
		{
			ClearAll();
			isStartBattle = false;
			isPreview = false;
            if (m_isSpritePreviewState)
            {
                m_isSpritePreviewState = false;
                StopCoroutine("WaitPetSkillTime");
            }
		}


        /// <summary>
        /// Maps an element name to its fixed pet slot: fire 0, water 1, wind 2, dark 3. "subweapon"
        /// returns the small gun, and anything else returns null.
        /// </summary>
        public EntityProfile GetPetProfile(string type)
		{
			if (type == "fire" || type == "elemental_fire")
			{
				return profile.pets[0];
			}
			else if (type == "water" || type == "elemental_water")
			{
				return profile.pets[1];
			}
			else if (type == "wind" || type == "elemental_wind")
			{
				return profile.pets[2];
			}
			else if (type == "dark" || type == "elemental_dark")
			{
				return profile.pets[3];
			}
			else if (type == "subweapon")
			{
				return profile.smallGun;
			}
			return null;
		}

		/// <summary>
		/// Deterministic for a given seed and level: the three child generators are seeded from the
		/// first one in a fixed order. Changing the order or adding a Next call shifts every
		/// stream. StartChapter passes the phase id, while resets and previews pass 0.
		/// </summary>
		public void SetRandomSeedLevel(int level)
		{
			random = new System.Random(randomSeed + level);
			chapterRandom = new System.Random(random.Next());
			dropRandom = new System.Random(random.Next());
			elementBallRandom = new System.Random(random.Next());
		}

		/// <summary>
		/// Grows while the game is paused or slowed, because Time.time stops advancing but real
		/// time does not.
		/// </summary>
		public float GetTimeOffest()
		{
            return (UnityEngine.Time.realtimeSinceStartup - UnityEngine.Time.time - startRealTimeOffest);
		}

        public void PreInitAsset()
        {
            BossWarning = GameObjectControl.Instant(Spark.Assets.Load(GetBossWaitAsset()));
            BossWarning.SetActive(false);
            HurtWarning = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_hongbian")));
            HurtWarning.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the player plane from the current profile after removing the old model and dash
        /// buff. DOUBLE puts the client at x 500 (750 * 2 / 3) and the host at 250, while every
        /// other type uses 375, all at y 200. CreateFriendPlane mirrors these positions.
        /// </summary>
        public void CreatePlane(bool isGameMode = true, bool bRevive = false , bool isBuyLife = false)
        {
            if (plane != null)
            {
                plane.DelDashBuff();
                plane.DestoryModel();
            }
            if (battleUI != null)
            {
                battleUI.SwithcHpFill(false);
            }
            plane = new PlayerController(XMLStaticData.GetEntity(profile.bird.entityId));
            plane.entityProfile = profile.bird;
            plane.weaponProfile = profile.weapon;
            if (!isPreview && battleType != CONSTANT.BATTLE_TYPE.CHALLENGE)
            {
                Debug.Log("profile.furyEffectId : " + profile.furyEffectId);
                plane.SetFuryEffectId(profile.furyEffectId);
            }
			plane.planeInfo = XMLStaticData.GetEntity(profile.plane.entityId);

            plane.CreateWeaponList(profile.weapon.entityId);

            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                if (doubleBatInfo.isClient)
                {
                    plane.position = new Vector2(standardWidth * 2 / 3, 200);
                }
                else
                {
                    plane.position = new Vector2(standardWidth / 3, 200);
                }

            }
            else
            {
                plane.position = new Vector2(standardWidth / 2, 200);
            }
            plane.CreateRandom(null);
            plane.Create();
            // The VIP buff comes from the flag StartGameBattle parsed from tabData.
            if (instance.vipBuffOpen)
            {
                plane.CreateVipBuff();
            }
            //创建控制脚本
            if (isGameMode)
            {
                // Outside ENDLESS the first plane starts with weapons, colliders and input
                // disabled while the entrance animation plays. The animation path is responsible
                // for turning them back on. Later planes get weapons (except in stages 2, 4 and 6)
                // and pets immediately.
                if (instance.battleType != CONSTANT.BATTLE_TYPE.ENDLESS && !startAnimationDone)
                {
                    plane.SetWeaponEnabled(false);
                    plane.SetCollidersEnabled(false);
                    input.plane = plane;
                    instance.input.enabled = false;
                    StartPlaneAnimation(plane, isBuyLife);
                }
                else
                {
                    plane.SetWeaponEnabled(stageType != 4 && stageType != 2 && stageType != 6);
                    plane.ChangePets(profile.pets[0], profile.pets[1], profile.pets[2], profile.pets[3]);
                    input.plane = plane;
                }

                //创建分数冲刺模式
                if (stageType == 2)
                {
                    // Score stages fly the whole stage under the score dash buff.
                    plane.AddDashBuff(false, "dash_buff_jifen");
                }
                if (!string.IsNullOrEmpty(profile.smallGun.entityId))
                {
                    plane.CreateSmallGun(profile.smallGun);
                }
            }
            // Set in every path, including previews, and read by controller code to tell the local
            // player apart.
            plane.m_isSelfPlayer = true;   
        }
        /// <summary>
        /// 开始角色动画
        /// </summary>
        /// <param name="player"></param>
        public void StartPlaneAnimation(PlayerController player,bool buyLife =false)
        {
            if (buyLife||instance.isGuide || battleType == CONSTANT.BATTLE_TYPE.CHALLENGE || battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.ARENA_LOG || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE)
            {
                StartEasyPlaneAnimation(player);
            }
            else
            {
                if (friendPlane == player)
                {
                    friendPlane.SetVisible(false);
                }
                else
                {
                    plane.SetPets();
                    StartPlaneCome();
                }
            }
        }
        /// <summary>
        /// 简单开始动画
        /// </summary>
        /// <param name="player"></param>
        private void StartEasyPlaneAnimation(PlayerController player)
        {
            // Both transforms tween to local y 0 over one second. Only the plane tween reports
            // completion, through StartUpDone.
            player.CreateStartTrailers();
            DoTweenWrapper.Domove(player.bird.transform, null, new Vector3(player.bird.transform.localPosition.x, 0, player.bird.transform.localPosition.z), 1f);
            DoTweenWrapper.Domove(player.plane.transform, player.StartUpDone, new Vector3(player.plane.transform.localPosition.x, 0, player.plane.transform.localPosition.z), 1f);
        }
        /// <summary>
        /// 开始角色到达动画
        /// </summary>
        public void StartPlaneCome()
        {
            // The catapult id is stored on the profile because CreateCatapult reads it from there.
            string id = "catapult_1";
            profile.CatapultId = id;
            CreateCatapult();
        }
        /// <summary>
        /// load 宠蛋图片资源
        /// </summary>
        private void LoadPetImages()
        {
            // The image scales up from zero. The DoTweenWrapper tween's completion callback,
            // PetsScaleCallBack, continues the sequence.
            petImages = new List<GameObject>();
            petImages.Add(GameObjectControl.Instant(GameAssetManager.Load(Util.GetVid("define_pet_babygou_r"))));
            petImages[0].layer = LayerMask.NameToLayer("Default");
            petImages[0].transform.localPosition = Vector3.zero;
            petImages[0].transform.localScale = Vector3.zero;
            petImages[0].transform.DOScale(Vector3.one, 2).SetEase(Ease.OutBack);
            DoTweenWrapper.DoScale(petImages[0].transform, PetsScaleCallBack,new Vector3(1,1,1), 2);
        }
        /// <summary>
        /// 宠蛋动画回调
        /// </summary>
        private void PetsScaleCallBack()
        {
            // Flies the image into the plane and, when it arrives, destroys it, rewinds chapter
            // progress to -8, restores scrolling and attaches a firing dash buff to the player.
            // Only then is the start animation marked done.
            petImages[0].transform.DOMove(plane.render.transform.localPosition, 1).SetEase(Ease.InBack).OnComplete(() =>
            {
                DestroyImmediate(petImages[0]);
                petImages.Remove(petImages[0]);
                instance.chapter.progress = -8;
                instance.dashChapterSpeed = 1;
                var buff= XMLStaticData.GetEntity("dash_buff_1").CreateController() as DashBuffController;
                buff.m_isStartFire = true;
                buff.parent = instance.plane;
                buff.showIcon = false;
                buff.Create();
                startAnimationDone = true;
            });
        }
        
        /// <summary>
        /// 创建自动
        /// </summary>
        public void CreateFriendPlane(bool isBuyLife =false)
        {
            DestoryReviveCircle();
            var profile = friendProfile;

            friendPlane = new PlayerController(XMLStaticData.GetEntity(profile.bird.entityId));
            friendPlane.entityProfile = profile.bird;
            friendPlane.weaponProfile = profile.weapon;
            friendPlane.SetFuryEffectId(profile.furyEffectId);

            friendPlane.planeInfo = XMLStaticData.GetEntity(profile.plane.entityId);
            friendPlane.CreateWeaponList(profile.weapon.entityId);

            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                if (doubleBatInfo.isClient)
                {
                    friendPlane.position = new Vector2(standardWidth / 3, 200);
                }
                else
                {
                    friendPlane.position = new Vector2(standardWidth * 2 / 3, 200);
                }
                friendPlane.CreateRandom(null);
                friendPlane.Create();

                if (friendStartAnimationDone)
                {
                    friendPlane.ChangePets(profile.pets[0], profile.pets[1], profile.pets[2], profile.pets[3]);
                }
                else
                {
                    friendPlane.SetWeaponEnabled(false);
                    StartPlaneAnimation(friendPlane, isBuyLife);
                }

                if (stageType == 2)
                {
                    friendPlane.AddDashBuff(false, "dash_buff_jifen");
                }

                // An AI partner follows the player, and in BATTLE mode the friend always follows.
                if (doubleBatInfo.isAI)
                {
					var data = new PlayerControllAIData();
					data.m_mode = PlayerControllAIData.MODE.FOLLOW;
					
					friendPlane.AddControllerAI(data);
                }
                if (!string.IsNullOrEmpty(profile.smallGun.entityId))
                {
                    friendPlane.CreateSmallGun(profile.smallGun);
                }
                friendPlane.m_isSelfPlayer = false;
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.BATTLE)
            {
                friendPlane.position = new Vector2(standardWidth * 2 / 3, 200);
                friendPlane.CreateRandom(null);
                friendPlane.Create();

                if (!friendStartAnimationDone)
                {
                    friendPlane.SetWeaponEnabled(false);
                    StartPlaneAnimation(friendPlane,isBuyLife);
                }

				var data = new PlayerControllAIData();
				data.m_mode = PlayerControllAIData.MODE.FOLLOW;

				friendPlane.AddControllerAI(data);

                if (!string.IsNullOrEmpty(profile.smallGun.entityId))
                {
                    friendPlane.CreateSmallGun(profile.smallGun);
                }
                friendPlane.m_isSelfPlayer = false;
            }
        }
        /// <summary>
        /// 角色复活
        /// </summary>
        public void BattleBuyLife()
        {
            if (reviveTimes <= 0)
            {
                return;
            }

            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                if (doubleBatInfo.isAI)
                {
                    if (!plane.isDie)
                    {
                        return;
                    }
                }
                else
                {
                    if (!plane.isGhost)
                    {
                        return;
                    }
                }
            }
         
            reviveTimes--;
            dieTimes = dieTimes + 1;
            GrayScreen.Destroy(1);
            popupOpened = false;
            // DOUBLE replays the start animation, rebuilds an AI partner as well, and tells the
            // partner with Revive code 1.
            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                isSelfGiveUp = false;
                instance.DestoryReviveCircle();
                startAnimationDone = false;
                instance.CreatePlane(true, true, true);

                if (doubleBatInfo.isAI)
                {
                    friendStartAnimationDone = false;
                    instance.CreateFriendPlane(true);
                }
                instance.network.SendToOther(NetWorkRender.Command.Revive, true, 1);
                
                instance.battleUI.ShowReviveUI(battleType, false);
            }
            else
            {
                // The weapon-change state is carried over the rebuild, because CreatePlane makes a
                // fresh controller without it.
                bool isChange = plane.m_isChangeWeaponState;
                CreatePlane(true, false,true);
                plane.m_isChangeWeaponState = isChange;
                AddReviveBuffs();

				if (plane.m_isChangeWeaponState)
				{
					plane.ChangeWeapon();
				}

                if (stageType == 7)
                {
                   CreateFriendPlane(true);
                }
            }

            //设置死亡后短时间无人碰撞
            plane.lastHurtTime = Time.time;
            // Setting lastHurtTime to now gives the revived plane its short grace after death.
            // These four types also get their free temporary bomb back.
            switch (battleType)
            {
                case CONSTANT.BATTLE_TYPE.STAGE:
                case CONSTANT.BATTLE_TYPE.DOUBLE:
                case CONSTANT.BATTLE_TYPE.ENDLESS:
                case CONSTANT.BATTLE_TYPE.TOWER:
                    //+1次临时炸弹机会
                    this.tempBombCount = 1;
                    break;
            }
            battleUI.SetBombCount(bombCount, tempBombCount, enabledBomb);
        }
        /// <summary>
        /// 复活后添加的BUFF
        /// </summary>
        public void AddReviveBuffs()
        {
            if (stageType == 5)
                return;
            if (dieTimes == 0)
                return;
            if(stageType == 1 || stageType == 2 || stageType == 3)
            {
                if(!plane.m_isChangeWeaponState)
                    instance.plane.CreateChild("player_buff_power_up_after_reborn");
            }
            instance.plane.CreateChild("player_buff_invisible_after_reborn");
            if(stageType != 4 && stageType != 6)
            {
                if (dieTimes == 1)
                {
                    instance.plane.CreateChild("player_buff_1st_reborn_selector");
                }
                else if (dieTimes == 2)
                {
                    instance.plane.CreateChild("player_buff_2nd_reborn_selector");
                }
                else
                {
                    instance.plane.CreateChild("player_buff_3rd_reborn_selector");
                }
            }
        }

		/// <summary>
		/// reviveTime grows while the living player stands in the circle, and reviveTotalTime is
		/// the time needed. revivePercent is their ratio, drawn through the material's "_angle".
		/// </summary>
		GameObject reviveCircle;

        private float revivePercent = 0.0f;
        private float reviveTime;
        private float reviveTotalTime;
        private float destroyCircleTime;
		public float lastSynReviveTime;
		public bool isSelfGiveUp;
		public bool isOtherGiveUp;
        private bool helpVisible = true;

        /// <summary>
        /// 显示复活圆圈的指定位置
        /// </summary>
        public void ShowReviveCirclePos(Vector3 pos)
        {
			if (this.reviveCircle != null || network.IsDisconnecting() || network.isPartnerDisconnect)
			{
				return;
			}

            revivePercent = 0.0f;

            GameObject gameobject = new GameObject("ReviveCircle");
            reviveCircle = gameobject;

            var render = gameobject.AddComponent<SpriteRenderer>();

            render.sprite = Spark.Assets.Load<Sprite>(Util.GetVid("define_revivecircle_sprite"));
            render.material = Spark.Assets.Load<Material>(Util.GetVid("define_revicecircle_mat"));
            render.material.SetFloat("_angle", revivePercent);
            
            GameObject circleBg = new GameObject("circleBg");
            var bg = circleBg.AddComponent<SpriteRenderer>();
            bg.sprite = Spark.Assets.Load<Sprite>(Util.GetVid("define_revivecircle_bg_sprite"));
            bg.material = Spark.Assets.Load<Material>(Util.GetVid("define_revivecircle_bg"));

            circleBg.transform.SetParent(layerMain);

            gameobject.transform.SetParent(circleBg.transform);
			var rand = new System.Random();

            if (pos == Vector3.zero)
            {
                Vector3 randomPos = new Vector3((float)(rand.NextDouble() * 5f) - 2.5f, (float)(rand.NextDouble() * -5f), 0);
                while (randomPos == Vector3.zero)//防止初始点就在人物附近了
                {
                    randomPos = new Vector3((float)(rand.NextDouble() * 5f) - 2.5f, (float)(rand.NextDouble() * -5f), 0);
                }
                circleBg.transform.localPosition = randomPos;
                Debug.Log("ReviveCirclePos~~~~~~");
                instance.network.SendToOther(NetWorkRender.Command.ReviveCirclePos, true, circleBg.transform.localPosition.x, circleBg.transform.localPosition.y, circleBg.transform.localPosition.z);
                reviveTime = 0;
                // Each earlier rescue adds two seconds: the first help takes 2 s, the second 4 s.
                reviveTotalTime = HelpReviveTimes * 2 + 2;
            }
            else
            {
                circleBg.transform.localPosition = pos;
            }
            helpVisible = true;
            // The help prompt receives the circle position scaled to integers by 100.
            battleUI.SetHelpVisible(true, (int)(circleBg.transform.localPosition.x *100), (int)(circleBg.transform.localPosition.y *100) );
        }

        /// <summary>
        /// 更新复活圆圈的状态
        /// </summary>
        public void UpdateReviveCircle()
        {
            if (plane == null || friendPlane == null || reviveCircle == null ) {
                return;
            }

            if (!plane.isGhost)
            {
                //如果在我方角色附近，并且对方角色死亡的话
                if (Mathf.Abs((plane.position.x / 100 - standardWidth / 200) - reviveCircle.transform.parent.localPosition.x) < 1
                    && Mathf.Abs((plane.position.y / 100 - standardHeight / 200) - reviveCircle.transform.parent.localPosition.y) < 1)
                {
                    // Inside, progress builds; for example with a 2 s total, one second gives 0.5.
                    // At 100% the partner gets Revive code 2 and the next rescue takes longer. The
                    // first progress also hides the help prompt.
                    reviveTime += Time.deltaTime;
                    revivePercent = reviveTime / reviveTotalTime;
                    revivePercent = Mathf.Min(revivePercent, 1);
                    if (Mathf.Abs(revivePercent - 1) < 0.001f)
                    {
						isOtherGiveUp = false;
                        instance.network.SendToOther(NetWorkRender.Command.Revive, true , 2);
                        HelpReviveTimes++;
                        return;
                    }
                    else if (helpVisible)
                    {
                        battleUI.SetHelpVisible(false, 0, 0 );
                        helpVisible = false;
                    }
                }
                else
                {
                    //如果超出距离了话就开始缩小至0时删除
                    reviveTime -= Time.deltaTime * 2.0f;
                    // Outside, progress drains at twice the fill rate and never below zero. For
                    // example, 0.5 s of progress left for 0.125 s drops to 0.25 s.
                    reviveTime = reviveTime > 0 ? reviveTime : 0;
                    revivePercent = Mathf.Max(reviveTime / reviveTotalTime, 0);
                }

                // Once help has started, a circle that stays empty for 0.5 s is removed and
                // reported with code 4. Otherwise progress goes to the partner at most every 0.5
                // s.
                if (!helpVisible)
                {
                    if (Mathf.Abs(revivePercent) < 0.001f)
                    {
                        destroyCircleTime += Time.deltaTime;
                    }
                    else
                    {
                        destroyCircleTime = 0;
                    }
                    if (destroyCircleTime > 0.5f)//当拉抬值为0的时候就会延时0.5秒删除
                    {
                        destroyCircleTime = 0;
                        DestoryReviveCircle();
                        instance.network.SendToOther(NetWorkRender.Command.Revive, true, 4);
                        return;
                    }
                    else
                    {
                        if (Time.time - lastSynReviveTime > 0.5f)
                        {
                            lastSynReviveTime = Time.time;
                            instance.network.SendToOther(NetWorkRender.Command.ReviveBeat, true, revivePercent);
                        }
                    }
                }

            }
            reviveCircle.GetComponent<SpriteRenderer>().material.SetFloat("_angle", revivePercent);
        }

        /// <summary>
        /// 接收复活圆圈的状态
        /// </summary>
        public void SynReviveCirclePercent(float percent)
        {
            revivePercent = percent;
            if (reviveCircle != null)
            {
                if (helpVisible && percent > 0)
                {
                    battleUI.SetHelpVisible(false, 0, 0 );
                    helpVisible = false;
                }
                reviveCircle.GetComponent<SpriteRenderer>().material.SetFloat("_angle", revivePercent);
            }

        }
        /// <summary>
        /// 同步放弃拉起复活圆圈状态
        /// </summary>
        public void SynGiveUpRevive() {
            Game.instance.popupOpened = false;
            isSelfGiveUp = true;
            instance.network.SendToOther(NetWorkRender.Command.Revive, true , 3);
        }

        /// <summary>
        /// 回收复活圆圈
        /// </summary>
        public void DestoryReviveCircle()
        {
            if (battleUI != null)
            {
                battleUI.SetHelpVisible(false, 0, 0 );
            }
            if (reviveCircle != null)
            {
                revivePercent = 0;
                PlayDoubleReviveEffect();
                Destroy(reviveCircle.transform.parent.gameObject);
                reviveCircle = null;
                helpVisible = true;
            }

        }
        /// <summary>
        /// 播放复活成功特效
        /// </summary>
        private void PlayDoubleReviveEffect()
        {
            // The effect lives for five seconds under layerMain at the circle's last position.
            GameObject effect = GameObjectControl.Instant(GameAssetManager.Load(Util.GetVid("define_efc_hero_heiniaolinghun_zengyi")));
            effect.transform.localPosition = reviveCircle.transform.parent.localPosition;
            effect.transform.SetParent(layerMain);
            Destroy(effect, 5f);
        }

        /// <summary>
        /// 清除所有实体
        /// </summary>
        public void ClearAllEntity()
        {
            // Walks the children from the end, because destroying while indexing forward would
            // shift the remaining indices.
            int childrenCount = layerMain.childCount;
            for (int i = childrenCount - 1; i >= 0; i--)
            {
                Destroy(layerMain.GetChild(i).gameObject);
            }
        }

		/// <summary>
		/// First drops destroyed controllers without pooling them, then empties every pool. A pool
		/// is kept only when its top element's data is in exclude, which LoadAllAssets uses to keep
		/// assets the next chapter needs. Audio pools are always emptied.
		/// </summary>
		public void ClearPool(HashSet<EntityData> exclude = null)
		{
			RemoveDestoryedControllers(false);

            foreach (var pool in poolController.Values)
			{
				if (exclude != null && pool.Count > 0 && exclude.Contains(pool.Peek().info))
				{
					continue;
				}

				foreach (var element in pool)
				{
					element.DestoryFromPool();
				}
				
				pool.Clear();
			}

			foreach (var pool in audioPool.Values)
			{
				foreach (var element in pool)
				{
					Destroy(element.gameObject);
				}
				pool.Clear();
			}

		}

		/// <summary>
		/// A stored value above 1 is switched to min(1, value) = 1, and no stored value also
		/// switches to 1. Stored 0 or 1 triggers no change.
		/// </summary>
		public void ChangeResolution()
		{
            int resolution = 1;
            if (PlayerPrefs.HasKey("resolution"))
            {
                resolution = PlayerPrefs.GetInt("resolution");
                if (resolution > 1)
                {
                    Main.instance.ResolutionSwitch(Mathf.Min(1, resolution),false);
                }
            }
            else
            {
                Main.instance.ResolutionSwitch(resolution, false);
            }		
		}

		/// <summary>
		/// Always returns false, so ShowSettlements never resets the resolution.
		/// </summary>
		public bool CheckNeedChangeResolution()
		{
            return false;
		}

		/// <summary>
		/// Pushes an HP fraction only after it drops by more than 2% since the last push, or once
		/// HP reaches zero. For example, 1.0 to 0.97 is sent but 0.97 to 0.96 is not. Slot 1 is the
		/// player and slot 0 the opponent.
		/// </summary>
		void UpdateChallengeHp()
		{
			var bhp = plane.hp / plane.GetMaxHp();
			if (lastPlaneHp - bhp > 0.02f)
			{
				battleUI.SetChallengeHp(bhp < 0 ? 0 : bhp, 1);
				lastPlaneHp = bhp;
			}
			else if (plane.hp <= 0)
			{
				battleUI.SetChallengeHp(bhp < 0 ? 0 : bhp, 1);
				lastPlaneHp = bhp;
			}

			bhp = opponentPlane.hp / opponentPlane.GetMaxHp();
			if (lastOpPlaneHp - bhp > 0.02f)
			{
				battleUI.SetChallengeHp(bhp < 0 ? 0 : bhp, 0);
				lastOpPlaneHp = bhp;
			}
			else if (opponentPlane.hp <= 0)
			{
				battleUI.SetChallengeHp(0, 0);
				lastOpPlaneHp = bhp;
			}

		}

        /// <summary>
        /// 更新屏幕的显示
        /// </summary>
        public void UpdateScreen()
        {
            // Letterboxing: gameRatio compares the 750:1334 shape with the screen. For example, a
            // 1080x2340 screen (ratio 0.4615) gives gameRatio 1.218, so the view is 1/1.218 =
            // 0.821 tall with 0.0895 bars above and below. Wider screens get side bars instead.
            var screenRatio = Screen.width / (float)(Screen.height);
            var gameRatio = standardWidth/(float)(standardHeight) / screenRatio;
            Rect rect;
            if (gameRatio < 1.0f)
            {
                rect = new Rect((1-gameRatio)/2, 0, gameRatio, 1.0f);
            }
            else
            {
                rect = new Rect(0, (1-1.0f/gameRatio)/2, 1, 1.0f/gameRatio);
            }
            if (mainCamera != null)
            {
                mainCamera.orthographicSize = cameraScale;
                mainCamera.rect = rect;
            }
            if (shadowCamera != null)
            {
                shadowCamera.orthographicSize = cameraScale;
            }
            if (battleUI != null && uiCamera != null)
            {
                uiCamera.rect = mainCamera.rect;
            }
        }

		/// <summary>
		/// Main loop. Nothing runs while time scale is 0 or PauseGame is set, not even network
		/// handling. Game-over checks only run when no popup is open. Then entity controllers,
		/// queued actions and dash speed update in that order.
		/// </summary>
		void Update()
		{
            if ((Time.timeScale == 0) || m_isPauseGame)
            {
                return;
            }
			UpdateScreen();

            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                network.ProcessDoubleMsgs();
            }

            if (!isStartBattle)
            {
                return;
            }

            // A StartChapter deferred from the statistics screen runs here on a later tick, after
            // the UI has asked for it.
            if (showUpdateLogTime)
            {
                showUpdateLogTime = false;
                DebugLogTime();
                CloseLogTime();
            }
            if (m_tickCallStartChapter)
            {
                DebugLogTime();
                showUpdateLogTime = true;
                StartChapter(m_uiCallStageId);
                DebugLogTime();
                m_tickCallStartChapter = false;
            }
            float deltaTime = Time.deltaTime;

			// In the preview the weapon level flips between 0 and 1 every three seconds.
			if (isPreview && !m_isSpritePreviewState)
			{
				if (Time.time > plane.lastWeaponChangeTime + 3)
				{
					plane.lastWeaponChangeTime = Time.time;
					plane.SetWeaponLevel(plane.GetWeaponLevel() == 1 ? 0 : 1);
				}
			}

			if (!isPreview && input != null)
			{
				input.Update();
			}

            if (chapter != null)
            {
                if (battleUI != null)
                {
                    if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                    {
                        battleUI.SetDistance((int)chapter.distance, (int)endlessBaseDistance);
                    }
					if (chapter.HasBoss())
					{
						battleUI.SetFuryTime(Mathf.CeilToInt(chapter.GetLeftBossTime()));
					}

                    UpdateDistanceScore();

                }

                // A circle is pointless once the link is gone, so it is removed instead of
                // updated.
                if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
                {
					if (Game.instance.network.isPartnerDisconnect || network.IsDisconnecting())
					{
						DestoryReviveCircle();
					}
					else
					{
						UpdateReviveCircle();
					}
                }

				


                if (!popupOpened) {
                    // DOUBLE: once the player is out and the partner is dead, missing or
                    // disconnected, there are three outcomes. Both giving up ends the battle.
                    // Revives left opens the revive prompt. No revives ends the battle if the
                    // partner is gone, and otherwise counts as giving up.
                    if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
                    {
                        if (plane != null && (plane.isGhost || (instance.doubleBatInfo.isAI && plane.isDie)))
                        {
                            if (friendPlane == null
                                || friendPlane.isDie
                                || instance.network.isPartnerDisconnect)
                            {
                                if (isSelfGiveUp && (isOtherGiveUp || instance.network.isPartnerDisconnect || network.IsDisconnecting()))
                                {
                                    if (!network.IsDisconnecting())
                                    {
                                        network.Disconnect();
                                    }
                                    ShowStatisticsUI(true);
                                }
                                else if (reviveTimes > 0 && !isSelfGiveUp)
                                {
                                    StartCoroutine(ShowReviveUI());
                                }
                                else if (reviveTimes <= 0)
                                {
                                    if (instance.network.isPartnerDisconnect)
                                    {
                                        ShowStatisticsUI(true);
                                    }
                                    else
                                    {
                                        isSelfGiveUp = true;
                                    }
                                }
                            }
                            else if (reviveTimes > 0)
                            {
                                // The partner still flies, so the revive UI is shown in its other
                                // mode and the local side can buy back in.
                                battleUI.ShowReviveUI(battleType, true);
                            }
                        }
                        if (friendPlane != null && !friendPlane.isDie)
                        {
                            friendPlane.UpdateDoubleModeGas();
                        }
                    }
                    else if (battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
                    {
                        // Until the countdown enables the fight, both weapons stay off. Returning
                        // here also skips chapter, controller and clock updates.
                        if (!EnableChallengeFight)
                        {
                            if (startAnimationDone && !bChallengeShowCountDown)
                            {
                                opponentPlane.SetWeaponEnabled(false);
                                plane.SetWeaponEnabled(false);
                                battleUI.ShowCountDown();

                                bChallengeShowCountDown = true;

                                if (battleUI != null)
                                {
                                    BattleUI.CallAllFunction();
                                }
                            }
                            return;
                        }

                        if (!opponentPlane.weaponEnabled)
                        {
                            opponentPlane.SetWeaponEnabled(true);
                        }
                        if (!plane.weaponEnabled)
                        {
                            plane.SetWeaponEnabled(true);
                        }

                        if (challengeStart)
                        {
                            UpdateChallengeHp();
                        }

                        // The outcome comes from opponentInfo.isWin: when either plane reaches
                        // zero HP, the side marked as losing is made to die, whichever one ran
                        // out.
                        if (plane.hp <= 0 || opponentPlane.hp <= 0)
                        {
                            challengeStart = false;
                            if (opponentInfo.isWin)
                            {
                                opponentPlane.Die(true);
                            }
                            else
                            {
                                plane.Die(true);
                            }

                            isWin = opponentInfo.isWin;
                            ShowSettlementsUI();
                        }
                    }
                    else if (plane.isDie || IsTimeOver())
                    {
                        if (reviveTimes > 0)
                        {
                            StartCoroutine(ShowReviveUI());
                        }
                        else
                        {
                            ShowStatisticsUI();
                        }
                    }

                    // Every live entity first gets the phase_end trigger. Then a chained stage
                    // either starts directly or, in ENDLESS stages other than score stages, shows
                    // intermediate statistics first.
                    if (chapter.isFinish)
                    {
                        foreach (EntityController entity in entitys)
                        {
                            if (!entity.isDestory)
                            {
                                entity.DoTrigger("phase_end", chapter.phase);
                            }
                        }

                        if (nextStageId != 0)
                        {
                            stageId = nextStageId;
                            nextStageId = 0;
                            scores.Add(score);
                            if (battleType != CONSTANT.BATTLE_TYPE.ENDLESS || stageType == 2)
                            {
                                ClearLogTime();
                                StartNextChapter();
                            }
                            else
                            {
                                ShowStatisticsUI(false);
                            }
                        }
                        else if (!popupOpened)
                        {
                            ShowStatisticsUI();
                        }
                    }
                }

                // The chapter is frozen once the stage is cleared.
                if (!isStageClear)
                {
                    chapter.Update();
                }
            }
            DebugLogTime();
			UpdateControllers(deltaTime);
            DebugLogTime();
			UpdateQueueAction();
            DebugLogTime();
			UpdateDash(deltaTime);

            if (m_isCountKillNumberState)
            {
                UpdateKillNumber(deltaTime);
            }

            // At most once per game-second, the partner receives the stage id, progress, HP (-1
            // when out), the give-up flag and the dash end time (-1 when the stage dash is done).
            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE && instance.network != null && time > lastBeatTime + 1)
			{
				lastBeatTime = time;
                instance.network.SendToOther(NetWorkRender.Command.Beat, false,
                            	stageId, 					//stage id
                            	chapter.progress, 							//stage progress
                                plane.isDie || plane.isGhost ? -1 : plane.hp,		//hp
                                isSelfGiveUp,//发送是否选择了放弃自杀（版本旧，暂时不改）
                                instance.isStageDashDone ? -1 : instance.plane.GetDashEndTime()//发送时间
                               );
			}
            if (!isStageClear)
            {
			    time += deltaTime;
            }
            DebugLogTime();
			if(battleUI != null)
			{
				BattleUI.CallAllFunction();
			}
            DebugLogTime();
			if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
			{
				network.SendDoubleMsg();
			}
            DebugLogTime();
		}

		/// <summary>
		/// One point per 10 distance units; Convert.ToInt32 rounds half to even, and anything below
		/// 5 counts as 0. For example, distance 47 gives 5 points, and 44 gives 4, which drops to
		/// 0. AddScore(0) only refreshes the display, and only while the plane is alive.
		/// </summary>
		void UpdateDistanceScore()
		{
            int score = 0;
			if (chapter != null)
			{
                score = System.Convert.ToInt32(1f * chapter.distance / BOMB_CD);
                if (score < 5) score = 0;
			}
			if (score != distanceScore && battleType != CONSTANT.BATTLE_TYPE.ARENA && battleType != CONSTANT.BATTLE_TYPE.CHALLENGE)
			{
				distanceScore = score;
				AddScore(0);
			}
		}

		/// <summary>
		/// popupOpened is set at once so Update does not start this again every frame. After three
		/// seconds the prompt opens only if the player is still out.
		/// </summary>
		IEnumerator ShowReviveUI()
		{
			
			popupOpened = true;

            yield return new WaitForSeconds(3f);
			if(battleUI != null)
			{
				if (plane.isDie || plane.isGhost)
				{
					battleUI.ShowReviveUI(battleType, true);
				}
			}
		}

		/// <summary>
		/// Resets per-chapter state and starts the next chapter after two frames plus one second.
		/// Bundles are unloaded only when no UI-deferred start is pending.
		/// </summary>
		public void StartNextChapter()
		{
            ClearLogTime();
            DebugLogTime();
			if (!m_uiCallStartChapter)
			{
                Spark.Assets.UnloadBundles();
				Util.ClearMem();
			}
            DebugLogTime();
            distanceScore = 0;
            isStageClear = false;
            bossStartTime = -1;
            bossEndTime = -1;
            chapter.progress = 0;
            chapter.isFinish = false;
			StartCoroutine(WaitTimeStartChapter(stageId));
		}

        IEnumerator WaitTimeStartChapter(int id,float progess = 0)
        {
            yield return null;
            yield return null;
            yield return new WaitForSeconds(1);
            StartChapter(id, progess);
        }



		/// <summary>
		/// A clear in BATTLE, TOWER or ENDLESS with the plane alive first plays the clear sound and
		/// waits two seconds before the statistics.
		/// </summary>
		public void ShowStatisticsUI(bool bEnd = true)
		{
			if (bEnd)
			{
			    if ( battleType == CONSTANT.BATTLE_TYPE.BATTLE || battleType == CONSTANT.BATTLE_TYPE.TOWER || battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                {
					if (!plane.isDie)
					{
						popupOpened = true;

						StartCoroutine(StageClearCall());
						return;
					}
				}
			}
			CallShowStatisticsUI(bEnd);
		}
		IEnumerator StageClearCall() {
			Util.PlaySound("Audio/battle/stage_clear.ogg");
			
			yield return new WaitForSeconds(2f);
			
			CallShowStatisticsUI();
		}
		/// <summary>
		/// With bEnd true the battle ends: revives are cleared and a win is decided, where a living
		/// partner also counts as a win and exceeding the time limit cancels it. With bEnd false,
		/// ENDLESS shows per-segment statistics and defers the next StartChapter to the Update
		/// tick.
		/// </summary>
		public void CallShowStatisticsUI(bool bEnd = true)
		{
			if (bEnd)
			{
				reviveTimes = 0;
                if(battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
                {
                    isWin = !plane.isGhost && !plane.isDie;
                }
                else
                {
				    isWin = !plane.isDie;
                }
				if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE && friendPlane != null && !friendPlane.isDie && !network.isPartnerDisconnect)
				{
					isWin = true;
				}
				if (chapterExpand != null && chapterExpand.timeLimit > 0 && chapterExpand.timeLimit < chapter.progress)
				{
					isWin = false;
				}
				scores.Add(score);

                Util.SetBGMVolume(Util.GetBGMVolume() * 0.5f, 0.5f);
			}
			popupOpened = true;


            damages = new List<float>();

            //玩家伤害变更
            float playerDamage = plane.entityProfile.childrenAttacked;
            // The player's own damage is the bird's total minus what the pets dealt. Each pet is
            // then credited a share: playerDamage * pet elemental attack * 0.25 / weapon elemental
            // attack. For example, 1000 * 200 * 0.25 / 800 = 62.5, which is taken from the
            // player's entry.
            foreach (SimpleSpawnCardSkillController pet in plane.pets)
            {
                playerDamage -= pet.entityProfile.childrenAttacked;
            }
            float distDamage = playerDamage;
            foreach (SimpleSpawnCardSkillController pet in plane.pets)
            {
                float temp = playerDamage * pet.entityProfile.GetTotalElemAttack() *
                       tempAttackRatio / plane.weaponProfile.GetTotalElemAttack();
                damages.Add(pet.entityProfile.childrenAttacked + temp);
                distDamage -= temp;
            }
            damages.Insert(0, distDamage);

            // Summary string: stage, bird id, attack and damage, then id, attack and damage per
            // pet, separated by ';'. Pet 0 is always included, and the others only when they have
            // an id.
            log = stageId + "," + profile.bird.entityId + "," + profile.bird.GetTotalAttack() + "," + distDamage + ";" +
                profile.pets[0].entityId + "," + profile.pets[0].GetTotalAttack() + "," + plane.pets[0].entityProfile.childrenAttacked;
            if (!string.IsNullOrEmpty(profile.pets[1].entityId))
            {
                log += ";" + profile.pets[1].entityId + "," + profile.pets[1].GetTotalAttack() + "," + plane.pets[1].entityProfile.childrenAttacked;
            }
            if (!string.IsNullOrEmpty(profile.pets[2].entityId))
            {
                log += ";" + profile.pets[2].entityId + "," + profile.pets[2].GetTotalAttack() + "," + plane.pets[2].entityProfile.childrenAttacked;
            }
            if (!string.IsNullOrEmpty(profile.pets[3].entityId))
            {
                log += ";" + profile.pets[3].entityId + "," + profile.pets[3].GetTotalAttack() + "," + plane.pets[3].entityProfile.childrenAttacked;
            }

            if (bEnd)
            {
                if (isWin)
                {
                    if(battleUI != null)
                    {
                        battleUI.ShowStatistics(damages, -1);
                    }

                }
                else
                {
                    ShowSettlementsUI();
                }

                if (instance.battleType == CONSTANT.BATTLE_TYPE.ARENA || instance.battleType == CONSTANT.BATTLE_TYPE.TOWER)
                {
                    instance.battleUI.ShowArenaTimer(false);
                }
            }
            else
            {
                // Segment damage is the difference from the last snapshot, which is then updated.
                // The first segment snapshots the totals. This relies on the damages list keeping
                // the same length between segments.
                List<float> damageList = new List<float>();
                if (LastDamages.Count > 0)
                {
                    for (int i = 0; i < damages.Count; i++)
                    {
                        damageList.Add(damages[i] - LastDamages[i]);
                        LastDamages[i] = damages[i];
                    }
                }
                else
                {
                    for (int i = 0; i < damages.Count; i++)
                    {
                        damageList.Add(damages[i]);
                        LastDamages.Add(damages[i]);
                    }
                }
                if(battleUI != null)
                {
                    if(battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                    {
                        m_uiCallStartChapter = true;
                    }
                    battleUI.ShowStatistics(damageList, score);
                }
            }

		}


		List<float> LastDamages = new List<float>();
        /// <summary>
        /// Blocks further revives and popups before the settlement coroutine starts.
        /// </summary>
        public void ShowSettlementsUI()
        {
            reviveTimes = 0;
            popupOpened = true;
            StartCoroutine(ShowSettlements());
        }

		/// <summary>
		/// Winners play their win animation, the opponent stops firing on a challenge loss, and the
		/// settlement screen opens after two seconds. In ENDLESS the reported distance includes the
		/// base distance carried in from StartGameBattle.
		/// </summary>
		IEnumerator ShowSettlements()
		{
            if (isWin)
            {
                Util.StopBGM();
                if (plane != null && !plane.isDie)
                {
                    plane.Win();
                }
                if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE && friendPlane != null && !friendPlane.isDie)
                {
                    friendPlane.Win();
                }
				else if (battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
				{
					plane.DeleteChallengeField();
				}
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.CHALLENGE)
			{
				opponentPlane.SetWeaponEnabled(false);
			}
			yield return new WaitForSeconds(2f);
            float distance = chapter.distance;
            if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                distance += endlessBaseDistance;
            }
			if(CheckNeedChangeResolution())
			{
				Main.instance.ResolutionReset();
				yield return new WaitForSeconds(0.5f);
			}
			battleUI.ShowSettlements((int)battleType, isWin, Mathf.FloorToInt(gold), Mathf.FloorToInt(score), plane.hp / plane.GetMaxHp(),
                time, bossEndTime - bossStartTime, idDieCount, speciesDieCount, idLostCount, speciesLostCount, arenaData, scores, 
                distance,
                stageId, bombInitCount - bombCount, damages, dashCount, shieldCount, powerupCount, magnetCount ,bossDeadCount, log);
		}

		/// <summary>
		/// Requirements: the 10 s cooldown has passed, the inspector switch is on, a bomb is left,
		/// the stage is not cleared, scrolling is running and no dash is active. The boss-appear
		/// state blocks the bomb without using it up. The temporary bomb goes first.
		/// </summary>
		public void ShowBomb()
		{
            if (Time.time - prevBombTime < BOMB_CD || !bombEnabled || bombCount + tempBombCount <= 0 || isStageClear || instance.dashChapterSpeed == 0 || dashStartTime >= 0 )
            {
                return;
            }
            if (enabledBomb && !plane.isGhost && !plane.isDie)
            {
                if (plane.m_isBossAppearCloseFireState)
                    return;
                prevBombTime = Time.time;
                plane.ShowBomb();
                instance.network.SendToOther(NetWorkRender.Command.Skill, true, "bomb", 0);
                // Stores a (-1, 1, time) entry in the input record so playback can reproduce the
                // bomb.
                input.records.Add(new Vector3(-1, 1, instance.time));
                if (tempBombCount > 0)
                {
                    tempBombCount--;
                }
                else
                {
                    bombCount--;
                }
                battleUI.SetBombCount(bombCount, tempBombCount, enabledBomb);
                battleUI.SetBombFire();
            }

		}

		/// <summary>
		/// Same gates as ShowBomb without the cooldown or the count, and the partner is notified
		/// the same way.
		/// </summary>
		public void StartPowerFury()
		{
			if (isStageClear || instance.dashChapterSpeed == 0 || dashStartTime >= 0 || !enabledBomb || plane.isGhost || plane.isDie)
                return;
			instance.plane.StartPowerFury();
            battleUI.SetFuryFire();
            instance.network.SendToOther(NetWorkRender.Command.Skill, true, "fury", 0);
		}

		private EntityController m_furyEffectEntity = null;

        /// <summary>
        /// 播放大招时的相关动画
        /// </summary>
        public void PlayFuryEffect(EntityController parent,string id)
		{	
            if (!string.IsNullOrEmpty(id))
			{
				if (m_furyEffectEntity != null)
				{
					m_furyEffectEntity.Destroy();
					m_furyEffectEntity = null;
				}

                EntityData furyData = XMLStaticData.GetEntity(id);
                m_furyEffectEntity = furyData != null ? furyData.CreateController() : null;
				if (m_furyEffectEntity != null)
				{
					m_furyEffectEntity.parent = parent;
				}
				else
				{
					Debug.LogError("this fury effect id: " + id + " not find!");
					return;
				}
				m_furyEffectEntity.Create();
			}
		}

		public void BroadcatCustomEvent(string name, EntityController self)
		{
			// Works on a copy, because triggers may create entities and change the live list
			// during the loop.
			var entityList = new List<EntityController>(entitys);

			foreach (var entity in entityList)
			{
				if (!entity.isDestory)
				{
					entity.DoTrigger("custom_event", name, self);
				}
			}
		}

		/// <summary>
		/// Inverse of GetTranformPosition. With gameOffest (-3.75, -6.67) and scale 0.01, world (0,
		/// 0) becomes game (375, 667), the centre of the playfield.
		/// </summary>
		public Vector2 TouchPosToGamePos(Vector2 v2)
		{
			Vector2 worldPos = mainCamera.ScreenToWorldPoint(v2);
			worldPos = (worldPos - gameOffest) / gameScale;
			return worldPos;
		}

		public Vector2 GetMousePos()
		{
			Vector2 mousePos = Vector2.zero;
            // Takes the newest touch that began this frame. If none began, screen point (0,0) is
            // converted instead.
            if (InputController.IsUseTcouch())
			{
				var touches = Input.touches;
				for (int i = Input.touchCount - 1; i >= 0; i--)
				{
					if (touches[i].phase == TouchPhase.Began)
					{
						mousePos = touches[i].position;
						break;
					}
				}
			}
			else
			{
				mousePos = Input.mousePosition;
			}

			Vector2 worldPos = mainCamera.ScreenToWorldPoint(mousePos);
			worldPos = (worldPos - gameOffest) / gameScale;
			return worldPos;
		}

        public Vector2 GetEntityPosition(Vector2 worldPosition)
        {
            return (worldPosition - gameOffest) / gameScale;
        }
		public Vector2 GetTranformPosition(Vector2 position)
		{
			return gameOffest + position * gameScale;
		}

		public PlayerController GetRandomPlayer()
		{
			return plane;
		}

		public EntityController GetEntityById(string id)
		{
			foreach (var ec in entitys)
			{
				if (!ec.isDestory && ec.info.id == id)
				{
					return ec;
				}
			}
			return null;
		}

		public int GetPhase()
		{
			return chapter.phase;
		}

		public int GetPlayGauge()
		{
			return 1;
		}

		/// <summary>
		/// The time limit is compared with chapter progress, and a limit of 0 or less means no
		/// limit.
		/// </summary>
		public bool IsTimeOver()
		{
			return chapterExpand != null && chapterExpand.timeLimit > 0 && chapterExpand.timeLimit < chapter.progress;
		}

		public void PlayVisualSlaveSequence(string name)
		{

		}

		public int GetSpeciesCount(string species)
		{
			int count = 0;
			for (int i = 0, l = entitys.Count; i < l; i++)
			{
				var ec = entitys[i];
				if (!ec.isDestory && ec.info.species == species)
				{
					count++;
				}
			}
			return count;
		}

		public float GetPlayerHP()
		{
			return plane.isGhost || plane.isDie ? -1 : plane.hp;
		}

		/// <summary>
		/// Player and monster entities only join their subsets when they have an attackee.
		/// Categories not listed here live only in entitys.
		/// </summary>
		public void AddEntityController(EntityController v)
		{
			entitys.Add(v);

			if (v.info.Category == CONSTANT.CATEGORY.PLAYER && v.info.attackee != null)
			{
				playerEntitys.Add(v);
			}
			else if (v.info.Category == CONSTANT.CATEGORY.MONSTER && v.info.attackee != null)
			{
				monsterEntitys.Add(v);
			}
            else if (v.info.Category == CONSTANT.CATEGORY.DROP_ITEM)
			{
				dropItemEntitys.Add(v);
			}
			else if (v.info.Category == CONSTANT.CATEGORY.BACKGROUND)
			{
				backgroundEntitys.Add(v);			
			}
		}

		/// <summary>
		/// A start requested while the statistics UI is up is deferred to the next Update tick.
		/// Otherwise it reads stage data from Lua, loads the phase XML and picks the phase: the
		/// stageId without Main or in arena battles, else the Lua phaseId. It then loads assets,
		/// seeds randomness by phase, and starts the chapter at the given progress.
		/// </summary>
		public void StartChapter(int stageId, float progress = 0)
		{

            if (m_uiCallStartChapter)
            {
                m_uiCallStartChapter = false;
                m_tickCallStartChapter = true;
                m_uiCallStageId = stageId;
                return;
            }

            DebugLogTime();
            // userLevel is kept for isPVECrashed.
            userLevel = System.Convert.ToInt32(LuaVM.GetFunction("Profile.GetCurUserLevel").call());

            UnityEngine.Debug.Log("StartChapter StageId:" + stageId);

			var phaseId = 0

			;
            distanceScore = 0;
            GetChapterData(stageId, out phaseId);
            DebugLogTime();
		    XMLDataLoader.LoadStageXml(phaseId);
            DebugLogTime();

            if (GetComponent<Main>() == null)
            {
                chapter.SetPhase(stageId);
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE)
            {
                chapter.expand = chapterExpand;
                chapter.SetPhase(stageId);
            }
            else
            {
                chapter.SetPhase(phaseId);
            }
            DebugLogTime();
			LoadAllAssets();
            DebugLogTime();
            isStageClear = false;
            bossStartTime = -1;
            bossEndTime = -1;
			SetRandomSeedLevel(phaseId);
            DebugLogTime();
            chapter.Start();
            DebugLogTime();
            chapter.progress = progress;
            DebugLogTime();
			chapter.Update();
            DebugLogTime();
		}

		public EntityController SpawnEntity(string category, string entityID)
		{
			if (chapter != null)
			{
				return chapter.DispatchMonster(category, entityID);
			}
			return null;
		}

		/// <summary>
		/// Resets stage values and then reads them from Lua Profile.GetStageInfo. Without Main it
		/// stops early with gold and experience caps of 1000. TOWER leaves maxGold at 0 and
		/// nextStageId unchanged. battleUI must already exist, since the bomb display is updated
		/// without a check.
		/// </summary>
		void GetChapterData(int stageId, out int phaseId)
		{
			dropGold = 0;
			dropExp = 0;

			maxGold = 1000;
			maxExp = 1000;
			phaseId = 0;

            scoreRatio = 0;
            stageType = 1;
            phaseTeamLevel = 0;

            if (GetComponent<Main>() == null)
            {
                return;
            }

			maxGold = 0;
			maxExp = 0;

			var stageFunc = LuaVM.GetFunction("Profile.GetStageInfo");
            if(stageFunc == null)
                return;
            
            LuaTable stageID_info = stageFunc.call(stageId.ToString(),battleType) as LuaTable;
            if (stageID_info == null)
            {
                return;
            }
            if (battleType != CONSTANT.BATTLE_TYPE.TOWER)
            {
                maxGold = System.Convert.ToSingle(stageID_info["maxGold"]);
                nextStageId = System.Convert.ToInt32(stageID_info["nextId"]);
            }
            stageType = System.Convert.ToInt32(stageID_info["fabricType"]);
            phaseId = System.Convert.ToInt32(stageID_info["phaseId"]);
            scoreRatio = System.Convert.ToSingle(stageID_info["scoreRatio"]);
			maxExp = System.Convert.ToSingle (stageID_info ["dropScore"]);
			hpDegree = System.Convert.ToSingle(stageID_info["hpDegree"]);
			atkDegree = System.Convert.ToSingle(stageID_info["atkDegree"]);

            phaseTeamLevel = System.Convert.ToInt32(stageID_info["level"]);

            // Weapons are on except in stage types 2, 4 and 6, judged from the Lua type before
            // arena battles are forced to 5.
            bool enableWeapon = false;
            if (stageType != 4 && stageType != 2 && stageType != 6)
            {
                enableWeapon = true;
            }

            if (battleType == CONSTANT.BATTLE_TYPE.ARENA || battleType == CONSTANT.BATTLE_TYPE.FRIEND_BATTLE)
            {
                stageType = 5;
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                // In ENDLESS and DOUBLE, score stages add the score dash buff. Other stages drop
                // leftover dash buffs through ProStateDashBuff.
                if (plane != null)
                {
                    if (stageType == 2)
                    {
                        plane.AddDashBuff(false, "dash_buff_jifen");
                    }
                    else
                    {
                        ProStateDashBuff(plane, ref enableWeapon);
                    }
                }
            }
            else if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                if (stageType == 2)
                {
                    if (plane != null)
                    {
                        plane.AddDashBuff(false, "dash_buff_jifen");
                    }
                    if (friendPlane != null && !friendPlane.isDie)
                    {
                        friendPlane.AddDashBuff(false, "dash_buff_jifen");
                    }
                }
                else
                {
                    if (plane != null)
                    {
                        ProStateDashBuff(plane, ref enableWeapon);
                    }
                    if (friendPlane != null && !friendPlane.isDie)
                    {
                        ProStateDashBuff(friendPlane, ref enableWeapon);
                    }
                }
            }

            if (stageType == 6 || stageType == 4)
            {
                enabledBomb = false;
                battleUI.SetBombCount(bombCount, tempBombCount, enabledBomb);
            }
            else
            {
                enabledBomb = true;
                battleUI.SetBombCount(bombCount, tempBombCount, enabledBomb);
            }
            if (plane != null)
            {
                plane.SetWeaponEnabled(enableWeapon);
            }
            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE && friendPlane != null && !friendPlane.isDie)
            {
                friendPlane.SetWeaponEnabled(enableWeapon);
            }
		}

		/// <summary>
		/// Gathers asset ids for both players, drop items and buffs. Chapter assets and the boss
		/// warning assets go into a separate list. Entity data kept in unloadEntityNames saves its
		/// pools from ClearPool. The asset update is skipped while a deferred chapter start is
		/// pending.
		/// </summary>
		public void LoadAllAssets()
		{
			Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Low;

			var assetIds = new List<string>();
			var debugIds = new List<string>();
			var unloadEntityNames = new HashSet<EntityData>();

			if (plane != null)
			{
				plane.GetAssetIds(assetIds, unloadEntityNames);
			}
			if (friendPlane != null)
			{
				friendPlane.GetAssetIds(assetIds, unloadEntityNames);
			}

			XMLStaticData.GetEntityAssetIds(DropItemData.elementals, assetIds, unloadEntityNames);
			XMLStaticData.GetEntityAssetIds(DropItemData.elementalExs, assetIds, unloadEntityNames);
			XMLStaticData.GetEntityAssetIds(DropItemData.goldIDs, assetIds, unloadEntityNames);
			XMLStaticData.GetEntityAssetIds(PlayerController.buffEntitys, assetIds, unloadEntityNames);

			foreach (var item in XMLStaticData.dropItems.Values)
			{
				item.GetAssetIds(assetIds, unloadEntityNames);
			}

			chapter.GetAssetIds(debugIds, unloadEntityNames);
            debugIds.AddRange(new string[] {
                GetBossWaitAsset(), 
                BossWaitSound1,
                BossWaitSound2,
            });
            DebugLogTime();
			ClearPool(unloadEntityNames);
            DebugLogTime();
            if (!m_tickCallStartChapter)
            {
                GameAssetManager.UpdateAssets(assetIds, this, debugIds);
            }
            DebugLogTime();
		}

        float lastTime = 0;
        bool showUpdateLogTime = false;
        bool m_uiCallStartChapter = false;
        int m_uiCallStageId = 0;
        bool m_tickCallStartChapter = false;



        int logIndex = 0;
        public void ClearLogTime()
        {
        }
        public bool m_isOpenLog = false;

        public void DebugLogTime()
        {
        }

        public void CloseLogTime()
        {
            m_isOpenLog = false;
        }

		/// <summary>
		/// Index-based loop, so controllers added during updates are updated in the same frame.
		/// Destroyed ones are then pooled.
		/// </summary>
		void UpdateControllers(float deltaTime)
		{
			for (int i = 0; i < entitys.Count; ++i)
			{
				entitys[i].Update(deltaTime);
			}
			RemoveDestoryedControllers(true);
		}

		/// <summary>
		/// Iterates backwards so RemoveAt does not skip elements. Controllers flagged
		/// isNotDestoryObj stay listed even when destroyed, which keeps the preloaded score-level
		/// objects alive.
		/// </summary>
		void RemoveDestoryedControllers(bool usePool = true)
		{
			for (int i = entitys.Count - 1; i > -1; --i)
			{
				var controller = entitys[i];
                if (controller.isDestory && !controller.isNotDestoryObj)
				{
					if (usePool)
					{
						controller.StoreToPool();
					}
					else
					{
						controller.DestoryFromPool();
					}
					entitys.RemoveAt(i);
				}
			}

			for (int i = monsterEntitys.Count - 1; i > -1; --i)
			{
				if (monsterEntitys[i].isDestory)
				{
					monsterEntitys.RemoveAt(i);
				}
			}

			for (int i = playerEntitys.Count - 1; i > -1; --i)
			{
				if (playerEntitys[i].isDestory)
				{
					playerEntitys.RemoveAt(i);
				}
			}

			for (int i = dropItemEntitys.Count - 1; i > -1; --i)
			{
				if (dropItemEntitys[i].isDestory)
				{
					dropItemEntitys.RemoveAt(i);
				}
			}

			for (int i = backgroundEntitys.Count - 1; i > -1; --i)
			{
                if (backgroundEntitys[i].isDestory && !backgroundEntitys[i].isNotDestoryObj)
				{
					backgroundEntitys.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Backwards for the same reason. Due times use scaled Time.time, so queued actions wait
		/// while the game is paused.
		/// </summary>
		void UpdateQueueAction()
		{

			for (int i = actionQueue.Count - 1; i >= 0; i--)
			{
				var aqi = actionQueue[i];
				if (Time.time >= aqi.time)
				{
					aqi.actionData.Run(aqi.parent, aqi.targetEntity);
					actionQueue.RemoveAt(i);
				}
			}
		}

		public void RunAction(ActionData actionData, EntityController parent, EntityController targetEntity)
		{
			if (actionData.delay == 0)
			{
				actionData.Run(parent, targetEntity);
			}
			else
			{
                actionQueue.Add(new ActionQueueItem
                    {
                        time = Time.time + actionData.delay,
                        actionData = actionData,
                        parent = parent,
                        targetEntity = targetEntity
                    });
			}
		}

		/// <summary>
		/// Marks the stage cleared, which freezes the chapter and the clock. It kills or destroys
		/// monsters, monster attacks and phase-bound non-background entities, except those that
		/// belong to a hurdle chapter.
		/// </summary>
		public void ClearStage(bool isDestory = false)
		{
			isStageClear = true;

			for (int i = 0; i < entitys.Count; i++)
			{
				if (entitys[i].info.Category == CONSTANT.CATEGORY.MONSTER 
                    || entitys[i].info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK
                    || (entitys[i].info.destroy_with_phase && !(entitys[i] is BackgroundController)))
				{
					if (entitys[i].chapter == null || !entitys[i].chapter.info.is_hurdle)
					{
						if (isDestory)
						{
							entitys[i].Destroy();
						}
						else
						{
							entitys[i].Die(true);
						}
					}
				}
			}
		}

		public void ClearMonster(bool isDestory = false)
		{
			for (int i = 0; i < entitys.Count; i++)
			{
				if (entitys[i].info.Category == CONSTANT.CATEGORY.MONSTER || entitys[i].info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK)
				{
					if (isDestory)
					{
						entitys[i].Destroy();
					}
					else
					{
						entitys[i].Die(true);
					}
				}
			}
		}

		/// <summary>
		/// Dash buffs from a catapult launch are kept, and all others are destroyed.
		/// </summary>
		public void StopAllDash()
		{
			if (plane != null)
			{
				if (plane.dashBuff != null && !plane.dashBuff.m_isCatapFire)
					plane.dashBuff.Destroy();
			}
			if (friendPlane != null) 
			{
				if (friendPlane.dashBuff != null && !friendPlane.dashBuff.m_isCatapFire)
					friendPlane.dashBuff.Destroy();
			}

		}
        /// <summary>
        /// Turning on stores the dash parameters, and UpdateDash ramps the speeds from them.
        /// Turning off resets to normal scrolling.
        /// </summary>
        public void SetDashMode(bool toggle,float durTime = 10f, float mDashSpeed = 0, float mDashChapterSpeed = 0, bool mDashContinue = false)
        {
            if (toggle)
            {
                dashContinue = mDashContinue;
                dashStartTime = Time.time;
                dashDurTime = durTime;
                dashMaxSpeed = mDashSpeed;
                dashMaxChapterSpeed = mDashChapterSpeed;
            }
            else
            {
                mDashContinue = false;
                dashStartTime = -1;
                dashSpeed = 0;
                dashChapterSpeed = 1;
            }
        }

		/// <summary>
		/// step 0 gives the dimmed values and step 1 full brightness, music 0.5 and sound 1. For
		/// example, step 0.5 with multiplier 0.2 sets brightness 0.6.
		/// </summary>
		public void SetBackgroundLight(float step, float multiplier, float sound_volume, float music_volume)
		{
			var value = Mathf.Lerp(multiplier, 1, step);
			for (int i = 0, l = backgroundEntitys.Count; i < l; ++i)
			{
				backgroundEntitys[i].color = new Color(value, value, value, 1);
			}
			Util.SetBGMVolume(Mathf.Lerp(music_volume, 0.5f, step), 0);
			soundVolume = Mathf.Lerp(sound_volume, 1f, step);
		}

        public void CreateCatapult()
		{
            // The plane is placed 50 units above the catapult at (375, 300), and the start
            // animation counts as done at once.
            var catapult = XMLStaticData.GetEntity(profile.CatapultId).CreateController() as CatapultController;
            catapult.CreateRandom(null);
            catapult.position = new Vector2(standardWidth / 2, 300);
            catapult.Create();

			instance.plane.position = catapult.position + new Vector2(0, 50);
            startAnimationDone = true;
		}

        /// <summary>
        /// 增加游戏金币
        /// </summary>
        /// <param name="amount">要增加的量</param>
		public void AddGold(float amount)
		{
            gold += amount;
            battleUI.SetGold(Mathf.FloorToInt(instance.gold));
		}

        /// <summary>
        /// 增加游戏分数
        /// </summary>
        /// <param name="amount">要添加的量</param>
		public void AddScore(float amount)
		{
			if (instance.plane != null && !instance.plane.isDie && !instance.plane.isGhost && battleType != CONSTANT.BATTLE_TYPE.ARENA && battleType != CONSTANT.BATTLE_TYPE.CHALLENGE)
			{
                gameScore += amount;
                battleUI.SetScore(Mathf.FloorToInt(instance.score));
			}
		}

        /// <summary>
        /// Dash curve for duration D: chapter speed ramps to 1 + max over the first second unless
        /// continued, then holds until 3 s before the end. If slowing applies, it then falls
        /// linearly, and dashSpeed falls to 0 between 1.5 s and 0.5 s before the end. For example,
        /// D 10 and max 2 give 2 at 0.5 s, 3 at 5 s and 2 at 8 s. The dash never ends by itself.
        /// </summary>
        void UpdateDash(float deltaTime)
        {
            if (dashStartTime >= 0)
            {
                float dur = Time.time - dashStartTime;

                if (dur < 1 && !dashContinue)
                {                  
                    dashChapterSpeed = 1 + dashMaxChapterSpeed * dur;
                    dashSpeed = dashMaxSpeed * dur * 2;
                }
                else if (dur < dashDurTime - 3)
                {
                    dashChapterSpeed = 1 + dashMaxChapterSpeed;
                    dashSpeed = dashMaxSpeed * 2;
                }
                else if(isDashDecSpeed())
                {
                    if (dur < dashDurTime - 1.5f)
                    {
                        dashChapterSpeed = 1 + dashMaxChapterSpeed * (dashDurTime - 1.5f - dur);
                        dashSpeed = dashMaxSpeed * 2;
                    }
                    else if (dur < dashDurTime - 0.5f)
                    {
                        dashChapterSpeed = 1;
                        dashSpeed = Mathf.Max(0, dashMaxSpeed * (dashDurTime - 0.5f - dur) * 2);
                    }
                    else
                    {
                        dashChapterSpeed = 1;
                        dashSpeed = 0;
                    }
                }
            }
        }

        /// <summary>
        /// A catapult-launched buff in a score stage or a finished chapter keeps full speed, as
        /// does a buff marked not to slow down.
        /// </summary>
        private bool isDashDecSpeed()
        {
			if(instance.stageType == 2 || chapter.isFinish)
			{
				if(plane.dashBuff != null && plane.dashBuff.m_isCatapFire)
				{
					return false;
				}
			}

            if (plane != null && 
                 plane.dashBuff != null && 
                 plane.dashBuff.m_isNotDecSpeed
               )
            {
				return false;
            }
            else
            {
				return true;
            }


        }

		/// <summary>
		/// Destroys background entities that have no render.
		/// </summary>
		public void StopBgMusic()
		{
			for (int i = 0; i < backgroundEntitys.Count; i++)
			{
				var bgEntity = backgroundEntitys[i];
				if (bgEntity.render == null && !bgEntity.isDestory)
				{
					bgEntity.Destroy();
				}
			}
		}

		/// <summary>
		/// Hides the battle: cameras off, UI camera back to full screen, state cleared, UI and
		/// network destroyed, type reset to NULL. Memory is then reclaimed.
		/// </summary>
		public void EndBattle()
		{
			GrayScreen.Destroy(0);
            if(m_ipadBg != null)
            {
                m_ipadBg.SetActive(false);
            }
			mainCamera.enabled = false;
			shadowCamera.enabled = false;
            backCamera.enabled = false;
			if (uiCamera != null)
			{
				uiCamera.rect = new Rect(0, 0, 1, 1);
			}
			if (doubleBatInfo != null)
			{
				doubleBatInfo = null;
			}

			isStartBattle = false;
			popupOpened = false;
			ClearAll();
			
			Destroy(battleUI);

            network.Disconnect();
			Destroy(network.gameObject);

			battleUI = null;
			battleType = CONSTANT.BATTLE_TYPE.NULL;

            Util.ClearSpritePrefabDic();

            Spark.Assets.UnloadBundles();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

            if (BossWarning != null)
            {
                Destroy(BossWarning);
            }
            if (HurtWarning != null)
            {
                Destroy(HurtWarning);
            }

		}

        IEnumerator StartClearMem()
        {
            yield return null;
            Util.ClearMem();
            Debug.Log("clear mem");
            yield return null;
        }


		/// <summary>
		/// 从录像中获取byte数组,用作回放
		/// </summary>
		/// <returns>The record.</returns>
        public byte[] GetRecord()
        {
            return input.RecordToString();
        }

        /// <summary>
        /// Resets everything between battles and previews. It stops all coroutines, including
        /// pending chapter starts, and empties pools before destroying the remaining objects. It
        /// creates a new Chapter and reseeds at level 0.
        /// </summary>
        public void ClearAll()
        {
			GrayScreen.Destroy(0f);

            StopAllCoroutines();
			Util.SetTimeScale(1);
            DesoryScoreLevelRes();
			ClearPool();
			ClearAllEntity();
			GameAssetManager.ClearAll();


            if (shadowCamera != null && shadowCamera.targetTexture != null)
            {
                Shader.SetGlobalTexture("_ShadowTexture", null);
                shadowCamera.targetTexture.Release();
                shadowCamera.targetTexture = null;
            }
			
			poolController.Clear();
			audioPool.Clear();
			audioCd.Clear();
			
			background = null;
			
			entitys.Clear();
			playerEntitys.Clear();
			monsterEntitys.Clear();
			dropItemEntitys.Clear();
			actionQueue.Clear();
			backgroundEntitys.Clear();

			speciesCount.Clear();
			idDieCount.Clear();
			idLostCount.Clear();
			speciesDieCount.Clear();
			speciesLostCount.Clear();

			dashCount = 0;
			shieldCount = 0;
			magnetCount = 0;
            powerupCount = 0;

			varObject.Clear();
			chapter = new Chapter();
			SetRandomSeedLevel(0);

            m_killCount = 0;
            m_isCountKillNumberState = false;
            m_furyEffectEntity = null;

            isStageClear = false;
            m_uiCallStartChapter = false;
            m_isPauseGame = false;
		}

		void OnDestroy()
		{
			instance = null;
		}
        #region 精灵预览

        public bool m_isSpritePreviewState = false;
        VoidDelegate m_spritePreviewUseSkillCallback = null;


        /// <summary>
        /// Setting a pet id writes the same id into all four pet slots.
        /// </summary>
        [HideInInspector]
		public string petId
		{
			get
			{
				return mPetId;
			}
			set
			{
				mPetId = profile.pets[0].entityId = profile.pets[1].entityId = profile.pets[2].entityId = profile.pets[3].entityId = value;
			}
		}

		/// <summary>
		/// Restores values saved in PlayerPrefs. stageId is written by StartGameBattle.
		/// </summary>
		void InitGUIParams()
		{
			if (PlayerPrefs.HasKey("stageId"))
			{
				stageId = PlayerPrefs.GetInt("stageId");
			}
			if (PlayerPrefs.HasKey("chapterProgress"))
			{
				chapterProgress = PlayerPrefs.GetFloat("chapterProgress");
			}
			if (PlayerPrefs.HasKey("tempEntityId"))
			{
				tempEntityId = PlayerPrefs.GetString("tempEntityId");
			}
			if (PlayerPrefs.HasKey("tempEntityPos"))
			{
				tempEntityPos = PlayerPrefs.GetString("tempEntityPos");
			}
			if (PlayerPrefs.HasKey("petId"))
			{
				petId = PlayerPrefs.GetString("petId");
			}
			if (PlayerPrefs.HasKey("useEx"))
			{
				useEx = PlayerPrefs.GetInt("useEx") > 0;
			}
		}

        #endregion

        public int GetBombCount()
        {
            return bombCount + tempBombCount;
        }

        public void SetEndLessDropBoxData(bool[] dropData, int startIndex)
        {
            endLessDropBoxDatas = dropData;
            endLessDropBoxIndex = startIndex;
        }

        public void EatEndlessModeDropBox()
        {
            battleUI.SetBoxNum(1, true);
        }
        /// <summary>
        /// Each call consumes the next drop flag. It returns false once the flags run out or none
        /// were set.
        /// </summary>
        public bool ProEndLessDropBox()
        {
            bool isEat = false;
            if (endLessDropBoxDatas != null && endLessDropBoxIndex < endLessDropBoxDatas.Length)
            {
                isEat = endLessDropBoxDatas[endLessDropBoxIndex];
                endLessDropBoxIndex++;
            }
            return isEat;
        }

        /// <summary>
        /// Removes the dash buff unless it came from a catapult launch, and removes even that one
        /// when its god-level-dead flag is set. The weapon flag passed by reference is never
        /// changed.
        /// </summary>
        void ProStateDashBuff(PlayerController player,ref bool weaponEnable)
        {
            if (player.dashBuff != null)
            {
                DashBuffController buff = player.dashBuff;
                if (!buff.m_isCatapFire)
                {
                    player.DelDashBuff();
                }
                else if (buff.m_isGodLevelDead)
                {
                    player.DelDashBuff();
                }
            }
        }
        #region 精灵预览功能
        /// <summary>
        /// Resets, builds a preview plane 100 units higher, and spawns one fixed test monster at
        /// (375, 1334 - 500 = 834). It then equips the given pet in slot 0.
        /// </summary>
        public void StartSpritePreview(string petId, string petImage)
        {
            ClearAll();

            dashSpeed = 0;
            dashChapterSpeed = 1;
            dashStartTime = -1;
            SetDashMode(false);

            arenaData = null;
            chapterExpand = null;

            bombCount = bombCount;
            tempBombCount = 0;

            m_isSpritePreviewState = true;
            GetSpritedata();
            isStartBattle = true;
            isPreview = true;
            randomSeed = new System.Random().Next();
            SetRandomSeedLevel(0);

            time = 0;
            popupOpened = false;

            CreatePlane(false);
            plane.SetWeaponEnabled(false);
            plane.position += new Vector2(0f, 100f);
            AddSpritePreviewBG("Background_nanbuhaitan_6");
            
            MonsterData monsterData = new MonsterData
            {
                entity_template_id = "mob_kite_pig_for_skill_test_01",
                spawn_time = 0f,
                spawn_pos_x = 375f,
                spawn_pos_y_inv = 500f,
            };
            EntityController entity = null;
            if (XMLStaticData.entitys.ContainsKey(monsterData.entity_template_id))
            {
                entity = XMLStaticData.GetEntity(monsterData.entity_template_id).CreateController();
            }

            if (entity != null)
            {
                entity.CreateRandom(null);
                entity.entityProfile = new EntityProfile();
                entity.entityProfile.hp *= instance.hpDegree * monsterData.hp_degree;
                entity.entityProfile.attack *= instance.atkDegree * monsterData.atk_degree;
                entity.entityProfile.AddAbility(monsterData.ability);
                entity.position = new Vector2(monsterData.spawn_pos_x + monsterData.spawn_pos_x_var * (-1 + (float)entity.random.NextDouble() * 2),
                                                    Game.standardHeight - monsterData.spawn_pos_y_inv + monsterData.spawn_pos_y_var * (-1 + (float)entity.random.NextDouble() * 2));
                entity.angle = monsterData.spawn_rot;
                entity.spinAngle = monsterData.spin_angle + monsterData.spin_angle_var * (-1 + (float)entity.random.NextDouble() * 2);
                entity.Create();

            }
            ChangePet(petId, petImage, null);
        }

        /// <summary>
        /// Slot 0 gets the new pet, and the other three slots share one empty profile. Ability data
        /// is applied or cleared before the plane's pets are rebuilt.
        /// </summary>
        public void ChangePet(string id,string petImage,string ablityData)
        {
            EntityProfile pet = new EntityProfile();
            pet.entityId = id;
            pet.image = petImage;
            EntityProfile nullPet = new EntityProfile();
            nullPet.entityId = null;
            profile.pets[0] = pet;
            profile.pets[1] = nullPet;
            profile.pets[2] = nullPet;
            profile.pets[3] = nullPet;
            if (!string.IsNullOrEmpty(ablityData))
            {
                profile.pets[0].AddAbility(ablityData);
            }
            else
            {
                profile.pets[0].ClearAbility();
            }
            plane.ChangePets(profile.pets[0], profile.pets[1], profile.pets[2], profile.pets[3]);
        }
        /// <summary>
        /// Spawns a ball at (375, 700) that follows the plane. The callback runs five seconds later
        /// through a coroutine started by name, so EndPreview can stop it.
        /// </summary>
        public void MakePetDropBall(bool isSamll,VoidDelegate callBack,bool isAddLevel)
        {
            string id = DropItemData.GetBallid(isSamll, 0,isAddLevel);
            var drop = XMLStaticData.GetEntity(id).CreateController();
            drop.parent = plane;
            drop.position = new Vector2(375f, 700f);
            DropItemController item = drop as DropItemController;
            item.SetUseFollowPlayer(200, plane);
            item.targetEntity = plane;
            drop.Create();
            m_spritePreviewUseSkillCallback = callBack;
            StartCoroutine("WaitPetSkillTime", 5);
        }
        IEnumerator WaitPetSkillTime(float time)
        {
            yield return new WaitForSeconds(time);
            if (m_spritePreviewUseSkillCallback != null)
            {
                m_spritePreviewUseSkillCallback.Invoke();
            }
        }
       
        /// <summary>
        /// Uses the preview formation and then forces a fixed plane and bird for the sprite
        /// preview.
        /// </summary>
        void GetSpritedata()
        {
            profile = new BattleProfile();
            profile.bird.entityId = "character_1";
            profile.plane.entityId = "plane_fengzheng";
            profile.weapon.entityId = "basic_weapon_1";
            if (GetComponent<Main>() == null)
            {
                return;
            }
            LuaTable luaProfile = LuaVM.GetObject("Profile") as LuaTable;
            LuaTable formationInfoTable = (luaProfile["GetPreviewFormationInfo"] as LuaFunction).call(luaProfile) as LuaTable;
            if (formationInfoTable == null)
            {
                return;
            }
            editorMode = false;
            CreatePlaneProfile(formationInfoTable, this.profile);
            //测试精灵
            this.profile.plane.entityId = "plane_fengzheng";
            this.profile.bird.entityId = "character_redbird_lv3";
            Debug.Log("bird id : " + this.profile.bird.entityId);
            Debug.Log("plane id : " + this.profile.plane.entityId);
        }
        private void AddSpritePreviewBG(string bgStr)
        {
            if (background != null)
            {
                background.Destroy();
            }
            string back_id = bgStr;
            EntityController back = null;
            if (XMLStaticData.entitys.ContainsKey(back_id))
            {
                back = XMLStaticData.GetEntity(back_id).CreateController();
            }
            var preBack = back as BackgroundController;
            preBack.m_isSpritePreviewState = true;
            back.Create();
        }
        /// <summary>
        /// The combo counter appears from three kills. Every kill resets the 1.5 s window, so kills
        /// at 0, 1 and 2 s show a combo of 3, which hides at 3.5 s.
        /// </summary>
        public void StartShowKillCount(int count)
        {
            m_isCountKillNumberState = true;
            m_killCount = count;
            m_killStepCurTime = 0;
            if (m_killCount >= 3)
            {
                battleUI.AddComboCount(m_killCount);
            }
        }

        public void AddKillCount(int count)
        {
            m_killCount += count;
            m_killStepCurTime = 0;
            if (m_killCount >= 3)
            {
                battleUI.AddComboCount(m_killCount);
            }
        }
        public void HidekillCount()
        {
            m_killCount = 0;
            m_isCountKillNumberState = false;
            battleUI.HideComboCount();
        }

        public void ProPlayerKillDie()
        {
            if (m_isCountKillNumberState)
            {
                AddKillCount(1);
            }
            else
            {
                StartShowKillCount(1);
            }
        }

        public int m_killCount = 0;
        private float m_killStepCurTime = 0;
        private float m_killStepMaxTime = 1.5f;
        private bool m_isCountKillNumberState = false;

        private void UpdateKillNumber(float deltime)
        {
            m_killStepCurTime += deltime;
            if (m_killStepCurTime > m_killStepMaxTime)
            {
                HidekillCount();
            }
        }
        #endregion

        #region 庆典功能

        /// <summary>
        /// DOUBLE, ENDLESS and BATTLE count as PVE.
        /// </summary>
        public bool isPVEBattle()
        {
            if (battleType == CONSTANT.BATTLE_TYPE.DOUBLE)
            {
                return true;
            }
            if (battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
            {
                return true;
            }
            if (battleType == CONSTANT.BATTLE_TYPE.BATTLE)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// True for a PVE battle when the user's level, read in StartChapter, is below the stage's
        /// team level.
        /// </summary>
        public bool isPVECrashed()
        {
            int stageTeamLevel = phaseTeamLevel;
            if (userLevel < stageTeamLevel)
            {
                return isPVEBattle();
            }
            return false;
        }
        private int userLevel;
        string[] m_scoreLevelAssetIds = {
            "Background_xingkong_score",
            "bgmusic_battle_01",
            "yunceng2",
                                                  };
        private EntityController[] m_scoreLevelPreLoadController;
        /// <summary>
        /// Creates and hides each preload object, then marks it destroyed but flagged to keep.
        /// RemoveDestoryedControllers therefore leaves it in place until DesoryScoreLevelRes clears
        /// the flag.
        /// </summary>
        public void LoadScoreLevelRes()
        {
            m_scoreLevelPreLoadController = new EntityController[m_scoreLevelAssetIds.Length];
            for (int i = 0; i < m_scoreLevelAssetIds.Length; i++)
            {
                EntityData data = XMLStaticData.GetEntity(m_scoreLevelAssetIds[i]);
                EntityController cont = data.CreateController();
                cont.CreateRandom();
                cont.CreateObj(true);
                cont.SetVisible(false);
                m_scoreLevelPreLoadController[i] = cont;
                cont.Destroy();
                cont.isNotDestoryObj = true;
            }

        }
        public void DesoryScoreLevelRes()
        {
            if (m_scoreLevelPreLoadController != null)
            {
                for (int i = 0; i < m_scoreLevelPreLoadController.Length; i++)
                {
                    m_scoreLevelPreLoadController[i].isNotDestoryObj = false;
                    m_scoreLevelPreLoadController[i].DestoryFromPool();
                }
            }
        }
        #endregion

        #region 剧情功能
        GameDialogData[] m_dialogDatas;
        GameDialogUI m_dialogUI;
        public bool IsHaveDialog()
        {
            return m_dialogDatas != null;
        }
        public void ClearDialogData()
        {
            m_dialogDatas = null;
            m_dialogUI = null;
        }
        /// <summary>
        /// 根据字符串设置剧情数据
        /// </summary>
        /// <param name="str">格式：#&#&#&#</param>
        public void SetGameDialogDatas(string str)
        {
            if (str == null || str == string.Empty)
            {
                if (m_dialogDatas != null && m_dialogDatas.Length > 0)
                {
                    m_dialogDatas = new GameDialogData[0];
                }
                return;
            }
            string[] strs = str.Split("|".ToCharArray());
            m_dialogDatas = new GameDialogData[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i] != null && strs[i] != string.Empty)
                {
                    string[] strs1 = strs[i].Split("&".ToCharArray());
                    if (strs1 != null && strs1.Length == 5)
                    {
                        int side = System.Int32.Parse(strs1[0]);
                        string picAsset = strs1[3];
                        string text = strs1[1];
                        int delayClose = int.Parse(strs1[4]);
                        string name = strs1[2];
                        var data = GameDialogData.Create(side, picAsset, text, delayClose, name);
                        m_dialogDatas[i] = data;
                    }
                }
            }
        }
        public void ShowGameDialogUI(VoidDelegate callBack)
        {
            // The dialog is placed under the Canvas object at zero offset and scale 1, with
            // sizeDelta zero.
            Transform parentTr = GameObject.Find("Canvas").transform;
            GameObject dialogPrefab = (GameObject)GameObjectControl.Instant( Spark.Assets.Load<GameObject>(Util.GetVid("define_gamedialog_ui")));
            dialogPrefab.name = "GameDialogUI";
            dialogPrefab.transform.parent = parentTr;
            dialogPrefab.transform.localPosition = Vector3.zero;
            dialogPrefab.transform.localScale = Vector3.one;
            var rect = dialogPrefab.GetComponent<RectTransform>();
            rect.sizeDelta = Vector3.zero;
      
            if (dialogPrefab != null)
            {
                m_dialogUI = dialogPrefab.AddComponent<GameDialogUI>();
                m_dialogUI.Setdata(m_dialogDatas);
                m_dialogUI.OpenUI(callBack);
            }
            else
            {
                Debug.LogError("Dialog UI prefab not Exist!");
            }
        }

#endregion
        public string GetBridImage()
        {
            return profile.bird.icon;
        }

        public string GetFirstPetImage()
        {
            return profile.pets[0].icon;
        }
        bool m_isPauseGame = false;
        /// <summary>
        /// Update returns early while this is set, so the clock, chapter and network all stop.
        /// </summary>
        public void PauseGame()
        {
            m_isPauseGame = true;
        }
        public void ResumeGame()
        {
            m_isPauseGame = false;
        }
        public static string GetBossWaitAsset()
        {
            return Util.GetVid("define_bossbaojing");
        }

        /// <summary>
        /// Built once and reused. The back camera then draws only the ipad background layer, and
        /// EndBattle hides it.
        /// </summary>
        public void AddIpadBg()
        {
            if (m_ipadBg == null)
            {
                m_ipadBg = GameObjectControl.Instant(Resources.Load("ipad_battle_bg/ipad_battle_ui_bg"));
                m_ipadBg.transform.parent = backCamera.gameObject.transform;
                m_ipadBg.name = "ipad_game_bg";
                backCamera.cullingMask = 1 << LayerMask.NameToLayer("ipad_game_bg");
            }
            m_ipadBg.SetActive(true);
        }
    }

}
