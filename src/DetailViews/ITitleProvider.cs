/*
 * Exposes a Title string through a getter, with no setter declared.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ITitleProvider
	{
		string Title { get; }
	}
}
