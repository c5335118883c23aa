/*
 * Wraps a map shared-layout element and ties it to a MapItem record that holds the linked resource
 * id and the saved UI data. Initialize stores the MapItem, numbers a default title from the shared
 * layouts already in the scene, and restores saved UI data, while UpdateCSObjectUiData writes the
 * UI data back. The title shows the linked resource's display name when one is set and the default
 * title otherwise. The nested UiProperties class exposes the title, one icon with its color, the
 * linked resource and the title color, writing each edit straight to the owner and calling
 * OnUpdated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Garvanex.Controls;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.Grids.CustomPropertyGrid;
using Garvanex.D2D;
using Garvanex.D2D.Maps;
using Garvanex.D2D.Maps.ImageMap;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Map.Editors;
using DevExpress.XtraEditors.Repository;
using Color = System.Drawing.Color;

namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
   using CentralServer;
   using DisplayAttribute = global::System.ComponentModel.DataAnnotations.DisplayAttribute;
   using Resources = global::Garvanex.Shell.Properties.Resources;
   using DevExpress.XtraEditors.Repository;

   public class GarvanexSharedLayout : SharedLayout, IGarvanexMapObject
   {
      public GarvanexSharedLayout() {
      }

      /// <summary>
      /// Unlike the door's copy constructor, this one also copies Title explicitly, along with
      /// DefaultTitle and MapItem.
      /// </summary>
      public GarvanexSharedLayout( GarvanexSharedLayout other ) : base( other )
      {
         DefaultTitle = other.DefaultTitle;
         MapItem = other.MapItem;
         Title = other.Title;
      }

      public string DefaultTitle { get; set; }

      /// <summary>
      /// Stored on MapItem, so MapItem must already be set. Setting it recalculates Title.
      /// </summary>
      public int LinkedResourceId {
         get { return MapItem.LinkedResourceId; }
         set {
            MapItem.LinkedResourceId = value;
            UpdateTitle();
         }
      }

      public MapItem MapItem { get; private set; }

      #region IGarvanexMapObject Members

      /// <summary>
      /// Same flow as the door's Initialize, but it counts SharedLayout items: with one already
      /// listed, the default title gets number 2. Returns false only when saved UI data exists and
      /// SetUiData rejects it.
      /// </summary>
      public bool Initialize( ImageMapData data, MapItem mapItem )
      {
         MapItem = mapItem;

         int count = data.GetAllItems().OfType<SharedLayout>().Count() + 1;
         DefaultTitle = string.Format( Resources.GarvanexMapData_SharedLayout_DefaultTitle_Format, count );
         UpdateTitle();

         #region Loaded scene UI data

         if( string.IsNullOrWhiteSpace( mapItem.UIData ) )
            return true;

         if( SetUiData( data, mapItem.UIData ) )
            return true;

         #endregion
         return false;
      }

      public ICSObject CSObject {
         get { return MapItem; }
      }

      public void UpdateCSObjectUiData( ImageMapData scene )
      {
         MapItem.UIData = GetUiData( scene );
      }

      #endregion

      public override object Clone()
      {
         return new GarvanexSharedLayout( this );
      }

      protected override IUiProperties CreateUiProperties()
      {
         return new GarvanexSharedLayoutUiProperties( this );
      }

      /// <summary>
      /// A non-zero linked id shows the resource's display name; zero shows DefaultTitle.
      /// </summary>
      private void UpdateTitle()
      {
         Title = MapItem.LinkedResourceId != 0
                    ? MapItem.LinkedResourceId.FormatWith( Globals.Formatters.ResourceDisplayNameFormatter )
                    : DefaultTitle;
      }

      /// <summary>
      /// Holds no state of its own: every property reads and writes through Owner, and each setter
      /// calls OnUpdated.
      /// </summary>
      public class GarvanexSharedLayoutUiProperties : UiProperties<GarvanexSharedLayout>
      {
         public GarvanexSharedLayoutUiProperties( GarvanexSharedLayout owner )
            : base( owner )
         {
         }

         [Display( Name = "GarvanexUiProperties_Title", ResourceType = typeof( Resources ), Order = 0 )]
         [Category( "Appearance" )]
         [UsedImplicitly]
         public string Title {
            get { return Owner.Title; }
         }

         [Category( "Appearance" )]
         [UsedImplicitly]
         [Display( Name = "GarvanexUiProperties_IconColor", ResourceType = typeof( Resources ), Order = 3 )]
         [EditorControl( typeof( RepositoryItemColorEdit ), true )]
         public Color IconColor
         {
            get
            {
               // A null owner color is shown as Color.Empty, and the setter maps Empty back to
               // null.
               if( Owner.IconColor == null )
                  return Color.Empty;
               return Owner.IconColor.Value.ToColor();
            }
            set
            {
               Owner.IconColor = value.IsEmpty ? null : (SharpDX.Color?)value.ToColor();
               OnUpdated();
            }
         }

         [Category( "Appearance" )]
         [UsedImplicitly]
         [EditorControl( typeof( CustomRepositoryItem<DynamicIconEditor> ), true )]
         [Display( Name = "GarvanexUiProperties_Icon", ResourceType = typeof( Resources ), Order = 2 )]
         public string IconId {
            // Falls back to the built-in layout icon id ("_" plus the UiBitmap.Layout value) when
            // the owner's IconId is blank or not in the bitmap cache.
            get { return !string.IsNullOrWhiteSpace( Owner.IconId ) && UiGlobals.BitmapCache.ContainsKey( Owner.IconId ) ? Owner.IconId : "_" + (int)UiBitmap.Layout; }
            set {
               // Choosing the built-in layout id stores null, so the owner keeps no explicit id
               // for the default icon and the getter's fallback shows it again.
               if( value == "_" + (int)UiBitmap.Layout )
                  value = null;
               Owner.IconId = value;
               OnUpdated();
            }
         }

         [Category( "Appearance" )]
         [UsedImplicitly]
         [EditorControl( typeof( CustomRepositoryItem<SharedLayoutEditor> ), true )]
         [Display( Name = "GarvanexSharedLayoutUiProperties_LinkedResource", ResourceType = typeof( Resources ), Order = 1 )]
         public int LinkedResourceId {
            get { return Owner.LinkedResourceId; }
            set { Owner.LinkedResourceId = value; OnUpdated(); }
         }

         /// <summary>
         /// Same null and Color.Empty round trip as IconColor; it is placed last in the grid with
         /// Order 4.
         /// </summary>
         [Category( "Appearance" )]
         [Display( Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof( Resources ), Order = 4 )]
         [EditorControl( typeof( RepositoryItemColorEdit ), true )]
         [UsedImplicitly]
         public Color TitleColor {
            get {
               if( Owner.TitleColor == null )
                  return Color.Empty;
               return Owner.TitleColor.Value.ToColor();
            }
            set {
               Owner.TitleColor = value.IsEmpty ? null : (SharpDX.Color?)value.ToColor();
               OnUpdated();
            }
         }
      }
   }
}
