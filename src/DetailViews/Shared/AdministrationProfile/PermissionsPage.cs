/*
 * Lists every AdminPermissions and GlobalUserPermissions value as
 * AdministrationPermissionViewModel items, which the view shows as checkable rows grouped by their
 * Display category. Load ticks the permissions the holder lists itself, gives each item the
 * server's inherited permissions, and then fetches the titles of the groups they come from in one
 * request. Save rewrites the holder's two lists from the ticked items. Changes are found by
 * comparing the ticked sequence with a snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Views;

namespace Garvanex.Shell.Views.DetailViews.Shared.AdministrationProfile
{
	/// <summary>
	/// The administration and client permissions that a user or group holds itself, beside those that it
	/// inherits from the groups it is a member of.
	/// </summary>
	public class PermissionsPageViewModel : GarvanexPageViewModel, ICSObjectPageViewModel
	{
		/// <summary>
		/// The ticked permissions at the last reset, in Permissions order.
		/// </summary>
		private List<Enum> _original = new List<Enum>();

		public PermissionsPageViewModel()
		{
			// Admin values come first, then user values; this fixed order is what lets
			// SequenceEqual compare against the snapshot.
			Permissions = Enum.GetValues(typeof(AdminPermissions)).Cast<Enum>().Concat(Enum.GetValues(typeof(GlobalUserPermissions)).Cast<Enum>())
				.Select(x => new AdministrationPermissionViewModel(x)).ToList();
			foreach (var permission in Permissions)
				permission.StateChanged += (s, e) => UpdateState();
			GroupTitles = new Dictionary<int, string>();
			// Ticking a box and then unticking it gives the same sequence again, so the page reads
			// as unchanged.
			RegisterGetIsChangedDelegate(() => !SetPermissions.SequenceEqual(_original));
			RegisterResetChangesDelegate(() => _original = SetPermissions.ToList());
		}

		public IList<AdministrationPermissionViewModel> Permissions { get; private set; }

		/// <summary>The titles of the groups that permissions are inherited from, by id.</summary>
		public IDictionary<int, string> GroupTitles { get; private set; }

		/// <summary>
		/// Re-evaluated on each enumeration, so it always reflects the current IsSet values.
		/// </summary>
		private IEnumerable<Enum> SetPermissions => Permissions.Where(x => x.IsSet).Select(x => x.Permission);

		public void Load(ICSObject resource, ObjectResult response)
		{
			var holder = (IPermissionHolder)resource;
			// The resource must implement IPermissionHolder, or the cast throws.
			var held = holder.AdminPermissions.Cast<Enum>().Concat(holder.UserPermissions.Cast<Enum>()).ToList();
			var inherited = Globals.CurrentSession.DataManager.Do(x => x.GetInheritedPermissions(resource.Id));
			foreach (var permission in Permissions)
			{
				// Contains compares boxed enums with Equals, so a value counts only when both its
				// type and its value match.
				permission.IsSet = held.Contains(permission.Permission);
				permission.Update(inherited);
			}
			var request = new ObjectRequestEx();
			// The distinct group ids from all permissions, so a single request fetches every title
			// needed.
			request.Ids.AddRange(Permissions.SelectMany(x => x.InheritedFrom).Distinct());
			GroupTitles = Globals.CurrentSession.DataManager.Do(x => x.GetObjects(request)).GetCsObjects<IResource>().ToDictionary(x => x.Id, x => x.Title);
		}

		public void Save(ICSObject resource, UpdateRequest request)
		{
			var holder = (IPermissionHolder)resource;
			// Clearing before adding leaves each list holding exactly the ticked values, and
			// OfType sends each value to the list of its own enum type.
			holder.AdminPermissions.Clear();
			holder.AdminPermissions.AddRange(SetPermissions.OfType<AdminPermissions>());
			holder.UserPermissions.Clear();
			holder.UserPermissions.AddRange(SetPermissions.OfType<GlobalUserPermissions>());
		}

		/// <summary>The Display name of the permission's category.</summary>
		public static string GetCategoryName(AdministrationPermissionViewModel permission)
		{
			// Reads the DisplayAttribute on the enum field named by Category; when there is none
			// the name is empty, and the view then files the row under an empty group.
			var display = permission.Category.GetType().GetField(permission.Category.ToString()).GetCustomAttribute<DisplayAttribute>();
			return display == null ? string.Empty : display.GetName();
		}

		public string GetInheritedFrom(AdministrationPermissionViewModel permission)
		{
			string title;
			// Ids with no title fall back to the number. For example, groups 5 and 9 with only 5
			// titled "Operators" give "Operators, 9".
			return string.Join(", ", permission.InheritedFrom.Select(x => GroupTitles.TryGetValue(x, out title) ? title : x.ToString()));
		}
	}

	/// <summary>
	/// The permissions grouped by category: a check box for those held, and the groups of the inherited ones.
	/// </summary>
	public class PermissionsView : GarvanexXtraView
	{
		private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };
		/// <summary>
		/// Adding items with Checked set raises ItemChecked; this flag keeps Fill from writing
		/// those values back to the view models.
		/// </summary>
		private bool _filling;

		public PermissionsView()
		{
			_list.Columns.Add(Resources.PermissionsView_Permission, 220);
			_list.Columns.Add(Resources.PermissionsView_InheritedFrom, 300);
			Controls.Add(_list);
			ViewModelBinding += (s, e) => Fill();
			_list.ItemChecked += (s, e) =>
			{
				if (!_filling)
					((AdministrationPermissionViewModel)e.Item.Tag).IsSet = e.Item.Checked;
			};
		}

		/// <summary>Adds the page to a user or group editor.</summary>
		public static void AddTo(CSGarvanexObjectView view, PageViewModelInfos infos)
		{
			// Registers both the view and its view model info under the Permissions key, so the
			// editor can create and load the page.
			view.ViewInfos.Add(PageViewType.Permissions, new ViewInfo
			{
				Text = Resources.PermissionsView_Text,
				Image = ImageHelper.GetImage16(ImageType.User),
				Activator = () => new PermissionsView { ViewModel = new PermissionsPageViewModel() }
			});
			infos.Register(new PageViewModelInfo(PageViewType.Permissions));
		}

		private void Fill()
		{
			var viewModel = (PermissionsPageViewModel)ViewModel;
			_filling = true;
			_list.Items.Clear();
			_list.Groups.Clear();
			foreach (var permission in viewModel.Permissions)
			{
				string category = PermissionsPageViewModel.GetCategoryName(permission);
				// Groups are looked up by their category key, so the first permission of a
				// category creates its group and later ones reuse it.
				var group = _list.Groups[category] ?? _list.Groups.Add(category, category);
				_list.Items.Add(new ListViewItem(new[] { permission.Permission.ToString(), viewModel.GetInheritedFrom(permission) }, group)
				{
					Checked = permission.IsSet, Tag = permission
				});
			}
			_filling = false;
		}
	}
}
