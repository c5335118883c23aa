/*
 * An editor contract with LoadObject, CreateObject and a settable ResourceContext.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ICsObjectEditor
	{
		void LoadObject(object @object);

		void CreateObject();

		ResourceContext Context { get; set; }
	}
}
