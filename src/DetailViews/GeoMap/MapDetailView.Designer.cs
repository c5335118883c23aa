namespace Garvanex.Shell.Views.DetailViews.GeoMap
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using Garvanex.Controls.Layouts;
	using Garvanex.Controls.UserControls;
	using Garvanex.Shell.Properties;

	partial class MapDetailView
	{
		private System.ComponentModel.IContainer components = null;

		private GarvanexTableLayoutPanel _innerTableLayoutPanel;
		private GarvanexIconEditBox _organizationEdit;
		private GarvanexTextBox _titleDetailedTextbox;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(MapDetailView));
			this._innerTableLayoutPanel = new GarvanexTableLayoutPanel();
			this._organizationEdit = new GarvanexIconEditBox();
			this._titleDetailedTextbox = new GarvanexTextBox();
			((ISupportInitialize)(this.Panel)).BeginInit();
			this.Panel.SuspendLayout();
			this.ScrollableControl.SuspendLayout();
			this._innerTableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this._organizationEdit.IconTextEditProperties)).BeginInit();
			((ISupportInitialize)(this._titleDetailedTextbox.TextEditProperties)).BeginInit();
			this.SuspendLayout();
			// 
			// Panel
			// 
			this.Panel.Controls.Add(this._innerTableLayoutPanel);
			resources.ApplyResources(this.Panel, "Panel");
			// 
			// ScrollableControl
			// 
			resources.ApplyResources(this.ScrollableControl, "ScrollableControl");
			// 
			// _innerTableLayoutPanel
			// 
			resources.ApplyResources(this._innerTableLayoutPanel, "_innerTableLayoutPanel");
			this._innerTableLayoutPanel.Controls.Add(this._organizationEdit, 0, 1);
			this._innerTableLayoutPanel.Controls.Add(this._titleDetailedTextbox, 0, 0);
			this._innerTableLayoutPanel.Name = "_innerTableLayoutPanel";
			// 
			// _organizationEdit
			// 
			resources.ApplyResources(this._organizationEdit, "_organizationEdit");
			this._organizationEdit.EditMaximumSize = new System.Drawing.Size(380, 0);
			this._organizationEdit.IconTextEditButtonMaximumSize = new System.Drawing.Size(0, 0);
			this._organizationEdit.IconTextEditProperties.Image = null;
			this._organizationEdit.IconTextEditProperties.ImageHorizontalAlignment = Garvanex.Controls.Editors.CustomIconTextEdit.ImageHorizontalAlignment.Default;
			this._organizationEdit.IconTextEditProperties.ReadOnly = true;
			this._organizationEdit.IsButtonVisible = true;
			this._organizationEdit.Name = "_organizationEdit";
			// 
			// _titleDetailedTextbox
			// 
			resources.ApplyResources(this._titleDetailedTextbox, "_titleDetailedTextbox");
			this._titleDetailedTextbox.EditMaximumSize = new System.Drawing.Size(380, 0);
			this._titleDetailedTextbox.Name = "_titleDetailedTextbox";
			// 
			// MapDetailView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MapDetailView";
			((ISupportInitialize)(this.Panel)).EndInit();
			this.Panel.ResumeLayout(false);
			this.Panel.PerformLayout();
			this.ScrollableControl.ResumeLayout(false);
			this.ScrollableControl.PerformLayout();
			this._innerTableLayoutPanel.ResumeLayout(false);
			this._innerTableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this._organizationEdit.IconTextEditProperties)).EndInit();
			((ISupportInitialize)(this._titleDetailedTextbox.TextEditProperties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
