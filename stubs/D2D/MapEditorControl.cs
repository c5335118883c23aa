// Stand-in for the renderer Garvanex.D2D: its map editor, as a plain list of a scene's items without drawing.
using System;
using System.Windows.Forms;
using Garvanex.D2D.Maps.GeoMap;

namespace Garvanex.D2D.Maps
{
	/// <summary>
	/// Lists the scene (when it has UI properties of its own) and its items, adds an item of each
	/// type through Factory, and edits the selected entry's UI properties in Grid. On a geo map,
	/// "Set home position" makes the current centre the home position.
	/// </summary>
	public class MapEditorControl : UserControl
	{
		private readonly ListBox _list = new ListBox { Dock = DockStyle.Left, Width = 220, IntegralHeight = false };
		private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
		private readonly Button _home = new Button { Text = "Set home position", AutoSize = true, Name = "SetHomePosition" };
		private MapData _scene;
		private IUiProperties _shown;
		private bool _refreshing;

		public MapEditorControl()
			: this(new PropertyGrid())
		{
		}

		/// <param name="grid">The grid that edits the UI properties, e.g. one that honours [EditorControl].</param>
		public MapEditorControl(PropertyGrid grid)
		{
			Grid = grid;
			grid.Dock = DockStyle.Fill;
			foreach (MapItemType type in Enum.GetValues(typeof(MapItemType)))
			{
				var button = new Button { Text = "+ " + type, AutoSize = true, Name = "Add" + type };
				button.Click += (s, e) => AddItem(type);
				_buttons.Controls.Add(button);
			}
			_home.Click += (s, e) =>
			{
				var geo = (GeoMapData)_scene;
				geo.HomePosition = geo.CenterCoordinate;
				OnSceneChanged();
			};
			_buttons.Controls.Add(_home);
			Controls.Add(grid);
			Controls.Add(_list);
			Controls.Add(_buttons);
			_list.SelectedIndexChanged += (s, e) =>
			{
				if (!_refreshing)
					ShowProperties();
			};
			grid.PropertyValueChanged += (s, e) => OnSceneChanged();
		}

		public PropertyGrid Grid { get; }

		public IMapDataFactory Factory { get; set; }

		/// <summary>The context of the scene's own UI properties: a GeoMapMapEditorController for a geo map.</summary>
		public object Controller { get; private set; }

		public MapData Scene
		{
			get { return _scene; }
			set
			{
				_scene = value;
				Controller = value is GeoMapData geo ? new GeoMapMapEditorController(geo) : null;
				_home.Visible = Controller != null;
				_list.Items.Clear();
				if (value is IUiPropertiesProvider)
					_list.Items.Add(new Entry(value));
				if (value != null)
					foreach (var item in value.GetAllItems())
						_list.Items.Add(new Entry(item));
				if (_list.Items.Count > 0)
					_list.SelectedIndex = 0;
				ShowProperties();
			}
		}

		public MapItem SelectedItem
		{
			get { return (_list.SelectedItem as Entry)?.Target as MapItem; }
		}

		/// <summary>Raised when an item is added or a UI property changes.</summary>
		public event EventHandler SceneChanged;

		/// <summary>Adds a new item of the type in the middle of the scene and selects it; null when the factory makes none.</summary>
		public MapItem AddItem(MapItemType type)
		{
			var item = _scene == null ? null : Factory?.CreateMapItem(_scene, type);
			if (item == null)
				return null;
			item.SceneData = _scene;
			if (item.Location == default(System.Windows.Point))
				item.Location = new System.Windows.Point(_scene.Bounds.X + _scene.Bounds.Width / 2, _scene.Bounds.Y + _scene.Bounds.Height / 2);
			_scene.Items.Add(item);
			_list.SelectedIndex = _list.Items.Add(new Entry(item));
			OnSceneChanged();
			return item;
		}

		private void ShowProperties()
		{
			if (_shown != null)
				_shown.Updated -= OnUpdated;
			var provider = (_list.SelectedItem as Entry)?.Target as IUiPropertiesProvider;
			_shown = provider?.GetUiProperties(Controller);
			if (_shown != null)
				_shown.Updated += OnUpdated;
			Grid.SelectedObject = _shown;
		}

		private void OnUpdated(object sender, EventArgs e)
		{
			OnSceneChanged();
		}

		private void OnSceneChanged()
		{
			// A title may follow a changed link: redraw the selected entry's text.
			int index = _list.SelectedIndex;
			if (index >= 0)
			{
				_refreshing = true;
				_list.Items[index] = _list.Items[index];
				_refreshing = false;
			}
			Grid.Refresh();
			SceneChanged?.Invoke(this, EventArgs.Empty);
		}

		private sealed class Entry
		{
			public Entry(object target)
			{
				Target = target;
			}

			public object Target { get; }

			public override string ToString()
			{
				return Target is MapItem item ? item.Title : "Map";
			}
		}
	}
}
