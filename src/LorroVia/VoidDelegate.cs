namespace LorroVia
{
	/// <summary>
	/// A callback with no arguments, run when a step of the battle finishes.
	/// </summary>
	public delegate void VoidDelegate();
}
