/*
 * Shows a geo map's title and organization for editing, bound to a MapDetailViewModel once the
 * control loads outside the designer. The title box and the organization editor's value, image,
 * enabled state and change button all follow the view model, and an error manager shows validation
 * errors. The organization editor is hidden when the organization feature is off.
 */
namespace Garvanex.Shell.Views.DetailViews.GeoMap
{
	using System.Windows.Forms;
	using Garvanex.Controls.Helpers;

	public partial class MapDetailView : DetailPageView
	{
		private MapDetailViewModel _viewModel;

		public MapDetailView()
		{
			this.InitializeComponent();
		}

		public override object ViewModel
		{
			get
			{
				return _viewModel;
			}
			set
			{
				// The cast throws if a view model of any other type is assigned.
				_viewModel = (MapDetailViewModel)value;
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			// Returns before binding in the designer, so design-time rendering never touches the
			// view model.
			if (this.DesignMode)
			{
				return;
			}

			base.OnLoad(e);

			this.BindViewModel();
		}

		private void BindViewModel()
		{
			this.ControlBindings.AddBinding(
				this._titleDetailedTextbox.TextEdit,
				edit => edit.Text,
				this._viewModel,
				x => x.Title,
				DataSourceUpdateMode.OnPropertyChanged);
			// Organization can only be chosen while the map is new.
			this.ControlBindings.AddBinding(
				this._organizationEdit,
				edit => edit.Enabled,
				this._viewModel,
				x => x.IsNew,
				DataSourceUpdateMode.OnPropertyChanged);
			this.ControlBindings.AddBinding(
				this._organizationEdit.GarvanexIconTextEditButton.IconTextEdit,
				edit => edit.EditValue,
				this._viewModel,
				x => x.OrganizationId.Text,
				DataSourceUpdateMode.OnPropertyChanged);
			this.ControlBindings.AddBinding(
				this._organizationEdit.GarvanexIconTextEditButton.IconTextEdit,
				edit => edit.Image,
				this._viewModel,
				x => x.OrganizationId.Image,
				DataSourceUpdateMode.OnPropertyChanged);
			this.ControlBindings.AddCommandBinding(
				this._organizationEdit.GarvanexIconTextEditButton.SimpleButton, this._viewModel.ChangeOrganizationCommand);
			this.ControlBindings.Register(new DxPropertyErrorManager(this) { DataSource = this._viewModel });

			this._organizationEdit.Visible = Globals.Features.Contains(Garvanex.Data.Feature.Organization);
		}
	}
}
