/*
 * Tests for the report editor view model: saving and reloading its fields, keeping saved counters
 * the server no longer lists, which groupings each chart type offers, checks on automatic mail
 * sending, the fallback for an unknown grouping value, and partly typed times on the detail page.
 * AddReport encodes a CounterReportConfig into a ReportConfig through ParameterHelper and stores
 * it with the host, and Open loads the stored report by its id. Together they give each test a
 * known saved starting state. Each test first calls Session.Start for a fresh host with a
 * signed-in session.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.UserControls;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.Report;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class ReportTests
    {
        private static ReportViewModel Open( int id )
        {
            var viewModel = new ReportViewModel();
            // LoadObject fills the view model from the stored report, including the settings
            // decoded from its config.
            viewModel.LoadObject( id );
            return viewModel;
        }

        private static int AddReport( CentralServerHost host, CounterReportConfig config )
        {
            var report = new ReportConfig { Title = "Old" };
            // Encode writes the config into the same ReportConfig, which the host then stores,
            // returning its id.
            ParameterHelper.Encode( config, report );
            return host.Add( report );
        }

        [Fact]
        public void SaveThenLoadRestoresEveryFieldAndTheTicks()
        {
            CentralServerHost host = Session.Start();
            int mailServer = host.Add( new MailServer { Title = "Mail" } );
            var channel = new DeviceChannel();
            // The counters get ids 0, 1 and 2 by position, so ticking entries 0 and 2 below
            // selects In and Passing.
            channel.Counters.AddRange( new[] { "In", "Out", "Passing" }.Select( ( x, i ) => new VcaCounters.Counter { DeviceCounterId = i, Name = x } ) );
            host.Add( channel );
            // The report starts from an empty config, so every value set below differs from what
            // was stored.
            ReportViewModel v = Open( AddReport( host, new CounterReportConfig() ) );

            v.Title = "Daily";
            v.DateRange = ReportDateRanges.ReportDateRangeMonth;
            v.ChartType = ReportChartTypes.ReportChartTypeLine;
            v.ValueType = ReportValueTypes.ReportValueTypeRelative;
            v.AggregationKind = AggregationKind.Week;
            v.TimeFrom = new TimeSpan( 8, 30, 0 );
            v.TimeTo = new TimeSpan( 17, 45, 10 );
            v.WeekDays = WeekDays.Monday | WeekDays.Sunday;
            v.SumCounters = true;
            v.MailServerId.Value = mailServer;
            v.SendTo = "a@b.c";
            v.Counters[0].IsSelected = v.Counters[2].IsSelected = true;

            // The save passes true, and the checks that follow expect IsChanged back to false with
            // every field and tick kept, which is the save-then-load round trip the test is named
            // for.
            Assert.True( v.ApplyChanges( true ) );

            // The expected list pairs one to one with the actual list below, IsChanged first.
            Assert.Equal( new object[] { false, "Daily", ReportDateRanges.ReportDateRangeMonth, ReportChartTypes.ReportChartTypeLine, ReportValueTypes.ReportValueTypeRelative,
                                         AggregationKind.Week, new TimeSpan( 8, 30, 0 ), new TimeSpan( 17, 45, 10 ), WeekDays.Monday | WeekDays.Sunday, true, mailServer, "a@b.c" },
                          new object[] { v.IsChanged, v.Title, v.DateRange, v.ChartType, v.ValueType, v.AggregationKind, v.TimeFrom, v.TimeTo, v.WeekDays, v.SumCounters,
                                         v.MailServerId.Value, v.SendTo } );
            // Only In and Passing stay ticked; Out, never ticked, stays unselected.
            Assert.Equal( new[] { "In", "Passing" }, v.Counters.Where( x => x.IsSelected ).Select( x => x.Name ) );
        }

        [Fact]
        public void SavedCounterTheServerNoLongerListsIsKeptAndTicked()
        {
            CentralServerHost host = Session.Start();
            var config = new CounterReportConfig();
            // The host has no device channel with id 999, so this counter cannot come from the
            // server's own list.
            config.Counters.Add( new CounterReportConfig.Counter { ChannelId = 999, DeviceCounterId = 7, Name = "Gone" } );
            ReportViewModel viewModel = Open( AddReport( host, config ) );

            // The view model still lists the counter and keeps it ticked, so a save does not drop
            // it.
            Assert.True( viewModel.Counters.Single( x => x.Name == "Gone" ).IsSelected );
            Assert.True( viewModel.ApplyChanges( false ) );

            // Decoding the saved resource gives back exactly one counter with its original ids and
            // name.
            CounterReportConfig.Counter saved = ParameterHelper.DecodeAsCounterReportConfig( viewModel.Resource ).Counters.Single();
            Assert.Equal( new object[] { 999, 7, "Gone" }, new object[] { saved.ChannelId, saved.DeviceCounterId, saved.Name } );
        }

        [Fact]
        public void PieAddsCountersGroupingFirstAndLeavingPieFallsBack()
        {
            Session.Start();
            var viewModel = new ReportViewModel();
            viewModel.CreateObject();
            // A new report's default chart type does not offer grouping by counters.
            Assert.DoesNotContain( AggregationKind.Counters, viewModel.AggregationKinds );

            viewModel.ChartType = ReportChartTypes.ReportChartTypePie;
            // Switching to pie adds Counters, placed first among the offered groupings.
            Assert.Equal( AggregationKind.Counters, viewModel.AggregationKinds.First() );
            viewModel.AggregationKind = AggregationKind.Counters;

            viewModel.ChartType = ReportChartTypes.ReportChartTypeBar;
            Assert.DoesNotContain( AggregationKind.Counters, viewModel.AggregationKinds );
            // Leaving pie removes Counters, and the chosen kind falls back to Minute instead of
            // keeping a value that is no longer offered.
            Assert.Equal( AggregationKind.Minute, viewModel.AggregationKind );
        }

        [Fact]
        public void AutomaticSendingNeedsValidAddressAndMailServer()
        {
            CentralServerHost host = Session.Start();
            var viewModel = new ReportViewModel();
            viewModel.CreateObject();
            viewModel.Title = "Weekly";
            viewModel.SendTo = "not an address";
            // While sending is not automatic, a bad address does not block saving, and the stored
            // Email is empty, not the typed text.
            Assert.True( viewModel.ApplyChanges( false ) );
            Assert.Equal( string.Empty, viewModel.Resource.Email );

            viewModel.IsAutomatic = true;
            // Once sending is automatic, both the address and the mail server field report errors
            // and the save is refused.
            Assert.False( viewModel.ApplyChanges( false ) );
            Assert.NotNull( viewModel.GetError( "SendTo" ) );
            Assert.NotNull( viewModel.MailServerId.GetError( "Text" ) );

            viewModel.SendTo = "ops@example.com";
            // A valid address alone is not enough; a mail server is still required.
            Assert.False( viewModel.ApplyChanges( false ) );

            viewModel.MailServerId.Value = host.Add( new MailServer { Title = "Mail" } );
            // With both a valid address and a stored mail server, the save succeeds.
            Assert.True( viewModel.ApplyChanges( false ) );
        }

        [Fact]
        public void UnknownGroupingFallsBackToPieGroupType()
        {
            CentralServerHost host = Session.Start();
            // Each call stores a pie report whose grouping interval is outside the named
            // intervals, reopens it and returns the grouping it chose.
            Func<ReportPieGroupTypes, AggregationKind> load = pie => Open( AddReport( host, new CounterReportConfig
            {
                ChartType = ReportChartTypes.ReportChartTypePie, GroupingInterval = (ReportGroupingIntervals)99, PieGroupType = pie
            } ) ).AggregationKind;

            // The pie group type decides the fallback: counters per day gives Counters, days gives
            // Day.
            Assert.Equal( AggregationKind.Counters, load( ReportPieGroupTypes.ReportPieGroupTypeCountersPerDay ) );
            Assert.Equal( AggregationKind.Day, load( ReportPieGroupTypes.ReportPieGroupTypeDays ) );
        }

        [Fact]
        public void PartialTimeEntryStaysAsTyped()
        {
            Session.Start();
            var view = new ReportView();
            var viewModel = (ReportViewModel)view.ObjectViewModel;
            viewModel.CreateObject();
            new ObjectEditorForm( view ).Show();
            // The first control on the details panel holds caption and editor cells side by side;
            // a caption's editor is the next cell, and its first child is the input box.
            Control[] cells = ( (ReportDetailPageView)view.ShowPage( PageViewType.Details ) ).Panel.Controls[0].Controls.Cast<Control>().ToArray();
            Control timeFrom = cells[Array.FindIndex( cells, x => x.Text == Properties.Resources.ReportDetailPageView_TimeFrom ) + 1].Controls[0];

            // A partial entry that is not yet a full time stays in the box as typed instead of
            // being reset.
            timeFrom.Text = "08";
            Assert.Equal( "08", timeFrom.Text );
            // A complete time does reach the view model.
            timeFrom.Text = "08:30:00";
            Assert.Equal( new TimeSpan( 8, 30, 0 ), viewModel.TimeFrom );
        }
    }
}
