namespace Garvanex.Shell.Views.DetailViews.UserGroupLdap
{
    public class LdapGroupView : GenericGroup.GenericGroupView<CentralServer.LdapUserGroup>
    {
    }
}
