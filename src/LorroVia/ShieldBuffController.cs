/*
 * Runs a shield buff on its parent entity. The shield sits in one of four slots of
 * parent.shieldEntitys, and ProBuffType picks the slot from res_type and times. Initialize
 * classifies the shield, makes any shield already in that slot die, and stores itself there. For
 * the local plane it shows a UI icon for the GAME_GOD and TOOLS_TIMES types. Use counts hits when
 * a hit limit is set, dies on reaching it, and returns the scaled damage. UpdateBuffTime adds time
 * while unpaused, IsDead reports expiry, and AfterDie frees the slot and hides the icon.
 */
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// IShield buff controller.
    /// </summary>
    public class ShieldBuffController : EntityController
    {
        /// <summary>
        /// The values 0 to 3 double as indices into the four-slot shieldEntitys array that
        /// ProBuffType creates.
        /// </summary>
        public enum TYPE
        {
            /// <summary>
            /// 遊戲無敵
            /// </summary>
            GAME_GOD = 0, //遊戲無敵

            /// <summary>
            /// 道具無敵
            /// </summary>
            SPRITE_GOD = 1, //道具無敵

            // 遊戲次數 
            TOOLS_TIMES = 2, //遊戲次數
            SPRITE_TIMES = 3 //道具次數
        }

        /// <summary>
        /// The times.
        /// </summary>
        public int times;

        /// <summary>
        /// The m_is pause.
        /// </summary>
        private bool m_isPause = false;

        /// <summary>
        /// The m_buff current time.
        /// </summary>
        private float m_buffCurTime;

        /// <summary>
        /// Set by ProBuffType during Initialize and used as this shield's slot index.
        /// </summary>
        public TYPE m_type;

        /// <summary>
        /// Power serves as a no-icon marker. Only GAME_GOD and TOOLS_TIMES shields on the local
        /// plane change it, and every later UI call is skipped while it stays Power.
        /// </summary>
        private BuffType m_buffInconType = BuffType.Power;

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.ShieldBuffController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public ShieldBuffController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            // The hit counter starts from zero again, so a reset instance needs the full number of
            // hits before it dies.
            this.times = 0;   
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.dieTime = 0.5f;

            this.destroy_with_parent = true;
            this.boundary_check_disable = true;

            if (GetRoot() != Game.instance.plane)
            {
                this.ceasefire = true;
            }

            this.m_buffCurTime = 0f;

            this.lifeTimeLimit = (this.info.controlInfo as ShieldBuffControlData).life_time;

            AttachTo(this.parent, true);
            // Must run before the slot lookup, because it creates the array when needed and sets
            // m_type.
            ProBuffType();

            // A shield of the same type that is already there dies at once, so each slot holds at
            // most one shield.
            if (this.parent.shieldEntitys[(int)m_type] != null)
            {
                this.parent.shieldEntitys[(int)m_type].Die(true);
            }

            this.parent.shieldEntitys[(int)m_type] = this;

            if (GetRoot() == Game.instance.plane)
            {
                // SPRITE types get no case here and keep the Power marker, so they never appear on
                // the UI.
                switch (this.m_type)
                {
                    case TYPE.GAME_GOD:
                        m_buffInconType = BuffType.ReviveShield;
                        Game.instance.battleUI.EnableBuff(this.m_buffInconType, this.lifeTimeLimit);
                        break;   
                    case TYPE.TOOLS_TIMES:
                        m_buffInconType = BuffType.Shield;
                        Game.instance.battleUI.EnableBuff(this.m_buffInconType, this.lifeTimeLimit);
                        break;    
                }
            }
        }

        /// <summary>
        /// Use the specified damage.
        /// </summary>
        /// <param name="damage">Damage.</param>
        public float Use(float damage)
        {
            ShieldBuffControlData controlInfo = this.info.controlInfo as ShieldBuffControlData;
            // A times value of 0 or less means hits are never counted. With times 3, the third
            // call dies, but that hit's damage is still scaled.
            if (controlInfo.times > 0)
            {
                this.times++;

                if (this.times >= controlInfo.times)
                {
                    this.Die(true);
                }
            }

            // The shield returns damage_multiplier times the damage, so 0.5 halves a hit of 40 to
            // 20.
            return controlInfo.damage_multiplier * damage;
        }

        /// <summary>
        /// Afters the die.
        /// </summary>
        protected override void AfterDie()
        {
            // Also clears parent.shieldEntity when it points to this shield.
            this.parent.shieldEntitys[(int)m_type] = null;
            if (this.parent.shieldEntity == this)
            {
                this.parent.shieldEntity = null;
            }

            if (GetRoot() == Game.instance.plane && m_buffInconType != BuffType.Power)
            {
                Game.instance.battleUI.DisableBuff(this.m_buffInconType);
            }
        }

        /// <summary>
        /// Pauses the buff.
        /// </summary>
        public void PauseBuff()
        {
            // Pausing stops the timer in UpdateBuffTime, and the UI is touched only when an icon
            // is shown.
            this.m_isPause = true;

            if (m_buffInconType != BuffType.Power)
            {
                Game.instance.battleUI.PauseBuff(this.m_buffInconType);
            }
        }

        /// <summary>
        /// Resumes the buff.
        /// </summary>
        public void ResumeBuff()
        {
            this.m_isPause = false;
            if (m_buffInconType != BuffType.Power)
            {
                Game.instance.battleUI.ResumeBuff(this.m_buffInconType);
            }
        }

        public void ResetBuffTime()
        {
            // Restarts the countdown from zero without changing lifeTimeLimit.
            this.m_buffCurTime = 0f;

            if (m_buffInconType != BuffType.Power)
            {
                Game.instance.battleUI.EnableBuff(BuffType.Shield, lifeTimeLimit);
            }
        }

        public override void UpdateBuffTime(float deltaTime)
        {
            if (!this.m_isPause)
            {
                this.m_buffCurTime += deltaTime;
            }
        }

        /// <summary>
        /// deltaTime is not used. Expiry needs elapsed time strictly greater than the limit.
        /// </summary>
        public override bool IsDead(float deltaTime)
        {
            return  m_buffCurTime > lifeTimeLimit;
        }

        public void ProBuffType ()
        {
        	// Created on first use with one slot for each TYPE value.
        	if (this.parent.shieldEntitys == null) {
           		this.parent.shieldEntitys = new ShieldBuffController[4];
            }

            ShieldBuffControlData buff = this.info.controlInfo as ShieldBuffControlData;
 
            //一般而言，遊戲給的只有一個道具本身，道具卡裝備上的號碼 是 每個玩家的
            //加入 防止 沒有 設定 buff.res_type 一直是 0 
            if (buff.res_type == 0) //遊戲給的或道具卡
            {
                // A times value of -1 or less gives a GOD type, and anything higher gives a TIMES
                // type. res_type 0 picks the game variants, and any other value picks the sprite
                // ones. For example, res_type 0 with times 3 gives TOOLS_TIMES, which is slot 2.
                if (buff.times > -1) //遊戲次數 
                {
                    this.m_type = TYPE.TOOLS_TIMES;
                }
                else //遊戲無敵
                {
                    this.m_type = TYPE.GAME_GOD;
                }
            }
            else //道具
            {
                if (buff.times > -1) //道具次數 
                {
                    this.m_type = TYPE.SPRITE_TIMES;
                }
                else //道具無敵
                {
                    this.m_type = TYPE.SPRITE_GOD;
                }
            }
        }

        /// <summary>
        /// Remaining time, which goes negative once expired. A limit of 5 with 5.2 elapsed gives
        /// -0.2.
        /// </summary>
        public float GetCanLifeTime()
        {
            return lifeTimeLimit - m_buffCurTime;
        }
    }
}
