/*
 * Exposes an ICsObjectEditor; IGarvanexObjectViewModel inherits this and ICsObjectEditor both.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public interface ICsObjectEditorProvider
	{
		ICsObjectEditor CsObjectEditor { get; }
	}
}
