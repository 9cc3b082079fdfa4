/*
 * At Init, attaches an entity to its maker when attach_to_maker is set, and advances
 * curModuleIndex.
 */
using UnityEngine;

namespace LorroVia
{
	public class FollowModuleData : ModuleDataBase
	{
		public bool attach_to_maker = true;
		
		public override void Init (ModuleController controller)
		{
			controller.parent.curModuleIndex ++;
			if (attach_to_maker)
				controller.parent.AttachTo (controller.parent.parent, false);
		}
	}
}
