/*
 * Runs the channel table's bulk-edit action against a freshly started server and checks the
 * motion-detector mode the server then holds for each channel. BulkEdit seeds the data, selects
 * rows, answers the mode prompt with a fixed value and returns the stored modes, which the two
 * facts compare for a real mode and for None.
 */
using System.Linq;
using System.Threading.Tasks;
using CentralServer;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.BulkEdit.Channel;
using Garvanex.Shell.Views.TableViews.Configuration.Channels;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class ChannelTests
    {
        /// <summary>
        /// Subclass only so the test can await the table's protected refresh.
        /// </summary>
        private class Channels : ChannelsTableViewModel
        {
            public Task<bool> Load()
            {
                return RefreshDataAsync();
            }
        }

        private static MotionDetectorMode[] BulkEdit( MotionDetectorUpdateMode mode )
        {
            CentralServerHost host = Session.Start();
            int[] ids = { host.Add( new DeviceChannel { Title = "A" } ), host.Add( new DeviceChannel { Title = "B" } ),
                          host.Add( new DeviceChannel { Title = "C", MotionDetectorMode = MotionDetectorMode.Hardware } ) };
            host.Add( new DeviceChannelGroup { Title = "Group" } );
            var channels = new Channels();
            Assert.True( channels.Load().Result );
            var bulkEdit = channels.Actions.Single( x => x.Text == Resources.ChannelBulkEdit_Text );
            // A selection holding only the group leaves the bulk edit unavailable; the next
            // selection keeps A, C and the group, so B must stay untouched.
            channels.SetSelectedItems( channels.Items.Where( x => x.Title == "Group" ) );
            Assert.False( bulkEdit.CanExecute( null ) );
            channels.SetSelectedItems( channels.Items.Where( x => x.Title != "B" ) );
            var ask = ChannelsTableViewModel.AskMotionDetectorMode;
            // The prompt is a static hook shared by every test, so it is replaced here and put
            // back in the finally even if Execute throws.
            ChannelsTableViewModel.AskMotionDetectorMode = () => mode;
            try
            {
                bulkEdit.Execute( null );
            }
            finally
            {
                ChannelsTableViewModel.AskMotionDetectorMode = ask;
            }
            // Reads every channel back from the server and keeps the three seeded ids; the
            // expected arrays list them as A, B, C.
            return host.Sessions[0].GetObjects( new ObjectRequestEx( CSObjectTypes.DeviceChannel ) ).GetCsObjects<DeviceChannel>()
                       .Where( x => ids.Contains( x.Id ) ).Select( x => x.MotionDetectorMode ).ToArray();
        }

        [Fact]
        public void BulkEditSetsTheModeOnEverySelectedChannelAndNoOther()
        {
            Assert.Equal( new[] { MotionDetectorMode.SoftwareHighAccuracy, MotionDetectorMode.Disabled, MotionDetectorMode.SoftwareHighAccuracy },
                          BulkEdit( MotionDetectorUpdateMode.SoftwareHighAccuracy ) );
        }

        [Fact]
        public void NoneChangesNothing()
        {
            Assert.Equal( new[] { MotionDetectorMode.Disabled, MotionDetectorMode.Disabled, MotionDetectorMode.Hardware }, BulkEdit( MotionDetectorUpdateMode.None ) );
        }
    }
}
