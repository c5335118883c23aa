/*
 * Property-grid editor for choosing the resource a map link points to. Its button opens a resource
 * picker that offers only regions and escorts. When the picker returns true, the control shows the
 * resource's icon and title and raises EditValueChanged. EditValue then gives the resource id, or
 * 0 while no resource is held.
 */
using System;

using CentralServer;

using Garvanex.Controls.CustomRepositoryItem;
using Garvanex.Controls.UserControls;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.Common;

namespace Garvanex.Shell.Views.DetailViews.Map.Editors
{
  public class MapLinkEditor : GarvanexIconTextEditButton, IEditValue
  {
    public MapLinkEditor()
    {
      InitializeComponent();
      SimpleButton.Click += SimpleButton_Click;
    }

    private IResource _resource;

    public object EditValue
    {
      // 0 matches the link's "no resource" value, so an empty editor leaves the link showing its
      // default title.
      get { return _resource != null ? _resource.Id : 0; }
    }

    #region Events

    public event EventHandler EditValueChanged;

    #endregion

    #region Methods

    private void UpdateControl()
    {
      IconTextEdit.Properties.Image = ImageHelper.GetImage16(_resource);
      IconTextEdit.Text = _resource.GetDisplayTitle();
    }

    protected virtual void OnEditValueChanged()
    {
      // The local copy keeps the null check and the call on the same delegate even if a handler
      // unsubscribes in between.
      var handler = EditValueChanged;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    #endregion

    #region Event Handlers

    void SimpleButton_Click(object sender, EventArgs e)
    {
      // The refresh and the change event happen only when the picker returns true.
      if (Common.Utils.SelectAddableResource(
        ref _resource,
        Resources.MapLinkEditor_SelectAddableResource_Caption,
        Resources.MapLinkEditor_SelectAddableResource_TableCaption,
        x=> x.Type == ResourceType.RS_REGION || x.Type == ResourceType.RS_ESCORT,
        new Garvanex.Data.DefaultResource((CSObjectTypes)ResourceType.RS_REGION, ResourceType.RS_REGION,
          Resources.MapLinkEditor_DefaultTitle)))
      {
        UpdateControl();
        OnEditValueChanged();
      }
    }

    #endregion

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        ((System.ComponentModel.ISupportInitialize)(this.IconTextEditProperties)).BeginInit();
        this.SuspendLayout();
        // 
        // MapLinkEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.NullableButtonEdit;
        this.MinimumSize = new System.Drawing.Size(0, 30);
        this.Name = "MapLinkEditor";
        this.Size = new System.Drawing.Size(0, 30);
        ((System.ComponentModel.ISupportInitialize)(this.IconTextEditProperties)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
  }
}
