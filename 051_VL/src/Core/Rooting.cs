/*
 * Declares the two rooting actions and the delegate type used by IIDItem's RootingChanged event.
 */
namespace VL.Core
{
	public enum RootingAction
	{
		Rooted,
		ToBeUnrooted
	}

	public delegate void RootingChangedEventHandler(object sender, RootingChangedEventArgs args);
}
