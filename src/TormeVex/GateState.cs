namespace TormeVex
{
	/// <summary>
	/// The state a HideBarrier takes at Start: close shows its removable part, open hides it.
	/// </summary>
	public enum GateState {
		open,
		close
	}
}
