/*
 * Hosts an object editor's pages. OnLoad lists each ViewInfos entry with its text and icon, and
 * selecting an item calls ShowPage. ShowPage builds the page through its Activator once, gives it
 * a view model if it lacks one, hands that page view model to the object view model, and brings
 * the page to the front. The object view model can also switch pages through ActiveViewChanged,
 * which selects the matching list item. ObjectEditorForm puts such a view in a dialog whose
 * buttons run the view model's commands, and Edit creates, loads and shows one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews
{
    /// <summary>
    /// An object editor: its pages listed with their text and icon, each built by its Activator when first shown
    /// and handed, with its view model, to the editor's view model.
    /// </summary>
    public class CSGarvanexObjectView : GarvanexXtraView
    {
        private readonly ListView _pageList = new ListView
        {
            Dock = DockStyle.Left, Width = 180, View = View.List, MultiSelect = false, HideSelection = false,
            SmallImageList = new ImageList()
        };
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// Pages built so far, by type; each is built once and reused on later visits.
        /// </summary>
        private readonly Dictionary<PageViewType, Control> _views = new Dictionary<PageViewType, Control>();

        public CSGarvanexObjectView()
        {
            ViewInfos = new Dictionary<PageViewType, ViewInfo>();
            // The content panel is added before the list so that the left-docked list takes its
            // edge first and the panel fills the rest.
            Controls.Add( _content );
            Controls.Add( _pageList );
            _pageList.SelectedIndexChanged += ( s, e ) =>
            {
                if ( _pageList.SelectedItems.Count == 1 ) ShowPage( (PageViewType)_pageList.SelectedItems[0].Tag );
            };
            // Selects the list item for the page the view model makes active, which shows that
            // page through SelectedIndexChanged. Single requires exactly one listed item of that
            // type.
            ViewModelBinding += ( s, e ) => ObjectViewModel.ActiveViewChanged += ( s2, e2 ) =>
                _pageList.Items.Cast<ListViewItem>().Single( x => (PageViewType)x.Tag == e2.PageViewType ).Selected = true;
        }

        public IDictionary<PageViewType, ViewInfo> ViewInfos { get; private set; }

        public IGarvanexObjectViewModel ObjectViewModel
        {
            get { return ViewModel as IGarvanexObjectViewModel; }
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            foreach ( var info in ViewInfos )
            {
                // Images are keyed by the page type's name, which the list item also uses as its
                // image key. A blank 16 by 16 bitmap is added when a page has no image, so every
                // item's key exists.
                _pageList.SmallImageList.Images.Add( info.Key.ToString(), info.Value.Image ?? new System.Drawing.Bitmap( 16, 16 ) );
                _pageList.Items.Add( new ListViewItem( info.Value.Text, info.Key.ToString() ) { Tag = info.Key } );
            }
            // Selecting the first page raises SelectedIndexChanged, which shows that page.
            if ( _pageList.Items.Count > 0 ) _pageList.Items[0].Selected = true;
        }

        /// <summary>
        /// Builds the page when it is first shown. A page view without a view model gets one of its ViewModelType.
        /// </summary>
        public Control ShowPage( PageViewType pageViewType )
        {
            Control view;
            if ( !_views.TryGetValue( pageViewType, out view ) )
            {
                _views[pageViewType] = view = ViewInfos[pageViewType].Activator();
                var wrapper = view as ViewWrapper;
                // The activator may return a ViewWrapper around the page view; in that case the
                // wrapped view holds the view model.
                var pageView = ( wrapper != null ? wrapper.View : view ) as GarvanexXtraView;
                if ( pageView != null && pageView.ViewModel == null && pageView.ViewModelType != null )
                {
                    pageView.ViewModel = Activator.CreateInstance( pageView.ViewModelType );
                }
                var page = pageView == null ? null : pageView.ViewModel as IGarvanexPageViewModel;
                if ( page != null && ObjectViewModel != null )
                {
                    // Each page view model is passed on its own, in a one-entry dictionary, when
                    // its page is first built.
                    ObjectViewModel.InitializePages( new Dictionary<PageViewType, IGarvanexPageViewModel> { { pageViewType, page } } );
                }
                view.Dock = DockStyle.Fill;
                _content.Controls.Add( view );
            }
            // Built pages stay in the panel; bringing one to the front hides the others behind it.
            view.BringToFront();
            return view;
        }
    }

    /// <summary>
    /// A details page: its fields go on Panel, inside a scrolling area.
    /// </summary>
    public class DetailPageView : GarvanexXtraView
    {
        public DetailPageView()
        {
            ScrollableControl = new ScrollableControl { Dock = DockStyle.Fill, AutoScroll = true };
            // Docked at the top with AutoSize, the panel grows with its fields, and the scrolling
            // area scrolls once the panel is taller than the view.
            Panel = new DetailPanel { Dock = DockStyle.Top, AutoSize = true };
            ScrollableControl.Controls.Add( Panel );
            Controls.Add( ScrollableControl );
        }

        public ScrollableControl ScrollableControl { get; private set; }
        public DetailPanel Panel { get; private set; }

        public class DetailPanel : Panel, ISupportInitialize
        {
            /// <summary>
            /// Both methods do nothing; the panel only offers the ISupportInitialize interface.
            /// </summary>
            public void BeginInit()
            {
            }

            public void EndInit()
            {
            }
        }
    }

    /// <summary>
    /// The dialog that shows an object editor with OK, Cancel and Apply.
    /// </summary>
    public class ObjectEditorForm : Form
    {
        public ObjectEditorForm( CSGarvanexObjectView view )
        {
            var viewModel = view.ObjectViewModel;
            Text = viewModel.GetDisplayName();
            Width = 760;
            Height = 520;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // With right-to-left flow, the first button added sits rightmost, so the row reads OK,
            // Cancel, Apply from the left.
            buttons.Controls.Add( Button( Properties.Resources.ObjectEditorForm_Apply_Text, viewModel.ApplyCommand ) );
            buttons.Controls.Add( Button( Properties.Resources.StorageDialogView_CancelButtonText, viewModel.CancelCommand ) );
            buttons.Controls.Add( Button( Properties.Resources.StorageDialogView_OkButtonText, viewModel.OkCommand ) );
            view.Dock = DockStyle.Fill;
            // The view is added before the buttons so that the bottom-docked buttons take their
            // edge and the view fills the rest.
            Controls.Add( view );
            Controls.Add( buttons );
            // The view model asks for the dialog to close, and its flag picks OK or Cancel as the
            // dialog's result.
            viewModel.CloseRequested += ( s, applied ) =>
            {
                DialogResult = applied ? DialogResult.OK : DialogResult.Cancel;
                Close();
            };
        }

        private static Button Button( string text, ICommand command )
        {
            var button = new Button { Text = text };
            button.Click += ( s, e ) => command.Execute( null );
            // Enabled follows CanExecute with a null parameter: it is set once now and again on
            // each CanExecuteChanged.
            command.CanExecuteChanged += ( s, e ) => button.Enabled = command.CanExecute( null );
            button.Enabled = command.CanExecute( null );
            return button;
        }

        /// <summary>
        /// Opens the editor of the given view type on the object, or on a new object when it is null.
        /// </summary>
        public static void Edit( Type viewType, object @object )
        {
            // viewType must be a CSGarvanexObjectView with a parameterless constructor, and its
            // ViewModel must be an IGarvanexObjectViewModel, because the object view model is used
            // without a null check.
            var view = (CSGarvanexObjectView)Activator.CreateInstance( viewType );
            var viewModel = view.ObjectViewModel;
            if ( @object == null ) viewModel.CreateObject();
            else viewModel.LoadObject( @object );
            using ( var form = new ObjectEditorForm( view ) )
            {
                // The dialog's result is not read here, and the form is disposed once it closes.
                form.ShowDialog();
            }
        }
    }
}
