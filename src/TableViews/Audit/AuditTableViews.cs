using CentralServer;

namespace Garvanex.Shell.Views.TableViews.Audit.AuditJournalServers
{
    public class AuditJournalServersTableView : ResourceTableView
    {
        public AuditJournalServersTableView() : base( CSObjectTypes.Server )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Audit.AuditJournalUsers
{
    public class AuditJournalUsersTableView : ResourceTableView
    {
        public AuditJournalUsersTableView() : base( CSObjectTypes.User )
        {
        }
    }
}
