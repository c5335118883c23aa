/*
 * Load accepts any object, so its type is only known at run time.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ILoadable
	{
		void Load(object @object);
	}
}
