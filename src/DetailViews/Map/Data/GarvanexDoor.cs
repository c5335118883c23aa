/*
 * Wraps a map door element and ties it to a MapItem record that holds the linked resource id and
 * the saved UI data. Initialize must run first: it stores the MapItem, numbers a default title
 * from the doors already in the scene, and restores any saved UI data, while UpdateCSObjectUiData
 * writes the scene's UI data back. The title shows the linked resource's display name when one is
 * set and the default title otherwise. The nested UiProperties class exposes the title, title
 * color, linked resource and six bitmap slots to a property grid, writing each edit back to the
 * owner and calling OnUpdated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Clt.DomainResources;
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
using Garvanex.Shell.Views.DetailViews.Shared.Editors;
using DevExpress.XtraEditors.Repository;
using Color = System.Drawing.Color;

namespace Garvanex.Shell.Views.DetailViews.Map.Data
{
   using CentralServer;
   using DisplayAttribute = global::System.ComponentModel.DataAnnotations.DisplayAttribute;
   using Resources = global::Garvanex.Shell.Properties.Resources;

   public class GarvanexDoor : Door, IGarvanexMapObject
   {
      /// <summary>
      /// A new door starts locked and closed; MapItem stays null until Initialize or the copy
      /// constructor sets it, so LinkedResourceId cannot be used before then.
      /// </summary>
      public GarvanexDoor() {
         LockState = DoorLockStates.Locked;
         DoorState = DoorOpenStates.Closed;
      }

      /// <summary>
      /// Adds DefaultTitle and MapItem to what the base copy constructor carries over, so a clone
      /// keeps its link and default title without another Initialize call.
      /// </summary>
      public GarvanexDoor( GarvanexDoor other ) : base( other )
      {
         DefaultTitle = other.DefaultTitle;
         MapItem = other.MapItem;
      }

      public string DefaultTitle { get; set; }

      /// <summary>
      /// The id lives on MapItem, not on the door. Setting it recalculates Title at once, so the
      /// shown title follows the link.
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
      /// Returns true when there is no saved UI data or SetUiData accepts it, and false only when
      /// saved data exists but SetUiData rejects it. The title is already set in either case.
      /// </summary>
      public bool Initialize(ImageMapData data, MapItem mapItem)
      {
         MapItem = mapItem;

         // The number is one more than the count of doors the scene returns: with two doors
         // listed, count is 3 and the format string receives 3.
         int count = data.GetAllItems().OfType<Door>().Count() + 1;
         DefaultTitle = string.Format( Resources.GarvanexMapData_Door_DefaultTitle_Format, count );
         // This call must come after DefaultTitle is assigned, because an unlinked door falls back
         // to DefaultTitle as its title.
         UpdateTitle();

         #region Loaded scene UI data

         // Blank or whitespace UI data means nothing to restore, and that counts as success.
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

      /// <summary>
      /// The counterpart to SetUiData in Initialize: it serializes the door's current scene state
      /// into MapItem.UIData.
      /// </summary>
      public void UpdateCSObjectUiData( ImageMapData scene )
      {
         MapItem.UIData = GetUiData( scene );
      }

      #endregion

      public override object Clone()
      {
         return new GarvanexDoor( this );
      }

      protected override IUiProperties CreateUiProperties()
      {
         return new GarvanexDoorUiProperties( this );
      }

      /// <summary>
      /// A non-zero id is formatted through the resource display-name formatter, so id 42 shows
      /// that resource's name. Zero means no link and shows DefaultTitle.
      /// </summary>
      private void UpdateTitle()
      {
         Title = MapItem.LinkedResourceId != 0
                    ? MapItem.LinkedResourceId.FormatWith( Globals.Formatters.ResourceDisplayNameFormatter )
                    : DefaultTitle;
      }

      public class GarvanexDoorUiProperties : UiProperties<GarvanexDoor>
      {
         /// <summary>
         /// Slots 1 to 6 pair with BitmapInfo1..6 and DefaultBitmapInfos[1..6]. Each slot is seeded
         /// from the owner, and any later change to it rebuilds that owner bitmap.
         /// </summary>
         public GarvanexDoorUiProperties( GarvanexDoor owner ) : base( owner )
         {
            BitmapInfoUiProperties1 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties1, Owner.BitmapInfo1, DefaultBitmapInfos[1] );
            // The handler ignores which property changed: any change rewrites the whole BitmapInfo
            // for slot 1 through the captured setter.
            BitmapInfoUiProperties1.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo1 = x );

            BitmapInfoUiProperties2 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties2, Owner.BitmapInfo2, DefaultBitmapInfos[2] );
            BitmapInfoUiProperties2.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo2 = x );

            BitmapInfoUiProperties3 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties3, Owner.BitmapInfo3, DefaultBitmapInfos[3] );
            BitmapInfoUiProperties3.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo3 = x );

            BitmapInfoUiProperties4 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties4, Owner.BitmapInfo4, DefaultBitmapInfos[4] );
            BitmapInfoUiProperties4.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo4 = x );

            BitmapInfoUiProperties5 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties5, Owner.BitmapInfo5, DefaultBitmapInfos[5] );
            BitmapInfoUiProperties5.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo5 = x );

            BitmapInfoUiProperties6 = new BitmapInfoUiProperties();
            SetBitmapInfo( BitmapInfoUiProperties6, Owner.BitmapInfo6, DefaultBitmapInfos[6] );
            BitmapInfoUiProperties6.PropertyChanged += ( o, e ) => UpdateBitmapInfo( (BitmapInfoUiProperties)o, x => Owner.BitmapInfo6 = x );
         }

         /// <summary>
         /// Read-only, because the title is derived from the linked resource or the default title
         /// and is changed through LinkedResourceId.
         /// </summary>
         [Display( Name = "GarvanexUiProperties_Title", ResourceType = typeof( Resources ), Order = 0 )]
         [Category( "Appearance" )]
         [UsedImplicitly]
         public string Title {
            get { return Owner.Title; }
         }

         [UsedImplicitly]
         [Category( "Appearance" )]
         [Display( Name = "GarvanexUiProperties_TitleColor", ResourceType = typeof( Resources ), Order = 2 )]
         [EditorControl( typeof( RepositoryItemColorEdit ), true )]
         public Color TitleColor {
            // A null owner color is shown as Color.Empty so the color editor shows no color.
            get {
               if( Owner.TitleColor == null )
                  return Color.Empty;
               return Owner.TitleColor.Value.ToColor();
            }
            set {
               // Color.Empty maps back to null, which mirrors the getter so clearing the editor
               // removes the color.
               Owner.TitleColor = value.IsEmpty ? null : (SharpDX.Color?)value.ToColor();
               OnUpdated();
            }
         }

         [UsedImplicitly]
         [Category( "Appearance" )]
         [Display( Name = "GarvanexDoorUiProperties_LinkedResource", ResourceType = typeof( Resources ), Order = 1 )]
         [EditorControl( typeof( CustomRepositoryItem<DoorEditor> ), true )]
         public int LinkedResourceId {
            get { return Owner.LinkedResourceId; }
            // Going through the owner's setter keeps the title in step before the grid is
            // notified.
            set { Owner.LinkedResourceId = value; OnUpdated(); }
         }

         /// <summary>
         /// Grid order does not follow slot numbers: "Door closed" (slot 2, Order 3) comes before
         /// "Door open" (slot 1, Order 4), then unknown (slot 5), locked, unlocked and lock
         /// unknown.
         /// </summary>
         [Category( "Appearance" )]
         [Display( Name = "Door open", Order = 4 )]
         [UsedImplicitly]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         public BitmapInfoUiProperties BitmapInfoUiProperties1 { get; private set; }

         [Category( "Appearance" )]
         [Display( Name = "Door closed", Order = 3 )]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         [UsedImplicitly]
         public BitmapInfoUiProperties BitmapInfoUiProperties2 { get; private set; }

         [Category( "Appearance" )]
         [Display( Name = "Door locked", Order = 6 )]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         [UsedImplicitly]
         public BitmapInfoUiProperties BitmapInfoUiProperties3 { get; private set; }

         [Category( "Appearance" )]
         [Display( Name = "Door unlocked", Order = 7 )]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         [UsedImplicitly]
         public BitmapInfoUiProperties BitmapInfoUiProperties4 { get; private set; }

         [Category( "Appearance" )]
         [Display( Name = "Door unknown", Order = 5 )]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         [UsedImplicitly]
         public BitmapInfoUiProperties BitmapInfoUiProperties5 { get; private set; }

         [Category( "Appearance" )]
         [Display( Name = "Lock unknown", Order = 8 )]
         [EditorControl( typeof( CustomRepositoryItem<BitmapInfoEditor> ), true )]
         [UsedImplicitly]
         public BitmapInfoUiProperties BitmapInfoUiProperties6 { get; private set; }

         /// <summary>
         /// Uses the stored Id only when BitmapId is not blank and the bitmap cache contains Id;
         /// otherwise it uses the slot's default Id. A null color becomes Color.Empty.
         /// </summary>
         private void SetBitmapInfo( BitmapInfoUiProperties p, BitmapInfo info, BitmapInfo defaultInfo )
         {
            if( !string.IsNullOrWhiteSpace( info.BitmapId ) && UiGlobals.BitmapCache.ContainsKey( info.Id ) )
               p.IconId = info.Id;
            else
               p.IconId = defaultInfo.Id;
            p.IconColor = info.Color == null ? Color.Empty : info.Color.Value.ToColor();
         }

         /// <summary>
         /// Reverses SetBitmapInfo: Empty becomes a null color, and a new BitmapInfo is built from
         /// the current icon id and handed to the slot's setter. A default id shown by
         /// SetBitmapInfo is therefore stored on the owner once the slot is edited.
         /// </summary>
         private void UpdateBitmapInfo( BitmapInfoUiProperties source, Action<BitmapInfo> udpater )
         {
            SharpDX.Color? color = source.IconColor.IsEmpty ? null : (SharpDX.Color?)source.IconColor.ToColor();
            string id = source.IconId;
            var info = new BitmapInfo( id, color );
            udpater( info );
            OnUpdated();
         }
      }
   }
}
