/*
 * Puffer idle and charging durations; CreateController is inherited, not overridden.
 */
using UnityEngine;

namespace LorroVia
{
	public class PufferControlData:ControlClass
	{
		public float idle_duration;
		public float charging_duration;
		public PufferControlData()
		{
		}
	}
}
