/*
 * One flag for showing an effect when damaged; CreateController is inherited.
 */
using UnityEngine;

namespace LorroVia
{
	public class RavenWeaponControlData:ControlClass
	{
		public bool show_effect_on_damaged;
		public RavenWeaponControlData()
		{
		}
	}
}
