/*
 * One combo step, naming the entity template it uses.
 */
namespace LorroVia
{
	public class ComboData
	{
		public string template_id;
	}
}
