/*
 * Plane control data holding four pet offset pairs and four edge positions; CreateController
 * builds a PlaneController. Its GetAssetIds override adds nothing beyond the base class.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LorroVia
{
	public class PlaneControlData : ControlClass
	{
		public float pet1_pos_x;
		public float pet1_pos_y;
		public float pet2_pos_x;
		public float pet2_pos_y;
		public float pet3_pos_x;
		public float pet3_pos_y;
		public float pet4_pos_x;
		public float pet4_pos_y;
		public float pos_left;
		public float pos_right;
		public float pos_top;
		public float pos_bottom;

		public PlaneControlData()
		{
		}

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
		}

		/// <summary>
		/// Returns the pet offsets in order, with index i holding pet i+1's x and y.
		/// </summary>
		public Vector2[] GetOffests()
		{
			return new Vector2[]
			{
				new Vector2(pet1_pos_x, pet1_pos_y),
				new Vector2(pet2_pos_x, pet2_pos_y),
				new Vector2(pet3_pos_x, pet3_pos_y),
				new Vector2(pet4_pos_x, pet4_pos_y)
			};
		}

		public override EntityController CreateController(EntityData v)
		{
			return new PlaneController(v);
		}
	}
}
