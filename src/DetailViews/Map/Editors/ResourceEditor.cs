/*
 * Property-grid editors that link a map item to one server resource. The abstract base keeps the
 * picked resource, loads it from the server by id when the grid sets EditValue, and lets the user
 * replace it through the selection dialog behind the button. The three subclasses only fix the
 * resource type and the dialog's captions.
 */
using System;
using System.Linq;

using CentralServer;

using Garvanex.Controls.CustomRepositoryItem;
using Garvanex.Controls.UserControls;
using Garvanex.Data;
using Garvanex.Shell.Helpers;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.Common;

namespace Garvanex.Shell.Views.DetailViews.Map.Editors
{
  /// <summary>
  /// Property-grid editor that picks a resource of one kind for a map item's link; EditValue is the resource id,
  /// 0 for none.
  /// </summary>
  public abstract class ResourceEditor : GarvanexIconTextEditButton, IEditValue
  {
    /// <summary>
    /// Pick offers only resources of this type, and the same type goes into the selection's default
    /// entry.
    /// </summary>
    private readonly ResourceType _type;
    private readonly string _caption;
    private readonly string _tableCaption;
    /// <summary>
    /// Null while nothing is linked, and EditValue then reads 0.
    /// </summary>
    private IResource _resource;

    protected ResourceEditor(ResourceType type, string caption, string tableCaption)
    {
      _type = type;
      _caption = caption;
      _tableCaption = tableCaption;
      SimpleButton.Click += (s, e) => Pick();
    }

    public object EditValue
    {
      get { return _resource != null ? _resource.Id : 0; }
      set
      {
        var request = new ObjectRequestEx();
        // The value must be a boxed int, since the unboxing cast accepts nothing else. The id
        // becomes a one-element request.
        request.Ids.Add((int)value);
        // FirstOrDefault leaves _resource null when the server returns no resource for the id.
        _resource = Globals.CurrentSession.DataManager.Do(x => x.GetObjects(request)).GetCsObjects<IResource>().FirstOrDefault();
        UpdateControl();
      }
    }

    public event EventHandler EditValueChanged;

    private void Pick()
    {
      // The helper writes the choice through the ref argument. When it returns false the method
      // stops, so neither the control nor EditValueChanged sees a change.
      if (!Utils.SelectAddableResource(ref _resource, _caption, _tableCaption, x => x.Type == _type,
        new DefaultResource(_type.ToCSObjectTypes(), _type, Resources.ResourceEditor_DefaultTitle)))
        return;
      UpdateControl();
      // The event is raised only after the control shows the new resource, so a listener that
      // reads EditValue gets the new id.
      EditValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateControl()
    {
      IconTextEdit.Properties.Image = ImageHelper.GetImage16(_resource);
      IconTextEdit.Text = _resource.GetDisplayTitle();
    }
  }

  public class ChannelEditor : ResourceEditor
  {
    public ChannelEditor() : base(ResourceType.DeviceChannel, Resources.ChannelEditor_SelectAddableResource_Caption,
      Resources.ChannelEditor_SelectAddableResource_TableCaption)
    {
    }
  }

  public class DoorEditor : ResourceEditor
  {
    public DoorEditor() : base(ResourceType.Door, Resources.DoorEditor_SelectAddableResource_Caption,
      Resources.DoorEditor_SelectAddableResource_TableCaption)
    {
    }
  }

  public class SharedLayoutEditor : ResourceEditor
  {
    public SharedLayoutEditor() : base(ResourceType.Layout, Resources.SharedLayoutEditor_SelectAddableResource_Caption,
      Resources.SharedLayoutEditor_SelectAddableResource_TableCaption)
    {
    }
  }
}
