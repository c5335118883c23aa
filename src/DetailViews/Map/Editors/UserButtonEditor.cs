/*
 * Property-grid editor for choosing the map a user button opens. The button offers only map
 * resources in a picker. When the picker returns true, the control shows the chosen resource's
 * icon and title and raises EditValueChanged. EditValue then reports the resource id, or 0 when no
 * resource is held.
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
  public class UserButtonEditor : GarvanexIconTextEditButton, IEditValue
  {
    public UserButtonEditor()
    {
      InitializeComponent();
      SimpleButton.Click += SimpleButton_Click;
    }

    private IResource _resource;

    public object EditValue
    {
      // Zero is the button's "no resource" value, which gives it its default title.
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
      // Copying the delegate first means the null check and the call see the same handlers.
      var handler = EditValueChanged;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    #endregion

    #region Event Handlers

    void SimpleButton_Click(object sender, EventArgs e)
    {
      // Only a true result from the picker updates the display and raises the event.
      if (Common.Utils.SelectAddableResource(
        ref _resource,
        Resources.UserButtonEditor_SelectAddableResource_Caption,
        Resources.UserButtonEditor_SelectAddableResource_TableCaption,
        x => x.Type == ResourceType.RS_MAP,
        new Garvanex.Data.DefaultResource((CSObjectTypes)ResourceType.RS_MAP, ResourceType.RS_MAP,
          Resources.UserButtonEditor_DefaultTitle)))
      {
        UpdateControl();
        OnEditValueChanged();
      }
    }
    #endregion
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // UserButtonEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.NullableButtonEdit;
        this.MinimumSize = new System.Drawing.Size(0, 30);
        this.Name = "UserButtonEditor";
        this.Size = new System.Drawing.Size(0, 30);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
  }
}
