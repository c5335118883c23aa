/*
 * An object view model that holds page view models keyed by PageViewType, reports the active one
 * and raises events when the active view or a page's state changes. Because it inherits
 * ICsObjectEditor and ICsObjectEditorProvider, one implementation carries LoadObject,
 * CreateObject, Context and CsObjectEditor along with its Ok, Cancel and Apply commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Infrastructure.Utililities;
using CentralServer;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface IGarvanexObjectViewModel :
		ICommandViewModel, ISupportInitialize, ISupportUpdate, IDialogViewModel, IViewModel, INotifyPropertyChanged, IChangeTracking,
		ICsObjectEditor, ICsObjectEditorProvider, IErrorSource
	{
		PageViewModelInfos PageViewModelInfos { get; }
		PageViewType ActiveViewType { get; }

		/// <summary>
		/// The pages arrive keyed by PageViewType, so a dictionary can hold at most one page per
		/// view type.
		/// </summary>
		void InitializePages(IDictionary<PageViewType, IGarvanexPageViewModel> pages);
		event EventHandler<PageViewChangedEventArgs> ActiveViewChanged;
		event EventHandler<GarvanexPageViewModelStateChangedEventArgs> GarvanexPageViewModelStateChanged;

		string GetDisplayName();

		void ReloadObject();

		ICommand OkCommand { get; }
		ICommand CancelCommand { get; }
		ICommand ApplyCommand { get; }
		bool ApplyChanges(bool reload);
		IList<ICSObject> Objects { get; }
	}
}
