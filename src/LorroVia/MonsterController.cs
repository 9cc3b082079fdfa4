/*
 * Defines a monster entity that adds no behaviour to EntityController.
 */
using UnityEngine;

namespace LorroVia
{
	public class MonsterController : EntityController
	{
		public MonsterController( EntityData entityData ) : base( entityData )
		{
		}
	}
}
