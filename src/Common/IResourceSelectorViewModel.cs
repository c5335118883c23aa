/*
 * A selector over a BindingList of IResource, whose ListChanged events reach bound controls, with
 * add and remove commands and selection by index lists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Garvanex.Infrastructure.Bindings.Commands;
using CentralServer;

namespace Garvanex.Shell.Views.Common
{
	public interface IResourceSelectorViewModel
	{
		BindingList<IResource> Resources { get; }
		ICommand AddCommand { get; }
		ICommand RemoveCommand { get; }

		bool GetIsSelected(int index);
		void SelectLeft(IList<int> indexes);
		void SelectRight(IList<int> indexes);
	}
}
