/*
 * Bouncing-projectile settings, a radius and nested projectile data, tagged with the
 * "bouncing_projectile" type.
 */
namespace LorroVia
{
	public class BouncingProjControlData : ControlClass
	{
		public float radius;

		public ProjectileControlData projectile_data;

		public BouncingProjControlData()
		{
			type = "bouncing_projectile";
		}
	}
}
