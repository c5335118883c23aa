/*
 * Has the single member Default, value 0, which every default(PageGroupType) equals.
 */
namespace Garvanex.Shell.Views.DetailViews
{
	public enum PageGroupType
	{
		Default
	}
}
