/*
 * Puffer bubble spawn settings; CreateController comes from ControlClass, since none is
 * overridden.
 */
using UnityEngine;

namespace LorroVia
{
	public class PufferBubbleControlData:ControlClass
	{
		public int spawn_duration;
		public int spawn_index;
		public PufferBubbleControlData()
		{
		}
	}
}
