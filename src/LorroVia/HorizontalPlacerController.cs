/*
 * Places the entity at a fixed fraction of the screen width on initialization and keeps its y.
 */
using UnityEngine;

namespace LorroVia
{
	public class HorizontalPlacerController : EntityController
	{
		public HorizontalPlacerController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void Initialize ()
		{
			HorizontalPlacerControlData cdata = this.profile.controlInfo as HorizontalPlacerControlData;
			// A horizontal_rate of 0.25 with standardWidth 800 gives x = 200.
			this.position = new Vector2(Game.standardWidth * cdata.horizontal_rate, position.y);
			
		}
	}
}
