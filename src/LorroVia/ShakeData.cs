/*
 * Shake settings; on_damaged is on and on_attack off by default.
 */
using UnityEngine;

namespace LorroVia
{
	public class ShakeData
	{
		public float frequency=10, amplitude=1.2f, duration=0.1f, angle=0;
		public bool on_damaged = true;
        public bool on_attack = false;
	}
}
