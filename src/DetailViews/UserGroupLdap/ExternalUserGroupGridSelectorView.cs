/*
 * Grid picker for external user groups that shows a single title column of width 200 and lets only
 * one row be selected at a time.
 */
using CentralServer;
using Garvanex.Controls.Grids.Heplers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.Common;

namespace Garvanex.Shell.Views.DetailViews.UserGroupLdap
{
    public class ExternalUserGroupGridSelectorView : GridSelectorViewBase<ExternalUserGroup>
    {
        public ExternalUserGroupGridSelectorView()
        {
            GridViewBinder.AddColumn(c => c.NewColumn<ExternalUserGroup>(GridColumnType.General, Resources.DetailViewName2,
                200, x => x.Title));

            _gridView.SingleSelect();
        }
    }
}
