/*
 * Holds the editable title and organization of a geo map and copies them between the server object
 * and the form. Load fills the fields from a GeoMap, marks it new when its Id is negative and then
 * resets change tracking. Save writes the fields back into the GeoMap passed in. The title must
 * not be blank. The organization can be changed only for a new map while the session has no
 * current organization.
 */
namespace Garvanex.Shell.Views.DetailViews.GeoMap
{
	using CentralServer;
	using Garvanex.Controls;
	using Garvanex.Infrastructure.Bindings;
	using Garvanex.Infrastructure.Bindings.Commands;
	using Garvanex.Shell.Properties;
	using Garvanex.Shell.Views.Common;
	using Garvanex.Shell.Views.DetailViews.GeoMap.Data;

	public class MapDetailViewModel : GarvanexPageViewModel, ICSObjectPageViewModel, ITitleProvider
	{
		private ICSObject _resource;

		[TrackChanges]
		private string _title;

		public MapDetailViewModel()
		{
			this.OrganizationId = new ResourceIdImageTextProperty();
			this.RegisterSubModel(() => this.OrganizationId);
			this.RegisterProperty<MapDetailViewModel, bool>(x => x.IsNew, true);
			this.AddValidationRule(
				() => this.Title,
				() => this,
				x => !string.IsNullOrWhiteSpace(x.Title),
				x => Resources.MapDetailViewModel_TitleField_Error);

			var changeOrganizationCommand = new HardCommand(
				this.ExecuteChangeOrganizationCommand, this.CanExecuteChangeOrganizationCommand);
			this.ChangeOrganizationCommand = changeOrganizationCommand;

			this.RegisterCommand(changeOrganizationCommand);
		}

		public ICommand ChangeOrganizationCommand { get; private set; }

		public bool IsNew { get; private set; }

		private bool CanExecuteChangeOrganizationCommand()
		{
			return Globals.CurrentSession.CurrentOrganizationId == 0 && this.IsNew;
		}

		private void ExecuteChangeOrganizationCommand()
		{
			// A null organization id is passed to the picker as 0. The value changes only when
			// SelectOrganization returns true, so cancelling keeps the old one.
			IResource res = new CentralServer.Resource { Id = (int?)this.OrganizationId.Value ?? 0 };
			if (Utils.SelectOrganization(ref res))
			{
				this.OrganizationId.Value = res.Id;
			}
		}

		[TrackChanges(TrackChangesDetectionOptions.ColapseValues)]
		public ImageTextProperty OrganizationId { get; private set; }

		public void Load(ICSObject resource, ObjectResult response)
		{
			this._resource = resource;
			var geoMap = (GeoMap)this._resource;
			this.Title = geoMap.Title;
			this.OrganizationId.Value = geoMap.OrganizationId;

			this.IsNew = geoMap.Id < 0;

			// Resetting after assigning Title and OrganizationId makes the loaded values the
			// baseline, so they do not count as user edits.
			this.ResetChanges();
			this.UpdateState();
		}

		public void Save(ICSObject resource, UpdateRequest request)
		{
			var geoMap = (GeoMap)resource;
			geoMap.Title = this.Title;
			geoMap.OrganizationId = (int)this.OrganizationId.Value;
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				this.SetProperty2(ref _title, value, "Title");
			}
		}

		bool IGarvanexPageViewModel.IsValid
		{
			get
			{
				return this.IsValid;
			}
		}
	}
}
