/*
 * Plays an entity's entrance over duration seconds. Init marks it as entering, or skips to the
 * next module when the entity disables entrances. Update interpolates position, scale and alpha by
 * elapsed-time progress. At progress 1 it fires entrance_finish, restores what it changed and
 * advances curModuleIndex.
 */
using UnityEngine;

namespace LorroVia
{
	public class EntranceModuleData : ModuleDataBase
	{
		public float duration;
		public bool scale_control = false;
		public bool fade_control = false;
		public bool smooth_finish = false;
		public float pos_x_move;
		public float pos_y_move;
		public bool follow_player = false;
        public bool ceasefire = false;

		public override void Init (ModuleController controller)
		{
			// A skipped entrance leaves isEntrance, disableCaluSpeed and ceasefire untouched.
			if (controller.parent.disable_entrance) {
				controller.finished = true;
				controller.parent.curModuleIndex++;
				return;
			}
			controller.parent.isEntrance = true;
			// Scripted movement sets disableCaluSpeed for the entrance. The finish branch clears
			// it under the same condition.
			if (pos_x_move != 0 || pos_y_move != 0 || follow_player)
				controller.parent.disableCaluSpeed = true;
			if (ceasefire)
				controller.parent.ceasefire = true;
		}
		public override void Update (ModuleController controller, float deltaTime)
		{
			float deltaT = Time.time - controller.startTime;
			float progress = deltaT / duration;
			if (progress >= 1) {
				controller.finished = true;
				controller.parent.DoTrigger ("entrance_finish");
                // For a boss, the player's plane gets ProBossAnimationAffterPlayerWeapon. So does
                // the friend plane, in double battles or the tower-defense weapon-experience event
                // stage.
                if (controller.parent.IsBooss())
                {
                    if (Game.instance.plane != null)
                        Game.instance.plane.ProBossAnimationAffterPlayerWeapon();
                    if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && Game.instance.friendPlane != null)
                    {
                        Game.instance.friendPlane.ProBossAnimationAffterPlayerWeapon();
                    }
                    if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.TOWER_DEFENSE && Game.instance.stageType == CONSTANT.STAGE_TYPE.SPECIAL_EVENT_WEAPON_EXPERIENCE && Game.instance.friendPlane != null)
                    {
                        Game.instance.friendPlane.ProBossAnimationAffterPlayerWeapon();
                    }
                }

                if (ceasefire)
                    controller.parent.ceasefire = false;
				controller.parent.isEntrance = false;
				if (pos_x_move != 0 || pos_y_move != 0 || follow_player)
					controller.parent.disableCaluSpeed = false;
				if (scale_control) {
					controller.parent.scale_collision = false;
					controller.parent.scale = Vector2.one;
				}
				if (fade_control)
					controller.parent.color.a = 1f;
				controller.parent.curModuleIndex ++;
			} else {
				if (smooth_finish)
					progress = Mathf.SmoothStep (0, 1, progress);
				// The path runs from startPostion to the end point plus the move offset. Following
				// uses the root's current position, or zero if root is null. Example: progress
				// 0.5, start (0,0), offset (100,0) and no follow give (50,0).
				if (pos_x_move != 0 || pos_y_move != 0 || follow_player) {
					Vector2 endPosition = Vector2.zero;
					if (follow_player) {
						EntityController parent = controller.parent.root;
						if (parent != null)
							endPosition = parent.position;
					} else
						endPosition = controller.startPostion;
					controller.parent.position = Vector2.Lerp (controller.startPostion, endPosition + new Vector2 (pos_x_move, pos_y_move), progress);
				}
				if (scale_control) {
					controller.parent.scale_collision = false;
					controller.parent.scale = Vector2.one * progress;
				}
				if (fade_control) {
					controller.parent.color.a = progress;
				}
			}
		}
	}
}
