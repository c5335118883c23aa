/*
 * Shows the audited event types from EventInfoMap as a check-box tree bound to an
 * IEventFilterViewModel, whose Events list holds the ticked types. Fill rebuilds the tree from the
 * view model, either as a flat list or under one node per class. Ticking in the tree adds or
 * removes types in Events. _filling guards both directions: ticks set by code do not re-enter
 * Tree_AfterCheck, and changes the tree makes to Events do not trigger a rebuild.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CentralServer.Audit;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Shared.Audit
{
    /// <summary>
    /// The audited event types (Events) that AuditEventsFilterView ticks, under their Classes when ShowClasses holds.
    /// </summary>
    public interface IEventFilterViewModel
    {
        IList<EventClass> Classes { get; }
        BindingList<EventType> Events { get; }
        bool ShowClasses { get; }
        /// <summary>
        /// When false, the whole tree is disabled.
        /// </summary>
        bool HasPolicies { get; }
    }

    public class AuditEventInfo
    {
        public AuditEventInfo( EventClass eventClass, string text )
        {
            EventClass = eventClass;
            Text = text;
        }

        public EventClass EventClass { get; private set; }
        public string Text { get; private set; }
    }

    public static class AuditEventHelpers
    {
        /// <summary>
        /// The event types that the console knows.
        /// </summary>
        public static readonly IDictionary<EventType, AuditEventInfo> EventInfoMap = new Dictionary<EventType, AuditEventInfo>
        {
            { EventType.SignIn, new AuditEventInfo( EventClass.UserActivity, Resources.EventType_SignIn ) },
            { EventType.SignOut, new AuditEventInfo( EventClass.UserActivity, Resources.EventType_SignOut ) },
            { EventType.SignInFailed, new AuditEventInfo( EventClass.Security, Resources.EventType_SignInFailed ) },
            { EventType.ObjectCreated, new AuditEventInfo( EventClass.Configuration, Resources.EventType_ObjectCreated ) },
            { EventType.ObjectChanged, new AuditEventInfo( EventClass.Configuration, Resources.EventType_ObjectChanged ) },
            { EventType.ObjectDeleted, new AuditEventInfo( EventClass.Configuration, Resources.EventType_ObjectDeleted ) },
            { EventType.ServerStarted, new AuditEventInfo( EventClass.SystemInformation, Resources.EventType_ServerStarted ) }
        };
    }

    /// <summary>
    /// Ticks the event types of an IEventFilterViewModel; ticking a class ticks all of its types.
    /// </summary>
    public class AuditEventsFilterView : UserControl
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
        private IEventFilterViewModel _viewModel;
        private bool _filling;

        public AuditEventsFilterView()
        {
            Controls.Add( _tree );
            _tree.AfterCheck += Tree_AfterCheck;
        }

        public object ViewModel
        {
            get { return _viewModel; }
            set
            {
                // Detaches from the old list first. A value that is not an IEventFilterViewModel
                // leaves _viewModel null, and the tree is left empty.
                if ( _viewModel != null ) _viewModel.Events.ListChanged -= Events_ListChanged;
                _viewModel = value as IEventFilterViewModel;
                if ( _viewModel != null ) _viewModel.Events.ListChanged += Events_ListChanged;
                Fill();
            }
        }

        private void Events_ListChanged( object sender, ListChangedEventArgs e )
        {
            // Changes made to Events from outside rebuild the tree.
            if ( !_filling ) Fill();
        }

        private void Fill()
        {
            _filling = true;
            _tree.Nodes.Clear();
            if ( _viewModel != null )
            {
                _tree.Enabled = _viewModel.HasPolicies;
                foreach ( EventClass eventClass in _viewModel.Classes )
                {
                    // Each node's Tag holds its event type, and its tick comes from whether Events
                    // contains that type; nodes follow the map's enumeration order.
                    TreeNode[] nodes = AuditEventHelpers.EventInfoMap.Where( x => x.Value.EventClass == eventClass )
                                                       .Select( x => new TreeNode( x.Value.Text ) { Tag = x.Key, Checked = _viewModel.Events.Contains( x.Key ) } )
                                                       .ToArray();
                    if ( !_viewModel.ShowClasses )
                    {
                        // The flat list takes the types of all classes, in the order of Classes.
                        _tree.Nodes.AddRange( nodes );
                    }
                    else if ( nodes.Length > 0 )
                    {
                        // The class text comes from the resource key "EventClass_" plus the class
                        // name. The class node's Tag stays null, which is how Tree_AfterCheck
                        // tells it apart, and it is ticked only when all of its children are.
                        string text = Resources.ResourceManager.GetString( "EventClass_" + eventClass, Resources.Culture );
                        _tree.Nodes.Add( new TreeNode( text, nodes ) { Checked = nodes.All( x => x.Checked ) } );
                    }
                }
                _tree.ExpandAll();
            }
            _filling = false;
        }

        private void Tree_AfterCheck( object sender, TreeViewEventArgs e )
        {
            // Setting node.Checked below raises AfterCheck again; the flag stops that recursion.
            if ( _filling ) return;
            _filling = true;
            if ( e.Node.Tag == null )
            {
                foreach ( TreeNode node in e.Node.Nodes )
                {
                    // Each child takes the class node's tick and is written to Events.
                    node.Checked = e.Node.Checked;
                    Apply( node );
                }
            }
            else
            {
                Apply( e.Node );
                // Recomputes the class tick. For example, in a class holding SignIn and SignOut,
                // ticking only SignIn leaves the class unticked, and ticking SignOut as well ticks
                // it.
                if ( e.Node.Parent != null ) e.Node.Parent.Checked = e.Node.Parent.Nodes.Cast<TreeNode>().All( x => x.Checked );
            }
            _filling = false;
        }

        private void Apply( TreeNode node )
        {
            var eventType = (EventType)node.Tag;
            // Adds only when the type is absent, so Events never holds a duplicate.
            if ( !node.Checked ) _viewModel.Events.Remove( eventType );
            else if ( !_viewModel.Events.Contains( eventType ) ) _viewModel.Events.Add( eventType );
        }
    }
}
