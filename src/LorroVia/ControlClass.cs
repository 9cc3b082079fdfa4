/*
 * Base of every control configuration: a type tag and an optional module list. GetAssetIds appends
 * the assets of each module and does nothing when the list is null; subclasses call it first, then
 * add their own templates. CreateController returns a plain EntityController unless a subclass
 * overrides it.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class ControlClass
	{
		public string type;

		public List<ModuleDataBase> module_list;

		public virtual void GetAssetIds(List<string> result, HashSet<EntityData> entitys)
		{
			if (module_list == null)
			{
				return;
			}
			foreach (ModuleDataBase item in module_list)
			{
				item.GetAssetIds(result, entitys);
			}
		}

		public virtual EntityController CreateController(EntityData v)
		{
			return new EntityController(v);
		}
	}
}
