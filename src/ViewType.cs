/*
 * Enumerates the shell's views and attaches metadata to each member through attributes. Display
 * gives the caption, read as a key into Properties.Resources whenever ResourceType is set; View
 * names the view class; ImageType picks an image; RequiredPermission names an AdminPermissions
 * value, and RequiredFeature names a Feature value. Configuration entries come first, then event
 * and action entries, then monitoring entries, then two audit journals. There are 45 members with
 * no explicit numbers, so each one's value is its position.
 */
using CentralServer;
using Garvanex.Controls;
using Garvanex.Controls.Controls;
using Garvanex.Data;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Maps;
using Garvanex.Shell.Data;
using Garvanex.Shell.Views.MainView;
using Garvanex.Shell.Views.TableViews.Configuration.AccessControl;
using Garvanex.Shell.Views.TableViews.Configuration.Channels;
using Garvanex.Shell.Views.TableViews.Configuration.DataSources;
using Garvanex.Shell.Views.TableViews.Configuration.Devices;
using Garvanex.Shell.Views.TableViews.Configuration.ExternalServices;
using Garvanex.Shell.Views.TableViews.Configuration.FailoverClusters;
using Garvanex.Shell.Views.TableViews.Configuration.Layouts;
using Garvanex.Shell.Views.TableViews.Configuration.LayoutTemplates;
using Garvanex.Shell.Views.TableViews.Configuration.Maps;
using Garvanex.Shell.Views.TableViews.Configuration.Networks;
using Garvanex.Shell.Views.TableViews.Configuration.Organizations;
using Garvanex.Shell.Views.TableViews.Configuration.Recording;
using Garvanex.Shell.Views.TableViews.Configuration.Reports;
using Garvanex.Shell.Views.TableViews.Configuration.Servers;
using Garvanex.Shell.Views.TableViews.Configuration.Servers2;
using Garvanex.Shell.Views.TableViews.Configuration.SharedChannels;
using Garvanex.Shell.Views.TableViews.Configuration.UserButtons;
using Garvanex.Shell.Views.TableViews.Configuration.Users;
using Garvanex.Shell.Views.TableViews.Configuration.VideoWalls;
using Garvanex.Shell.Views.TableViews.Configuration.VisualGroups;
using Garvanex.Shell.Views.TableViews.EventsActions.Actions;
using Garvanex.Shell.Views.TableViews.EventsActions.Counters;
using Garvanex.Shell.Views.TableViews.EventsActions.EventActionRules;
using Garvanex.Shell.Views.TableViews.EventsActions.EventConditions;
using Garvanex.Shell.Views.TableViews.EventsActions.Events;
using Garvanex.Shell.Views.TableViews.EventsActions.EventSchedules;
using Garvanex.Shell.Views.TableViews.EventsActions.GlobalEvents;
using Garvanex.Shell.Views.TableViews.EventsActions.MailServers;
using Garvanex.Shell.Views.TableViews.EventsActions.Opc;
using System.ComponentModel.DataAnnotations;
using Garvanex.Shell.Views.TableViews.Audit.AuditJournalServers;
using Garvanex.Shell.Views.TableViews.Audit.AuditJournalUsers;

namespace Garvanex.Shell.Views
{
	/// <summary>
	/// Values follow declaration order: None is 0, Banner 1, Organizations 2, Opc 30 and
	/// MonitorServers 31; inserting a member anywhere but the end renumbers every member after it,
	/// which affects any place a ViewType is stored or compared as an integer.
	/// </summary>
	public enum ViewType
	{
		/// <summary>
		/// None and Banner give Display a literal Name with no ResourceType, so no resource lookup
		/// happens; both use ImageType.None and carry no RequiredPermission, while every later
		/// member carries one.
		/// </summary>
		[Display(Name = "")]
		[View(typeof(GarvanexXtraView))]
		[ImageType(ImageType.None)]
		None,

		/// <summary>
		/// Banner is the only member mapped to BannerView; None maps to GarvanexXtraView.
		/// </summary>
		[Display(Name = "")]
		[View(typeof(BannerView))]
		[ImageType(ImageType.None)]
		Banner,

		/// <summary>
		/// With ResourceType set, DisplayAttribute.GetName reads the static property named by Name
		/// from Properties.Resources, so a key with no matching resource property makes that call
		/// throw; Organizations needs the Folders permission and Folders feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Organizations")]
		[View(typeof(OrganizationsTableView))]
		[ImageType(ImageType.Organization)]
		[RequiredPermission(AdminPermissions.Folders)]
		[RequiredFeature(Feature.Folders)]
		Organizations,

		/// <summary>
		/// Networks is tied to Feature.Dvrr, a feature whose name differs from the entry's.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Networks")]
		[View(typeof(NetworksTableView))]
		[ImageType(ImageType.Network)]
		[RequiredPermission(AdminPermissions.Networks)]
		[RequiredFeature(Feature.Dvrr)]
		Networks,

		/// <summary>
		/// Servers and Servers2 share AdminPermissions.Servers and ImageType.Server and differ only
		/// in view type and resource key, so one permission value covers both.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Servers")]
		[View(typeof(ServersTableView))]
		[ImageType(ImageType.Server)]
		[RequiredPermission(AdminPermissions.Servers)]
		Servers,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Servers2")]
		[View(typeof(Servers2TableView))]
		[ImageType(ImageType.Server)]
		[RequiredPermission(AdminPermissions.Servers)]
		Servers2,

        /// <summary>
        /// ExternalServices takes the DeviceSources permission and feature; MonitorExternalServices
        /// further down reuses its resource key and the same feature.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_ExternalServices")]
        [View(typeof(ExternalServicesTableView))]
		[ImageType(ImageType.ExternalService)]
        [RequiredPermission(AdminPermissions.DeviceSources)]
        [RequiredFeature(Feature.DeviceSources)]
		ExternalServices,

		/// <summary>
		/// Users, Devices, Channels, SharedChannels, Recording and LayoutTemplates, like Servers
		/// and Servers2, have a RequiredPermission but no RequiredFeature attribute.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Users")]
		[View(typeof(UsersTableView))]
		[ImageType(ImageType.User)]
		[RequiredPermission(AdminPermissions.Users)]
		Users,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Devices")]
		[View(typeof(DevicesTableView))]
		[ImageType(ImageType.Device)]
		[RequiredPermission(AdminPermissions.Devices)]
		Devices,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Channels")]
		[View(typeof(ChannelsTableView))]
		[ImageType(ImageType.Channel)]
		[RequiredPermission(AdminPermissions.Channels)]
		Channels,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_SharedChannels")]
		[View(typeof(SharedChannelsTableView))]
		[ImageType(ImageType.SharedChannel)]
		[RequiredPermission(AdminPermissions.SharedChannels)]
		SharedChannels,

		/// <summary>
		/// DataSources pairs the DataSources permission with Feature.DataArchives.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_DataSources")]
		[View(typeof(DataSourcesTableView))]
		[ImageType(ImageType.DataSource)]
		[RequiredPermission(AdminPermissions.DataSources)]
		[RequiredFeature(Feature.DataArchives)]
		DataSources,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Recording")]
		[View(typeof(RecordingTableView))]
		[ImageType(ImageType.Recorder)]
		[RequiredPermission(AdminPermissions.Recorders)]
		Recording,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Maps")]
		[View(typeof(MapsTableView))]
		[ImageType(ImageType.Map)]
		[RequiredPermission(AdminPermissions.Maps)]
		[RequiredFeature(Feature.Maps)]
		Maps,

		/// <summary>
		/// FailoverClusters reuses AdminPermissions.Servers, the same value as Servers and
		/// Servers2, and adds its own FailoverClusters feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_FailoverClusters")]
		[View(typeof(FailoverClustersTableView))]
		[ImageType(ImageType.FailoverCluster)]
		[RequiredPermission(AdminPermissions.Servers)]
		[RequiredFeature(Feature.FailoverClusters)]
		FailoverClusters,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_LayoutTemplates")]
		[View(typeof(LayoutTemplatesTableView))]
		[ImageType(ImageType.LayoutTemplate)]
		[RequiredPermission(AdminPermissions.LayoutTemplates)]
		LayoutTemplates,

		/// <summary>
		/// Layouts needs Feature.Layouts, while LayoutTemplates just above has a permission only.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Layouts")]
		[View(typeof(LayoutsTableView))]
		[ImageType(ImageType.Layout)]
		[RequiredPermission(AdminPermissions.Layouts)]
		[RequiredFeature(Feature.Layouts)]
		Layouts,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_VideoWalls")]
		[View(typeof(VideoWallsTableView))]
		[ImageType(ImageType.VideoWall)]
		[RequiredPermission(AdminPermissions.VideoWalls)]
		[RequiredFeature(Feature.VideoWalls)]
		VideoWalls,

		/// <summary>
		/// VisualGroups is keyed to the ViewPreferences permission and the Preferences feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_VisualGroups")]
		[View(typeof(VisualGroupsTableView))]
		[ImageType(ImageType.VisualGroup)]
		[RequiredPermission(AdminPermissions.ViewPreferences)]
		[RequiredFeature(Feature.Preferences)]
		VisualGroups,

		/// <summary>
		/// UserButtons uses the TextureData permission and TextureData feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_UserButtons")]
		[View(typeof(UserButtonsTableView))]
		[ImageType(ImageType.UserButton)]
		[RequiredPermission(AdminPermissions.TextureData)]
		[RequiredFeature(Feature.TextureData)]
		UserButtons,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Reports")]
		[View(typeof(ReportsTableView))]
		[ImageType(ImageType.Report)]
		[RequiredPermission(AdminPermissions.Reports)]
		[RequiredFeature(Feature.Reports)]
		Reports,

        /// <summary>
        /// AccessControl uses the AccessControlDevices permission and feature; MonitorAccessControl
        /// reuses its resource key and feature with AdminPermissions.Monitor.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_AccessControl")]
        [View(typeof(AccessControlTableView))]
        [ImageType(ImageType.AccessControlDevice)]
        [RequiredPermission(AdminPermissions.AccessControlDevices)]
        [RequiredFeature(Feature.AccessControlDevices)]
        AccessControl,

		/// <summary>
		/// From EventActionRules through Opc, every entry requires AdminPermissions.Events and
		/// Feature.Events, except MailServers, which uses the MailServers permission and the
		/// MailServer feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_EventActionRules")]
		[View(typeof(EventActionRulesTableView))]
		[ImageType(ImageType.EventActionRule)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		EventActionRules,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Events")]
		[View(typeof(EventsTableView))]
		[ImageType(ImageType.Event)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		Events,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Actions")]
		[View(typeof(ActionsTableView))]
		[ImageType(ImageType.Action)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		Actions,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_GlobalEvents")]
		[View(typeof(GlobalEventsTableView))]
		[ImageType(ImageType.GlobalEvent)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		GlobalEvents,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Counters")]
		[View(typeof(CountersTableView))]
		[ImageType(ImageType.Counter)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		Counters,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_EventConditions")]
		[View(typeof(EventConditionsTableView))]
		[ImageType(ImageType.EventCondition)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		EventConditions,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_EventSchedules")]
		[View(typeof(EventSchedulesTableView))]
		[ImageType(ImageType.EventSchedule)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		EventSchedules,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MailServers")]
		[View(typeof(MailServersTableView))]
		[ImageType(ImageType.MailServer)]
		[RequiredPermission(AdminPermissions.MailServers)]
		[RequiredFeature(Feature.MailServer)]
		MailServers,

		/// <summary>
		/// Opc carries two RequiredFeature attributes, Events and OpcServer, so RequiredFeature is
		/// declared with AllowMultiple, since C# rejects a repeated attribute otherwise.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Opc")]
		[View(typeof(OpcTableView))]
		[ImageType(ImageType.OpcServer)]
		[RequiredPermission(AdminPermissions.Events)]
		[RequiredFeature(Feature.Events)]
		[RequiredFeature(Feature.OpcServer)]
		Opc,

		/// <summary>
		/// Monitoring view types are written with TableViews.Monitoring-qualified names because the
		/// using directives already import configuration classes with the same names, such as
		/// ServersTableView, DevicesTableView and ChannelsTableView; a bare name would bind to
		/// those. MonitorServers through MonitorUserSessions need only AdminPermissions.Monitor,
		/// with no feature.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorServers")]
		[View(typeof(TableViews.Monitoring.Servers.ServersTableView))]
		[ImageType(ImageType.Server)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorServers,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorDevices")]
		[View(typeof(TableViews.Monitoring.Devices.DevicesTableView))]
		[ImageType(ImageType.Device)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorDevices,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorChannels")]
		[View(typeof(TableViews.Monitoring.Channels.ChannelsTableView))]
		[ImageType(ImageType.Channel)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorChannels,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorTracks")]
		[View(typeof(TableViews.Monitoring.Tracks.TracksTableView))]
		[ImageType(ImageType.Track)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorTracks,

		/// <summary>
		/// MonitorArchiveStats uses ImageType.DataSourceStats, which no other member uses.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorArchiveStats")]
		[View(typeof(TableViews.Monitoring.ArchiveStats.ArchiveStatsTableView))]
		[ImageType(ImageType.DataSourceStats)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorArchiveStats,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorStorages")]
		[View(typeof(TableViews.Monitoring.Storages.StoragesTableView))]
		[ImageType(ImageType.Storage)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorStorages,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorUserSessions")]
		[View(typeof(TableViews.Monitoring.UserSessions.UserSessionsTableView))]
		[ImageType(ImageType.User)]
		[RequiredPermission(AdminPermissions.Monitor)]
		MonitorUserSessions,

		/// <summary>
		/// From MonitorVideoWalls through MonitorAccessControl, each entry repeats its
		/// configuration counterpart's feature: VideoWalls, DeviceSources, Reports and
		/// AccessControlDevices.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_MonitorVideoWalls")]
		[View(typeof(TableViews.Monitoring.VideoWalls.VideoWallsTableView))]
		[ImageType(ImageType.VideoWall)]
		[RequiredPermission(AdminPermissions.Monitor)]
		[RequiredFeature(Feature.VideoWalls)]
		MonitorVideoWalls,

		/// <summary>
		/// MonitorExternalServices and MonitorReports reuse the ViewType_ExternalServices and
		/// ViewType_Reports keys, so each gets the same caption as its configuration entry, and
		/// only the View type tells the two apart.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_ExternalServices")]
		[View(typeof(TableViews.Monitoring.ExternalServices.ExternalServicesTableView))]
		[ImageType(ImageType.ExternalService)]
		[RequiredPermission(AdminPermissions.Monitor)]
		[RequiredFeature(Feature.DeviceSources)]
		MonitorExternalServices,

		[Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Reports")]
		[View(typeof(TableViews.Monitoring.Reports.ReportsTableView))]
		[ImageType(ImageType.Report)]
		[RequiredPermission(AdminPermissions.Monitor)]
		[RequiredFeature(Feature.Reports)]
		MonitorReports,

        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_AccessControl")]
        [View(typeof(TableViews.Monitoring.AccessControl.AccessControlTableView))]
        [ImageType(ImageType.AccessControlDevice)]
        [RequiredPermission(AdminPermissions.Monitor)]
        [RequiredFeature(Feature.AccessControlDevices)]
        MonitorAccessControl,

        /// <summary>
        /// MonitorOpc carries the same permission and both features as the configuration Opc entry,
        /// shares its ViewType_Opc resource key, and maps to OpcClientTableView.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_Opc")]
        [View(typeof(TableViews.Monitoring.Opc.OpcClientTableView))]
        [ImageType(ImageType.OpcServer)]
        [RequiredPermission(AdminPermissions.Events)]
        [RequiredFeature(Feature.Events)]
        [RequiredFeature(Feature.OpcServer)]
        MonitorOpc,

        /// <summary>
        /// The two audit entries need AdminPermissions.Audit and no feature; their view classes
        /// come from the imported Audit namespaces, so no qualification is needed.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_AuditJournalServers")]
        [View(typeof(AuditJournalServersTableView))]
        [ImageType(ImageType.Server)]
        [RequiredPermission(AdminPermissions.Audit)]
		AuditJournalServers,

        /// <summary>
        /// AuditJournalUsers is last with value 44, so adding members after it is the only change
        /// that renumbers nothing.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ViewType_AuditJournalUsers")]
        [View(typeof(AuditJournalUsersTableView))]
        [ImageType(ImageType.User)]
        [RequiredPermission(AdminPermissions.Audit)]
		AuditJournalUsers
	}
}
