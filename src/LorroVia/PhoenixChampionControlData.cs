/*
 * Fire cooldown and timing settings, tagged "phoenix_champion"; it gets a plain EntityController.
 */
namespace LorroVia
{
	public class PhoenixChampionControlData : ControlClass
	{
		public float fire_cooltime;

		public float fire_time;

		public float fire_time_spawner_indices;

		public PhoenixChampionControlData()
		{
			type = "phoenix_champion";
		}
	}
}
