/*
 * Builds the report detail view: after the designer setup it registers a details page and a
 * counter filter page, each created only when its Activator lambda runs, and then attaches a new
 * ReportViewModel.
 */
using System;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Views;
namespace Garvanex.Shell.Views.DetailViews.Report
{
	public partial class ReportView
	{
		public ReportView()
		{
			InitializeComponent();

			ViewInfos.Add(PageViewType.Details, new ViewInfo
			{
				Text = Resources.ReportView_Text,
				Image = ImageHelper.GetImage16(ImageType.ReportDetails),
				Activator = () => new ReportDetailPageView { ViewModel = new GarvanexPageViewModel(), Margin = new System.Windows.Forms.Padding(0) }
			});
			// The filter page is wrapped in a ViewWrapper that supplies its caption, while the
			// details page is used directly with zero margin.
			ViewInfos.Add(PageViewType.CounterFilter, new ViewInfo
			{
				Text = Resources.CountersFilterView_FilterCounters_Text,
				Image = ImageHelper.GetImage16(ImageType.ReportCounterFilters),
				Activator = () => new ViewWrapper { View = new CountersFilterView { ViewModel = new GarvanexPageViewModel() }, Caption = Resources.CountersFilterView_FilterCounters_Text }
			});
			ViewModel = new ReportViewModel();
		}
	}
}
