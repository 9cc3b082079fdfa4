/*
 * Adds nothing, so it keeps ControlClass behaviour: a plain EntityController and module-only asset
 * collection.
 */
namespace LorroVia
{
	public class BabySuccubusControlData : ControlClass
	{
	}
}
