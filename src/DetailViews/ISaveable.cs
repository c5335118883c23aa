/*
 * The counterpart of ILoadable: Save accepts any object, typed only at run time.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ISaveable
	{
		void Save(object @object);
	}
}
