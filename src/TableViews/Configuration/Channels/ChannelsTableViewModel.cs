using System;
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Views.BulkEdit.Channel;

namespace Garvanex.Shell.Views.TableViews.Configuration.Channels
{
    /// <summary>
    /// The channels and channel groups; a bulk edit sets the motion detector of the selected channels.
    /// </summary>
    public class ChannelsTableViewModel : ResourceTableViewModel
    {
        /// <summary>
        /// Asks for the mode, null when cancelled; a test may put its answer in its place.
        /// </summary>
        public static Func<MotionDetectorUpdateMode?> AskMotionDetectorMode = ChannelBulkEditDialog.Ask;

        public ChannelsTableViewModel() : base( CSObjectTypes.DeviceChannel, CSObjectTypes.DeviceChannelGroup )
        {
            Actions.Add( new UserAction( BulkEdit, () => SelectedChannelIds.Any() ) { Text = Properties.Resources.ChannelBulkEdit_Text } );
        }

        private List<int> SelectedChannelIds
        {
            get { return GetSelectedItems().Select( x => x.Resource ).OfType<DeviceChannel>().Select( x => x.Id ).ToList(); }
        }

        /// <summary>
        /// The channels are read again, so that the update changes nothing else of them; None sends nothing.
        /// </summary>
        private void BulkEdit()
        {
            MotionDetectorUpdateMode? mode = AskMotionDetectorMode();
            if ( mode == null || mode == MotionDetectorUpdateMode.None ) return;
            var request = new ObjectRequestEx();
            request.Ids.AddRange( SelectedChannelIds );
            var update = new UpdateRequest();
            foreach ( DeviceChannel channel in Globals.CurrentSession.DataManager.Do( x => x.GetObjects( request ) ).GetCsObjects<DeviceChannel>() )
            {
                channel.MotionDetectorMode = (MotionDetectorMode)Enum.Parse( typeof( MotionDetectorMode ), mode.ToString() );
                update.UpdateRequestObjects.Add( new UpdateRequestObject( channel ) );
            }
            Globals.CurrentSession.DataManager.Do( x => x.Update( update ) );
            Refresh();
        }
    }
}
