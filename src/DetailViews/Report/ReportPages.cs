/*
 * Two pages of the report editor. Both bind to the editor's ReportViewModel, reached through
 * ParentViewModel, rather than to their own page view models. ReportDetailPageView lays out a
 * two-column table of captions and fields and binds each field to a view model property, with
 * extra wiring for the aggregation choices and the mail server. CountersFilterView mirrors the
 * view model's counter list in a checked list and writes each tick back. Each page registers a
 * scope with ControlBindings that removes its ListChanged handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Garvanex.Controls;
using Garvanex.Controls.Helpers;
using Garvanex.Controls.UserControls;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Report
{
    public enum AggregationKind
    {
        Counters,
        Minute,
        Hour,
        Day,
        Week,
        Month
    }

    /// <summary>
    /// The report's settings; the page shows its editor's ReportViewModel.
    /// </summary>
    public class ReportDetailPageView : DetailPageView
    {
        /// <summary>
        /// Two columns, filled row by row: Add puts each caption in the first column and its field
        /// in the second.
        /// </summary>
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };

        public ReportDetailPageView()
        {
            Panel.Controls.Add( _fields );
            // Runs when a view model is bound. The page's own view model must be a
            // GarvanexPageViewModel whose ParentViewModel is a ReportViewModel, or the casts
            // throw.
            ViewModelBinding += ( s, e ) => Bind( (ReportViewModel)( (GarvanexPageViewModel)ViewModel ).ParentViewModel );
        }

        private void Bind( ReportViewModel viewModel )
        {
            ControlBindings bindings = ControlBindings;
            // Add returns the control it placed, so the binding can target it directly.
            bindings.AddBinding( Add( Resources.ReportDetailPageView_Title, new TextBox() ), x => x.Text, viewModel, x => x.Title );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_DateRange, Choice( viewModel.ReportDateRanges ) ), x => x.SelectedItem, viewModel, x => x.DateRange );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_ChartType, Choice( Enum.GetValues( typeof( CentralServer.ReportChartTypes ) ) ) ),
                                 x => x.SelectedItem, viewModel, x => x.ChartType );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_ValueType, Choice( viewModel.ValueTypes ) ), x => x.SelectedItem, viewModel, x => x.ValueType );
            // Kept in a local because the reselect handler needs this combo.
            ComboBox aggregation = Add( Resources.ReportDetailPageView_Aggregation, Choice( viewModel.AggregationKinds ) );
            bindings.AddBinding( aggregation, x => x.SelectedItem, viewModel, x => x.AggregationKind );
            // The choices are rebuilt on every state change, which loses the combo's selection.
            ListChangedEventHandler reselect = ( s, e ) => aggregation.SelectedItem = viewModel.AggregationKind;
            viewModel.AggregationKinds.ListChanged += reselect;
            // The scope's action unsubscribes reselect from the view model's list.
            bindings.Register( new SimpleMonitor.Scope( () => viewModel.AggregationKinds.ListChanged -= reselect ) );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_TimeFrom, new TextBox() ), x => x.Text, viewModel, x => x.TimeFrom );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_TimeTo, new TextBox() ), x => x.Text, viewModel, x => x.TimeTo );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_WeekDays, new WeekDayEditor() ), x => x.Value, viewModel, x => x.WeekDays );
            // Empty caption: the check box carries its own text, so the label cell stays blank.
            bindings.AddBinding( Add( string.Empty, new CheckBox { Text = Resources.ReportDetailPageView_SumCounters, AutoSize = true } ), x => x.Checked, viewModel, x => x.SumCounters );
            bindings.AddBinding( Add( string.Empty, new CheckBox { Text = Resources.ReportDetailPageView_Automatic, AutoSize = true } ), x => x.Checked, viewModel, x => x.IsAutomatic );
            var icon = new PictureBox { Size = new System.Drawing.Size( 16, 16 ), Anchor = AnchorStyles.Left };
            var mailServer = new TextBox { ReadOnly = true };
            var select = new Button { Text = "...", Width = 32 };
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
            row.Controls.AddRange( new Control[] { icon, mailServer, select } );
            Add( Resources.ReportDetailPageView_MailServer, row );
            // These two read from the MailServerId object, not the view model, and never write
            // back. The server changes only through SelectServerIdCommand.
            bindings.AddBinding( icon, x => x.Image, viewModel.MailServerId, x => x.Image, DataSourceUpdateMode.Never );
            bindings.AddBinding( mailServer, x => x.Text, viewModel.MailServerId, x => x.Text, DataSourceUpdateMode.Never );
            bindings.AddCommandBinding( select, viewModel.SelectServerIdCommand );
            bindings.AddBinding( Add( Resources.ReportDetailPageView_SendTo, new TextBox() ), x => x.Text, viewModel, x => x.SendTo );
            // Two error managers are needed, because MailServerId's errors live on a different
            // object from the view model's.
            bindings.Register( new DxPropertyErrorManager( this ) { DataSource = viewModel } );
            bindings.Register( new DxPropertyErrorManager( this ) { DataSource = viewModel.MailServerId } );
        }

        private static ComboBox Choice( object items )
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = items, Width = 220, FormattingEnabled = true };
            // Strips a leading Report followed by ChartType, ValueType or DateRange from each
            // shown name, so ReportChartTypeBar would show as Bar; other names show unchanged.
            combo.Format += ( s, e ) => e.Value = Regex.Replace( e.Value.ToString(), "^Report(ChartType|ValueType|DateRange)", string.Empty );
            // A pick reaches the view model at once: the aggregation choices follow the chart type.
            combo.SelectionChangeCommitted += ( s, e ) => combo.DataBindings[0].WriteValue();
            return combo;
        }

        private T Add<T>( string caption, T control ) where T : Control
        {
            // Each caption goes first, so it takes the first column of its row.
            _fields.Controls.Add( new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left } );
            // Under Mono an error icon is a control added beside the field: keep it out of the table's cells.
            var cell = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
            cell.Controls.Add( control );
            _fields.Controls.Add( cell );
            return control;
        }
    }

    /// <summary>
    /// The counters of the report, ticked when the report includes them.
    /// </summary>
    public class CountersFilterView : Controls.Controls.GarvanexXtraView
    {
        /// <summary>
        /// CheckOnClick toggles a box on the first click instead of needing a click to select
        /// first.
        /// </summary>
        private readonly CheckedListBox _counters = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public CountersFilterView()
        {
            Controls.Add( _counters );
            ViewModelBinding += ( s, e ) =>
            {
                var viewModel = (ReportViewModel)( (GarvanexPageViewModel)ViewModel ).ParentViewModel;
                // Loading again (Apply) replaces the counters.
                ListChangedEventHandler fill = ( c, args ) =>
                {
                    // Clearing and re-adding keeps list index i in step with Counters[i], which
                    // the ItemCheck handler relies on.
                    _counters.Items.Clear();
                    foreach ( Counter counter in viewModel.Counters.ToList() )
                    {
                        // Each counter appears with its current IsSelected as its check state.
                        _counters.Items.Add( counter.Name, counter.IsSelected );
                    }
                };
                // Fills the list once now, and again on each later change of Counters.
                fill( null, null );
                viewModel.Counters.ListChanged += fill;
                ControlBindings.Register( new SimpleMonitor.Scope( () => viewModel.Counters.ListChanged -= fill ) );
                _counters.ItemCheck += ( c, args ) =>
                {
                    // ItemCheck fires before the box changes, so NewValue is the state being set,
                    // not the current one.
                    viewModel.Counters[args.Index].IsSelected = args.NewValue == CheckState.Checked;
                    viewModel.UpdateState();
                };
            };
        }
    }
}
