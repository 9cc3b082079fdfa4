/*
 * Weapon settings, a power-up flag and a weapon index, passed to the BasicWeaponController it
 * creates.
 */
namespace LorroVia
{
	public class BasicWeaponControlData : ControlClass
	{
		public bool power_up;

		public int weaponIndex;

		public override EntityController CreateController(EntityData v)
		{
			return new BasicWeaponController(v);
		}
	}
}
