/*
 * Picks candidates from a weighted list in the entity's control data, spawns each pick through
 * SpawnerController, then removes itself after its first update. Initialize runs count selection
 * passes. Each pass filters the full candidate list by a condition tied to the entity's x position
 * or by a no-repeat rule, then draws one candidate by weight. A single-pick selector stores its
 * choice on the parent so a later selector with the same id skips that random candidate. A
 * multi-pick selector skips random candidates it already picked in earlier passes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
	public class EntitySelectorController : EntityController
	{
		public EntitySelectorController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void Initialize ()
		{
			base.Initialize();
			
			// -1 means no earlier pick is stored; it never matches a list index, so no candidate
			// is skipped as a repeat.
			int preSelectorIndex = (this.parent != null && this.parent.preSelectorIndexs.ContainsKey(info.id)) ? this.parent.preSelectorIndexs[info.id] : -1;
			
			int count = (this.info.controlInfo as EntitySelectorControlData).count;
			List<CandidateData> candidates = (this.info.controlInfo as EntitySelectorControlData).candidate_list;
			int candidatesCount = candidates.Count;
			
			HashSet<CandidateData> usedCandidates = new HashSet<CandidateData>();
			for (int i = 0; i < count; i++)
			{
				float weightSum = 0;
				List<CandidateData> ca = new List<CandidateData>();
				for (int j = 0; j < candidatesCount; j++)
				{
					CandidateData c = candidates[j];
					// Only these four condition strings are eligible, so a candidate with any
					// other condition is never picked. Left and right split at half of
					// standardWidth, and middle takes the central third; with a width of 900,
					// middle accepts x in [300, 600).
					if (c.condition != "pos_x_left" && c.condition != "pos_x_right" && c.condition != "pos_x_middle" && c.condition != "random") continue;
					if (c.condition == "pos_x_left" && this.position.x >= Game.standardWidth / 2f) continue;
					if (c.condition == "pos_x_right" && this.position.x < Game.standardWidth / 2f) continue;
					if (c.condition == "pos_x_middle" && (this.position.x < Game.standardWidth / 3f || this.position.x >= (Game.standardWidth / 3f) * 2f)) continue;
					// Only random candidates are subject to the no-repeat rule.
					if (c.condition == "random" && ((count == 1 && preSelectorIndex == j) || (count > 1 && usedCandidates.Contains(c)))) continue;
					
					weightSum += c.weight;
					ca.Add(c);
				}
				
				// r falls in [0, weightSum), and the cumulative loop picks the first candidate
				// whose running total reaches r. With weights 1 and 3 and r = 2.0, the totals are
				// 1 then 4, so the second candidate is picked. If no candidate passed the filter,
				// nothing is spawned in this pass.
				float r = weightSum * (float)random.NextDouble();
				
				// The filtered size is kept apart from candidatesCount, so later outer passes
				// still scan every entry of the full list.
				int filteredCount = ca.Count;
				weightSum = 0;
				for (int j = 0; j < filteredCount; j++)
				{
					CandidateData c = ca[j];
					
					weightSum += c.weight;
					if (weightSum >= r)
					{
						if (count > 1)
						{
							usedCandidates.Add(c);
						}
						else if (this.parent != null)
						{
							// The stored index is the candidate's position in the full list, matching
							// the check at the top.
							this.parent.preSelectorIndexs[info.id] = candidates.IndexOf(c);
						}
						CreateEntity(c);
						break;
					}
				}
			}
		}
		
		void CreateEntity(CandidateData v)
		{
			// The parent is passed as the spawning owner when there is one, otherwise this
			// selector; every placement and attachment option comes straight from the candidate.
			SpawnerController.Spawn(this.parent != null ? this.parent : this, null, initTime, v.template_id, v.bone, v.use_root_pos, v.use_entity_pos, v.use_entity_pos_x, v.use_entity_rot, v.use_entity_spin_angle, v.use_entity_speed, v.pos_x, v.pos_x_var, v.pos_y, v.pos_y_var, v.rot, v.rot_var, v.spin_angle, v.spin_angle_var, v.attach_to_player, v.attach_to_maker, v.attach_to_last_attack_entity, v.use_random_offset_by_collidee, v.use_random_offset_by_collider, v.generate_count_per_spawn, v.spawn_angle, v.disable_entrance, v.sync_y_with_master, v.sync_rot_with_master, v.sync_scale_with_master, v.use_maker_render);
		}
		
		/// <summary>
		/// All spawning happens in Initialize, so the selector destroys itself on its first update.
		/// </summary>
		protected override void AfterUpdate ()
		{
			Destroy();
		}
	}
}
