/*
 * Left and right spawner indices for the queen bee; CreateController is inherited.
 */
using UnityEngine;

namespace LorroVia
{
	public class QueenBeeControlData:ControlClass
	{
		public int left_spawn_index;
		public int right_spawn_index;
		public QueenBeeControlData()
		{
		}
	}
}
