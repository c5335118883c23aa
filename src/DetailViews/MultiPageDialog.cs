/*
 * A dialog of several pages. The view model holds the pages and the OK and Cancel commands. The
 * view builds one control per page from the page type's [View] attribute, stacks them all in Panel
 * and brings the one picked in the left list to the front. ShowDialog hosts the view in a form,
 * and the commands reach that form only through CloseRequested, which sets its DialogResult. Pages
 * must be in Pages before the view model is bound, because the page views are built once, in the
 * binding handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Shell.Views.DetailViews
{
    /// <summary>
    /// A page of a multi-page dialog; its view is the one that its [View] attribute names.
    /// </summary>
    public class PageViewModel : CommandViewModel
    {
    }

    /// <summary>
    /// A dialog of pages: OK closes it (CloseRequested with true) once every page is valid, Cancel closes it.
    /// </summary>
    public class MultiPageDialogViewModel : CommandViewModel, IDialogViewModel
    {
        public MultiPageDialogViewModel()
        {
            Pages = new List<PageViewModel>();
            OkCommand = new HardCommand( () =>
            {
                // The page's Validate is the left operand of &&, so every page is validated even
                // after one has failed. For pages failing then passing, the result is false and OK
                // does nothing.
                if ( Pages.Aggregate( true, ( valid, x ) => x.Validate() && valid ) ) Close( true );
            } );
            CancelCommand = new HardCommand( () => Close( false ) );
        }

        public string Caption { get; set; }

        /// <summary>
        /// Null leaves the form with its default icon; a subclass overrides this to give one.
        /// </summary>
        public virtual Bitmap IconBitmap
        {
            get { return null; }
        }

        public IList<PageViewModel> Pages { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public event EventHandler<bool> CloseRequested;

        private void Close( bool ok )
        {
            // Copying the handler to a local first means a handler removed between the check and
            // the call cannot turn into a null call.
            EventHandler<bool> handler = CloseRequested;
            if ( handler != null ) handler( this, ok );
        }
    }

    /// <summary>
    /// The view of a MultiPageDialogViewModel: its pages listed on the left, the selected one in Panel, OK and
    /// Cancel below.
    /// </summary>
    public class MultiDetailPageView : GarvanexXtraView
    {
        protected readonly ListBoxControl _navigatableViews = new ListBoxControl { Dock = DockStyle.Left, Width = 160, IntegralHeight = false };
        protected readonly Button _okButton = new Button();
        protected readonly Button _cancelButton = new Button();
        /// <summary>
        /// Runs in step with the list box's items: entry i of the list shows _views[i].
        /// </summary>
        private readonly List<Control> _views = new List<Control>();

        public MultiDetailPageView()
        {
            Panel = new Panel { Dock = DockStyle.Fill };
            LeftCommandPanel = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add( _cancelButton );
            buttons.Controls.Add( _okButton );
            var bottom = new Panel { Dock = DockStyle.Bottom, AutoSize = true };
            bottom.Controls.Add( buttons );
            bottom.Controls.Add( LeftCommandPanel );
            Controls.Add( Panel );
            Controls.Add( _navigatableViews );
            Controls.Add( bottom );
            _navigatableViews.SelectedIndexChanged += ( s, e ) =>
            {
                // Every page view fills Panel, so bringing one to the front is what makes it the
                // visible page.
                if ( _navigatableViews.SelectedIndex >= 0 ) _views[_navigatableViews.SelectedIndex].BringToFront();
            };
            ViewModelBinding += ( s, e ) =>
            {
                var viewModel = (MultiPageDialogViewModel)ViewModel;
                foreach ( PageViewModel page in viewModel.Pages )
                {
                    // A page type without [View] makes GetCustomAttribute return null and this
                    // line throw. The named view type needs a public parameterless constructor for
                    // Activator.CreateInstance.
                    var view = (GarvanexXtraView)Activator.CreateInstance( page.GetType().GetCustomAttribute<ViewAttribute>().ViewType );
                    view.ViewModel = page;
                    view.Dock = DockStyle.Fill;
                    Panel.Controls.Add( view );
                    _views.Add( view );
                    // The list shows each view's Text, so each page view supplies its own caption.
                    _navigatableViews.Items.Add( view.Text );
                }
                ControlBindings.AddCommandBinding( _okButton, viewModel.OkCommand );
                ControlBindings.AddCommandBinding( _cancelButton, viewModel.CancelCommand );
                // Selecting the first page raises SelectedIndexChanged, which brings that page's
                // view to the front. With no pages nothing is selected.
                if ( _views.Count > 0 ) _navigatableViews.SelectedIndex = 0;
            };
        }

        public Panel Panel { get; private set; }
        public FlowLayoutPanel LeftCommandPanel { get; private set; }

        /// <summary>
        /// Shows the view in a dialog under its view model's caption and icon; true when OK closed it.
        /// </summary>
        public bool ShowDialog()
        {
            var viewModel = (MultiPageDialogViewModel)ViewModel;
            // CancelButton makes Escape click _cancelButton, so Escape takes the same path as the
            // Cancel command.
            using ( var form = new Form { Text = viewModel.Caption, Width = 760, Height = 480, StartPosition = FormStartPosition.CenterParent, CancelButton = _cancelButton } )
            {
                if ( viewModel.IconBitmap != null ) form.Icon = Icon.FromHandle( viewModel.IconBitmap.GetHicon() );
                Dock = DockStyle.Fill;
                form.Controls.Add( this );
                // Setting DialogResult on a modal form closes it; this is how the OK and Cancel
                // commands end ShowDialog.
                viewModel.CloseRequested += ( s, ok ) => form.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
                // Disposing the form also disposes this view, which is one of its child controls.
                // The view therefore serves one ShowDialog call.
                return form.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
