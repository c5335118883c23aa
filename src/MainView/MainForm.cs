/*
 * Builds the main window from the ViewType enum. Each value's attributes, read by reflection on
 * its enum field, supply its required permission and features, icon type, display name and view
 * class. The constructor lists the allowed values, and selecting one calls Show, which disposes
 * the current content and creates the view class through its parameterless constructor. BannerView
 * reads the user and server address from Globals.CurrentSession, so that must be set before the
 * form is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Data;
using Garvanex.Shell.Helpers;

namespace Garvanex.Shell.Views.MainView
{
    /// <summary>
    /// The main window: the banner on top, the views that the user may open on the left, the selected one beside them.
    /// </summary>
    public class MainForm : Form
    {
        private readonly ListView _views = new ListView
        {
            Dock = DockStyle.Left, Width = 240, View = View.SmallIcon, MultiSelect = false, HideSelection = false,
            SmallImageList = new ImageList()
        };
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };

        public MainForm( ICollection<AdminPermissions> permissions, ICollection<Feature> features )
        {
            Text = Application.ProductName;
            Width = 1100;
            Height = 700;
            // WinForms docks the last-added control first, so the banner takes the top, the list
            // takes the left side below it, and the content fills the rest; reordering these calls
            // changes the layout.
            Controls.Add( _content );
            Controls.Add( _views );
            Controls.Add( new BannerView { Dock = DockStyle.Top, Height = 32 } );
            _views.Columns.Add( string.Empty, 220 );
            // Every listed value needs ImageType and Display attributes on its enum field.
            foreach ( ViewType viewType in Enum.GetValues( typeof( ViewType ) ).Cast<ViewType>().Where( x => IsAllowed( x, permissions, features ) ) )
            {
                FieldInfo field = typeof( ViewType ).GetField( viewType.ToString() );
                string key = viewType.ToString();
                // The enum name serves both as the image key and as the item's image key, which
                // ties each item to its icon.
                _views.SmallImageList.Images.Add( key, ImageHelper.GetImage16( field.GetCustomAttribute<ImageTypeAttribute>().ImageType ) );
                _views.Items.Add( new ListViewItem( field.GetCustomAttribute<DisplayAttribute>().GetName(), key ) { Tag = viewType } );
            }
            _views.SelectedIndexChanged += ( s, e ) =>
            {
                // The event also fires when the selection is cleared, so only a single selected
                // item opens a view.
                if ( _views.SelectedItems.Count == 1 ) Show( (ViewType)_views.SelectedItems[0].Tag );
            };
        }

        public IEnumerable<ViewType> ViewTypes
        {
            get { return _views.Items.Cast<ListViewItem>().Select( x => (ViewType)x.Tag ); }
        }

        /// <summary>
        /// A view is listed when the user holds its RequiredPermission and the licence every RequiredFeature;
        /// one without a RequiredPermission (None, the banner) is not listed.
        /// </summary>
        public static bool IsAllowed( ViewType viewType, ICollection<AdminPermissions> permissions, ICollection<Feature> features )
        {
            FieldInfo field = typeof( ViewType ).GetField( viewType.ToString() );
            var permission = field.GetCustomAttribute<RequiredPermissionAttribute>();
            // All over an empty set is true, so a view with no RequiredFeature needs only the
            // permission.
            return permission != null && permissions.Contains( permission.Permission )
                   && field.GetCustomAttributes<RequiredFeatureAttribute>().All( x => features.Contains( x.Feature ) );
        }

        public void Show( ViewType viewType )
        {
            // ToList copies the controls first, since disposing a child removes it from the
            // collection being iterated.
            foreach ( Control old in _content.Controls.Cast<Control>().ToList() )
            {
                old.Dispose();
            }
            // The ViewAttribute type must be a Control with a public parameterless constructor.
            var view = (Control)Activator.CreateInstance( typeof( ViewType ).GetField( viewType.ToString() ).GetCustomAttribute<ViewAttribute>().ViewType );
            view.Dock = DockStyle.Fill;
            _content.Controls.Add( view );
        }
    }

    /// <summary>
    /// The header: who is signed in, to which server.
    /// </summary>
    public class BannerView : GarvanexXtraView
    {
        public BannerView()
        {
            AdminSession session = Globals.CurrentSession.DataManager.AdminSession;
            Controls.Add( new Label
            {
                Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Text = string.Format( Properties.Resources.BannerView_SignedIn_Format, session.CurrentUser.Title, session.Address )
            } );
        }
    }
}
