/*
 * A page contract that adds Load from an ObjectResult and Save into an UpdateRequest, the same
 * signatures ISaveLoadUpdateRequest declares, without inheriting it.
 */
using System.ComponentModel;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Utililities;
using CentralServer;

namespace Garvanex.Shell.Views.DetailViews
{
	public interface ICSObjectPageViewModel :
		IGarvanexPageViewModel, IViewModel, INotifyPropertyChanged, IErrorSource, IChangeable
	{
		void Load(ICSObject resource, ObjectResult response);
		void Save(ICSObject resource, UpdateRequest request);
	}
}
