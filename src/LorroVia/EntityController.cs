/*
 * Runs one battle entity for its whole life: its position and motion, hp, attacks, status effects
 * and the Unity render and collider objects that show it. A caller sets parent, position and other
 * links on a new instance, then calls Create, which builds colliders, the model, spawners,
 * triggers, modules and hp. After that, Update is called once per frame: it moves the entity, runs
 * tweens and effects, writes transforms in VaildPosition, fires triggers, and ends in Die or
 * Destroy. Collisions reach OnControllerStay, which leads through Attack and TestAttack to Hurt on
 * the target, then CheckDie and Die. Counters, entity lists and the network link are shared
 * through Game.instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace LorroVia
{
	public class EntityController
	{
        /// <summary>
        /// Degrees-to-radians factor. GetAngleVector multiplies by it and GetVectorAngle divides by
        /// it, so both use the same angle convention.
        /// </summary>
        private static readonly float MathfPI180f = Mathf.PI / 180.0f;
        public string name = "Entity";
        public SpawnerController spawnerParent;
        public EntityController parent;
        public EntityController root;
        /// <summary>
        /// The entity credited for damage this one deals. FindRoot sets it to this for
        /// SimpleSpawnCardSkillController and PlayerController, and otherwise copies it from the
        /// nearest ancestor that has one. Attack passes it to the target's Hurt, and AddBurn and
        /// AddHot store the source's value.
        /// </summary>
        public EntityController damageSource = null;
        /// <summary>
        /// The master entity this one follows. VaildPosition adds each frame's change in the
        /// master's bone pose to this entity, so offsets made earlier are kept.
        /// </summary>
        public EntityController attachEntity;
        public EntityController targetEntity;
        /// <summary>
        /// The master's bone pose at the last sync. Only the difference from this baseline is
        /// applied, which is why AttachTo must record it before the first VaildPosition.
        /// </summary>
        public Vector2 lastAttachPosition;
        public float lastAttachAngle = 0;
        public Vector2 lastAttachScale;
        public int turnState = 0;
        public Vector2 lastHitPosition = Vector2.zero;
        public EntityProfile entityProfile;
        public System.Random random;
        public bool isNotDestoryObj = false;
        /// <summary>
        /// Choose which parts of the master's motion are copied. With sync_y_with_master false only
        /// the x change is applied, and with the rotation or scale flag false that delta is neither
        /// applied nor tracked.
        /// </summary>
        public bool sync_y_with_master = true;
        public bool sync_scale_with_master = true;
        public bool sync_rot_with_master = true;
        /// <summary>
        /// isDie and isDestory start true, so Update returns at once until CreateObj clears them.
        /// Die sets isDie; Destroy sets both.
        /// </summary>
        public bool enabled = true;
        public bool isDie = true;
        public bool isDestory = true;
        /// <summary>
        /// Set by UpdateTween when a move with destroy_on_arrival ends. Update clears it at the
        /// start of each frame and checks it near the end, where it leads to Die.
        /// </summary>
        private bool needDestroy = false;

        /// <summary>
        /// -1 means no shake is running. Update stores Time.time on the first shaking frame so the
        /// sine wave starts at phase zero.
        /// </summary>
        public float shakeStartTime = -1;
        /// <summary>
        /// Two tints swapped 30 times a second during the hurt flash. Their channels above 1
        /// brighten the sprite a little, which gives the flicker.
        /// </summary>
        public Color hurtColor1 = new Color(1.1f, 1.1f, 1.1f, 1.0f);
        public Color hurtColor2 = new Color(1.01f, 1.01f, 1.01f, 1.0f);

        public string type;
        public EntityData info;
        public int gold = 0;
        /// <summary>
        /// Position stored when dash-offset tracking began. Vector2.zero means tracking has not
        /// started yet.
        /// </summary>
        private Vector2 lastPostion = Vector2.zero;

        /// <summary>
        /// Position at the end of the last Update and the change since the frame before. Both are
        /// written as the final step of Update.
        /// </summary>
        public Vector2 oldPosition;
        public Vector2 deltaPosition;

        private Vector2 mPosition;

        /// <summary>
        /// initScale comes from data in CreateObj, and scale is the runtime value that tweens
        /// change. VaildPosition multiplies them, together with renderScale and modelScale, for the
        /// drawn size.
        /// </summary>
        public Vector2 initScale = Vector2.one;
        public Vector2 renderScale = Vector2.one;
        public Vector2 scale = Vector2.one;
        /// <summary>
        /// The prefab's own local transform, captured in CreateRender. VaildPosition reapplies it
        /// on top of the entity's transform every frame.
        /// </summary>
        public Vector2 modelOffest = Vector2.zero;
        public Vector2 modelScale = Vector2.one;
        public Quaternion modelRotate = Quaternion.identity;

        /// <summary>
        /// Extra offsets summed with position into finalPosition. They move what is drawn and the
        /// colliders without changing the logical position used for movement.
        /// </summary>
        public Vector2 shakePosition;
        public Vector2 positionOffest;
        public Vector2 dashOffest;

        /// <summary>
        /// Pose of the model's "body" bone, read again in each VaildPosition. It is subtracted from
        /// the drawn position so the body bone, not the model origin, sits on the entity's
        /// position.
        /// </summary>
        public Vector2 bodyOffest = Vector2.zero;
        public float bodyRotate;
        public Color color = Color.white;
        public bool isEx = false;

        /// <summary>
        /// State for the dash offset: whether the next frame should measure vertical speed, the
        /// measured speed, and a per-entity switch that turns the whole effect off.
        /// </summary>
        private bool m_isUpdateDashOffset = false;
        private float m_dashOffsetSpeed = 0;
        public bool m_isNotUseDashOffset = false;

        /// <summary>
        /// Colour tween state set by TweenColor and advanced by UpdateTween; a colorDurTime of 0
        /// means no tween is running.
        /// </summary>
        private Color endColor, startColor;
        private float colorDurTime, colorStartTime;

        /// <summary>
        /// Active timed effect. magicType names it ("invisible" fades alpha, "scale" multiplies
        /// size), and Update ramps magicCurValue between 1 and magicValue.
        /// </summary>
        private string magicType;
        private bool pause_on_change;
        private float magicStartTime, magicValue, magicTime, magicChangeTime, magicStartScale, magicCurValue;
        private bool magic_collide_when_invisible, magic_appear_when_collide;

        /// <summary>
        /// Position tween state. When moveEndEntity is set, the end point follows that entity's
        /// bone each frame instead of staying fixed.
        /// </summary>
        private Vector2 moveStartPosition, moveEndPosition;
        private EntityController moveEndEntity;
        private string moveEndBone;
        private float moveTime, moveStartTime;
        private bool moveDestroyOnArrival;
        private bool moveSmoothEnd;

        /// <summary>
        /// When set, each tween frame turns angle toward the move's end point.
        /// </summary>
        private bool moveChangeAngle;
        private float moveStartAngle, moveEndAngle, moveAngleTime, moveAngleStartTime;
        private bool moveAngleSmoothEnd;

        /// <summary>
        /// Spin and scale tweens work like the angle tween: each runs while its time field is above
        /// 0.
        /// </summary>
        private float moveStartSpinAngle, moveEndSpinAngle, moveSpinAngleTime, moveSpinAngleStartTime;
        private bool moveSpinAngleSmoothEnd;

        private Vector2 moveStartScale, moveEndScale;
        private float moveScaleTime, moveScaleStartTime;
        private bool moveScaleSmoothEnd;

        /// <summary>
        /// When false, colliders keep their scale and only their position and rotation follow the
        /// entity.
        /// </summary>
        public bool scale_collision = true;

        public bool disableSpawns = false;

        public bool disableCaluSpeed = false;
        public bool isEntrance = false;
        /// <summary>
        /// Time of the last collider rescale. VaildPosition rescales at most once per 0.05 s.
        /// </summary>
        public float last_scale_collision_time = 0.0f;
        public bool scaleByTarget = false;
        /// <summary>
        /// While true, CaluSpeed skips all motion. Update sets it for the fade-in part of a magic
        /// effect that has pause_on_change.
        /// </summary>
        public bool isFreeze = false;
        /// <summary>
        /// Smallest timeMuit among active freezes, or 1 when there are none; UpdateFreeze
        /// recomputes it each frame.
        /// </summary>
        public float freezeTimeMuit = 1.0f;
        public bool isBoss = false;

        public bool m_isDieTimeState = false;

        /// <summary>
        /// Per-entity multipliers: damageScale on outgoing damage, frequencyScale on the hit
        /// interval, hpScale in ApplyProfileHp.
        /// </summary>
        public float damageScale = 1.0f;
        public float frequencyScale = 1.0f;
        public float hpScale = 1.0f;

        /// <summary>
        /// Freeze this entity applies to every target it hits, in addition to the freeze set in its
        /// attacker data.
        /// </summary>
        public float freezing_time = 0.0f;
        public float freezing_multiplier = 0.5f;

        /// <summary>
        /// When set with a parent that has a render, CreateObj uses the parent's render and builds
        /// a fresh one for the parent.
        /// </summary>
        public bool use_maker_render = false;

        /// <summary>
        /// Movement multipliers. speedMuit times freezeTimeMuit scales each frame's movement in
        /// CaluSpeed.
        /// </summary>
        public float assaultSpeedMuit = 1.0f;
        public float speedMuit = 1.0f;

        /// <summary>
        /// collideScale multiplies the collider size in VaildPosition. allowCollide false on either
        /// side makes TestCollideIndex fail.
        /// </summary>
        public float collideScale = 1.0f;
        public bool allowCollide = true;
        /// <summary>
        /// spinAngle is added to the rotation used for movement and bones. tiltAngle is added only
        /// to the drawn and collider rotation.
        /// </summary>
        public float spinAngle;
        public float tiltAngle;
        /// <summary>
        /// Creation time minus initTime. GetLifeTime measures from here.
        /// </summary>
        public float startTime;

        public EntityController lastAttackEntity;
        /// <summary>
        /// Time of the last Attack and its target; -1 means it has never attacked.
        /// </summary>
        public float lastAttackTime = -1.0f;

        public float firstHurtTime = -1.0f;
        public float lastHurtTime = -1.0f;
        /// <summary>
        /// Time of the last FindEnemy search. The short overload returns null if 0.1 s have not
        /// passed since then.
        /// </summary>
        public float lastFindEntityTime = -1.0f;
        public float lastDieTime = -1.0f;
        /// <summary>
        /// How long the hurt flash lasts after lastHurtTime.
        /// </summary>
        public float hurtFlashTime = 0.2f;
        /// <summary>
        /// Last hit time for each target. Attack uses it for its cooldown, and the key list mirrors
        /// the keys so Update can drop destroyed targets by index without changing the dictionary
        /// while looping over it.
        /// </summary>
        public Dictionary<EntityController, float> lastAttackTimes = new Dictionary<EntityController, float> ();
        private List<EntityController> lastAttackTimesKeys = new List<EntityController> ();

        /// <summary>
        /// Maps an animation name to its sound. CreateSounds builds it; Update reads it when the
        /// animation changes.
        /// </summary>
        private Dictionary<string, EntitySoundData> entitySoundDatas;
        /// <summary>
        /// Last animation name checked for a sound. Setting it to null, as SetAnimation does, makes
        /// Update look up the sound again on the next frame.
        /// </summary>
        private string oldSoundAnim;
        /// <summary>
        /// Sound that must stop on the next animation change. It is only kept for sounds whose data
        /// sets stop_sound_when_act_change.
        /// </summary>
        private AudioRender entitySound;

        /// <summary>
        /// damaged totals all damage taken. lastdamaged holds the last direct, non-burn hit.
        /// </summary>
        public float damaged;
        public float lastdamaged;

        /// <summary>
        /// Bone names whose IK target follows another entity; UpdateIKFollow applies them each
        /// frame.
        /// </summary>
        private List<IKFollowValue> mIKFollow = new List<IKFollowValue>();
        
        /// <summary>
        /// Cleared on every CreateObj.
        /// </summary>
        public Dictionary<string,int> preSelectorIndexs = new Dictionary<string, int>();
        
        public int skillCount = 0;
        /// <summary>
        /// How long a target stays immune after its last hurt time; TestAttack checks it.
        /// </summary>
        public float invincibleTime;
        public EntityController shieldEntity;
        /// <summary>
        /// Up to four shield slots. Hurt checks slots 0 and 1 first, then picks between 2 and 3.
        /// </summary>
        public ShieldBuffController[] shieldEntitys;
        public EntityController magnetEntity;
        public EntityController dashEntity;
        public float initTime = 0.0f;

        public bool disable_entrance = false;
        public string attachBone;

        /// <summary>
        /// Polar velocity. angle is in degrees with 0 pointing to +y and 90 to +x, because
        /// GetAngleVector uses sine for x and cosine for y.
        /// </summary>
        public float speed;
        public float angle;
        /// <summary>
        /// force_acceleration is added to the velocity vector each frame; acceleration changes only
        /// the speed.
        /// </summary>
        public Vector2 force_acceleration;
        public float acceleration;
        /// <summary>
        /// Per-second change of scale, applied in CaluSpeed with a floor of 0.01 on each axis.
        /// </summary>
        public Vector2 scale_speed;
        public float min_speed, max_speed;
        public float spin_speed;

        /// <summary>
        /// Picks how GetRotationAngle works: "to_top" and "spin" ignore angle, "to_target" faces
        /// targetEntity, anything else uses angle.
        /// </summary>
        public string rotation_type = "to_move";
        
        private float mHp;
        public float hp
        {
            get
            {
                return mHp;
            }
            set
            {
                mHp = value;
            }
        }

        /// <summary>
        /// hp last sent over the network for a hurdle chapter; -1 means not yet sent, so the next
        /// hit always sends.
        /// </summary>
        public float lastNetWorkHp = -1;

        public float fireRes = 1.0f;
        public float waterRes = 1.0f;
        public float lightRes = 1.0f;

        /// <summary>
        /// Active shake settings. shakeLimitNum counts shakes still to run before info.shake is
        /// restored; 0 means no limit.
        /// </summary>
        public ShakeData shakeData;
        public int shakeLimitNum = 0;
        /// <summary>
        /// Cumulative hp thresholds in ascending order; the last value is the maximum. With steps
        /// "100,200" and all multipliers 1 it holds [100, 300].
        /// </summary>
        public float[] max_hp;
        /// <summary>
        /// Either flag keeps this entity from attacking or being attacked in TestAttack. FindEnemy
        /// skips targets with either flag unless findAll is set.
        /// </summary>
        public bool ceasefire;
        public bool invincible;

        /// <summary>
        /// Read-only alias of info.
        /// </summary>
        public EntityData profile
        {
            get
            {
                return info;
            }
        }

        /// <summary>
        /// The only write path for the stored position; the position setter calls it, so overrides
        /// see every move.
        /// </summary>
        public virtual void SetPosition(Vector2 pos)
        {
            mPosition = pos;
        }


        public Vector2 position
        {
            get
            {
                return mPosition;
            }
            set
            {
                SetPosition (value);
            }
        }

        /// <summary>
        /// Switch this entity's receiving or dealing of hits; TestAttack and FindEnemy check them.
        /// </summary>
        public bool attackeeEnabled = true;
        public bool attackerEnabled = true;
        /// <summary>
        /// Turn off the off-screen destroy check, either entirely or for the first
        /// boundary_check_start_delay seconds of life.
        /// </summary>
        public bool boundary_check_disable = false;
        public float boundary_check_start_delay = 0.0f;
        /// <summary>
        /// lifeTimeLimit above 0 makes IsDead active. dieTime is the delay between Die and Destroy,
        /// and 0 destroys at once.
        /// </summary>
        public float lifeTimeLimit = 0.0f;
        public float dieTime = 0.0f;
        /// <summary>
        /// ResetDefaultValue, which the constructor runs, sets this to 1 before any use. Update
        /// multiplies the final tint's alpha by it.
        /// </summary>
        public float alpha = 0.5f;
        /// <summary>
        /// destroy_with_parent makes Update call Die when the parent is gone or dead.
        /// disappear_with_parent makes Update call Destroy when the parent is gone.
        /// </summary>
        public bool destroy_with_parent = false;
        public bool disappear_with_parent = false;

        /// <summary>
        /// render draws the model. collider and collidee are the hit shapes; an entity may have
        /// either one or both.
        /// </summary>
        public EntityRender render;
        public ColliderRender collider;
        public ColliderRender collidee;

        /// <summary>
        /// Lists built by the Init methods and cleared by the Destory methods; null means the
        /// entity has none.
        /// </summary>
        public List<SpawnerController> spawners = null;
        public List<TriggerController> triggers = null;
        /// <summary>
        /// Triggers with no action condition, checked every frame.
        /// </summary>
        public List<TriggerController> tickTriggers = null;
        /// <summary>
        /// Maps an action name such as "attack" or "damaged" to the triggers that wait for it.
        /// </summary>
        public Dictionary<string,List<TriggerController>> triggerFilters = null;
        /// <summary>
        /// Buffer reused by DoTrigger to hold the triggers that passed their check.
        /// </summary>
        public List<TriggerController> triggerResult;

        public List<BurnController> burns;
        public List<FreezeController> freezes;

        /// <summary>
        /// curModuleIndex points at the current module; IsModuleFinish is true once it reaches the
        /// count.
        /// </summary>
        public List<ModuleController> modules = null;
        public int curModuleIndex = 0;

        /// <summary>
        /// When true, Die stops the render's particles.
        /// </summary>
        public bool stopWhenDie = true;
        public string default_idle = "idle";

        /// <summary>
        /// Separate gauge entity made by InitHpGauge for non-boss entities; destroyed with this
        /// one.
        /// </summary>
        public EntityController hpGauge = null;

        /// <summary>
        /// Logical position plus the shake, manual, dash and body offsets. The getter stores the
        /// sum in m_finalPosition, and the setter's value is overwritten on the next get.
        /// </summary>
        public Vector2 finalPosition
        {
            get
            {
                m_finalPosition = position + shakePosition + positionOffest + dashOffest + bodyOffest;
                return m_finalPosition;
            }
            set
            {
                m_finalPosition = value;
            }
        }

        /// <summary>
        /// Per-entity variables. GetVarValue looks here first.
        /// </summary>
        public Dictionary<string, object> varObject;

        /// <summary>
        /// Pool this entity returns to. If it is null, StoreToPool tears the entity down instead.
        /// </summary>
        public Stack<EntityController> storeInPool = null;

        /// <summary>
        /// Chapter that spawned this entity and its index there; used for boss UI, drops and
        /// network hp sync.
        /// </summary>
        public ChapterModel chapter;
        public int chapterIndex;
        /// <summary>
        /// When set, CreateObj keeps the colliders, render, spawners and triggers from the last use
        /// instead of building new ones.
        /// </summary>
        public bool isFromPool;
        /// <summary>
        /// Sounds that StopSound and StopAllSounds can stop by id.
        /// </summary>
        public Dictionary<string, AudioRender> sounds = new Dictionary<string, AudioRender>();

        /// <summary>
        /// info and the three collections must be set before ResetDefaultValue, because it reads
        /// info.shake and clears varObject, burns and freezes.
        /// </summary>
        public EntityController(EntityData entityData)
        {
            info = entityData;
            varObject = new Dictionary<string, object> ();
            burns = new List<BurnController> ();
            freezes = new List<FreezeController> ();
            ResetDefaultValue ();
        }

        /// <summary>
        /// Because CreateObj sets startTime to Time.time minus initTime, an entity created with
        /// initTime 0.5 reports 0.5 at once.
        /// </summary>
        public float GetLifeTime()
        {
            return Time.time - startTime;
        }
        /// <summary>
        /// Last cumulative threshold, which is the full hp. max_hp must be set first, by
        /// ApplyProfileHp or by copying from the parent.
        /// </summary>
        public float GetMaxHp()
        {
            return max_hp [max_hp.Length - 1];
        }

        Vector2 moveBeforV2;
        private Vector2 m_finalPosition;

        /// <summary>
        /// Uses the current hp.
        /// </summary>
        public int GetHpStep()
        {
            return GetHpStep (hp);
        }

        /// <summary>
        /// Index of the first threshold at or above hp. With max_hp [100, 300], hp 80 gives 0, hp
        /// 250 gives 1, and hp 400 falls through to the last index, 1. A single threshold always
        /// gives 0.
        /// </summary>
        public int GetHpStep(float hp)
        {
            if (max_hp.Length <= 1) {
                return 0;
            }
            for (int i = 0; i < max_hp.Length; i++) {
                if (hp <= max_hp [i]) {
                    return i;
                }
            }
            return max_hp.Length - 1;
        }
        /// <summary>
        /// hp left inside the given step. With max_hp [100, 300] and hp 250, step 1 gives 250 - 100
        /// = 150; step 0 gives the whole hp.
        /// </summary>
        public float GetHp(int step)
        {
            return step == 0 ? hp : hp - max_hp [step - 1];
        }
        /// <summary>
        /// Depth from the data's sort settings. z_order 5 gives -0.005, and after
        /// z_order_change_time seconds z_order_new is used instead. Sorting by y adds y/10000 and
        /// by x adds x/100000, so one unit of y moves depth ten times as much as one unit of x. The
        /// position terms are added only when a render exists.
        /// </summary>
        public virtual float GetZ()
        {
            float z = 0.0f;
            if (profile != null) {
                if (info.z_order_change_time > 0 && GetLifeTime () >= info.z_order_change_time) {
                    z -= profile.z_order_new / 1000.0f;
                } else {
                    z -= profile.z_order / 1000.0f;
                }
            }
            if (render != null) {
                if (info.sort_x) {
                    z += position.x / 100000.0f;
                }
                if (info.sort_y) {
                    z += position.y / 10000.0f;
                }
            }
            return z;
        }

        private int spawnIndex = -1;

        /// <summary>
        /// Picks and loads the model prefab, or a shape placeholder, and sets render. The id
        /// changes below write into info.visualizer_id itself, so they stay on that EntityData
        /// object.
        /// </summary>
        protected virtual void CreateModel()
        {
            bool isMeshPet = false;
            int petIndex = 0;
            if (info.visualizer_id == "mob_bee") {
                info.visualizer_id = "Model/Mob_Zhuqingtingzhu_01";
            }
            if (info.visualizer_id == "mob_walnut") {
                info.visualizer_id = "Model/Mob_Jiangluosanzhu_01";
            }
            if (info.visualizer_id == "mob_assault_bee_left") {
                info.visualizer_id = "Model/mob_mifengzhu_01";
            }
            if(info.visualizer_id == "mob_assault_bee_right") {
                info.visualizer_id = "Model/mob_mifengzhu_01";
            }
            // Any id that contains this text is replaced by one fixed gauge asset.
            if (!string.IsNullOrEmpty(info.visualizer_id) &&info.visualizer_id.Contains("mini_hp_gauge")) {
                info.visualizer_id = "Effect/xuetiao/zhandouxuetiaodi_enemy_1";
            }

            // The last character of the id selects the pet, so "…_3" reads
            // Game.instance.profile.pets[2]; int.Parse throws if it is not a digit.
            if(info.id.StartsWith("battle_entrance_pet_")) {
                string key = info.id.Substring(info.id.Length - 1);
                petIndex = int.Parse(key) - 1;
                EntityProfile profile = Game.instance.profile.pets[petIndex];
                
                // A changeVisId starting with "pet_" loads that pet's own animated prefab. Any
                // other value loads a shared icon mesh, and the pet's image is set on it after
                // loading.
                if (profile.changeVisId != null && profile.changeVisId.StartsWith("pet_")) {
                    isMeshPet = false;
                    info.visualizer_id = "Model/pet_lihui_animation/" + profile.changeVisId;
                } else {
                    isMeshPet = true;
                    info.visualizer_id = Util.GetVid("define_pet_icon_mesh");
                }

            }

            // Chooses which spawner InitSpawn will force on: 1 for pets with a "pet_" visual,
            // otherwise 0. spawnIndex stays -1 for all other ids.
            if(info.id.StartsWith("within_battle_pet_gate_open_")) {
                string key = info.id.Substring(info.id.Length - 1);
                petIndex = int.Parse(key) - 1;
                EntityProfile profile = Game.instance.profile.pets[petIndex];
                
                if (profile.changeVisId != null && profile.changeVisId.StartsWith("pet_")) {
                    spawnIndex = 1;
                } else {
                    spawnIndex = 0;
                }
            }
            
            // With no visualizer id the entity has no render at all; later steps check render for
            // null.
            if (string.IsNullOrEmpty (info.visualizer_id))
                return;
            GameObject model = GameAssetManager.Load (info.visualizer_id) as GameObject;
            // A missing asset, or an asset named as a test shape, gets a placeholder from
            // CreateTestModel. It needs the collider, which CreateObj builds before CreateRender.
            if (model == null || model.name == "testbox" || model.name == "testcircle") {
                if(model == null) {
                    Debug.LogError("This asset : " + info.visualizer_id + " not Exist!");
                }
                CreateTestModel ();
             
            } else {
                Transform tr = GameObjectControl.Instant (model).transform;
                tr.gameObject.name = info.id + "(" + model.name + ")";
                // worldPositionStays false keeps the prefab's own local transform, which
                // CreateRender then saves as the model transform.
                tr.SetParent (Game.instance.layerMain, false);
                // Selects the map variant before EntityRender is added, so the render starts with
                // the right child active.
                ProMapChangeMode(tr);
                render = tr.gameObject.AddComponent<EntityRender> ();
                if (info != null && !string.IsNullOrEmpty(info.change_layer))
                {
                    // Moves only the root GameObject to the named layer; children keep their own
                    // layers.
                    int tmpTag = LayerMask.NameToLayer(info.change_layer);
                    render.transform.gameObject.layer = tmpTag;
                }
                render.CreateParts (info.parts);
            }

            

            // Applies the pet's image to the shared icon mesh loaded above.
            if(isMeshPet && petIndex >= 0) {
                EntityProfile profile = Game.instance.profile.pets[petIndex];
                if(profile != null) {
                    render.SetPetIcon(profile.image );
                }
            }
        }

        /// <summary>
        /// For map-dependent prefabs, keeps exactly one child active. The first map_change_list
        /// entry that matches the current map type picks the child index, all other children are
        /// turned off, and later entries are ignored.
        /// </summary>
        private void ProMapChangeMode(Transform tr)
        {
            if (info.map_change_list != null && tr != null)
            {
                if (Game.instance.background != null)
                {
                    //取当前场景的场景的字符串类型
                    int mapType = Game.instance.background.GetMapType();

                    //遍历当前是否有相应的结果
                    for (int i = 0; i < info.map_change_list.Count; i++)
                    {
                        EntityMapChangeData data = info.map_change_list[i];
                        int activeIndex = GetChangeMap(data);
                        // -1 means this entry does not match the current map.
                        if (activeIndex >= 0)
                        {
                            for (int j = 0; j < tr.childCount; j++)
                            {
                                if (j == activeIndex)
                                {
                                    tr.GetChild(j).gameObject.SetActive(true);
                                }
                                else
                                {
                                    tr.GetChild(j).gameObject.SetActive(false);
                                }
                            }
                            // Stops at the first match, so list order sets the priority.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns data.prefab_index if any comma-separated type in map_type equals the current map
        /// type, else -1. With map_type "1,3" and map type 3 it returns prefab_index. An empty or
        /// unparsable piece counts as 0, so it matches map type 0.
        /// </summary>
        private int GetChangeMap(EntityMapChangeData data)
        {
            string[] types = data.map_type.Split(new char[] { ',' });
            foreach (string changeType in types)
            {
                int activeType = 0;
                if (!string.IsNullOrEmpty(changeType))
                {
                    try
                    {
                        activeType = int.Parse(changeType);
                    }
                    catch (Exception e)
                    {
                        // A failed parse is only logged; activeType stays 0.
                        Debug.Log(e);
                    }
                }
                if (activeType == Game.instance.background.GetMapType())
                {
                    return data.prefab_index;
                }
            }
            return -1;
        }

        /// <summary>
        /// First hook of Update's live-entity phase. The base version only records the position
        /// before moving.
        /// </summary>
        protected virtual void UpdateMove(float deltaTime)
        {
            moveBeforV2 = position;
        }

        /// <summary>
        /// Hooks that do nothing here. Update calls the first three in this order after UpdateMove
        /// and AfterUpdate at its end; CreateObj calls Initialize, Die calls AfterDie and Destroy
        /// calls Terminate.
        /// </summary>
        protected virtual void UpdateAfterMove(float deltaTime)
        {
        }

        protected virtual void UpdateAfterDashMove(float deltaTime)
        {
        }

        protected virtual void AfterUpdate()
        {
        }
        protected virtual void Initialize()
        {
        }
        protected virtual void AfterDie()
        {
        }
        protected virtual void Terminate()
        {
        }

        /// <summary>
        /// Collider indexes come from CreateObj: 0 for an entity with one shape, 1 for the
        /// attacking shape and 2 for the receiving shape of a pair. The test fails when this side's
        /// shape is a receiver (2) or the other side's is an attacker (1). Equal indexes pass only
        /// when the other entity lacks one of the pair, so two single-shape entities (0 and 0) do
        /// collide, while 1 meeting 1 does not.
        /// </summary>
        public bool TestCollideIndex(EntityController controller, int index1, int index2)
        {
            return allowCollide && controller.allowCollide && index1 != 2 && index2 != 1 && (index1 != index2 || controller.collidee == null || controller.collider == null);
        }

        /// <summary>
        /// Called for each overlapping pair of shapes; it only attacks when the index test passes.
        /// Attack still applies its own cooldown and rules.
        /// </summary>
        public virtual void OnControllerStay(EntityController controller, int index1, int index2)
        {
            if (TestCollideIndex(controller, index1, index2))
            {
                this.Attack(controller);
            }
        }

        /// <summary>
        /// Nearest own or ancestor profile, searched up the parent chain.
        /// </summary>
        public EntityProfile FindEntityProfile()
        {
            if (entityProfile != null) {
                return entityProfile;
            }
            if (parent == null) {
                return null;
            }
            return parent.FindEntityProfile ();
        }

        /// <summary>
        /// Walks the parent chain once and fills root, entityProfile, random and damageSource from
        /// the nearest ancestor that has each one. The root is an ancestor's root, or else the
        /// topmost ancestor. CreateObj calls this after parent is set and before anything reads
        /// these fields.
        /// </summary>
        public void FindRoot()
        {
            if (parent == null) {
                root = this;
            }

            // Players and card-skill spawners credit their own damage.
            if (this is SimpleSpawnCardSkillController || this is PlayerController) {
                damageSource = this;
            }

            for (EntityController c = parent; c != null; c = c.parent) {
                if (root == null) {
                    if (c.root != null) {
                        root = c.root;
                    } else if (c.parent == null) {
                        root = c;
                    }
                }
                if (entityProfile == null && c.entityProfile != null) {
                    entityProfile = c.entityProfile;
                }
                if (random == null && c.random != null) {
                    // A child's generator is seeded from its ancestor's generator, so the order of
                    // spawning decides each child's random sequence.
                    CreateRandom (c.random);
                }
                if (damageSource == null && c.damageSource != null) {
                    damageSource = c.damageSource;
                }
            }
        }
        public EntityController GetRoot()
        {
            return root;
        }

        /// <summary>
        /// True if entity is this one or any ancestor on its parent chain.
        /// </summary>
        public bool IsChild(EntityController entity){
            for (EntityController c = this; c != null; c = c.parent) {
                if (c == entity) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The seed is the next value of the given generator, or of the global one when none is
        /// given, so sequences repeat when creation order repeats.
        /// </summary>
        public void CreateRandom(System.Random baseRandom = null)
        {
            random = new System.Random (baseRandom == null ? Game.instance.random.Next () : baseRandom.Next ());
        }
        
        /// <summary>
        /// If two entries share a name the later one wins. A null list leaves the dictionary unset,
        /// which matches Update only playing sounds when info.sounds is not null.
        /// </summary>
        public void CreateSounds(List<EntitySoundData> datas)
        {
            if (datas == null)
                return;
            entitySoundDatas = new Dictionary<string, EntitySoundData> ();
            int length = datas.Count;
            for (int i = 0; i < length; i++) {
                EntitySoundData data = datas [i];
                entitySoundDatas [data.name] = data;
            }
        }
        /// <summary>
        /// Brings local hp down to a value received from the network. Only decreases apply. Hurt
        /// runs with needSyn false, so nothing is sent back and a shield's Use result does not
        /// reduce the damage. A ghost player ignores the update.
        /// </summary>
        public void SynHealth(float health)
        {
            PlayerController player = this as PlayerController;
            if (player != null && player.isGhost) {
                return;
            }

            if (health < hp) {
                Hurt (null, hp - health, false, false);
            }
        }
        
        /// <summary>
        /// Per-frame step. A dead entity, other than the local ghost plane, skips movement,
        /// spawning, modules and IK, but still moves by speed, runs tweens and triggers, and checks
        /// the destroy and die rules.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (isDestory)
                return;
            // Cleared here so only an arrival during this frame's tween can trigger Die.
            needDestroy = false;
            if (!isDie || Game.instance.plane == this && Game.instance.plane.isGhost) {
                UpdateMove (deltaTime);
                UpdateAfterMove (deltaTime);
                UpdateAfterDashMove (deltaTime);
                UpdateSpawn (deltaTime);
                UpdateModule (deltaTime);
                UpdateIKFollow ();
            }
            // Runs even for dead entities, so a corpse keeps drifting during its die time.
            CaluSpeed (deltaTime);
            UpdateTween (deltaTime);
            UpdateBuffTime (deltaTime);
            // Magic timeline, for example with magicTime 3, changeTime 0.5 and value 0.2: from 0
            // to 0.5 s the value goes from 1 to 0.2, it holds until 2.5 s, returns to 1 by 3 s,
            // and then the effect is cleared.
            if (magicType != null) {
                float f = Time.time - magicStartTime;
                // Freezes movement during the fade-in, then sets isFreeze back to false on each
                // frame while the effect lasts.
                if (pause_on_change) {
                    isFreeze = f < magicChangeTime;
                }
                if (f < magicChangeTime) {
                    magicCurValue = Mathf.Lerp (1.0f, magicValue, f / magicChangeTime);
                } else if (f < magicTime - magicChangeTime) {
                    magicCurValue = magicValue;
                } else if (f < magicTime) {
                    magicCurValue = Mathf.Lerp (1.0f, magicValue, (magicTime - f) / magicChangeTime);
                } else {
                    magicCurValue = 1.0f;
                    magicType = null;
                }
            }

            // Points the entity at its target and stretches y so the box collider's height spans
            // the gap. For a box height of 50 and a distance of 200, scale.y becomes 4.
            if (targetEntity != null && scaleByTarget) {
                Vector2 v = targetEntity.position - position;
                angle = GetVectorAngle (v);
                if (info.collider != null && info.collider.box_collision_data != null) {
                    scale = new Vector2 (1.0f, v.magnitude / info.collider.box_collision_data.height);
                }
            }

            // Runs after all motion so the render and colliders show this frame's final pose.
            VaildPosition ();

            // During a chapter dash, entities from normal chapters get extra vertical drift. The
            // first frame records the position, the second measures vertical speed, and after that
            // dashOffest.y grows by deltaTime × (dashChapterSpeed − 1) × that speed. Example: a
            // fall of 2 units in 0.02 s is −100 per second, so at dash speed 3 the offset changes
            // by −200 per second.
            if (Game.instance.dashChapterSpeed > 1.0 &&
                root != null && root.chapter != null && !root.chapter.info.is_hurdle &&
                root.chapter.info.category != "background" &&
                !m_isNotUseDashOffset)
            {
                // Vector2.zero marks that tracking has not started.
                if (lastPostion == Vector2.zero)
                {
                    m_isUpdateDashOffset = true;
                    lastPostion = position;
                    m_dashOffsetSpeed = 0;
                }
                else
                {
                    if (m_isUpdateDashOffset)//主要为了模似上升的感觉
                    {
                        m_isUpdateDashOffset = false;
                        m_dashOffsetSpeed = (position.y - lastPostion.y) / deltaTime;
                    }
                }
                dashOffest.y += deltaTime * (Game.instance.dashChapterSpeed - 1) * m_dashOffsetSpeed;
            }

            // Recomputed before any other system reads freezeTimeMuit on the next frame.
            UpdateFreeze ();
            // Updates all burns first, then removes finished ones in reverse so the indexes stay
            // valid.
            for (int i = 0; i < burns.Count; i++) {
                burns [i].Update (deltaTime);
            }
            for (int i = burns.Count - 1; i >= 0; i--) {
                if (burns [i].isDestory) {
                    burns.RemoveAt (i);
                }
            }
            // A shake runs for shakeData.duration after the last hurt or the last attack,
            // whichever on_damaged selects. A time of -1 is treated as 0.
            if (shakeData != null) {
                float refTime = shakeData.on_damaged ? lastHurtTime : lastAttackTime;
                if (refTime < 0) {
                    refTime = 0;
                }
                if (Time.time >= refTime + shakeData.duration) {
                    shakeStartTime = -1;
                    shakePosition = Vector2.zero;
                    // Counts down on the first frame past the window. At 0 the default shake is
                    // restored, so SetShakeData(…, 1) from Attack gives exactly one shake.
                    if (shakeLimitNum > 0) {
                        shakeLimitNum--;
                        if (shakeLimitNum == 0) {
                            shakeData = info.shake;
                        }
                    }
                } else {
                    if (shakeStartTime == -1.0f) {
                        shakeStartTime = Time.time;
                    }
                    // The offset moves along shakeData.angle as amplitude × sin(2π × frequency ×
                    // t). A frequency of 10 gives one swing every 0.1 s.
                    shakePosition = GetAngleVector (shakeData.angle, shakeData.amplitude * Mathf.Sin ((Time.time - shakeStartTime) * Mathf.PI * 2 * shakeData.frequency));
                }
            }
            
            // Builds the tint from the hurt flash, then the colour tween, magic fade and alpha.
            // During the flash, a non-player in its idle animation switches to "hit" if it has
            // one; afterwards it returns to idle.
            if (render != null) {
                Color c;
                if (lastHurtTime >= 0 && Time.time < lastHurtTime + hurtFlashTime) {
                    if (!(this is PlayerController) && render.GetAnimationName () == default_idle) {
                        if (render.HasAnimation ("hit")) {
                            render.SetAnimation(0, "hit", true, 0f, false);
                        }
                    }
                    render.shakeDistance = info.Category == CONSTANT.CATEGORY.DROP_ITEM ? 0.0f : 0.02f;
                    // Switches between the two tints every 1/30 s.
                    c = Mathf.FloorToInt (Time.time * 30) % 2 == 0 ? hurtColor1 : hurtColor2;
                } else {
                    if (!(this is PlayerController) && render.GetAnimationName () == "hit") {
                        render.SetAnimation (0, default_idle, true, 0, false);
                    }
                    render.shakeDistance = 0;
                    c = Color.white;
                }
                // The tween colour multiplies the tint only when it is not plain white.
                if (color != Color.white) {
                    c = c * color;
                }
                if (magicType == "invisible") {
                    c.a = c.a * magicCurValue;
                }
                c.a = c.a * alpha;
                render.color = c;
            }
            // On an animation change, stops the sound held for the last animation and plays the
            // sound mapped to the new one. It is kept for stopping only when its data asks for
            // that; other sounds play out.
            if (info.sounds != null) {
                string animName = render.GetAnimationName ();
                if (animName != null && oldSoundAnim != animName) {
                    oldSoundAnim = animName;
                    if (entitySound != null) {
                        entitySound.DestroyAudio ();
                        entitySound = null;
                    }
                    if (entitySoundDatas.ContainsKey (animName)) {
                        EntitySoundData data = entitySoundDatas [animName];
                        AudioRender source = PlaySound (data.sound_id, data.loop, data.volume, 128, true, false, 0);
                        if (data.stop_sound_when_act_change) {
                            entitySound = source;
                        }
                    }
                }
            }

            // The call without an action runs the per-frame triggers; "move_check" fires only on
            // frames where x changed.
            DoTrigger ();
            if (oldPosition.x != position.x) {
                DoTrigger ("move_check");
            }
            // Fires once, because parent is cleared. With disappear_with_parent set, the cleared
            // parent then meets the destroy rule below in this same frame.
            if (parent != null && parent.isDestory) {
                DoTrigger ("maker_disappear");
                parent = null;
            }
            if (attachEntity != null && attachEntity.isDestory) {
                DoTrigger ("master_disappear");
                attachEntity = null;
            }
            // Drops links to destroyed entities so later frames and tweens do not use them.
            if (moveEndEntity != null && moveEndEntity.isDestory) {
                moveEndEntity = null;
            }
            if (root != null && root.isDestory) {
                root = null;
            }
            // Reverse loop so RemoveAt keeps the indexes of the entries not yet checked valid.
            int length = lastAttackTimesKeys.Count;
            for (int i = length - 1; i >= 0; i--) {
                EntityController e = lastAttackTimesKeys [i];
                if (e.isDestory) {
                    lastAttackTimes.Remove (e);
                    lastAttackTimesKeys.RemoveAt (i);
                }
            }
            bool checkInScreen = true;
            if (boundary_check_disable || GetLifeTime () < boundary_check_start_delay) {
                checkInScreen = false;
            }
            // Destroy rules: the die timer has run out; the parent is gone with
            // disappear_with_parent; the entity is outside gameRect (with a dash offset, the
            // offset position must be outside too); or its spawner is off, or its maker is gone or
            // has spawns disabled, and the spawn data asks to destroy on disable.
            if (
                (isDie && Time.time > lastDieTime + dieTime) ||
                (parent == null && disappear_with_parent) ||
                (checkInScreen &&
                 !Game.instance.gameRect.Contains (position) &&
                 (dashOffest == Vector2.zero || !Game.instance.gameRect.Contains (position + dashOffest))) ||
                (spawnerParent != null &&
                 (!spawnerParent.enabled || parent == null || parent.disableSpawns) &&
                 spawnerParent.spawnData.destroy_entity_when_disable) 
                ) {
                // In a two-player battle players are never destroyed here. The local plane turns
                // into a ghost, and an existing ghost returns early, which skips AfterUpdate and
                // the position bookkeeping.
                if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && this is PlayerController) {
                    if (this == Game.instance.plane) {
                        if (!Game.instance.plane.isGhost) {
                            Game.instance.plane.CreateGhost ();
                        } else {
                            return;
                        }
                    }
                } else {
                    Destroy ();
                }
            } else if (needDestroy || (destroy_with_parent && (parent == null || parent.isDie)) || (lifeTimeLimit > 0 && IsDead (deltaTime))) {
                Die ();
            }
            AfterUpdate ();
            // Measured after all of this frame's moves, including those made by triggers.
            deltaPosition = position - oldPosition;
            oldPosition = position;
        }
        
        /// <summary>
        /// Hook called every frame, even for dead entities.
        /// </summary>
        public virtual void UpdateBuffTime(float deltaTime)
        {
        }
        
        /// <summary>
        /// True once the lifetime passes the limit; Update asks only when lifeTimeLimit is above 0.
        /// </summary>
        public virtual bool IsDead(float deltaTime)
        {
            return GetLifeTime () > lifeTimeLimit;
        }
        
        /// <summary>
        /// With no action, runs the per-frame triggers; otherwise runs those filed under the
        /// action. Every trigger is checked before any fires, so a firing trigger cannot change
        /// which others pass this round. objects carries event data such as the attacked target.
        /// </summary>
        public void DoTrigger(string action = null, params object[] objects)
        {
            if (info.trigger_list == null || triggers == null)
                return;
            List<TriggerController> targetTriggers = action == null ? tickTriggers : (triggerFilters.ContainsKey (action) ? triggerFilters [action] : null);
            if (targetTriggers == null || targetTriggers.Count == 0)
                return;
            if (triggerResult == null) {
                triggerResult = new List<TriggerController> ();
            }
            triggerResult.Clear ();
            for (int i = 0; i < targetTriggers.Count; i++) {
                if (targetTriggers [i].Check (action, objects)) {
                    triggerResult.Add (targetTriggers [i]);
                }
            }
            for (int i = 0; i < triggerResult.Count; i++) {
                triggerResult [i].DoTrigger ();
            }

        }
        
        /// <summary>
        /// Lookup order: own variables, then game variables, then a fresh 1–100 roll for keys
        /// starting with "random", which is stored so later reads get the same value. Any other key
        /// is returned as it is, so plain values pass through.
        /// </summary>
        public string GetVarValue(string key)
        {
            if (varObject.ContainsKey (key)) {
                return varObject [key].ToString ();
            }
            if (Game.instance.varObject.ContainsKey (key)) {
                return Game.instance.varObject [key].ToString ();
            }
            if (key.StartsWith ("random")) {
                varObject [key] = random.Next (100) + 1;
                return varObject [key].ToString ();
            }
            return key;
        }
        
        /// <summary>
        /// Clearing oldSoundAnim makes Update replay the animation's sound even if the same
        /// animation is set again.
        /// </summary>
        public virtual void SetAnimation(int layer, string anim, bool loop = false, float tweenDur = 0.0f)
        {
            oldSoundAnim = null;
            if (render != null) {
                render.SetAnimation (layer, anim, loop);
            }
        }
        
        /// <summary>
        /// Queues anim after the current one on the layer.
        /// </summary>
        public virtual void AddAnimation(int layer, string anim, bool loop = false, float tweenDur = 0.0f)
        {
            if (render != null) {
                render.AddAnimation (layer, anim, loop, 0f);
            }
        }
        
        public void SetPlayGaugeVisible(bool v)
        {
        }
        
        /// <summary>
        /// Turns the shapes' GameObjects on or off; Die uses it to stop further hits.
        /// </summary>
        public void SetCollidersEnabled(bool v)
        {
            if (this.collider != null) {
                this.collider.gameObject.SetActive (v);
            }
            if (collidee != null) {
                collidee.gameObject.SetActive (v);
            }
        }
        
        /// <summary>
        /// Does nothing once destroyed or when there are no spawners.
        /// </summary>
        public void SetSpawnersEnabled(bool v)
        {
            if (isDestory || spawners == null)
                return;
            for (int i = 0; i < spawners.Count; i++) {
                spawners [i].SetEnabled (v);
            }
        }
        
        /// <summary>
        /// Works on a copy of the spawner, so the passed one is not changed. The copy is marked
        /// temporary and started, and UpdateSpawn removes it once IsFinish is true. Returns null
        /// once destroyed.
        /// </summary>
        public SpawnerController CreateTempSpawner(SpawnerController spawn)
        {
            if (isDestory)
                return null;
            spawn = spawn.Clone ();
            spawn.isTemp = true;
            if (spawners == null) {
                spawners = new List<SpawnerController> ();
            }
            spawners.Add (spawn);
            spawn.SetEnabled (true);
            return spawn;      
        }
        
        /// <summary>
        /// False when there is no render.
        /// </summary>
        public bool IsVisible()
        {
            if (render != null) {
                return render.gameObject.activeSelf;
            }
            return false;
        }
        
        /// <summary>
        /// Shows or hides the render and both shapes together, so a hidden entity also stops
        /// colliding.
        /// </summary>
        public virtual void SetVisible(bool v)
        {
            if (render != null) {
                render.gameObject.SetActive (v);
            }
            if (collider != null) {
                collider.gameObject.SetActive (v);
            }
            if (collidee != null) {
                collidee.gameObject.SetActive (v);
            }
        }
        
        public virtual void SetRenderVisible(bool v)
        {
            if (render != null) {
                render.SetRenderVisible (v);
            }
        }        
        public void SetScale(Vector2 scale)
        {
            this.scale = scale;
        }
        
        /// <summary>
        /// Applies master motion, then writes the render and collider transforms in screen units:
        /// gameOffest + position × gameScale. Update calls it once per frame after motion.
        /// </summary>
        public virtual void VaildPosition()
        {
            // 锁定相对位置的目标，用于相对拍摄孔的目标
            if (attachEntity != null) {
                Vector2 attachPosition;
                float attachAngle;
                Vector2 attachScale;

                // Only the change since the last frame is applied, so an offset set after
                // attaching is kept.
                attachEntity.GetBonePositionRotate (attachBone, out attachPosition, out attachAngle, out attachScale, true);
                if (sync_y_with_master) {
                    position += attachPosition - lastAttachPosition;
                } else {
                    position += new Vector2 (attachPosition.x - lastAttachPosition.x, 0);
                }
                lastAttachPosition = attachPosition;
                if (sync_rot_with_master) {
                    angle += attachAngle - lastAttachAngle;
                    lastAttachAngle = attachAngle;
                }
                if (sync_scale_with_master) {
                    scale += attachEntity.scale - lastAttachScale;
                    lastAttachScale = attachEntity.scale;
                }
            }
            
            // Reset every call so a render without a "body" bone leaves no offset from an earlier
            // frame.
            bodyOffest = Vector2.zero;
            bodyRotate = 0;
            if (render != null) {
                render.GetBonePositionRotate ("body", out bodyOffest, out bodyRotate);
            }
            // 取得最终坐标（游戏矩形）
            Vector2 playerPosition = finalPosition;
            // 取得最终角度(v)
            float r = GetRotationAngle (true) + tiltAngle;

            // 取得实际缩放
            Vector3 curScale = new Vector3 (scale.x * initScale.x, scale.y * initScale.y, 1);
            // 魔法缩放
            if (magicType == "scale") {
                // A "scale" effect resizes both the drawn model and the colliders, since
                // colliderScale is built from curScale.
                curScale *= magicCurValue;
            }
            
            if (render != null) {
                // 做旋转量Quaternion
                Quaternion rq = Quaternion.Euler (new Vector3 (0, 0, -r));
                // 渲染缩放：
                Vector3 drawScale = new Vector3 (
                    modelScale.x * curScale.x * renderScale.x * (info.flip_x ? -1 : 1),
                    modelScale.y * curScale.y * renderScale.y * (info.flip_y ? -1 : 1), 1);
                // Mirrors the sprite when its rotation points more than 90° away from up; r = 135
                // flips, r = 80 does not.
                if (info.flipToTop && Mathf.Abs(Mathf.DeltaAngle(0, r)) > 90.0f){
                    drawScale.x = -drawScale.x;
                }
                // 渲染坐标（UU矩形）
                Vector3 drawPosition = rq * new Vector3 (modelOffest.x * scale.x, modelOffest.y * scale.y) +
                                       new Vector3 (Game.instance.gameOffest.x + (playerPosition.x - bodyOffest.x) * Game.instance.gameScale, Game.instance.gameOffest.y + (playerPosition.y - bodyOffest.y) * Game.instance.gameScale, GetZ ());
                // 渲染角度Quaternion
                Quaternion drawRotation = rq * modelRotate;
                // 赋值给实际属性
                if (render.cacheTransform.localPosition != drawPosition)
                {
                    render.cacheTransform.localPosition = drawPosition;
                }
                if (render.cacheTransform.localScale != drawScale)
                {
                    render.cacheTransform.localScale = drawScale;
                }
                if (render.cacheTransform.localRotation != drawRotation)
                {
                    render.cacheTransform.localRotation = drawRotation;
                }
            }

            // 碰撞矩形赋值
            float last_scale_collision_interval = Time.time;
            // Collider scale follows the entity's scale and the magic scale, but not the model or
            // render scale.
            Vector3 colliderScale = curScale * collideScale;
            // Throttles rescaling: calls at t = 1.00 and t = 1.03 rescale only on the first, while
            // position and rotation still follow on every call.
            bool rescaleCollision = scale_collision && last_scale_collision_time + 0.05f < last_scale_collision_interval;
            if (this.collider != null) {
                if (rescaleCollision) {
                    if (this.collider.cacheTransform.localScale != colliderScale) {
                        this.collider.cacheTransform.localScale = colliderScale;
                    }
                    last_scale_collision_time = last_scale_collision_interval;
                }
                // Colliders use finalPosition without subtracting the body offset, and their
                // rotation subtracts bodyRotate and the shape's own data.rot.
                this.collider.MovePostion (Game.instance.gameOffest + playerPosition * Game.instance.gameScale);
                this.collider.RotateRotation ((-r) - this.bodyRotate - this.collider.data.rot);
            }
            if (collidee != null) {
                if (rescaleCollision) {
                    if (collidee.cacheTransform.localScale != colliderScale) {
                        collidee.cacheTransform.localScale = colliderScale;
                    }
                    last_scale_collision_time = last_scale_collision_interval;
                }
                collidee.MovePostion (Game.instance.gameOffest + playerPosition * Game.instance.gameScale);
                collidee.RotateRotation ((-r) - this.bodyRotate - this.collidee.data.rot);
            }
        }
        
        /// <summary>
        /// With boundary_size 0 this is a point test; otherwise a square of that size must overlap
        /// the screen. Size 40 at (0,0) spans −20 to 20 on both axes.
        /// </summary>
        public bool IsInScreen()
        {
            Vector2 p = position + dashOffest;
            if (info.boundary_size == 0) {
                return Game.instance.screenRect.Contains (p);
            } else {
                return Game.instance.screenRect.Overlaps (new Rect (p.x - info.boundary_size / 2f, p.y - info.boundary_size / 2f, info.boundary_size, info.boundary_size));
            }
        }

        public bool IsMonster()
        {
            return info.Category == CONSTANT.CATEGORY.MONSTER || info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK;
        }

        public bool isPlayer()
        {
            return info.Category == CONSTANT.CATEGORY.PLAYER || info.Category == CONSTANT.CATEGORY.PLAYER_ATTACK || info.Category == CONSTANT.CATEGORY.PLAYER_BOMB;
        }
        
        /// <summary>
        /// Player-side entities are enemies only of MONSTER. Monster-side entities are enemies of
        /// PLAYER and MONSTER_DESTROY, and MONSTER_DESTROY of both monster categories. invent
        /// inverts the result.
        /// </summary>
        public bool IsEnemy(EntityController entity, bool invent = false)
        {
            bool a = (info.Category == CONSTANT.CATEGORY.PLAYER || info.Category == CONSTANT.CATEGORY.PLAYER_ATTACK || info.Category == CONSTANT.CATEGORY.PLAYER_BOMB) &&
                     (entity.info.Category == CONSTANT.CATEGORY.MONSTER);
            bool b = (info.Category == CONSTANT.CATEGORY.MONSTER || info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK) &&
                     (entity.info.Category == CONSTANT.CATEGORY.PLAYER || entity.info.Category == CONSTANT.CATEGORY.MONSTER_DESTROY);
            bool c = info.Category == CONSTANT.CATEGORY.MONSTER_DESTROY &&
                     (entity.info.Category == CONSTANT.CATEGORY.MONSTER || entity.info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK);
            bool d = a || b || c;
            if (invent) {
                d = !d;
            }
            return d;
        }
        
        public bool IsInSearchAngle(EntityController entity, float searchAngle)
        {
            Vector2 offest = entity.position - position;
            return IsInSearchAngle (offest, angle, searchAngle);  
        }
        
        /// <summary>
        /// True when the offset lies inside a cone of searchAngle degrees centred on angle; 360 or
        /// more accepts everything. With searchAngle 90 and angle 0, offset (1,1) is at 45°, and
        /// since the test is strict it is rejected.
        /// </summary>
        public static bool IsInSearchAngle(Vector2 offest, float angle, float searchAngle)
        {
            if (searchAngle >= 360) {
                return true;
            }
            return Mathf.Abs (Mathf.DeltaAngle (GetVectorAngle (offest), angle)) < searchAngle / 2.0f;        
        }
        
        /// <summary>
        /// Returns null without searching within 0.1 s of the last search, even when enemies exist.
        /// </summary>
        public EntityController FindEnemy(float searchAngle = 360, int max_grade_to_compare = 0, float min = 0, float max = -1, List<EntityController> markerList = null)
        {
            if (lastFindEntityTime != -1 && Time.time < lastFindEntityTime + 0.1f) {
                return null;
            }
            return FindEnemy (position, angle, searchAngle, max_grade_to_compare, min, max, markerList);
        }
        
        /// <summary>
        /// Picks a candidate list by own category, drops targets that fail the filters, and ranks
        /// the rest by min(grade, max_grade_to_compare) first and distance second. With the default
        /// cap 0, non-negative grades all tie and the nearest wins. With cap 2 a grade-2 target
        /// beats any grade-1 target at any distance.
        /// </summary>
        public EntityController FindEnemy(Vector2 position, float angle, float searchAngle = 360, int max_grade_to_compare = 0, float min = 0, float max = -1, List<EntityController> markerList = null, string specLimit = null, 
                                          bool excludeMagic = false, bool findAll = false)
        {
            EntityController result = null;
            float rd = float.MaxValue;
            int mg = -1;

            List<EntityController> es;
            if (findAll) {
                es = Game.instance.entitys;
            } else {
                CONSTANT.CATEGORY category = info.Category;
                if (category == CONSTANT.CATEGORY.PLAYER || category == CONSTANT.CATEGORY.PLAYER_ATTACK || category == CONSTANT.CATEGORY.PLAYER_BOMB) {
                    es = Game.instance.monsterEntitys;
                } else if (category == CONSTANT.CATEGORY.MONSTER || category == CONSTANT.CATEGORY.MONSTER_ATTACK) {
                    es = Game.instance.playerEntitys;
                } else {
                    // Other categories search an empty list and get null.
                    es = new List<EntityController> ();
                }
            }
            
            for (int i = 0, length = es.Count; i < length; i++) {
                EntityController entity = es [i];
                if (entity.isDie) {
                    continue;
                }
                if (!findAll && entity.ceasefire) {
                    continue;
                }
                if (!findAll && entity.invincible) {
                    continue;
                }
                if (!findAll && !entity.attackeeEnabled) {
                    continue;
                }
                if (!findAll && entity.info.attackee == null) {
                    continue;
                }
                
                bool isEnemy;
                if (findAll) {
                    isEnemy = true;
                } else {
                    isEnemy = IsEnemy (entity);
                }
                
                if (!isEnemy) {
                    continue;
                }

                if (!entity.IsInScreen ()) {
                    continue;
                }
                if (specLimit != null && entity.info.species != specLimit) {
                    continue;
                }
                // With excludeMagic false, targets under any magic effect are skipped; with true
                // they are included.
                if (!excludeMagic && entity.magicType != null) {
                    continue;
                }
                // Distance runs from the given position to the target's finalPosition.
                Vector2 offest = entity.finalPosition - position;
                if (!IsInSearchAngle (offest, angle, searchAngle)) {
                    continue;
                }
                float refDist = offest.magnitude;
                // min is exclusive, and max of -1 means no upper limit.
                if (refDist <= min) {
                    continue;
                }
                if (refDist > max && max != -1) {
                    continue;
                }
                if (markerList != null && markerList.Contains (entity)) {
                    continue;
                }
                int curmg = Mathf.Min (entity.info.grade, max_grade_to_compare);
                if (curmg > mg || (curmg == mg && refDist < rd)) {
                    rd = refDist;
                    mg = curmg;
                    result = entity;
                }
                
            }
            // Recorded even when nothing was found, so the short overload's throttle still
            // applies.
            lastFindEntityTime = Time.time;
            return result;
        }

        /// <summary>
        /// Queues a damage-over-time effect credited to the source's damageSource; Update ticks
        /// burns and removes them once isDestory is set.
        /// </summary>
        public void AddBurn(float value, float dur, float inv, EntityController source)
        {
            BurnController burn = new BurnController ();
            burn.isHeal = false;
            burn.damage = value;
            burn.dur = dur;
            burn.inv = inv;
            burn.parent = this;
            burn.damageSource = source.damageSource;
            burns.Add (burn);
        }

        /// <summary>
        /// Same as AddBurn but sets isHeal.
        /// </summary>
        public void AddHot(float value, float dur, float inv, EntityController source)
        {
            BurnController burn = new BurnController ();
            burn.isHeal = true;
            burn.damage = value;
            burn.dur = dur;
            burn.inv = inv;
            burn.parent = this;
            burn.damageSource = source.damageSource;
            burns.Add (burn);
        }
        
        /// <summary>
        /// Freezes stack; UpdateFreeze uses only the smallest multiplier until each one expires.
        /// </summary>
        public void AddFreeze(float dur, float timeMuit)
        {
            FreezeController freeze = new FreezeController ();
            freeze.startTime = Time.time;
            freeze.dur = dur;
            freeze.timeMuit = timeMuit;
            freezes.Add (freeze);
        }

        /// <summary>
        /// The strongest slow wins: with 0.5 and 0.3 active the multiplier is 0.3. Expired entries
        /// are removed in reverse order.
        /// </summary>
        public void UpdateFreeze()
        {
            float result = 1.0f;
            for (int i = freezes.Count - 1; i >= 0; i--) {
                FreezeController fc = freezes [i];
                if (Time.time < fc.startTime + fc.dur) {
                    result = Mathf.Min (result, fc.timeMuit);
                } else {
                    freezes.RemoveAt (i);
                }
            }
            freezeTimeMuit = result;
        }
        
        /// <summary>
        /// Defaults to the entity's own pose. "last_hit" returns the collider's last hit point; any
        /// other bone adds the bone's offset from the body bone, so the body bone maps to
        /// finalPosition.
        /// </summary>
        public void GetBonePositionRotate(string bone, out Vector2 pos, out float rot, out Vector2 s, bool use_entity_spin_angle = true)
        {
            pos = finalPosition;
            rot = GetRotationAngle (use_entity_spin_angle);
            s = scale;
            if (bone == "last_hit") {
                pos = GetLastHitPosition ();
            } else if (bone != null && render != null) {
                Vector2 p;
                float r;
                render.GetBonePositionRotate (bone, out p, out r);
                pos = pos + (p - bodyOffest);
                rot = rot + r;    
            }     
        }

        /// <summary>
        /// Uses collider, or collidee when there is no collider; falls back to the logical position
        /// if no hit was recorded.
        /// </summary>
        public virtual Vector2 GetLastHitPosition()
        {
            if (GetCollider ().hasLastHit) {
                return GetCollider ().lastHitPosition;
            }
            return this.position;
        }
        
        /// <summary>
        /// Records the master's current bone pose as the baseline, so VaildPosition only adds later
        /// changes. reset snaps the entity onto the bone. A null target stores the entity's own
        /// pose, and VaildPosition skips attach logic while attachEntity is null.
        /// </summary>
        public void AttachTo(EntityController target, bool reset = false, string bone = null)
        {
            attachEntity = target;
            attachBone = bone;

            if (attachEntity != null) {
                Vector2 p;
                float a;
                Vector2 s;
                attachEntity.GetBonePositionRotate (attachBone, out p, out a, out s, true);
                lastAttachPosition = p;
                if (sync_rot_with_master) {
                    lastAttachAngle = a;
                }
                if (sync_scale_with_master) {
                    lastAttachScale = s;
                }
            } else {
                lastAttachPosition = position;
                lastAttachAngle = GetRotationAngle(true);
                lastAttachScale = scale;
            }
            if (reset) {
                position = lastAttachPosition;
            }
        }
        
        /// <summary>
        /// Gates checked in order before any damage; every false result means this contact deals
        /// nothing.
        /// </summary>
        public bool TestAttack(EntityController target)
        {
            if (isDie) {
                return false;
            }
            // In two-player battles a human-controlled partner cannot be hit.
            if (target == Game.instance.friendPlane && Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && !Game.instance.doubleBatInfo.isAI) {
                return false;
            }
            // Targets with a Spine model are immune for their first 0.1 s of life.
            if (target.render != null && target.render.HasSpine () && target.GetLifeTime () < 0.1f) {
                return false;
            }

            // MONSTER_DESTROY attackers may hit targets that have no attackee data.
            if (info.attacker == null ||
                (target.info.attackee == null && info.Category != CONSTANT.CATEGORY.MONSTER_DESTROY) ||
                !attackerEnabled || !target.attackeeEnabled || ceasefire || target.ceasefire) {
                return false;
            }
            if (magicType == "invisible" && !magic_collide_when_invisible) {
                return false;
            }
            // The target's monster_level must lie in the attacker's [min_monster_level,
            // max_monster_level] range.
            if (!target.IsInScreen () || !IsEnemy (target) || 
                target.info.monster_level < info.attacker.min_monster_level || 
                target.info.monster_level > info.attacker.max_monster_level) {
                return false;
            }

            // Players are immune during global invincibility, a dash, stage clear or while the
            // hurdle is shown.
            if (target.info.Category == CONSTANT.CATEGORY.PLAYER &&
                (Time.time < Game.instance.invincibleTime || Game.instance.dashSpeed != 0 || 
                 Game.instance.isStageClear || Game.instance.chapter.IsBurdleShow())) {
                return false;
            }

            // Read as (invincibleTime > 0 and still inside the window after lastHurtTime) or
            // invincible.
            if (target.invincibleTime > 0 &&
                Time.time < target.lastHurtTime + target.invincibleTime || target.invincible) {
                return false;
            }

            // In challenge battles, entities under the same player root cannot hit each other.
            if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.CHALLENGE &&
                root is PlayerController && root == target.root) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cooldowns are tracked on the maker when grouped_by_maker is set, so all shots from one
        /// maker share a timer per target. The first hit always lands; later ones need
        /// damage_interval × frequencyScale seconds, and an interval of 0 allows one hit per
        /// target.
        /// </summary>
        public void Attack(EntityController target)
        {
            if (!TestAttack (target))
                return;
            
            EntityController makerEntity = info.attacker.grouped_by_maker && parent != null ? parent : this;

            bool firstAttack = false;
            if (makerEntity.lastAttackTimes.ContainsKey (target)) {
                float lastTime = makerEntity.lastAttackTimes [target];
                if (info.attacker.damage_interval == 0 || Time.time < lastTime + info.attacker.damage_interval * frequencyScale)
                    return;
                makerEntity.lastAttackTimes [target] = Time.time;
            } else {
                firstAttack = true;
                makerEntity.lastAttackTimes.Add (target, Time.time);
                makerEntity.lastAttackTimesKeys.Add (target);
            }
            lastAttackTime = Time.time;
            lastAttackEntity = target;
            float m = 0;
            if (target.info.attackee != null) {
                float damage;
                // Targets inside the kill level range take damage equal to their whole hp.
                if (target.info.monster_level >= info.attacker.min_kill_monster_level && target.info.monster_level <= info.attacker.max_kill_monster_level) {
                    damage = target.hp;
                } else {
                    // Element sum times general attack: with normalAttack 1 and resist 1 (other
                    // elements 0), attack 50, attackMuit 1, percent_damage_resist 1 and
                    // dropIncAttack 0, m is 50; attacker damage 2 and damageScale 1 give 100.
                    m = entityProfile.fireAttack * target.info.attackee.fire_percent_damage_resist +
                        entityProfile.waterAttack * target.info.attackee.water_percent_damage_resist +
                        entityProfile.windAttack * target.info.attackee.wind_percent_damage_resist +
                        entityProfile.darkAttack * target.info.attackee.dark_percent_damage_resist +
                        entityProfile.normalAttack * target.info.attackee.normal_percent_damage_resist;
                    m *= entityProfile.attack * entityProfile.attackMuit * target.info.attackee.percent_damage_resist * (1 + entityProfile.dropIncAttack);
                    damage = info.attacker.damage * m * damageScale;
                    // Adds percent_damage percent of the target's full hp, e.g. 5 on 1000 hp adds
                    // 50.
                    if (target.info.attackee.apply_monster_hp_rate) {
                        damage += target.GetMaxHp() * info.attacker.percent_damage / 100.0f;
                    }

                    float dist = 0.0f;
                    float ratio = 0.0f;
                    // A player-side attacker loses damage against higher fightLevel: d = 2 gives a
                    // factor of 1 − 8/48 ≈ 0.83. In the crashed mode d⁵ is used, and d = 5 gives 1
                    // − 0.625 × 0.8 = 0.5.
                    if (!IsMonster()) {
                        dist = target.entityProfile.fightLevel - entityProfile.fightLevel;
                        if (Game.instance.isPVECrashed ()) {
                            ratio = dist * dist * dist * dist * dist;
                            damage *= 1 - ratio / (1875 + ratio) * 0.8f;
                        } else {
                            if (dist > 0) {
                                ratio = dist * dist * dist;
                                damage *= 1 - ratio / (40 + ratio);
                            }
                        }
                    } else {
                        // A monster gains damage when its fightLevel is higher: d = 2 gives 48/40
                        // = 1.2, and in the crashed mode d = 5 gives 1 + 4 × 0.25 = 2.
                        dist = entityProfile.fightLevel - target.entityProfile.fightLevel;
                        if (Game.instance.isPVECrashed ()) {
                            ratio = dist * dist * dist * dist * dist;
                            damage *= 1 + 4 * ratio / (9375 + ratio);
                        } else {
                            if (dist > 0) {
                                ratio = dist * dist * dist;
                                damage *= (40 + ratio) / 40;
                            }
                        }
                    }
                }
                // A bomb hit on a boss is capped at a third of its full hp, e.g. 300 for 900 hp.
                if (isBomb() && target.isBoss && damage > 1 * target.GetMaxHp() / 3) {
                    damage = 1 * target.GetMaxHp() / 3;
                }
                target.Hurt (damageSource, damage);
                
            } else if (target.info.monster_level >= info.attacker.min_kill_monster_level && target.info.monster_level <= info.attacker.max_kill_monster_level) {
                // Without attackee data a target can only be killed outright by the level rule,
                // without damage.
                target.Die (false);
            }
            
            if (info.attacker.shake != null) {
                target.SetShakeData (info.attacker.shake, 1);
            }
            // Passes the target and whether this was the first hit on it to "attack" triggers.
            DoTrigger ("attack", new object[]{target, firstAttack});
            
            // Burn strength scales with m, which stays 0 on the kill-range path, so those hits
            // apply a burn of 0.
            if (info.attacker.burn_damage > 0 && target.info.burn != null) {
                target.AddBurn (info.attacker.burn_damage * m, info.attacker.burn_time, 0.1f, this);
            }
            
            if (info.attacker.freezing_time > 0 && target.info.freeze != null) {
                target.AddFreeze (info.attacker.freezing_time, info.attacker.freezing_multiplier);
            }
            
            if (freezing_time > 0 && target.info.freeze != null) {
                target.AddFreeze (freezing_time, freezing_multiplier);
            }
            
            if (info.attacker.freezing_self_time > 0) {
                AddFreeze (info.attacker.freezing_self_time, info.attacker.freezing_self_multiplier);
            }
            // Pushes the target along this entity's rotation by repel_distance, clamped to the
            // screen, and tweens it there with a smooth end.
            if (target != null && info.attacker.repel_distance > 0 && target.info.repel != null) {
                Vector2 newpos = target.position + GetAngleVector (GetRotationAngle (true), info.attacker.repel_distance);
                newpos.x = Mathf.Min (Mathf.Max (newpos.x, Game.instance.screenRect.xMin), Game.instance.screenRect.xMax);
                newpos.y = Mathf.Min (Mathf.Max (newpos.y, Game.instance.screenRect.yMin), Game.instance.screenRect.yMax);
                target.MoveTo (newpos, info.attacker.repel_time, false, true);  
            }
            // Hitting a player lets the root play a victory animation.
            if (target.info.Category == CONSTANT.CATEGORY.PLAYER && root != null) {
                root.AttackPlayer ();
            }
            AfterAttack ();
            // Self-damage reuses the base damage times m, not the level-scaled amount.
            if (info.attacker.destroyed_on_attack) {
                Die ();
            } else if (info.attacker.damaged_on_attack) {
                Hurt (damageSource, info.attacker.damage * m); 
            }
        }

        private bool isBomb()
        {
            if (info == null)
                return false;
            return info.Category == CONSTANT.CATEGORY.PLAYER_BOMB;
        }

        public bool IsIdle()
        {
            if (render == null) {
                return true;
            }
            return (render.GetAnimationName () == default_idle);
        }
        
        /// <summary>
        /// Only plays from idle: "win", or else "win2", then idle is queued again.
        /// </summary>
        public void AttackPlayer()
        {
            if (render == null)
                return;
            if (render.GetAnimationName () != default_idle)
                return;
            if (render.HasAnimation ("win")) {
                render.SetAnimation (0, "win", false, 0);
                render.AddAnimation (0, default_idle, true, 0f);
            } else if (render.HasAnimation ("win2")) {
                render.SetAnimation (0, "win2", false, 0);
                render.AddAnimation (0, default_idle, true, 0f);
            }
        }

        /// <summary>
        /// Prefers the attacking shape; GetCollidee prefers the receiving one. Each falls back to
        /// the other.
        /// </summary>
        public ColliderRender GetCollider()
        {
            return collider != null ? collider : collidee;
        }

        public ColliderRender GetCollidee()
        {
            return collidee != null ? collidee : collider;
        }

        /// <summary>
        /// Enemy shots, plus monsters with level 1 or higher.
        /// </summary>
        public bool IsBullet()
        {
            return info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK ||
                (info.Category == CONSTANT.CATEGORY.MONSTER && info.monster_level >= 1);
        }

        /// <summary>
        /// Caps healing at full hp: max 300, hp 280 and value 50 add 20. Entities that extend their
        /// maker's hp also heal the maker by the same amount.
        /// </summary>
        public void AddHealth(float value)
        {
            if (hp + value > GetMaxHp()) {
                value = GetMaxHp () - hp;
            }
            hp += value;
            if (parent != null && info.attackee.extend_hp_from_maker) {
                parent.AddHealth (value);
            }
        }
        
        /// <summary>
        /// Applies damage after shields, updates hit bookkeeping and triggers, checks for death and
        /// syncs hp. needSyn false marks damage that came from the network or must not be echoed;
        /// isBurn marks damage over time.
        /// </summary>
        public void Hurt(EntityController damageSource, float damage, bool needSyn = true, bool isBurn = false)
        {
            // The ghost plane only reports -1 to the other side and takes no damage.
            if (this == Game.instance.plane && Game.instance.plane.isGhost) {
                Game.instance.network.SendToOther (NetWorkRender.Command.PlaneHealth, true, -1f);
                return;
            }
            if (info.attackee == null) {
                return;
            }
            float originDamage = damage;
            // Shields absorb only direct, non-negative hits. Slots 0 and 1 are used first; when
            // both 2 and 3 exist, slot 3 is used if its GetLifeTime is smaller than slot 2's.
            if (!isBurn) {
                if (damage >= 0) {
                    if (shieldEntitys != null && shieldEntitys.Length > 0)
                    {
                        ShieldBuffController shieldController = null;
                        if (shieldEntitys [0] != null)
                        { //护盾
                            shieldController = shieldEntitys [0];
                        }
                        else if (shieldEntitys [1] != null)
                        { //幻力护盾
                            shieldController = shieldEntitys [1];
                        }
                        else if (shieldEntitys [2] != null)
                        { //无双治疗护盾
                            shieldController = shieldEntitys [2];
                            if (shieldEntitys [3] != null)
                            { //无双恳求护盾
                                if (shieldEntitys [3].GetLifeTime() < shieldEntitys [2].GetLifeTime())
                                { //根据存活时间决定使用先过期的盾
                                    shieldController = shieldEntitys [3];
                                }
                            }
                        }
                        else if (shieldEntitys [3] != null)
                        { //无双恳求护盾
                            shieldController = shieldEntitys [3];
                        }

                        if (shieldController != null)
                        {
                            if (needSyn) {
                                // Only when syncing does the shield's return value replace the
                                // damage.
                                damage = shieldController.Use(damage);
                            } else {
                                shieldController.Use(damage);
                            }
                        }
                    }
                }
            }
            // Getting hit ends invisibility early: the fade-out phase starts now and lasts
            // changeTime.
            if (magicType == "invisible" && magic_appear_when_collide) {
                magicTime = Time.time - magicStartTime + magicChangeTime;
            }
            
            // Player hp clamps to 0 on the first hit that would take it below 0, and CheckDie
            // kills players only below 0. So hp 10 and damage 15 leave 0; a further hit of 5 gives
            // −5 and death.
            if (this is PlayerController) {
                if (hp - damage < 0 && hp > 0 && needSyn) {
                    hp = 0;
                } else {
                    hp -= damage;
                }
                // The local plane shows the red-edge warning, reused if present and otherwise
                // loaded. It is destroyed after 1 s, and the handle is cleared so the next hit
                // needs another.
                if (damage > 0) {
                    SetAnimation (0, "hit", false);
                    AddAnimation (0, default_idle, true);
                    if (Game.instance.plane == this) {
                        GameObject go;
                        if (Game.instance.HurtWarning != null) {
                            go = Game.instance.HurtWarning;
                            go.SetActive (true);
                        } else {
                            go = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_hongbian")));
                        }
                        go.transform.parent = Game.instance.layerMain;
                        go.transform.position = new Vector3 (0, 0, -100);
                        
                        UnityEngine.Object.Destroy (go, 1.0f);
                        Game.instance.HurtWarning = null;
                        if (Util.vibrateOn) {
                            Handheld.Vibrate ();
                        }
                    }
                }
            } else {
                // Damage is capped at the remaining hp, so hp stops at 0: hp 30 with damage 50
                // takes 30. Dropping to a lower hp step fires "life_change" with the new step.
                int origUpStep = GetHpStep ();
                damage = Mathf.Min (damage, Mathf.Max (0, hp));
                hp -= damage;
                int newUpStep = GetHpStep ();
                if (newUpStep < origUpStep) {
                    DoTrigger ("life_change", new object[]{ newUpStep });
                }
                // Shared hp is passed on to the maker, using the capped damage.
                if (info.attackee.extend_hp_from_maker) {
                    parent.Hurt (damageSource, damage, needSyn, isBurn);
                } else if (damageSource is SimpleSpawnCardSkillController) {
                    if (damageSource.root != null) {
                        damageSource.entityProfile.childrenAttacked += damage;
                        damageSource.root.entityProfile.childrenAttacked += damage;
                    }
                } else if (damageSource is PlayerController) {
                    damageSource.entityProfile.childrenAttacked += damage;
                }
            }
            damaged += damage;
            // Hurt time and flash are driven only by direct, nonzero hits; triggers and AfterHurt
            // need damage above 0 after shields.
            if (!isBurn && originDamage != 0) {
                lastdamaged = damage;
                lastHurtTime = Time.time;
                if (firstHurtTime == -1) {
                    firstHurtTime = lastHurtTime;
                }
                if (damage > 0) {
                    DoTrigger ("damaged");
                    DoTrigger ("more_than_damaged");
                    if (chapter != null && chapter.info.is_hurdle) {
                        Game.instance.battleUI.SetBossHp (hp);
                    }
                    AfterHurt ();
                }
            }
            // Runs after all bookkeeping, so death triggers see this hit's hp.
            CheckDie ();

            // Chapter entities always send when hp reaches 0, and otherwise only when NeedToSynHp
            // allows. The local plane sends its hp, or -1 when dead or a ghost.
            if (needSyn) {
                if (chapter != null) {
                    if (hp <= 0) {
                        Game.instance.network.SendToOther (NetWorkRender.Command.Health, true, Animator.StringToHash (chapter.info.category), chapter.lastProgress, chapterIndex, hp);
                    } else if (NeedToSynHp ()) {
                        lastNetWorkHp = hp;
                        Game.instance.network.SendToOther (NetWorkRender.Command.Health, hp <= 0, Animator.StringToHash (chapter.info.category), chapter.lastProgress, chapterIndex, hp);
                    }
                } else if (Game.instance.plane == this) {
                    Game.instance.network.SendToOther (NetWorkRender.Command.PlaneHealth, true, Game.instance.plane.isDie || Game.instance.plane.isGhost ? -1 : hp);
                }
            }
        }

        /// <summary>
        /// Only hurdle chapters sync, on the first hit or after a change above 10% of full hp. With
        /// full hp 1000 and 800 last sent, hp 705 is a 9.5% change and is not sent; 690 is 11% and
        /// is.
        /// </summary>
        private bool NeedToSynHp()
        {
            return chapter.info.is_hurdle && (lastNetWorkHp == -1 || Mathf.Abs (lastNetWorkHp - hp) / GetMaxHp () > 0.1f);
        }
        
        /// <summary>
        /// Fires "hp_zero" at exactly 0. Players die only below 0; others die at 0, and level-0
        /// monsters also report the kill to the game.
        /// </summary>
        private void CheckDie()
        {
            if (hp == 0) {
                DoTrigger ("hp_zero");
            }
            if (this is PlayerController) {
                if (hp < 0) {
                    Die (false);
                } else {
                    DoTrigger ("alive_player_damaged");
                }
            } else if (hp == 0) {
                if (Game.instance != null && info.Category == CONSTANT.CATEGORY.MONSTER && info.monster_level == 0) {
                    Game.instance.ProPlayerKillDie();
                }
                Die (false);
            }
        }        
        
        protected virtual void AfterAttack()
        {
        }
        
        protected virtual void AfterHurt()
        {
        }

        /// <summary>
        /// Plays a sound bound to this entity; returns null if sound is off, in preview, on
        /// cooldown or when loading fails. A comma list picks one id at random, and a pooled
        /// AudioRender for it is reused when one is available. The cooldown is stored under the
        /// full list string.
        /// </summary>
        public AudioRender PlaySound(string resId, bool loop = false, float volume = 1.0f, int priority = 128, bool use3d = true, bool isEx = false, float cdTime = 0)
        {
            if (!Util.soundOn || Game.instance.isPreview) {
                return null;
            }
            if (string.IsNullOrEmpty (resId)) {
                return null;
            }
            if (cdTime > 0) {
                if (Game.instance.audioCd.ContainsKey (resId) && Time.time < Game.instance.audioCd [resId]) {
                    return null;
                }
                Game.instance.audioCd [resId] = Time.time + cdTime;
            }
            string[] resIds = resId.Split (new char[]{ ',' });
            resId = resIds [UnityEngine.Random.Range (0, resIds.Length)];
            Stack<AudioRender> sarray = null;
            if (Game.instance.audioPool.ContainsKey (resId)) {
                sarray = Game.instance.audioPool [resId];
            }
            AudioRender result = null;
            if (sarray != null && sarray.Count > 0) {
                result = sarray.Pop ();
                result.gameObject.SetActive (true);
            } else {
                GameObject go = new GameObject (info.id + "(" + resId + ")");
                go.transform.SetParent (Game.instance.layerMain);
                result = go.AddComponent<AudioRender> ();
                if (!result.Load (resId)) {
                    UnityEngine.Object.Destroy (go);
                    return null;
                }
            }
            result.target = this;
            result.loop = loop;
            result.use3d = use3d;
            result.volume = volume;
            result.priority = priority;
            result.isEx = isEx;
            result.Play ();
            return result;
        }

        /// <summary>
        /// Only stops sounds stored in sounds; PlaySound does not store them there.
        /// </summary>
        public void StopSound(string resId)
        {
            if (sounds.ContainsKey (resId)) {
                sounds [resId].DestroyAudio ();
            }
        }

        public void StopAllSounds()
        {
            // Iterates a copy, so the loop does not depend on the dictionary staying unchanged
            // during DestroyAudio.
            List<AudioRender> keys = new List<AudioRender> (sounds.Values);
            foreach (AudioRender key in keys) {
                if (key != null) {
                    key.DestroyAudio ();
                }
            }
        }

        /// <summary>
        /// Removes this entity's queued actions from the global queue in reverse so the indexes
        /// stay valid.
        /// </summary>
        public void StopAllActions()
        {
            int length = Game.instance.actionQueue.Count;
            for (int i = length - 1; i >= 0; i--) {
                if (Game.instance.actionQueue [i].parent == this) {
                    Game.instance.actionQueue.RemoveAt (i);
                }
            }
        }

        /// <summary>
        /// Zero durations make UpdateTween skip every channel, leaving values where they are; the
        /// magic effect is not affected.
        /// </summary>
        public void StopAllTweens()
        {
            moveTime = 0f;
            moveAngleTime = 0f;
            moveSpinAngleTime = 0f;
            moveScaleTime = 0f;
            colorDurTime = 0f;
        }

        /// <summary>
        /// A duration of 0 applies the colour at once.
        /// </summary>
        public void TweenColor(Color c, float dur)
        {
            if (dur == 0) {
                color = c;
            } else {
                endColor = c;
                startColor = color;
                colorStartTime = Time.time;
                colorDurTime = dur;
            }
        }
        
        /// <summary>
        /// Restarts the effect timeline from now, replacing any effect that is running.
        /// </summary>
        public void SetMagic(string type, float value, float time, float changeTime, bool collide_when_invisible, bool appear_when_collide, bool pause_on_change)
        {
            magicStartTime = Time.time;
            magicType = type;
            magicValue = value;
            magicTime = time;
            magicChangeTime = changeTime;
            magic_collide_when_invisible = collide_when_invisible;
            magic_appear_when_collide = appear_when_collide;
            this.pause_on_change = pause_on_change;
        }
        
        /// <summary>
        /// Same split as GenerateItem using the gold item ids and prices; GenerateExp uses the
        /// score ids.
        /// </summary>
        public void GenerateGold(int gold, int count = 10, int level = 1)
        {
            GenerateItem (gold, count, level, DropItemData.goldIDs, DropItemData.GOLD_PRICE);
        }

        public void GenerateExp(int gold, int count = 10, int level = 1)
        {
            GenerateItem (gold, count, level, DropItemData.scoreIDs, DropItemData.SCORE_PRICE);
        }
        
        /// <summary>
        /// Splits an amount into drop items, cheapest level at prices index 0. First up to
        /// specCount items of level specLevel are added while the amount allows, then a greedy pass
        /// from the most valuable level upgrades those items (paying only the price difference) and
        /// appends new ones.
        /// </summary>
        public void GenerateItem(int gold, int specCount, int specLevel, string[] ids, int[] prices)
        {
            List<EntityData> dataList = new List<EntityData> ();
            EntityData data;
            int maxPrice = 0;
            if (specCount > 0) {
                data = XMLStaticData.GetEntity (ids [specLevel - 1]);
                maxPrice = prices [specLevel - 1];
                // Example with prices [1, 5, 10], gold 23, count 2 and level 2: two level-2 items
                // cost 10, leaving 13.
                for (int i = 0; i < specCount; i++) {
                    if (gold >= maxPrice) {
                        dataList.Add (data);
                        gold -= maxPrice;
                    } else {
                        break;
                    }
                }
            }
            int sum = 0;
            int currentLevel = prices.Length - 1;
            // Continuing the example: two upgrades to level 3 cost 5 each, leaving 3, and three
            // level-1 items use the rest, for 2 × 10 + 3 × 1 = 23. A level whose difference is 0
            // or less only skips a slot.
            while (gold > 0 && currentLevel >= 0) {
                data = XMLStaticData.GetEntity (ids [currentLevel]);
                int cur = prices [currentLevel];
                if (sum < dataList.Count) {
                    cur -= maxPrice;
                }
                if (cur <= gold) {
                    if (cur > 0) {
                        gold -= cur;
                        if (sum < dataList.Count) {
                            dataList [sum] = data;
                        } else {
                            dataList.Add (data);
                        }
                    }
                    sum++;
                } else {
                    currentLevel--;
                }
            }
            // Each item starts at finalPosition or at the drop_pos bone, with this entity as
            // parent and a random seeded from its generator.
            for (int i = 0; i < dataList.Count; i++) {
                EntityController entity = dataList [i].CreateController ();
                Vector2 p;
                float a;
                Vector2 s;
                if (string.IsNullOrEmpty (info.drop_pos)) {
                    entity.position = finalPosition;
                } else {
                    GetBonePositionRotate (info.drop_pos, out p, out a, out s);
                    entity.position = p;
                }
                entity.parent = this;
                entity.CreateRandom (random);
                entity.Create();
            }
        }
        
        
        /// <summary>
        /// The child starts at finalPosition with this entity as parent; FindRoot then gives it the
        /// same root and profile.
        /// </summary>
        public void CreateChild(string id)
        {
            EntityData data = XMLStaticData.GetEntity (id);
            EntityController d = data.CreateController ();
            d.position = finalPosition;
            d.parent = this;
            d.Create ();
        }
        
        /// <summary>
        /// Runs once: it marks death, fires triggers, counts the kill, stops particles, spawners
        /// and colliders, spawns drops, score and chapter bonuses, and removes the hp gauge. With
        /// dieTime 0 it destroys at once, except for the ghost plane; otherwise Update destroys
        /// after dieTime.
        /// </summary>
        public virtual void Die(bool destroySelf = true)
        {
            if (isDie)
                return;
            isDie = true;
            lastDieTime = Time.time;
            m_isDieTimeState = true;
            if (destroySelf) {
                DoTrigger ("destroy_self");
            }
            DoTrigger ("destroyed");

            if (!Game.instance.idDieCount.ContainsKey(info.id))
            {
                Game.instance.idDieCount.Add(info.id, 1);
            }
            else
            {
                Game.instance.idDieCount[info.id]++;
            }

            if (info.species != null) {
                if (!Game.instance.speciesDieCount.ContainsKey (info.species)) {
                    Game.instance.speciesDieCount.Add (info.species, 1);
                } else {
                    Game.instance.speciesDieCount [info.species]++;
                }
            }

            if (render != null && stopWhenDie) {
                render.StopParticles ();
            }
            SetSpawnersEnabled (false);
            SetCollidersEnabled (false);
            
            if (info.item_drop != null) {
                DropItemGroupData group = info.item_drop.GetItemGroup ();
                SpawnDropItem (group);
            }
            
            if (info.score > 0) {
                Game.instance.AddScore (info.score * Game.instance.scoreRatio * Game.instance.profile.scoreBonus);
            }
            
            if (chapter != null) {
                if (info.Category == CONSTANT.CATEGORY.MONSTER) {
                    if (chapter.info.category == "normal") {
                        // Each normal-chapter monster has a 5% chance to drop gold worth 5% of the
                        // stage cap in 5 items, if that stays within the cap; a cap of 200 drops
                        // 10. Exp works the same way.
                        if ((float)random.NextDouble () <= 0.05f) {
                            int maxGold = Mathf.CeilToInt (Game.instance.maxGold * 0.05f);
                            if (maxGold > 0 && Game.instance.dropGold + maxGold <= Game.instance.maxGold) {
                                GenerateGold (maxGold, 5);
                                Game.instance.dropGold += maxGold;
                            }
                        }
                        
                        if ((float)random.NextDouble () <= 0.05f) {
                            int maxExp = Mathf.CeilToInt (Game.instance.maxExp * 0.05f);
                            if (maxExp > 0 && Game.instance.dropExp + maxExp <= Game.instance.maxExp) {
                                GenerateExp (maxExp, 5);
                                Game.instance.dropExp += maxExp;
                            }
                        }
                        
                    } else if (chapter.info.category == "champion" && 
                        Game.instance.stageType == 1) {
                        if (Game.instance.dropGold < Game.instance.maxGold) {
                            GenerateGold ((int)Mathf.Ceil (Game.instance.maxGold - Game.instance.dropGold), 15);
                            Game.instance.dropGold = Game.instance.maxGold;
                        }
                        
                        if (Game.instance.dropExp < Game.instance.maxExp) {
                            GenerateExp ((int)Mathf.Ceil (Game.instance.maxExp - Game.instance.dropExp), 15);
                            Game.instance.dropExp = Game.instance.maxExp;
                        }
                    }
                }
                
                // Boss kills are counted except on stage types 2, 3 and 4.
                if (chapter.info.is_hurdle && 
                    Game.instance.stageType != 3 &&
                    Game.instance.stageType != 2 &&
                    Game.instance.stageType != 4) {
                    Game.instance.bossDeadCount++;
                }
                EntityData bonus = chapter.getBonusData (this);
                if (bonus != null) {
                    EntityController bEntity = bonus.CreateController ();
                    bEntity.position = finalPosition;
                    bEntity.parent = this;
                    bEntity.Create ();
                }
            }
            DestoryHpGauge ();
            AfterDie ();
            
            if (dieTime == 0) {
                if (Game.instance.plane == this && Game.instance.plane.isGhost) {
                    return;
                }
                Destroy ();
            }
        }
        
        /// <summary>
        /// Creates this death's drops from one random roll of the group.
        /// </summary>
        public void SpawnDropItem(DropItemGroupData itemGroup)
        {
            List<DropItemData> datas = itemGroup.GetRandoms ();
            int length = datas.Count;
            for (int i = 0; i < length; i++) {
                DropItemData dropItemData = datas [i];
                // With a partner plane, each item that is not a dead drop is kept only when (draw
                // < 0.5) equals this side's isClient flag.
                if (Game.instance.friendPlane != null && dropItemData != null && !dropItemData.dead_drop && 
                    (Game.instance.dropRandom.NextDouble () < 0.5) != Game.instance.network.isClient) {
                    dropItemData = null;
                }
                EntityData entityData = dropItemData != null ? dropItemData.GetEntity () : null;
                if (entityData != null) {
                    bool create = true;
                    // Outside a dash, elemental drops need an award target, and ex-elemental drops
                    // appear at most once per 10 s across the game. During a dash neither kind
                    // drops.
                    if (Game.instance.dashSpeed == 0) {
                        if (dropItemData.is_elemental && Game.instance.plane.GetAwardTarget (dropItemData) == null) {
                            create = false;
                        }
                        if (dropItemData.is_ex_elemental) {
                            if (Time.time > Game.instance.lastExSkillTime + 10.0f) {
                                Game.instance.lastExSkillTime = Time.time;
                            } else {
                                create = false;
                            }
                        }
                    } else {
                        if (dropItemData.is_elemental || dropItemData.is_ex_elemental) {
                            create = false;
                        }
                    }

                    if (dropItemData.server_drop_box && !Game.instance.ProEndLessDropBox())
                    {
                        create = false;
                    }

                    if (create) {
                        EntityController dEntity = entityData.CreateController ();
                        // Drops are clamped into the screen rectangle so they start visible.
                        if (string.IsNullOrEmpty (info.drop_pos)) {
                            dEntity.position = new Vector2 (
                                Mathf.Clamp (finalPosition.x, Game.instance.screenRect.xMin, Game.instance.screenRect.xMax),
                                Mathf.Clamp (finalPosition.y, Game.instance.screenRect.yMin, Game.instance.screenRect.yMax));
                        } else {
                            Vector2 pos;
                            float angle;
                            Vector2 scale;
                            GetBonePositionRotate (info.drop_pos, out pos, out angle, out scale);
                            dEntity.position = new Vector2 (
                                Mathf.Clamp (pos.x, Game.instance.screenRect.xMin, Game.instance.screenRect.xMax),
                                Mathf.Clamp (pos.y, Game.instance.screenRect.yMin, Game.instance.screenRect.yMax));
                        }
                        dEntity.parent = this;
                        dEntity.Create ();
                    }
                }
            }
        }
        
        /// <summary>
        /// Velocity as a vector. Setting (3,4) gives speed 5 and angle 36.87°. A zero vector keeps
        /// the old angle, so the direction is remembered while stopped.
        /// </summary>
        public Vector2 speedVector
        {
            set
            {
                speed = value.magnitude;
                if (speed > 0) {
                    angle = GetVectorAngle (value);
                }
            }
            get
            {
                return GetAngleVector (angle, speed);
            }
        }
        
        /// <summary>
        /// Changes only x of the velocity and keeps y; SetSpeedY does the opposite.
        /// </summary>
        public void SetSpeedX(float x)
        {
            Vector2 v = speedVector;
            v.x = x;
            speedVector = v;
        }
        
        public void SetSpeedY(float y)
        {
            Vector2 v = speedVector;
            v.y = y;
            speedVector = v;
        }
        
        /// <summary>
        /// Resolves a trigger target keyword. "player" uses the root if it is a player, otherwise a
        /// random player; unknown keywords give null.
        /// </summary>
        public EntityController GetSpecEntity(string target, string id)
        {
            EntityController te = null;
            if (target == "self") {
                te = this;
            } else if (target == "entity") {
                te = Game.instance.GetEntityById (id);
            } else if (target == "maker") {
                te = parent;
            } else if (target == "master") {
                te = attachEntity;
            } else if (target == "parent") {
                te = GetParentById (id);
            } else if (target == "target") {
                te = targetEntity;
            }
            else if (target == "player") {
                te = GetRoot();
                if(!(te is PlayerController)) {
                    te = Game.instance.GetRandomPlayer();
                } 
            }
            return te;
        }
        
        /// <summary>
        /// 0° gives (0, m) pointing up and 90° gives (m, 0); zero magnitude skips the trig.
        /// </summary>
        public static Vector2 GetAngleVector(float angle, float magnitude)
        {   
            if (magnitude == 0) {
                return Vector2.zero;
            } 
            float a = angle * MathfPI180f;   
            return new Vector2 (Mathf.Sin (a) * magnitude, Mathf.Cos (a) * magnitude);
        }
        
        /// <summary>
        /// Inverse of GetAngleVector: (0,1) gives 0, (1,0) gives 90 and (0,−1) gives 180.
        /// </summary>
        public static float GetVectorAngle(Vector2 pos)
        {
            return Mathf.Atan2 (pos.x, pos.y) / MathfPI180f;
        }
        
        /// <summary>
        /// Base direction depends on rotation_type; "to_target" falls back to angle when there is
        /// no target. useSpin adds spinAngle.
        /// </summary>
        public float GetRotationAngle(bool useSpin = true)
        {
            float result = 0;
            
            if (rotation_type == "to_top" || rotation_type == "spin") {
                result = 0;
            } else if (rotation_type == "to_target") {
                result = targetEntity != null ? GetVectorAngle (targetEntity.position - position) : angle;
            } else {
                result = angle;  
            }
            
            if (useSpin) {
                result += spinAngle;
            }
            return result;
        }
        
        public bool IsModuleFinish()
        {
            return modules == null || curModuleIndex >= modules.Count;
        }
        
        /// <summary>
        /// Freeze and speed multipliers combined: 0.5 × 1.2 = 0.6.
        /// </summary>
        public float GetSpeedMuit()
        {
            return freezeTimeMuit * speedMuit;
        }
        
        /// <summary>
        /// Integrates motion for one frame with deltaTime capped at 1 s. Acceleration is applied
        /// first, then speed is clamped, then position and scale move.
        /// </summary>
        private void CaluSpeed(float deltaTime)
        {
            if (disableCaluSpeed || isFreeze)
                return;
            deltaTime = Mathf.Min (1f, deltaTime);
            if (force_acceleration != Vector2.zero) {
                speedVector = speedVector + force_acceleration * deltaTime;
            }
            if (acceleration != 0) {
                speed += acceleration * deltaTime;
            }
            
            // With the default min_speed of 0 speed never goes negative; max_speed 0 means no
            // upper limit.
            speed = Mathf.Max (speed, min_speed);
            if (max_speed > 0) {
                speed = Mathf.Min (speed, max_speed);
            }
            if (speed != 0) {
                    position += speedVector * deltaTime * GetSpeedMuit();
            }
            
            // Land entities drift down with the scrolling background.
            if (info.is_on_land) {
                position -= new Vector2 (0, Game.instance.backgroundOffestSpeed * Game.instance.backgroundOffsetMuit) * deltaTime;
            }
            
            if (scale_speed != Vector2.zero) {
                scale += scale_speed * deltaTime;
                if (scale.x <= 0) {
                    scale.x = 0.01f;
                }
                if (scale.y <= 0) {
                    scale.y = 0.01f;
                }
            }
        }
        
        /// <summary>
        /// Entrance modules go to the front; with several, later ones are inserted ahead of earlier
        /// ones. Indexes are assigned after the reordering, and then each module's Init runs.
        /// </summary>
        protected void InitModule()
        {
            if(info != null && info.controlInfo != null && info.controlInfo.module_list != null) {
                modules = new List<ModuleController>();
                for(int i = 0, length = info.controlInfo.module_list.Count; i < length; i++) {
                    ModuleController module = new ModuleController (info.controlInfo.module_list [i], this);
                    if (module.data is EntranceModuleData) {
                        modules.Insert (0, module);
                    } else {
                        modules.Add (module);
                    }
                }
                for (int i = 0, length = modules.Count; i < length; i++) {
                    ModuleController module = modules [i];
                    module.index = i;
                    module.Init ();
                }
            }
        }
        
        /// <summary>
        /// Boss chapters feed the boss bar with per-step sizes: max_hp [100, 300] becomes [100,
        /// 200]. Other entities with hp_gauge data get a separate gauge entity with this one as
        /// parent.
        /// </summary>
        protected void InitHpGauge()
        {
            if (chapter != null && chapter.info.is_hurdle && Game.instance.stageType != 2 &&
                    Game.instance.stageType != 3 &&
                    Game.instance.stageType != 4 &&
                    Game.instance.stageType != 6) {
                if (max_hp != null) {
                    List<float> hpData = new List<float> ();
                    for (int i = 0; i < max_hp.Length; i++) {
                        if (i == 0) {
                            hpData.Add (max_hp [i]);
                        } else {
                            hpData.Add (max_hp [i] - max_hp [i - 1]);
                        }
                    }
                    Game.instance.battleUI.EnableBossHp (hpData);
                    Game.instance.battleUI.SetBossHp (hp);
                }
            } else if (info != null && info.hp_gauge != null) {
                hpGauge = XMLStaticData.GetEntity (info.hp_gauge.hp_gauge_template_id).CreateController ();
                if (hpGauge != null) {
                    hpGauge.parent = this;
                    hpGauge.Create ();
                }
            }
        }
        
        /// <summary>
        /// Spawners start on or off according to auto_spawn, except the one chosen by spawnIndex in
        /// CreateModel, which is always on.
        /// </summary>
        protected void InitSpawn()
        {
            if (profile != null && profile.spawner_list != null) {
                spawners = new List<SpawnerController> ();
                for (int i = 0, length = profile.spawner_list.children.Count; i < length; i++) {
                    SpawnerData data = profile.spawner_list.children [i];
                    SpawnerController spawn = new SpawnerController (data, this);
                    spawn.index = i;
                    spawn.enabled = profile.spawner_list.auto_spawn;
                    if(spawnIndex == i) {
                        spawn.enabled = true;
                    }
                    spawners.Add (spawn);
                }
            }
        }
        
        /// <summary>
        /// A trigger is filed under each action type its conditions name; triggers with none are
        /// checked every frame instead.
        /// </summary>
        protected void InitTrigger()
        {
            if (profile != null && profile.trigger_list != null) {
                triggers = new List<TriggerController> ();
                tickTriggers = new List<TriggerController> ();
                triggerFilters = new Dictionary<string, List<TriggerController>> ();
                foreach (TriggerData data in profile.trigger_list) {
                    TriggerController tc = new TriggerController (data, this);
                    triggers.Add (tc);
                    if (AddToTriggerFilter (tc, data.conditions) == 0) {
                        tickTriggers.Add (tc);    
                    }        
                }
            }
        }
        
        /// <summary>
        /// Every ability runs on each CreateObj, including reuse from the pool.
        /// </summary>
        protected void InitAbility()
        {
            if (profile != null && profile.ability_list != null) {
                int length = profile.ability_list.Count;
                for (int j = 0; j < length; j++) {
                    AbilityData ad = profile.ability_list [j];
                    ad.Run (this);    
                }
            }
        }

        /// <summary>
        /// Each listed entity is built load_num times through the preload path, hidden and
        /// destroyed straight away.
        /// </summary>
        public void InitPreLoadList()
        {
            if(info != null && info.preload_list != null) {
                for (int i = 0, length = info.preload_list.Count; i < length; i++) {
                    EntityPreLoadData data = info.preload_list [i];
                    AddPreLoadObj (data);
                }
            }
        }
        private void AddPreLoadObj(EntityPreLoadData data)
        {
            for(int i = 0; i < data.load_num; i++) {
                EntityController entity = XMLStaticData.GetEntity (data.load_id).CreateController ();
                if (entity != null) {
                    entity.parent = this;
                    entity.CreateObj (true); 
                    entity.SetVisible (false); 
                    entity.Destroy ();
                }
            }
        }

        /// <summary>
        /// Walks "and"/"or" groups and returns how many action conditions it found. A trigger
        /// naming one action twice is added to that list twice.
        /// </summary>
        private int AddToTriggerFilter(TriggerController control, List<ConditionData> list)
        {
            int length = list.Count;
            int num = 0;
            for (int index = 0; index < length; index++) {
                ConditionData data = list [index];
                string type = data.type;
                if (type == "or" || type == "and") {
                    num += AddToTriggerFilter (control, data.children);
                } else if (ConditionData.IsActionLimitType (type)) {
                    if (!triggerFilters.ContainsKey (type)) {
                        triggerFilters.Add (type, new List<TriggerController> ());
                    }
                    triggerFilters [type].Add (control);
                    num++;
                }
            }
            return num;
        }
        
        /// <summary>
        /// Position, angle, spin, scale and colour tweens advance on their own timelines. Time is
        /// normalised to 0–1, optionally smoothed, and snaps to the end at 1. A 2 s move is halfway
        /// after 1 s, with or without smoothing.
        /// </summary>
        public void UpdateTween(float deltaTime)
        {
            if (moveTime > 0) {
                float time = (Time.time - moveStartTime) / moveTime;
                if (moveSmoothEnd) {
                    time = Mathf.SmoothStep (0.0f, 1.0f, time);
                }
                // The end point follows the target entity's bone every frame.
                if (moveEndEntity != null) {
                    float a;
                    Vector2 s;
                    moveEndEntity.GetBonePositionRotate (moveEndBone, out moveEndPosition, out a, out s, true);
                }

                if (moveChangeAngle) {
                    angle = GetVectorAngle (moveEndPosition - position);
                }
                if (time >= 1) {
                    position = moveEndPosition;
                    moveTime = 0;
                    moveStartTime = 0;
                    // Arrival with destroy_on_arrival makes Update call Die later in the frame.
                    if (moveDestroyOnArrival) {
                        needDestroy = true; 
                    }
                } else {
                    position = Vector2.Lerp (moveStartPosition, moveEndPosition, time);  
                }
                
            }
            if (moveAngleTime > 0) {
                float time = (Time.time - moveAngleStartTime) / moveAngleTime;
                if (moveAngleSmoothEnd) {
                    time = Mathf.SmoothStep (0.0f, 1.0f, time);
                }
                if (time >= 1) {
                    angle = moveEndAngle;
                    moveAngleTime = 0;
                    moveAngleStartTime = 0;
                } else {
                    // LerpAngle takes the short way, so 350° to 10° passes through 0.
                    angle = Mathf.LerpAngle (moveStartAngle, moveEndAngle, time);  
                }
            }
            if (moveSpinAngleTime > 0) {
                float time = (Time.time - moveSpinAngleStartTime) / moveSpinAngleTime;
                if (moveSpinAngleSmoothEnd) {
                    time = Mathf.SmoothStep (0.0f, 1.0f, time);
                }
                if (time >= 1) {
                    spinAngle = moveEndSpinAngle;
                    moveSpinAngleTime = 0;
                    moveSpinAngleStartTime = 0;
                } else {
                    spinAngle = Mathf.LerpAngle (moveStartSpinAngle, moveEndSpinAngle, time);   
                }
            }
            if (moveScaleTime > 0) {
                float time = (Time.time - moveScaleStartTime) / moveScaleTime;
                if (moveScaleSmoothEnd) {
                    time = Mathf.SmoothStep (0.0f, 1.0f, time);
                }
                if (time >= 1) {
                    scale = moveEndScale;
                    moveScaleTime = 0;
                    moveScaleStartTime = 0;
                } else {
                    scale = Vector2.Lerp (moveStartScale, moveEndScale, time);   
                }
            }
            if (colorDurTime > 0) {
                float time = (Time.time - colorStartTime) / colorDurTime;
                if (time >= 1) {
                    color = endColor;
                    colorDurTime = 0;
                    colorStartTime = 0;
                } else {
                    color = Color.Lerp (startColor, endColor, time);   
                }
            }
        }

        /// <summary>
        /// Updates every spawner, then removes finished temporary ones in reverse.
        /// </summary>
        public void UpdateSpawn(float deltaTime)
        {
            if (disableSpawns)
                return;
            if (spawners != null) {
                for (int i = 0; i < spawners.Count; i++) {
                    spawners [i].Update (deltaTime);
                }
                for (int i=spawners.Count-1; i >= 0; i--){
                    SpawnerController sc = spawners[i];
                    if (sc.isTemp && sc.IsFinish()) {
                        spawners.RemoveAt(i);
                    }
                }
            }
        }

        public void UpdateModule(float deltaTime)
        {
            if (modules != null) {
                for (int i = 0; i < modules.Count; i++) {
                    modules [i].Update (deltaTime);
                }
            }
        }

        /// <summary>
        /// Destroyed targets are skipped but stay in the list until ResetDefaultValue clears it.
        /// </summary>
        public void UpdateIKFollow()
        {
            if (render == null) {
                return;
            }
            int count = mIKFollow.Count;
            for (int i = 0; i < count; i++) {
                IKFollowValue follow = mIKFollow [i];
                if (follow.entity.isDestory)
                    continue;
                render.SetIKTarget (follow.name, follow.entity.finalPosition, 1);
            }
        }
        
        /// <summary>
        /// Returns the entity to its defaults for reuse while keeping its render, colliders,
        /// spawners and triggers.
        /// </summary>
        public void Reset()
        {
            ResetSpawn ();
            ResetTrigger ();
            ResetDefaultValue ();
            if (Game.instance != null && Game.instance.m_isSpritePreviewState)
            {
                entityProfile = null;
            }
        }

        protected void ResetTrigger()
        {
            if (this.triggers != null) {
                for (int i = 0; i < triggers.Count; i++) {
                    triggers [i].Reset ();
                }
            }
        }

        protected void ResetSpawn()
        {
            if (spawners != null) {
                for (int i = 0; i < spawners.Count; i++) {
                    spawners [i].Reset ();
                    // Spawners return to the data's auto_spawn state.
                    spawners [i].enabled = profile.spawner_list.auto_spawn;
                }
            }
        }
        
        /// <summary>
        /// Lets each trigger clean up, then drops the lists so DoTrigger returns early.
        /// </summary>
        protected void DestoryTrigger()
        {
            if (triggers != null) {
                for (int i = 0; i < triggers.Count; i++) {
                    triggers [i].Destory ();
                }
            }
            triggers = null;
            triggerFilters = null;
            tickTriggers = null;
        }
        
        protected void DestorySpawn()
        {
            if (spawners != null) {
                for (int i = 0; i < spawners.Count; i++) {
                    spawners [i].Destory ();
                }
            }
            spawners = null;
        }
        
        protected void DestoryModule()
        {
            if (modules != null) {
                foreach (ModuleController module in modules) {
                    module.Destory ();
                }
            }
            modules = null;
        }
        
        /// <summary>
        /// Normal creation with the full setup.
        /// </summary>
        public void Create()
        {
            CreateObj (false);
        }

        /// <summary>
        /// Builds or reuses the entity and brings it into play. The flags are cleared first so
        /// triggers and Update work. Colliders are made before the render because the placeholder
        /// model reads their shape. Pool reuse skips colliders, render, spawners and triggers.
        /// </summary>
        public void CreateObj(bool preload)
        {
            isDestory = false;
            isDie = false;
            
            startTime = Time.time - initTime;
            
            oldPosition = position;
            
            // scale 2, scale_x 1 and scale_y 0.5 give (2, 1).
            initScale = info.scale * new Vector2(info.scale_x, info.scale_y);
            if (parent != null && parent.isEx) {
                isEx = true;
            }
            FindRoot ();
            if (!isFromPool) {
                if (info.collider != null && info.collidee != null) {
            	    // A pair gets indexes 1 and 2, a single shape gets 0, matching
            	    // TestCollideIndex.
            	    collider = CreateCollider (info.collider, 1, info.Category);
            	    collidee = CreateCollider (info.collidee, 2, info.Category);
                } else if (info.collider != null) {
                    collider = CreateCollider (info.collider, 0, info.Category);
                } else  if (info.collidee != null) {
                    collidee = CreateCollider (info.collidee, 0, info.Category);
                } 
                CreateSounds (info.sounds);
                // Takes over the maker's render and model transform, and gives the maker a fresh
                // render.
                if (parent != null && use_maker_render && parent.render != null) {
                    render = parent.render;
                    modelScale = parent.modelScale;
                    modelOffest = parent.modelOffest;
                    modelRotate = parent.modelRotate;
                    parent.CreateRender ();
                } else {
                    CreateRender ();
                }
            } else {
                if (render != null) {
                    render.Reset ();
                }
            }

            
            // Registers the entity in the game's lists before its triggers and first Update run.
            Game.instance.AddEntityController (this);

            if (info.species != null) {
                if (!Game.instance.speciesCount.ContainsKey (info.species)) {
                    Game.instance.speciesCount.Add (info.species, 1);
                } else {
                    Game.instance.speciesCount [info.species]++;
                }
            }
            
            boundary_check_disable = info.boundary_check_disable;
            boundary_check_start_delay = info.boundary_check_start_delay;
            lifeTimeLimit = info.life_time;
            dieTime = info.die_time;
            rotation_type = info.rotation_type;
            destroy_with_parent = info.destroy_with_parent;
            disappear_with_parent = info.disappear_with_parent;
                        
            preSelectorIndexs.Clear();

            if (!isFromPool) {
                InitSpawn();
                InitTrigger ();
            }
            InitAbility();

            // Preloading skips hp, Initialize, the gauge, the "init" trigger, the first Update,
            // the spawn sound and showing the entity.
            if (!preload) {
                if (info.attackee != null) {
                    if (parent != null && info.attackee.inherit_lifetime_from_maker) {
                        startTime = parent.startTime;
                    }
                    
                    // Takes over the maker's hp, thresholds, hurt times and colour, and the
                    // chapter replaces the maker with this entity.
                    if (parent != null && info.attackee.inherit_hp_from_maker) {
                        max_hp = parent.max_hp.Clone () as float[];
                        hp = parent.hp;
                        firstHurtTime = parent.firstHurtTime;
                        lastHurtTime = parent.lastHurtTime;
                        freezes = parent.freezes;
                        burns = parent.burns;
                        color = parent.color;
                        parent.freezes.Clear ();
                        parent.burns.Clear ();
                        if (parent.chapter != null) {
                            parent.chapter.Replace(parent, this);
                        }
                    } else if (parent != null && info.attackee.extend_hp_from_maker && string.IsNullOrEmpty(info.attackee.hp)) {
                        max_hp = parent.max_hp.Clone () as float[];
                        hp = parent.hp;
                    } else {
                        ApplyProfileHp();
                    }
                }

                Initialize ();
            }

            InitModule();
            if (!preload) {
                InitHpGauge();
            }
            InitPreLoadList ();
            if (!preload) {
                DoTrigger ("init");
                // The first Update uses initTime as its step, so an entity created late catches
                // up.
                Update (initTime);
            }
            
            if (!preload) {
                if (!string.IsNullOrEmpty (info.sound_res_id)) {
                    PlaySound (info.sound_res_id, false, 1.0f, 128, true, isEx);
                }
                // The first Update may already have destroyed the entity, which then stays hidden.
                if (!isDestory) {
                    SetVisible (true);
                }
            }
        }

        /// <summary>
        /// Turns the comma-separated hp steps into cumulative thresholds. "100,200" with profile hp
        /// 2 and all multipliers 1 gives [200, 600] and hp 600. A piece that fails to parse adds 0,
        /// repeating the last threshold.
        /// </summary>
        public void ApplyProfileHp()
        {
            string[] hpArray = info.attackee.hp.Split (new char[]{','});
            float curHp = 0;
            max_hp = new float[hpArray.Length];
            for (int i = 0; i < hpArray.Length; i++) {
                float value;
                float.TryParse (hpArray [i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
                curHp += value * entityProfile.hp * hpScale * entityProfile.hpMuit;
                max_hp [i] = curHp;
            }
            hp = curHp;    
        }
        /// <summary>
        /// Builds the model hidden until CreateObj shows it. Entities with a Spine model, other
        /// than backgrounds, get a shadow even without shadow_able. Saves the prefab's transform
        /// for VaildPosition.
        /// </summary>
        public void CreateRender()
        {
            CreateModel ();
            if (render != null) {
                render.gameObject.SetActive (false);
                if (info.shadow_able || (info.Category != CONSTANT.CATEGORY.BACKGROUND && render.HasSpine ())) {
                    render.CreateShadow (info.shadow_type);
                }
                modelScale = render.cacheTransform.localScale;
                modelOffest = render.cacheTransform.localPosition;
                modelRotate = render.cacheTransform.localRotation;
            }
        }
        
        /// <summary>
        /// limitNum 0 keeps the shake until it is replaced; 1 runs a single shake and then restores
        /// info.shake.
        /// </summary>
        public void SetShakeData(ShakeData v, int limitNum)
        {
            shakeData = v;
            shakeLimitNum = limitNum;
        }
        
        /// <summary>
        /// Restores every runtime value to its default. The constructor and Reset both call it, and
        /// it needs info because the shake comes from info.shake. CreateObj later overwrites
        /// rotation_type, lifetimes and the boundary settings from data.
        /// </summary>
        protected virtual void ResetDefaultValue()
        {
            oldSoundAnim = null;
            isEx = false;
            lastNetWorkHp = -1;
            skillCount = 0;
            disableSpawns = false;
            enabled = true;
            magicType = null;
            attachBone = null;
            default_idle = "idle";
            disable_entrance = false;
            scaleByTarget = false;
            
            initTime = 0f;
            invincibleTime = 0;
            
            speed = 0;
            angle = 0;
            alpha = 1f;
            spinAngle = 0;
            invincibleTime = 0;
            shieldEntity = null;
            shieldEntitys = null;
            magnetEntity = null;
            dashEntity = null;
            force_acceleration = Vector2.zero;
            acceleration = 0;
            scale_speed = Vector2.zero;
            min_speed = 0;
            max_speed = 0;
            spin_speed = 0;
            
            startTime = 0;
            
            hp = 0;
            freezeTimeMuit = 1.0f;
            damaged = 0;
            dieTime = 0;
            
            m_isDieTimeState = false;
            
            lifeTimeLimit = 0;
            
            stopWhenDie = true;
            
            varObject.Clear ();
            burns.Clear ();
            freezes.Clear ();
            
            sync_rot_with_master = true;
            sync_scale_with_master = true;
            
            scale = Vector2.one;
            scale_collision = true;
            initScale = Vector2.one;
            renderScale = Vector2.one;
            
            disableCaluSpeed = false;
            isEntrance = false;
            last_scale_collision_time = 0.0f;
            lastAttackTime = -1.0f;
            lastAttackEntity = null;
            firstHurtTime = -1.0f;
            lastHurtTime = -1.0f;
            lastFindEntityTime = -1.0f;
            lastDieTime = -1.0f;
            hurtFlashTime = 0.2f;
            lastAttackTimes.Clear ();
            lastAttackTimesKeys.Clear ();
            
            lastdamaged = 0f;
            rotation_type = "to_top";
            fireRes = 1.0f;
            waterRes = 1.0f;
            lightRes = 1.0f;
            
            tiltAngle = 0;
            spinAngle = 0;
            
            invincible = false;
            ceasefire = false;
            attackeeEnabled = true;
            attackerEnabled = true;
            curModuleIndex = 0;
            
            positionOffest = Vector2.zero;
            shakePosition = Vector2.zero;
            dashOffest = Vector2.zero;
            
            shakeLimitNum = 0;
            shakeData = info.shake;
            
            oldPosition = Vector2.zero;
            deltaPosition = Vector2.zero;
            mIKFollow.Clear ();
            
            color = Color.white;
            colorDurTime = 0;
            colorStartTime = 0;
            
            moveEndPosition = Vector2.zero;
            moveTime = 0;
            moveStartTime = 0;
            moveDestroyOnArrival = false;
            
            damageScale = 1.0f;
            frequencyScale = 1.0f;
            hpScale = 1.0f;
            
            freezing_time = 0.0f;
            freezing_multiplier = 0.5f;
            use_maker_render = false;
            
            assaultSpeedMuit = 1.0f;//速度倍数
            speedMuit = 1.0f;
            
            collideScale = 1.0f;
            allowCollide = true;

            isBoss = false;

            lastPostion = Vector2.zero;
            m_isUpdateDashOffset = false;
            m_dashOffsetSpeed = 0;
            m_isNotUseDashOffset = false;
            
        }
        
        /// <summary>
        /// Copies spawn state from another entity. random, parent and attachEntity are references,
        /// so both entities share the same generator and links.
        /// </summary>
        public void CopyFrom(EntityController entity)
        {
            position = entity.position;
            angle = entity.angle;
            spinAngle = entity.spinAngle;
            speed = entity.speed;
            spawnerParent = entity.spawnerParent;
            initTime = entity.initTime;
            disable_entrance = entity.disable_entrance;
            
            random = entity.random;
            parent = entity.parent;
            attachEntity = entity.attachEntity;
            attachBone = entity.attachBone;
            
            lastAttachPosition = entity.lastAttachPosition;
            lastAttachAngle = entity.lastAttachAngle;
            lastAttachScale = entity.lastAttachScale;
            
            sync_y_with_master = entity.sync_y_with_master;
            sync_rot_with_master = entity.sync_rot_with_master;
            sync_scale_with_master = entity.sync_scale_with_master;
        }
        
        /// <summary>
        /// Builds a shape object under layerMain tagged with its index and category; returns null
        /// when there is no data.
        /// </summary>
        public ColliderRender CreateCollider(ColliderData data, int index, CONSTANT.CATEGORY category)
        {
            if (data == null)
                return null;
            GameObject go = new GameObject (info.id + "(collider" + index + ")");
            go.transform.SetParent (Game.instance.layerMain, false);
            ColliderRender render = go.AddComponent<ColliderRender> ();
            render.data = data;
            render.index = index;
            render.category = category;
            render.controller = this;
            render.Create ();
            return render;
        }
        
        /// <summary>
        /// Placeholder model: a test box or circle asset sized from the collision shape, with half
        /// the circle's size used as radius, scaled by gameScale and set at the entity's depth.
        /// </summary>
        protected void CreateTestModel()
        {
            float z = GetZ ();
            ColliderRender cr = collider != null ? collider : collidee;
            if (cr != null) {
                Color color = Color.white;
                if (info.Category == CONSTANT.CATEGORY.PLAYER) {
                    color = Color.green;
                } else if (info.Category == CONSTANT.CATEGORY.PLAYER_ATTACK || info.Category == CONSTANT.CATEGORY.PLAYER_BOMB) {
                    color = Color.Lerp (Color.green, Color.black, 0.5f);
                } else if (info.Category == CONSTANT.CATEGORY.MONSTER) {
                    color = Color.red;
                } else if (info.Category == CONSTANT.CATEGORY.MONSTER_ATTACK) {
                    color = Color.Lerp (Color.red, Color.black, 0.5f);
                } else if (info.Category == CONSTANT.CATEGORY.DROP_ITEM) {
                    color = Color.yellow;
                }
                
                color.a = 0.5f;
                if (cr.data.box_collision_data != null) {
                    BoxCollisionData data = cr.data.box_collision_data;
                    Transform tr = GameObjectControl.Instant (GameAssetManager.Load (Util.GetVid("define_test_box"))).transform;
                    tr.gameObject.name = info.id + "(testbox)";
                    tr.SetParent (Game.instance.layerMain, false);
                    tr.localPosition = new Vector3 (data.offset_x * Game.instance.gameScale, data.offset_y * Game.instance.gameScale, z);
                    tr.localScale = new Vector3 (data.width * Game.instance.gameScale, data.height * Game.instance.gameScale, 1);
                    render = tr.gameObject.AddComponent<EntityRender> ();
                } else if (cr.data.circle_collision_data != null) {
                    CircleCollisionData data = cr.data.circle_collision_data;
                    Transform tr = GameObjectControl.Instant (GameAssetManager.Load (Util.GetVid("define_testcircle"))).transform;
                    tr.gameObject.name = info.id + "(testcircle)";
                    tr.SetParent (Game.instance.layerMain, false);
                    tr.localPosition = new Vector3 (data.offset_x * Game.instance.gameScale, data.offset_y * Game.instance.gameScale, z);
                    tr.localScale = Vector3.one * data.radius * Game.instance.gameScale * 2;
                    render = tr.gameObject.AddComponent<EntityRender> ();
                }
            }
        }
        
        /// <summary>
        /// Runs once: fires "disappear", removes the gauge, updates counts, destroys owned shield,
        /// magnet and dash entities, stops sounds, hides the entity and drops its links. The
        /// GameObjects stay; DestoryModel removes them.
        /// </summary>
        public void Destroy()
        {
            if (isDestory)
                return;
            DoTrigger ("disappear");
            DestoryHpGauge ();
            if (!Game.instance.idLostCount.ContainsKey(info.id))
            {
                Game.instance.idLostCount.Add(info.id, 1);
            }
            else
            {
                Game.instance.idLostCount[info.id]++;
            }
            if (info.species != null) {

                // The live species count only goes down if this species was counted on creation.
                if (Game.instance.speciesCount.ContainsKey(info.species)) {
                    Game.instance.speciesCount [info.species]--;
                }
                if (!Game.instance.speciesLostCount.ContainsKey (info.species)) {
                    Game.instance.speciesLostCount.Add (info.species, 1);
                } else {
                    Game.instance.speciesLostCount [info.species]++;
                }
            }
            
            if (shieldEntitys != null && shieldEntitys.Length > 0) {
                for (int i = shieldEntitys.Length - 1; i>=0; i--) {
                    if (shieldEntitys [i] != null) {
                        shieldEntitys [i].Destroy ();
                    }
                }
                shieldEntitys = null;
            }

            if (shieldEntity != null) {
                shieldEntity.Destroy ();
                shieldEntity = null;
            }
            if (magnetEntity != null) {
                magnetEntity.Destroy ();
                magnetEntity = null;
            }
            if (dashEntity != null) {
                dashEntity.Destroy ();
                dashEntity = null;
            }
            if (entitySound != null) {
                entitySound.DestroyAudio ();
                entitySound = null;
            }
            StopAllSounds ();
            sounds.Clear ();
            Terminate();
            SetVisible (false);
            isDie = true;
            isDestory = true;
            parent = null;
            root = null;
            targetEntity = null;
            spawnerParent = null;
            attachEntity = null;

            // Destroying the last boss of a boss-end hurdle finishes the current chapter.
            if (chapter != null && chapter.info.is_hurdle && chapter.info.is_boss_end)
            {
                Game.instance.chapter.isFinish = true;
            }
        }

        /// <summary>
        /// Pooled entities keep their objects for reuse; others are torn down fully.
        /// </summary>
        public void StoreToPool()
        {
            if (storeInPool == null) {
                DestoryFromPool ();
            } else {
                storeInPool.Push (this);
            }
        }

        /// <summary>
        /// Releases spawners, triggers and Unity objects, and detaches from the pool.
        /// </summary>
        public void DestoryFromPool()
        {
            storeInPool = null;
            DestorySpawn ();
            DestoryTrigger ();
            DestoryModel ();
        }
        
        /// <summary>
        /// Destroys the GameObjects and clears the references so the entity no longer holds them.
        /// </summary>
        public virtual void DestoryModel()
        {
            if (render != null) {
                UnityEngine.Object.Destroy (render.gameObject);
            }
            if (collider != null) {
                UnityEngine.Object.Destroy (collider.gameObject);
            }
            if (collidee != null) {
                UnityEngine.Object.Destroy (collidee.gameObject);
            }
            render = null;
            collider = null;
            collidee = null;
        }

        /// <summary>
        /// Also turns off the boss bar for hurdle chapters.
        /// </summary>
        public virtual void DestoryHpGauge()
        {
            if (hpGauge != null) {
                hpGauge.Destroy ();
            }
            if (chapter != null && chapter.info.is_hurdle)
            {
                Game.instance.battleUI.DisableBossHp();
            }

            hpGauge = null;
        }
        
        /// <summary>
        /// Returns the first ability of that type, or null.
        /// </summary>
        public AbilityData GetAbility(string type)
        {
            if (info.ability_list == null) {
                return null;
            }
            foreach (AbilityData ab in info.ability_list) {
                if (ab.type == type) {
                    return ab;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Walks up from this entity to the first one whose data id matches.
        /// </summary>
        public EntityController GetParentById(string id)
        {
            if (info.id == id) {
                return this;
            } else if (parent != null) {
                return parent.GetParentById (id);
            } else {
                return null;
            }
        }
        
        /// <summary>
        /// Adds one follow entry for each bone name; entries are only cleared by ResetDefaultValue.
        /// </summary>
        public void SetIKFollow(string[] names, EntityController target)
        {
            foreach (string name in names) {
                SetIKFollow (name, target);
            }    
        }
        
        public void SetIKFollow(string name, EntityController target)
        {
            mIKFollow.Add (new IKFollowValue () {name = name, entity = target});
        }
        
        private struct IKFollowValue
        {
            public string name;
            public EntityController entity;
        }
        
        /// <summary>
        /// Moves toward an entity's bone, updating the end point every frame. A time of 0 leaves
        /// the entity where it is, since UpdateTween only advances moves with moveTime above 0.
        /// </summary>
        public void MoveTo(EntityController target, string bone, float time, bool destroy_on_arrival = false, bool smooth_end = false, bool change_angle = false, float targetAngle = -1)
        {
            moveStartPosition = position;
            moveEndEntity = target;
            moveEndBone = bone;

            moveTime = time;
            moveStartTime = Time.time;
            moveDestroyOnArrival = destroy_on_arrival;
            moveSmoothEnd = smooth_end;
            moveChangeAngle = change_angle;
        }
        
        /// <summary>
        /// A time of 0 snaps to the target at once.
        /// </summary>
        public void MoveTo(Vector2 target, float time, bool destroy_on_arrival = false, bool smooth_end = false, bool change_angle = false, float targetAngle = -1)
        {
            moveStartPosition = position;
            moveEndPosition = target;
            moveTime = time;
            moveStartTime = Time.time;
            moveDestroyOnArrival = destroy_on_arrival;
            moveSmoothEnd = smooth_end;
            moveChangeAngle = change_angle;
            if (time == 0) {
                position = target;
            }
        }
        
        /// <summary>
        /// A time of 0 sets the angle at once; otherwise UpdateTween turns it by the short way.
        /// </summary>
        public void AngleTo(float targetAngle, float time, bool smooth_end = false)
        {
            moveStartAngle = angle;
            moveEndAngle = targetAngle;
            moveAngleTime = time;
            moveAngleStartTime = Time.time;
            moveAngleSmoothEnd = smooth_end;
            if (time == 0) {
                angle = targetAngle;
            }
        }
        
        /// <summary>
        /// Tweens spinAngle the same way AngleTo tweens angle.
        /// </summary>
        public void SpinTo(float targetAngle, float time, bool smooth_end = false)
        {
            moveStartSpinAngle = spinAngle;
            moveEndSpinAngle = targetAngle;
            moveSpinAngleTime = time;
            moveSpinAngleStartTime = Time.time;
            moveSpinAngleSmoothEnd = smooth_end;
            if (time == 0) {
                spinAngle = targetAngle;
            }
        }
        
        /// <summary>
        /// Linear scale tween; a time of 0 sets the scale at once.
        /// </summary>
        public void ScaleTo(Vector2 targetScale, float time, bool smooth_end = false)
        {
            moveStartScale = scale;
            moveEndScale = targetScale;
            moveScaleTime = time;
            moveScaleStartTime = Time.time;
            moveScaleSmoothEnd = smooth_end;
            if (time == 0) {
                scale = targetScale;
            }
        }
        
        /// <summary>
        /// Names not starting with "value" are literals returned as they are. "value…" names are
        /// looked up in the profile's ability entry at index, with defaultValue as the fallback.
        /// </summary>
        public string GetAbilityValue(int index, string name, string defaultValue)
        {
            if (!name.StartsWith ("value")) {
                return name;
            }
            if (entityProfile != null && entityProfile.abilitys != null && entityProfile.abilitys.ContainsKey (index)) {
                Dictionary<string, string> ability;
                entityProfile.abilitys.TryGetValue (index, out ability);
                if (ability != null && ability.ContainsKey (name)) {
                    return ability [name];
                }
            }
            return defaultValue;
        }
        
        /// <summary>
        /// A literal name is parsed as an invariant-culture float and throws if it is not numeric.
        /// </summary>
        public float GetAbilityFloatValue(int index, string name, float defaultValue)
        {
            if (!name.StartsWith ("value")) {
                return float.Parse (name, CultureInfo.InvariantCulture);
            }
            if (entityProfile != null && entityProfile.abilitys != null && entityProfile.abilitys.ContainsKey (index)) {
                Dictionary<string, string> ability;
                entityProfile.abilitys.TryGetValue (index, out ability);
                if (ability != null && ability.ContainsKey (name)) {
                    return float.Parse (ability [name], CultureInfo.InvariantCulture);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Alive and enabled; IsCanUseAI uses the same test.
        /// </summary>
        public bool IsCanFollowed()
        {
            if (!isDie && enabled)
                return true;
            return false;
        }

        public bool IsCanUseAI()
        {
            if (!isDie && enabled)
                    return true;
            return false;
        }

        public bool IsReciveTriggerAction()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Any entity from a hurdle chapter counts as a boss here.
        /// </summary>
        public bool IsBooss()
        {
            if (chapter != null && chapter.info.is_hurdle)
                return true;
            return false;
        }
    }
}
