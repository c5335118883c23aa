/*
 * Select takes an untyped object, so any reference type fits there.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ISelector
	{
		void Select(object @object);
	}
}
