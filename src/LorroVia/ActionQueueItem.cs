namespace LorroVia
{
	/// <summary>
	/// A delayed action waiting in Game's queue until its time comes.
	/// </summary>
	public class ActionQueueItem
	{
		public float time;
		public ActionData actionData;
		public EntityController parent;
		public EntityController targetEntity;
	}
}
