/*
 * Base for module data, with empty virtual hooks for asset collection, Init, per-frame Update and
 * Destory that subclasses override.
 */
using System.Collections.Generic;
namespace LorroVia
{
	public class ModuleDataBase
	{
		public virtual void GetAssetIds (List<string> result, HashSet<EntityData> callStack)
		{
		}
		public virtual void Init (ModuleController module)
		{
		}
		public virtual void Update (ModuleController module, float deltaTime)
		{
		}
		public virtual void Destory (ModuleController module)
		{
			
		}
	}
}
