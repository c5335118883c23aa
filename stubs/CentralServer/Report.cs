// Stand-in for the video-surveillance central server's object model and API: reports and counters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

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

    /// <summary>
    /// A counter report's settings as an XML element in the report's parameters. Enumerations are kept as
    /// numbers, so that a value this side does not know still reads back.
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>Settings of a report with no or unreadable parameters are the defaults.</summary>
        public static CounterReportConfig DecodeAsCounterReportConfig(ReportConfig report)
        {
            var config = new CounterReportConfig();
            try
            {
                var e = XElement.Parse(report.Parameters ?? "");
                Func<string, int> number = name => (int?)e.Attribute(name) ?? 0;
                config.ChartType = (ReportChartTypes)number("Chart");
                config.ValueType = (ReportValueTypes)number("Value");
                config.GroupingInterval = (ReportGroupingIntervals)number("Grouping");
                config.PieGroupType = (ReportPieGroupTypes)number("PieGroup");
                config.FilterFromTime = new TimeSpan((long?)e.Attribute("From") ?? 0);
                config.FilterToTime = new TimeSpan((long?)e.Attribute("To") ?? 0);
                config.SumCounters = number("Sum") != 0;
                config.FilterWeekDays.UnionWith(e.Elements("Day").Select(x => (DayOfWeek)(int)x));
                config.Counters.AddRange(e.Elements("Counter").Select(x => new CounterReportConfig.Counter
                {
                    ChannelId = (int?)x.Attribute("Channel") ?? 0, DeviceCounterId = (int?)x.Attribute("Id") ?? 0, Name = (string)x
                }));
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException)
            {
                return new CounterReportConfig();
            }
            return config;
        }

        public static void Encode(CounterReportConfig config, ReportConfig report)
        {
            report.Parameters = new XElement("Counters",
                new XAttribute("Chart", (int)config.ChartType), new XAttribute("Value", (int)config.ValueType),
                new XAttribute("Grouping", (int)config.GroupingInterval), new XAttribute("PieGroup", (int)config.PieGroupType),
                new XAttribute("From", config.FilterFromTime.Ticks), new XAttribute("To", config.FilterToTime.Ticks),
                new XAttribute("Sum", config.SumCounters ? 1 : 0),
                config.FilterWeekDays.Select(x => new XElement("Day", (int)x)),
                config.Counters.Select(x => new XElement("Counter", new XAttribute("Channel", x.ChannelId), new XAttribute("Id", x.DeviceCounterId), x.Name))
            ).ToString(SaveOptions.DisableFormatting);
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
