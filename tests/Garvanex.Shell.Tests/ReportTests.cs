using System;
using System.Linq;
using CentralServer;
using Garvanex.Controls.UserControls;
using Garvanex.Shell.Views.DetailViews.Report;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class ReportTests
    {
        private static ReportViewModel Open( int id )
        {
            var viewModel = new ReportViewModel();
            viewModel.LoadObject( id );
            return viewModel;
        }

        private static int AddReport( CentralServerHost host, CounterReportConfig config )
        {
            var report = new ReportConfig { Title = "Old" };
            ParameterHelper.Encode( config, report );
            return host.Add( report );
        }

        private static int AddChannel( CentralServerHost host, params string[] counters )
        {
            var channel = new DeviceChannel { Title = "Entrance" };
            channel.Counters.AddRange( counters.Select( ( x, i ) => new VcaCounters.Counter { DeviceCounterId = i + 1, Name = x } ) );
            return host.Add( channel );
        }

        [Fact]
        public void NewReportIsReopenedAsSet()
        {
            CentralServerHost host = Session.Start();
            int mailServer = host.Add( new MailServer { Title = "Mail" } );
            var viewModel = new ReportViewModel();
            viewModel.CreateObject();
            viewModel.Title = "Visitors";
            viewModel.ChartType = ReportChartTypes.ReportChartTypePie;
            viewModel.AggregationKind = AggregationKind.Counters;
            viewModel.IsAutomatic = true;
            viewModel.MailServerId.Value = mailServer;
            viewModel.SendTo = "boss@example.com";

            Assert.True( viewModel.ApplyChanges( false ) );

            ReportViewModel reopened = Open( viewModel.Resource.Id );
            Assert.Equal( "Visitors", reopened.Title );
            Assert.Equal( ReportChartTypes.ReportChartTypePie, reopened.ChartType );
            Assert.Equal( AggregationKind.Counters, reopened.AggregationKind );
            Assert.True( reopened.IsAutomatic );
            Assert.Equal( "Mail", reopened.MailServerId.Text );
            Assert.Equal( "boss@example.com", reopened.SendTo );
            Assert.False( reopened.IsChanged );
        }

        [Fact]
        public void SaveThenLoadRestoresEveryFieldAndTheTicks()
        {
            CentralServerHost host = Session.Start();
            int mailServer = host.Add( new MailServer { Title = "Mail" } );
            int channel = AddChannel( host, "In", "Out", "Passing" );
            ReportViewModel viewModel = Open( AddReport( host, new CounterReportConfig() ) );
            Assert.Equal( 3, viewModel.Counters.Count );
            Assert.False( viewModel.Counters.Any( x => x.IsSelected ) );

            viewModel.Title = "Daily";
            viewModel.DateRange = ReportDateRanges.ReportDateRangeMonth;
            viewModel.ChartType = ReportChartTypes.ReportChartTypeLine;
            viewModel.ValueType = ReportValueTypes.ReportValueTypeRelative;
            viewModel.AggregationKind = AggregationKind.Week;
            viewModel.TimeFrom = new TimeSpan( 8, 30, 0 );
            viewModel.TimeTo = new TimeSpan( 17, 45, 10 );
            viewModel.WeekDays = WeekDays.Monday | WeekDays.Sunday;
            viewModel.SumCounters = true;
            viewModel.MailServerId.Value = mailServer;
            viewModel.SendTo = "a@b.c";
            viewModel.Counters[0].IsSelected = viewModel.Counters[2].IsSelected = true;
            Assert.True( viewModel.IsChanged );

            Assert.True( viewModel.ApplyChanges( true ) );

            Assert.False( viewModel.IsChanged );
            Assert.Equal( "Daily", viewModel.Title );
            Assert.Equal( ReportDateRanges.ReportDateRangeMonth, viewModel.DateRange );
            Assert.Equal( ReportChartTypes.ReportChartTypeLine, viewModel.ChartType );
            Assert.Equal( ReportValueTypes.ReportValueTypeRelative, viewModel.ValueType );
            Assert.Equal( AggregationKind.Week, viewModel.AggregationKind );
            Assert.Equal( new TimeSpan( 8, 30, 0 ), viewModel.TimeFrom );
            Assert.Equal( new TimeSpan( 17, 45, 10 ), viewModel.TimeTo );
            Assert.Equal( WeekDays.Monday | WeekDays.Sunday, viewModel.WeekDays );
            Assert.True( viewModel.SumCounters );
            Assert.Equal( mailServer, viewModel.MailServerId.Value );
            Assert.Equal( "a@b.c", viewModel.SendTo );
            Assert.False( viewModel.IsAutomatic );
            Assert.Equal( new[] { "In", "Passing" }, viewModel.Counters.Where( x => x.IsSelected ).Select( x => x.Name ) );
            Assert.All( viewModel.Counters, x => Assert.Equal( channel, x.ChannelId ) );
        }

        [Fact]
        public void SavedCounterTheServerNoLongerListsIsKeptAndTicked()
        {
            CentralServerHost host = Session.Start();
            AddChannel( host, "In" );
            var config = new CounterReportConfig();
            config.Counters.Add( new CounterReportConfig.Counter { ChannelId = 999, DeviceCounterId = 7, Name = "Gone" } );
            ReportViewModel viewModel = Open( AddReport( host, config ) );

            Assert.Equal( new[] { "In", "Gone" }, viewModel.Counters.Select( x => x.Name ) );
            Assert.True( viewModel.Counters[1].IsSelected );
            Assert.False( viewModel.IsChanged );
            viewModel.Title = "Kept";
            Assert.True( viewModel.ApplyChanges( false ) );

            CounterReportConfig saved = ParameterHelper.DecodeAsCounterReportConfig( viewModel.Resource );
            Assert.Equal( "Gone", saved.Counters.Single( x => x.ChannelId == 999 && x.DeviceCounterId == 7 ).Name );
        }

        [Fact]
        public void PieAddsCountersGroupingFirstAndLeavingPieFallsBack()
        {
            Session.Start();
            var viewModel = new ReportViewModel();
            viewModel.CreateObject();
            Assert.DoesNotContain( AggregationKind.Counters, viewModel.AggregationKinds );

            viewModel.ChartType = ReportChartTypes.ReportChartTypePie;
            Assert.Equal( AggregationKind.Counters, viewModel.AggregationKinds.First() );
            viewModel.AggregationKind = AggregationKind.Counters;

            viewModel.ChartType = ReportChartTypes.ReportChartTypeBar;
            Assert.DoesNotContain( AggregationKind.Counters, viewModel.AggregationKinds );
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
            Assert.True( viewModel.ApplyChanges( false ) );
            Assert.Equal( string.Empty, viewModel.Resource.Email );

            viewModel.IsAutomatic = true;
            Assert.False( viewModel.ApplyChanges( false ) );
            Assert.NotNull( viewModel.GetError( "SendTo" ) );
            Assert.NotNull( viewModel.MailServerId.GetError( "Text" ) );

            viewModel.SendTo = "ops@example.com";
            Assert.False( viewModel.ApplyChanges( false ) );
            Assert.Null( viewModel.GetError( "SendTo" ) );

            viewModel.MailServerId.Value = host.Add( new MailServer { Title = "Mail" } );
            Assert.True( viewModel.ApplyChanges( false ) );
            Assert.Null( viewModel.MailServerId.GetError( "Text" ) );
        }

        [Fact]
        public void UnknownGroupingFallsBackToPieGroupType()
        {
            CentralServerHost host = Session.Start();
            var unknown = (ReportGroupingIntervals)99;
            int perCounter = AddReport( host, new CounterReportConfig { ChartType = ReportChartTypes.ReportChartTypePie, GroupingInterval = unknown,
                                                                         PieGroupType = ReportPieGroupTypes.ReportPieGroupTypeCountersPerDay } );
            int perDay = AddReport( host, new CounterReportConfig { ChartType = ReportChartTypes.ReportChartTypePie, GroupingInterval = unknown,
                                                                     PieGroupType = ReportPieGroupTypes.ReportPieGroupTypeDays } );

            Assert.Equal( AggregationKind.Counters, Open( perCounter ).AggregationKind );
            Assert.Equal( AggregationKind.Day, Open( perDay ).AggregationKind );
        }
    }
}
