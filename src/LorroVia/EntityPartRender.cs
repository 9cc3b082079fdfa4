using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// An effect attached to a bone of an entity's model: the effect object, the bone it follows
	/// (null: the model's root), and the part's settings.
	/// </summary>
	public class EntityPartRender
	{
		public EntityPartData data;
		public Transform effect;
		public Spine.Bone bone;
		/// <summary>
		/// 0 for a plain part, 1 for a gas flame and 2 for a wing, which show by level.
		/// </summary>
		public int kind;
		/// <summary>
		/// Whether the effect sits in the model's layer, following its bone, rather than under the
		/// model.
		/// </summary>
		public bool inWorld;
	}
}
