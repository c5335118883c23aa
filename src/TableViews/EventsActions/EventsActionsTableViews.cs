/*
 * Nine tables for the events-and-actions part of the configuration. Each one is a
 * ResourceTableView that passes exactly one server object kind to its base constructor. Because
 * only one kind is given, none of these tables gets per-kind filter boxes. Each still shows the
 * Title and Kind columns that ResourceTableView adds. It offers a New action only when its kind
 * allows creation and has a default editor view.
 */
using CentralServer;

namespace Garvanex.Shell.Views.TableViews.EventsActions.Actions
{
    public class ActionsTableView : ResourceTableView
    {
        public ActionsTableView() : base( CSObjectTypes.Action )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.Counters
{
    public class CountersTableView : ResourceTableView
    {
        /// <summary>
        /// Counters are listed from the SoftwareCounter object kind.
        /// </summary>
        public CountersTableView() : base( CSObjectTypes.SoftwareCounter )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.EventActionRules
{
    public class EventActionRulesTableView : ResourceTableView
    {
        public EventActionRulesTableView() : base( CSObjectTypes.Rule )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.EventConditions
{
    public class EventConditionsTableView : ResourceTableView
    {
        public EventConditionsTableView() : base( CSObjectTypes.EventCondition )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.Events
{
    public class EventsTableView : ResourceTableView
    {
        public EventsTableView() : base( CSObjectTypes.Event )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.EventSchedules
{
    public class EventSchedulesTableView : ResourceTableView
    {
        public EventSchedulesTableView() : base( CSObjectTypes.EventSchedule )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.GlobalEvents
{
    public class GlobalEventsTableView : ResourceTableView
    {
        public GlobalEventsTableView() : base( CSObjectTypes.GlobalEvent )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.MailServers
{
    public class MailServersTableView : ResourceTableView
    {
        public MailServersTableView() : base( CSObjectTypes.MailServer )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.EventsActions.Opc
{
    public class OpcTableView : ResourceTableView
    {
        /// <summary>
        /// Lists OPC client objects for editing; OpcClientTableView under Monitoring shows the same
        /// kind together with its state.
        /// </summary>
        public OpcTableView() : base( CSObjectTypes.OpcClient )
        {
        }
    }
}
