/*
 * Edits a counter report configuration. Load copies the server ReportConfig into bindable
 * properties, decodes its counter-specific settings and merges the saved counter selection with
 * the counters the server now lists. Save writes the properties back and encodes the selected
 * counters. Changes are tracked through the TrackChanges properties plus a delegate comparing the
 * counter selection with the loaded one. On each state change the offered aggregation kinds are
 * rebuilt from the chart type, and the current kind is reset if no longer offered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using Clt;
using Garvanex.Controls.UserControls;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Infrastructure.Validation;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.Common;
using Garvanex.Shell.Views.DetailViews;
using CentralServer;
namespace Garvanex.Shell.Views.DetailViews.Report
{
	public class ReportViewModel : ResourceViewModel<CentralServer.ReportConfig>, ITitleProvider
	{
		#region Fields
		private readonly BindingList<AggregationKind> _aggregationKinds;
		private readonly BindingList<Counter> _counters;
		private readonly BindingList<CentralServer.ReportDateRanges> _dateRanges;
		/// <summary>
		/// Counters saved in the loaded report, sorted by DeviceCounterId then ChannelId and all
		/// marked selected; the change check compares the live selection against this list.
		/// </summary>
		private readonly List<Counter> _originalCounters;
		private readonly BindingList<CentralServer.ReportValueTypes> _valueTypes;

		private AggregationKind _aggregationKind;
		private CentralServer.ReportChartTypes _chartType;
		private CentralServer.ReportDateRanges _dateRange;
		private bool _isAutomatic;
		/// <summary>
		/// The ReportConfig last passed to Load.
		/// </summary>
		private CentralServer.ReportConfig _resource;
		private string _sendTo;
		private bool _sumCounters;
		private TimeSpan _timeFrom;
		private TimeSpan _timeTo;
		private string _title;
		private CentralServer.ReportValueTypes _valueType;
		private WeekDays _weekDays;
		#endregion

		#region Constructors
		public ReportViewModel()
		{
			_aggregationKinds = new BindingList<AggregationKind>();
			_counters = new BindingList<Counter>();
			// Every value of the date range and value type enums is offered, in enum value order.
			_dateRanges = new BindingList<CentralServer.ReportDateRanges>(Enum.GetValues(typeof(CentralServer.ReportDateRanges)).Cast<CentralServer.ReportDateRanges>().ToList());
			_originalCounters = new List<Counter>();
			_valueTypes = new BindingList<CentralServer.ReportValueTypes>(Enum.GetValues(typeof(CentralServer.ReportValueTypes)).Cast<CentralServer.ReportValueTypes>().ToList());

			PageViewModelInfos.Register(new PageViewModelInfo(PageViewType.Details));
			PageViewModelInfos.Register(new PageViewModelInfo(PageViewType.CounterFilter));

			// The validation rule added to MailServerId further down calls into this object, so
			// this assignment has to come first.
			ValidatableViewModel.AssignSubmodel(this, x => x.MailServerId, new ResourceIdImageTextProperty());
			var selectServerIdCommand = new HardCommand(ExecuteSelectServerIdCommand, CanExecuteSelectServerIdCommand);
			SelectServerIdCommand = selectServerIdCommand;
			RegisterCommand(selectServerIdCommand);

			// Title may never be blank or whitespace; the e-mail and mail server rules apply only
			// while IsAutomatic is true, so a manual report passes with an empty address and no
			// server.
			AddValidationRule(() => Title, () => this, x => !string.IsNullOrWhiteSpace(x.Title), x => string.Format(Resources.GenericValidation_FieldCannotBeEmptyOrSpaces_ErrorFormat));
			AddValidationRule(() => SendTo, () => this, x => !x.IsAutomatic || ValidationHelpers.IsValidEmail(x.SendTo), x => string.Format(Resources.GenericValidation_Field_NotValidEmail_ErrorFormat));
			// A null Value and an id of 0 both fail, matching the 0 that
			// ExecuteSelectServerIdCommand starts from when nothing is set.
			MailServerId.AddValidationRule(() => MailServerId.Text, () => this, x => !IsAutomatic || (MailServerId.HasValue && (int)MailServerId.Value != 0), x => string.Format(Resources.GenericValidation_FieldMustContainValue_ErrorFormat));

			// Counter selection is not a tracked property. It counts as changed when the selected
			// counters, put in the saved ones' DeviceCounterId/ChannelId order, differ from them:
			// saved counters the server no longer lists stand at the end of the list.
			RegisterGetIsChangedDelegate(() => !_counters.Where(x => x.IsSelected).OrderBy(x => x.DeviceCounterId).ThenBy(x => x.ChannelId).SequenceEqual(_originalCounters), 0);
			// Keeps AggregationKinds in step with ChartType through UpdateAggregationKinds.
			StateChanged += ReportViewModel_StateChanged;
		}
		#endregion

		#region Properties
		[TrackChanges]
		public AggregationKind AggregationKind
		{
			get => _aggregationKind;
		    set => SetProperty2(ref _aggregationKind, value, nameof(AggregationKind));
		}
		public BindingList<AggregationKind> AggregationKinds => _aggregationKinds;
		[TrackChanges]
		public CentralServer.ReportChartTypes ChartType
		{
			get => _chartType;
		    set => SetProperty2(ref _chartType, value, nameof(ChartType));
		}
		public BindingList<Counter> Counters => _counters;
		[TrackChanges]
		public CentralServer.ReportDateRanges DateRange
		{
			get => _dateRange;
		    set => SetProperty2(ref _dateRange, value, nameof(DateRange));
		}
		[TrackChanges]
		public bool IsAutomatic
		{
			get => _isAutomatic;
		    set => SetProperty2(ref _isAutomatic, value, nameof(IsAutomatic));
		}
		[TrackChanges(TrackChangesDetectionOptions.KID)]
		public ImageTextProperty MailServerId { get; private set; }
		public BindingList<CentralServer.ReportDateRanges> ReportDateRanges => _dateRanges;
		public ICommand SelectServerIdCommand { get; private set; }

		[TrackChanges]
		public string SendTo
		{
			get => _sendTo;
		    set => SetProperty2(ref _sendTo, value, nameof(SendTo));
		}
		[TrackChanges]
		public bool SumCounters
		{
			get => _sumCounters;
		    set => SetProperty2(ref _sumCounters, value, nameof(SumCounters));
		}
		[TrackChanges]
		public TimeSpan TimeFrom
		{
			get => _timeFrom;
		    set => SetProperty2(ref _timeFrom, value, nameof(TimeFrom));
		}
		[TrackChanges]
		public TimeSpan TimeTo
		{
			get => _timeTo;
		    set => SetProperty2(ref _timeTo, value, nameof(TimeTo));
		}
		[TrackChanges]
		public CentralServer.ReportValueTypes ValueType
		{
			get => _valueType;
		    set => SetProperty2(ref _valueType, value, nameof(ValueType));
		}
		public BindingList<CentralServer.ReportValueTypes> ValueTypes => _valueTypes;
		[TrackChanges]
		public WeekDays WeekDays
		{
			get => _weekDays;
		    set => SetProperty2(ref _weekDays, value, nameof(WeekDays));
		}
		#endregion

		#region Public
		[TrackChanges]
		public string Title
		{
			get => _title;
		    [UsedImplicitly]
			set => SetProperty2(ref _title, value, nameof(Title));
		}
		#endregion

		#region ImageProvider_SelectResourceCommand
		public bool CanExecuteSelectServerIdCommand() => true;
		public void ExecuteSelectServerIdCommand()
		{
			// A null MailServerId.Value starts the picker with id 0; the value is replaced only
			// when SelectMailServer returns true, otherwise the old server stays.
			IResource resource = new Resource {Id = (int?) MailServerId.Value ?? 0};
			if (Utils.SelectMailServer(ref resource, true))
			{
				MailServerId.Value = resource.Id;
			}
		}
		#endregion

		#region Overrides
		protected override ReportConfig GetNewItem()
		{
			// A new report takes its id from the session's object factory and is always of the
			// counter report type.
			return new CentralServer.ReportConfig {Id = Globals.CurrentSession.ObjectFactory.GetNextId(), ReportType = ReportTypes.ReportTypeCounter};
		}
		protected override void Load(CentralServer.ReportConfig resource, ObjectResult response)
		{
			// Plain fields come straight from the resource; the counter-specific settings are
			// packed inside it and decoded by ParameterHelper below.
			_resource = resource;
			Title = _resource.Title;
			DateRange = _resource.DateRange;
			MailServerId.Value = _resource.MailServerId;
			SendTo = _resource.Email;
			IsAutomatic = _resource.Auto;

			CentralServer.CounterReportConfig config = ParameterHelper.DecodeAsCounterReportConfig(_resource);
			ChartType = config.ChartType;
			ValueType = config.ValueType;
			TimeFrom = config.FilterFromTime;
			TimeTo = config.FilterToTime;
			WeekDays = WeekDayEditor.ToWeekDays(config.FilterWeekDays);
			// The grouping interval decides the kind; the pie group type matters only when the
			// interval is none of the six known ones.
			AggregationKind = GetAggregationKind(config.GroupingInterval, config.PieGroupType);
			SumCounters = config.SumCounters;

			// Ids run on across both lists: with 2 saved and 5 listed counters, the saved ones get
			// 0 and 1 and the listed ones 2 to 6, so an appended saved counter keeps an id no
			// listed counter uses.
			var id = 0;
			_originalCounters.Clear();
			foreach (CounterReportConfig.Counter counter in config.Counters.OrderBy(x => x.DeviceCounterId).ThenBy(x => x.ChannelId))
			{
				_originalCounters.Add(new Counter
				{
					ChannelId = counter.ChannelId,
					DeviceCounterId = counter.DeviceCounterId,
					Name = counter.Name,
					IsSelected = true,
					Id = id++
				});
			}


			VcaCounters enumeratedCounters = Globals.CurrentSession.DataManager.AdminSession.GetCounters();
			using (_counters.SuspendListChangedEvents(recurse:true))
			{
				_counters.Clear();
				foreach (VcaCounters.Counter counter in enumeratedCounters.Counters.OrderBy(x => x.DeviceCounterId).ThenBy(x => x.ChannelId))
				{
					var newCounter = new Counter {Id = id++, ChannelId = counter.ChannelId, DeviceCounterId = counter.DeviceCounterId, Name = counter.Name};
					// Contains uses Counter.Equals, so a listed counter is selected when a saved
					// counter has the same DeviceCounterId and ChannelId, whatever its Name or Id.
					newCounter.IsSelected = _originalCounters.Contains(newCounter);
					_counters.Add(newCounter);
				}

				// Except also matches by that pair and drops duplicates; saved counters the server
				// no longer lists are appended still selected, so saving without touching them
				// keeps them in the report.
				var different = _originalCounters.Except(_counters).ToList();
				foreach (Counter counter in different)
				{
					_counters.Add(counter);
				}
			}

			// Called after all properties and both counter lists are filled, so the change
			// baseline is taken from the loaded values.
			ResetChanges();
			UpdateState();
		}
		protected override void Save(CentralServer.ReportConfig resource, UpdateRequest request)
		{
			CentralServer.ReportConfig reportConfig = resource;
			reportConfig.Title = Title;
			reportConfig.MailServerId = (int) MailServerId.Value;
			reportConfig.DateRange = DateRange;
			reportConfig.Auto = true;
			reportConfig.ExecutionInterval = DateRange;
			// Without IsAutomatic the address is kept only if it is a valid e-mail and saved as an
			// empty string otherwise.
			reportConfig.Email = IsAutomatic || ValidationHelpers.IsValidEmail(SendTo) ? SendTo : string.Empty;
			reportConfig.Auto = IsAutomatic;
			// The pie group type is stored as counters per day for Counters and as days for every
			// other kind, which is what GetAggregationKind reads back when the interval is
			// unknown; GetReportGroupingInterval throws for a kind outside its six cases.
			var counterReportConfig = new CentralServer.CounterReportConfig {ChartType = ChartType, ValueType = ValueType, GroupingInterval = GetReportGroupingInterval(AggregationKind), PieGroupType = (AggregationKind == AggregationKind.Counters ? CentralServer.ReportPieGroupTypes.ReportPieGroupTypeCountersPerDay : CentralServer.ReportPieGroupTypes.ReportPieGroupTypeDays), FilterToTime = TimeTo, FilterFromTime = TimeFrom, FilterWeekDays = new HashSet<DayOfWeek>(WeekDayEditor.ToDaysOfWeek(WeekDays)), SumCounters = SumCounters};
			// Only ticked counters are written, in the order of the Counters list.
			foreach (Counter counter in Counters.Where(x => x.IsSelected))
			{
				counterReportConfig.Counters.Add(new CentralServer.CounterReportConfig.Counter {ChannelId = counter.ChannelId, DeviceCounterId = counter.DeviceCounterId, Name = counter.Name});
			}
			// Packs the counter settings into reportConfig, the counterpart of
			// DecodeAsCounterReportConfig in Load.
			ParameterHelper.Encode(counterReportConfig, reportConfig);
		}
		#endregion

		#region Private
		/// <summary>
		/// Maps a stored grouping interval back to the edited kind; any other interval falls back
		/// to the pie group type, giving Counters for counters per day and Day otherwise.
		/// </summary>
		private AggregationKind GetAggregationKind(CentralServer.ReportGroupingIntervals groupingInterval, CentralServer.ReportPieGroupTypes pieGroupType)
		{
			switch (groupingInterval)
			{
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsCounters:
					return AggregationKind.Counters;
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsMinutes:
					return AggregationKind.Minute;
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsHours:
					return AggregationKind.Hour;
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsDays:
					return AggregationKind.Day;
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsWeeks:
					return AggregationKind.Week;
				case CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsMonths:
					return AggregationKind.Month;
				default:
					return pieGroupType == CentralServer.ReportPieGroupTypes.ReportPieGroupTypeCountersPerDay ? AggregationKind.Counters : AggregationKind.Day;
			}
		}
		/// <summary>
		/// Counters is offered only for pie charts, first in the list; every chart type gets Minute
		/// through Month, so a pie chart yields six kinds and any other chart five.
		/// </summary>
		private IEnumerable<AggregationKind> GetAggregationKinds(CentralServer.ReportChartTypes chartType)
		{
			if (chartType == CentralServer.ReportChartTypes.ReportChartTypePie) yield return AggregationKind.Counters;
			yield return AggregationKind.Minute;
			yield return AggregationKind.Hour;
			yield return AggregationKind.Day;
			yield return AggregationKind.Week;
			yield return AggregationKind.Month;
		}
		private CentralServer.ReportGroupingIntervals GetReportGroupingInterval(AggregationKind aggregationKind)
		{
			switch (aggregationKind)
			{
				case AggregationKind.Counters:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsCounters;
				case AggregationKind.Minute:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsMinutes;
				case AggregationKind.Hour:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsHours;
				case AggregationKind.Day:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsDays;
				case AggregationKind.Week:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsWeeks;
				case AggregationKind.Month:
					return CentralServer.ReportGroupingIntervals.ReportGroupingIntervalsMonths;
				default:
					throw new ArgumentOutOfRangeException(nameof(aggregationKind), aggregationKind, null);
			}
		}
		private void ReportViewModel_StateChanged(object sender, EventArgs e)
		{
			UpdateAggregationKinds();
		}
		private void UpdateAggregationKinds()
		{
			using (_aggregationKinds.SuspendListChangedEvents(recurse: true))
			{
				_aggregationKinds.Clear();
				foreach (AggregationKind aggregationKind in GetAggregationKinds(ChartType))
				{
					_aggregationKinds.Add(aggregationKind);
				}
				// If the chart type no longer offers the current kind, the first offered one is
				// chosen: leaving a pie chart with Counters selected sets Minute; the list is
				// never empty here since GetAggregationKinds always yields at least five kinds.
				if (!_aggregationKinds.Contains(_aggregationKind))
				{
					AggregationKind = _aggregationKinds.FirstOrDefault();
				}
			}
		}
		#endregion
	}
}
