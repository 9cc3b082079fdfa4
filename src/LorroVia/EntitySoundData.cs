/*
 * One named entity sound: id and volume, looping and stopping on action change by default.
 */
namespace LorroVia
{
	public class EntitySoundData
	{
		public string name;

		public string sound_id;

		public float volume = 1f;

		public bool stop_sound_when_act_change = true;

		public bool loop = true;
	}
}
