/*
 * Runs a timed dash buff attached to a parent entity. Initialize destroys any earlier dash on the
 * parent, makes the parent invincible, and calls SetWeaponEnabled5(false) on a player. When the
 * root is the player plane, it also switches the game into dash mode and shows the buff icon. It
 * pauses a player's fury buff, or otherwise its power buff. Terminate undoes these steps in the
 * same pairing. Elapsed time grows through UpdateBuffTime, and IsDead compares it with
 * lifeTimeLimit.
 */
using UnityEngine;


namespace LorroVia
{
    public class DashBuffController: EntityController
    {

        public bool showIcon = true;
        public float dash_time_muit = 1;

        bool m_isPause = false;

        public bool m_isGoldLeveldashState = false;

        public bool m_isCatapFire = false;
        public bool m_isGodLevelDead = false;

        public bool m_isStartFire = false;

        public bool m_isNotDecSpeed = false;

        //buff的当前时间
        float m_buffCurTime = 0f;

        public DashBuffController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            showIcon = true;
            dash_time_muit = 1;
        }

        protected override void Initialize()
        {
            base.Initialize();
            dieTime = 0.5f;
            destroy_with_parent = true;

            boundary_check_disable = true;

            m_buffCurTime = 0f;

            // parent must be non-null here, since every step below reads or writes its fields.
            AttachTo(parent, true);

            bool isFirst = false;

            // isFirst becomes true only when an earlier dash on the parent is replaced, and it is
            // passed on to SetDashMode.
            if (parent.dashEntity != null)
            {
                parent.dashEntity.Destroy();
                isFirst = true;
            }

            if (parent is PlayerController)
            {
                PlayerController pc = parent as PlayerController;
                pc.dashBuff = this;
            }

            parent.dashEntity = this;

            parent.invincible = true;

            // A dash whose root is not the player plane sets ceasefire on this controller and
            // skips dash mode and the UI below.
            if (GetRoot() != Game.instance.plane)
            {
                ceasefire = true;
            }

            DashBuffControlData cd = info.controlInfo as DashBuffControlData;

            // dieTime is taken out of the limit so that buff time plus the death phase equals the
            // full time; life_time 5 with dash_time_muit 1.2 gives time 6 and lifeTimeLimit 5.5.
            float time = cd.life_time * dash_time_muit;
            lifeTimeLimit = time - dieTime;

            if (parent is PlayerController) (this.parent as PlayerController).SetWeaponEnabled5(false);
            if (GetRoot() == Game.instance.plane)
            {
                Game.instance.SetDashMode(true, time, cd.dashSpeed, cd.dashChapterSpeed, isFirst);
                if (showIcon) Game.instance.battleUI.EnableBuff(BuffType.Dash, time);
            }
            if (parent is PlayerController)
            {
                Game.instance.battleUI.SwitchFury(false);
                Game.instance.battleUI.SwitchBomb(false);

                PlayerController pc = parent as PlayerController;

                // Only one buff is paused, fury first; Terminate resumes in the same order.
                if( pc.furyBuff != null)
                    pc.furyBuff.PauseBuff(); 
                else if( pc.powerBuff != null )
                    pc.powerBuff.PauseBuff();
                
            }
        }

        protected override void Terminate()
        {
            // With no parent, nothing is restored.
            if(parent == null)
            {
                return;
            }

            PlayerController pc = parent as PlayerController;
            if (pc != null) pc.SetWeaponEnabled5(true);

            // m_isCatapFire marks the stage dash as done and is cleared a few lines below.
            if (m_isCatapFire)
                Game.instance.isStageDashDone = true;
            
            if (GetRoot() == Game.instance.plane)
            {
                // The fury and bomb buttons stay off while the plane is in its boss close-fire
                // state.
                if( !Game.instance.plane.m_isBossAppearCloseFireState)
                {
                    Game.instance. battleUI.SwitchFury(true);
                    Game.instance.battleUI.SwitchBomb(true);
                }

                Game.instance.SetDashMode(false, 10f, 0, 0);
                Game.instance.battleUI.DisableBuff(BuffType.Dash);
            }

            parent.invincible = false;


            m_isCatapFire = false;

            if (pc != null) pc.dashBuff = null;
            // The reference is cleared only if it still points here, so a dash that has since
            // replaced this one keeps its place.
            if (parent.dashEntity == this)
            {
                parent.dashEntity = null;
            }
                

            if (pc != null && pc.furyBuff != null)
                pc.furyBuff.ResumeBuff();
            else if (pc != null && pc.powerBuff != null)
                pc.powerBuff.ResumeBuff();


            if (m_isStartFire)
                Game.instance.plane.StartDone();
         }

        public override void UpdateBuffTime(float deltaTime)
        {
            // Buff time stops growing while m_isPause is set.
            if (!m_isPause)
                m_buffCurTime += deltaTime;
        }


        public override bool IsDead(float deltaTime)
        {
            // In stage type 2, expiry does not end the buff: it sets m_isGodLevelDead and reports
            // not dead, so the buff outlives its limit.
            bool isDead = m_buffCurTime > lifeTimeLimit ;
            if (isDead)
            {
                if (Game.instance.stageType == 2)
                {
                    m_isGodLevelDead = true;
                    isDead = false;


                }

            }



            return isDead;
        }

        /// <summary>之间过了1/60秒，而逻辑还是相差2个周期,做一下补偿 </summary>
        public bool IsQucklyDead( float deltaTime)
        {
            // Looks one step ahead: with a limit of 5.5, a current time of 5.49 and a deltaTime of
            // 0.02, this reports dead while IsDead does not yet.
            bool isdead = m_buffCurTime + deltaTime > lifeTimeLimit;
            return isdead;
        }

        public float GetEndTime()
        {
            // The remaining time is clamped at zero once the limit has passed.
            float a = lifeTimeLimit - m_buffCurTime;

            if (a < 0)
                a = 0f;

            return a;
        }

        public void SetEndTime( float time )
        {

          // Sets elapsed time so that the remaining time equals time; with a limit of 5.5 and time
          // 2, m_buffCurTime becomes 3.5. The UI timer gets the same value.
          m_buffCurTime =   lifeTimeLimit - time;

            Game.instance.battleUI.UpdateBuffTime(BuffType.Dash, time);



        }
    }
}
