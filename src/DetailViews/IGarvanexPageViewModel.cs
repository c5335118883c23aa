/*
 * One page of an IGarvanexObjectViewModel, which SetParent links to its owner. The page exposes
 * IsValid, Validate and a StateChanged event, and it writes its part into an ObjectRequestEx
 * through FillObjectRequest.
 */
using System;
using System.ComponentModel;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Utililities;
using CentralServer;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface IGarvanexPageViewModel : IViewModel, INotifyPropertyChanged, IErrorSource, IChangeable
	{
		bool IsValid { get; }

		event EventHandler StateChanged;

		bool Validate();

		void SetParent(IGarvanexObjectViewModel viewModel);
		void Activate();
		void RaiseValidationError();
		void Initialize();
		void FillObjectRequest(ObjectRequestEx request);
		bool BeforeCreateUpdateRequest();
	}
}
