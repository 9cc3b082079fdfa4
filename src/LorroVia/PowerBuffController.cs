/*
 * Runs a timed weapon buff attached to a player. A plain power buff raises the weapon level to 1,
 * and a fury buff (fury_state) raises it to FURY_POWER_WEAPON. Initialize stores the buff in the
 * player's powerBuff or furyBuff slot and replaces any earlier one through KillBuff. It pauses the
 * new buff at once while a dash buff is active, and a power buff also pauses while a fury buff is
 * active. Time adds up in m_buffCurTime through UpdateBuffTime only while unpaused, and IsDead
 * reports expiry past lifeTimeLimit. AfterDie restores weapon level and slots unless KillBuff
 * removed the buff.
 */
namespace LorroVia
{

	using UnityEngine;

    /// <summary>
    /// The power buff controller.
    /// </summary>
    public class PowerBuffController : EntityController
    {
        /// <summary>
        /// The FURY power weapon.
        /// </summary>
        public const int FURY_POWER_WEAPON = 2;

        /// <summary>
        /// The m_is pause.
        /// </summary>
        private bool m_isPause = false;

        /// <summary>
        /// The m_is fury state.
        /// </summary>
        private bool m_isFuryState;

        /// <summary>
        /// The m_last weapon index.
        /// </summary>
        private int m_lastWeaponIndex;

        /// <summary>
        /// The m_buff current time.
        /// </summary>
        private float m_buffCurTime;

        /// <summary>
        /// The m_is killbuff.
        /// </summary>
        private bool m_isKillbuff = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerBuffController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public PowerBuffController(EntityData entityData) : base(entityData)
        {
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            PowerBuffControlData controlInfo = this.info.controlInfo as PowerBuffControlData;

            this.dieTime = 0.5f;

            // The buff is destroyed along with its parent and skips the boundary check, so it
            // never leaves because of its own screen position.
            this.destroy_with_parent = true;
            this.boundary_check_disable = true;

            // IsDead compares m_buffCurTime against this limit, so this is the bound that ends the
            // buff.
            lifeTimeLimit = controlInfo.life_time;


            this.AttachTo(this.parent, true);

            this.m_isFuryState = controlInfo.fury_state;
            // Cleared on each Initialize so that AfterDie does its cleanup unless KillBuff is
            // later called on this instance.
            this.m_isKillbuff = false;

            // Non-unique buffs skip all slot handling and weapon changes, here and in AfterDie,
            // and only time out.
            if (controlInfo.unique)
            {
                PlayerController player = this.parent as PlayerController;

                if (!controlInfo.fury_state)
                {
                    // The old power buff is killed instead of expired, so its AfterDie leaves the
                    // weapon level and the powerBuff slot to this new buff.
                    if (player.powerBuff != null)
                    {
                        player.powerBuff.KillBuff();
                    }

                    this.m_buffCurTime = 0f;

                    player.powerBuff = this;

                    // player.powerBuff is now this buff. While a dash or fury buff is active, it
                    // shows its full duration on the UI but is paused at once and leaves the
                    // weapon level alone. ResumeBuff applies level 1 later.
                    if (player.dashBuff != null)
                    {
                        player.powerBuff.ResetBuffTime();
                        player.powerBuff.PauseBuff();
                    }
                    else if (player.furyBuff != null)
                    {
                        player.powerBuff.ResetBuffTime();
                        player.powerBuff.PauseBuff();
                    }
                    else
                    {
                        player.SetWeaponLevel(1);
                        // UI updates happen only for buffs whose root is the local plane, so buffs
                        // under any other root stay off the battle UI.
                        if (this.GetRoot() == Game.instance.plane)
                        {
                            Game.instance.battleUI.EnableBuff(BuffType.Power, controlInfo.life_time);
                        }
                    }
                }
                else
                {
                    // Read before furyBuff is overwritten. When an old fury is replaced, the
                    // weapon to restore is inherited from it instead of being read from the fury
                    // weapon that is equipped now.
                    bool replacesFury = player.furyBuff != null;
                    if (player.furyBuff != null)
                    {
                        this.m_lastWeaponIndex = player.furyBuff.m_lastWeaponIndex;
                        player.furyBuff.KillBuff();
                    }

                    player.furyBuff = this;

                    // With a dash buff active, the fury buff is only shown and paused, and
                    // m_lastWeaponIndex stays as set above.
                    if (player.dashBuff != null)
                    {
                        player.furyBuff.ResetBuffTime();
                        player.furyBuff.PauseBuff();
                    }
                    else
                    {
                        // Fury suspends a running power buff instead of killing it, and the fury's
                        // AfterDie resumes it.
                        if (player.powerBuff != null)
                        {
                            player.powerBuff.PauseBuff();
                        }

                        this.m_buffCurTime = 0f;

                        if (!replacesFury)
                        {
                            // Stores the list position of the current weapon, which AfterDie
                            // passes to SetWeaponLevel to restore it.
                            this.m_lastWeaponIndex = player.weaponList.IndexOf(player.weaponInfo);
                        }
                        player.SetWeaponLevel(PowerBuffController.FURY_POWER_WEAPON);
                        if (this.GetRoot() == Game.instance.plane)
                        {
                            Game.instance.battleUI.EnableBuff(BuffType.Fury, controlInfo.life_time);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Afters the die.
        /// </summary>
        protected override void AfterDie()
        {
            base.AfterDie();
            PowerBuffControlData controlInfo = this.info.controlInfo as PowerBuffControlData;

            // Skipped after KillBuff, because the replacement buff already owns the slot and the
            // weapon level.
            if (controlInfo.unique && !this.m_isKillbuff)
            {
				if (this.m_isFuryState)
				{
					PlayerController player = this.parent as PlayerController;
					// Restores the weapon from before the fury, then a paused power buff reapplies
					// level 1 through ResumeBuff. The final level is 1 whenever a power buff
					// exists.
					player.SetWeaponLevel(this.m_lastWeaponIndex);
					if (player.powerBuff != null) {
						player.powerBuff.ResumeBuff ();
					}
					// The slot is cleared only if it still points to this buff.
					if (player.furyBuff == this) {
						player.furyBuff = null;
					}
					if (this.GetRoot () == Game.instance.plane) {
						Game.instance.battleUI.DisableBuff (BuffType.Fury);
					}
				} else
				{
					PlayerController player = this.parent as PlayerController;
					// When a power buff expires, the weapon drops to level 0 and the slot is
					// freed.
					player.SetWeaponLevel(0);
					player.powerBuff = null;

					if (this.GetRoot() == Game.instance.plane)
					{
						Game.instance.battleUI.DisableBuff(BuffType.Power);
					}
				}
            }
        }

        /// <summary>
        /// Pauses the buff.
        /// </summary>
        public void PauseBuff()
        {
            // Pausing freezes only the timer in UpdateBuffTime and the UI countdown. The weapon
            // level is left to the buff that caused the pause.
            this.m_isPause = true;

            if (this.m_isFuryState)
            {
                Game.instance.battleUI.PauseBuff(BuffType.Fury);
            }
            else
            {
                Game.instance.battleUI.PauseBuff(BuffType.Power);
            }
        }

        /// <summary>
        /// Resumes the buff.
        /// </summary>
        public void ResumeBuff()
        {
            // Resuming reapplies this buff's weapon level, since another buff may have changed it
            // in the meantime.
            this.m_isPause = false;

            PlayerController player = this.parent as PlayerController;

            if (this.m_isFuryState)
            {
                player.SetWeaponLevel(PowerBuffController.FURY_POWER_WEAPON);
                Game.instance.battleUI.ResumeBuff(BuffType.Fury);
            }
            else
            {
                player.SetWeaponLevel(1);
                Game.instance.battleUI.ResumeBuff(BuffType.Power);
            }
        }

        /// <summary>
        /// Restarts the countdown and re-enables the UI entry with the full lifeTimeLimit. Unlike
        /// Initialize, it does not check the root.
        /// </summary>
        public void ResetBuffTime()
        {
            this.m_buffCurTime = 0f;

            if (this.m_isFuryState)
            {
                Game.instance.battleUI.EnableBuff(BuffType.Fury, lifeTimeLimit);
            }
            else
            {
                Game.instance.battleUI.EnableBuff(BuffType.Power, lifeTimeLimit);
            }
        }

        /// <summary>
        /// Adds time only while unpaused. For example, life_time 10 with 3 seconds paused ends
        /// after about 13 seconds of frames.
        /// </summary>
        public override void UpdateBuffTime(float deltaTime)
        {
            if (!this.m_isPause)
            {
                this.m_buffCurTime += deltaTime;
            }
        }

        /// <summary>
        /// deltaTime is not used. Expiry needs a value strictly greater than the limit.
        /// </summary>
        public override bool IsDead(float deltaTime)
        {
            return m_buffCurTime > lifeTimeLimit;
        }

        /// <summary>
        /// Kills the buff.
        /// </summary>
        private void KillBuff()
        {
            // The flag must be set before Destroy so that AfterDie skips restoring the weapon and
            // the slots.
            this.m_isKillbuff = true;
            this.Destroy();
        }
    } 
}
