/*
 * Shield buff settings (lifetime, damage multiplier, uniqueness, res type, and times defaulting to
 * 1) that build a ShieldBuffController.
 */
using UnityEngine;
namespace LorroVia
{
	public class ShieldBuffControlData : ControlClass
	{
		public float life_time;
		public float damage_multiplier;
		public bool unique;
		public int res_type;
		public int times = 1;

		public ShieldBuffControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new ShieldBuffController(v);
		}
	}
}
