/*
 * Left and right spawner indices for the queen bee boss; CreateController is inherited.
 */
using UnityEngine;

namespace LorroVia
{
	public class QueenBeeBossControlData:ControlClass
	{
		public int left_spawn_index;
		public int right_spawn_index;
		public QueenBeeBossControlData()
		{
		}
	}
}
