/*
 * Represents one permission row and derives its category from the enum's runtime type. Update
 * records whether the permission is inherited and lists the distinct ids it is inherited from.
 */
using System.ComponentModel.DataAnnotations;
using CentralServer;
using Garvanex.Data;
using Garvanex.Infrastructure.Bindings;
using System.Collections.Generic;
using System.Linq;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.Shared.AdministrationProfile
{
	public class AdministrationPermissionViewModel : CommandViewModel
	{
		public AdministrationPermissionViewModel(System.Enum permission)
		{
			RaiseEmptyPropertyChanged = false;
			_permission = permission;

			// The exact type is compared; any other enum type leaves the category at None.
			if (_permission.GetType() == typeof(AdminPermissions))
			{
				_category = CategoryEnum.Administration;
				return;
			}

			if (_permission.GetType() == typeof(GlobalUserPermissions))
			{
				_category = CategoryEnum.Client;
				return;
			}
		}

		public System.Enum Permission => _permission;

		[NotifyPropertyChanged(false)]
		public bool IsSet
		{
			get { return _isSet; }
			set { SetField2(ref _isSet, value); }
		}

		public IList<int> InheritedFrom { get; private set; }

		public object Category => _category;

		public bool IsInherited { get; private set; }

		public void Update(InheritedPermissions inheritedPermissions)
		{
			// InheritedFrom stays null until Update has run.
			IsInherited = inheritedPermissions.ContainsKey(Permission);
			InheritedFrom = GetInheritedFrom(inheritedPermissions).ToList();
		}

		private IEnumerable<int> GetInheritedFrom(InheritedPermissions inheritedPermissions)
		{
			var relations = inheritedPermissions.GetRelations(Permission);
			if (relations == null)
				yield break;
			// The nested relation sets are flattened and Distinct lists each id once; for example,
			// two relations that both contain 5 yield a single 5.
			foreach (var relationSets in relations.Values.SelectMany(x => x.Values).SelectMany(x => x).Distinct())
				yield return relationSets;
		}

		private readonly System.Enum _permission;
		private bool _isSet;
		private readonly CategoryEnum _category;

		#region Nested type: CategoryEnum

		private enum CategoryEnum
		{
			None,

			/// <summary>
			/// The display name is looked up in Resources; None has no display name.
			/// </summary>
			[Display(Name = "Category_Administration_Console_permissions", ResourceType = typeof(Resources))]
			Administration,

			[Display(Name = "Category_Client_Client_permissions", ResourceType = typeof(Resources))]
			Client,
		}

		#endregion
	}
}
