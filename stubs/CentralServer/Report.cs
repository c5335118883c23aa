// Stand-in for the video-surveillance central server's object model and API: reports and counters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace CentralServer
{
    public enum ReportTypes
    {
        ReportTypeCounter
    }

    public enum ReportChartTypes
    {
        ReportChartTypeBar, ReportChartTypeLine, ReportChartTypePie
    }

    public enum ReportValueTypes
    {
        ReportValueTypeAbsolute, ReportValueTypeRelative
    }

    public enum ReportDateRanges
    {
        ReportDateRangeDay, ReportDateRangeWeek, ReportDateRangeMonth
    }

    public enum ReportGroupingIntervals
    {
        ReportGroupingIntervalsCounters, ReportGroupingIntervalsMinutes, ReportGroupingIntervalsHours,
        ReportGroupingIntervalsDays, ReportGroupingIntervalsWeeks, ReportGroupingIntervalsMonths
    }

    public enum ReportPieGroupTypes
    {
        ReportPieGroupTypeCountersPerDay, ReportPieGroupTypeDays
    }

    public class ReportConfig : Resource
    {
        public ReportConfig() : base(ResourceType.Report) { }
        public ReportTypes ReportType { get; set; }
        public ReportDateRanges DateRange { get; set; }
        public ReportDateRanges ExecutionInterval { get; set; }
        public int MailServerId { get; set; }
        public string Email { get; set; }
        public bool Auto { get; set; }
        /// <summary>The report type's settings, as ParameterHelper encodes them.</summary>
        public string Parameters { get; set; }
    }

    public class CounterReportConfig
    {
        public ReportChartTypes ChartType { get; set; }
        public ReportValueTypes ValueType { get; set; }
        public TimeSpan FilterFromTime { get; set; }
        public TimeSpan FilterToTime { get; set; }
        public HashSet<DayOfWeek> FilterWeekDays { get; set; } = new HashSet<DayOfWeek>();
        public ReportGroupingIntervals GroupingInterval { get; set; }
        public ReportPieGroupTypes PieGroupType { get; set; }
        public bool SumCounters { get; set; }
        public List<Counter> Counters { get; set; } = new List<Counter>();

        public class Counter
        {
            public int ChannelId { get; set; }
            public int DeviceCounterId { get; set; }
            public string Name { get; set; }
        }
    }

    public static class ParameterHelper
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(CounterReportConfig));

        /// <summary>Settings of a report with no or unreadable parameters are the defaults.</summary>
        public static CounterReportConfig DecodeAsCounterReportConfig(ReportConfig report)
        {
            if (!string.IsNullOrEmpty(report.Parameters))
            {
                try
                {
                    using (var reader = XmlReader.Create(new StringReader(report.Parameters)))
                        return (CounterReportConfig)Serializer.ReadObject(reader);
                }
                catch (Exception e) when (e is SerializationException || e is XmlException)
                {
                }
            }
            return new CounterReportConfig();
        }

        public static void Encode(CounterReportConfig config, ReportConfig report)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                Serializer.WriteObject(writer, config);
            report.Parameters = text.ToString();
        }
    }

    /// <summary>The video analytics counters of the server's channels.</summary>
    public class VcaCounters
    {
        public List<Counter> Counters { get; } = new List<Counter>();

        public class Counter
        {
            public int ChannelId { get; set; }
            public int DeviceCounterId { get; set; }
            public string Name { get; set; }
        }
    }
}
