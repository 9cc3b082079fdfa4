namespace LorroVia
{
	/// <summary>
	/// The states a mini golem goes through: it waits, drops, slows down once hurt enough, then dives.
	/// </summary>
	public enum GolemStatus
	{
		Waiting,
		Droping,
		Decreasing,
		Diving
	}
}
