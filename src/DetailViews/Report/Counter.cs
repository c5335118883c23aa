/*
 * Models one counter that a report can select; equality and hashing use only the DeviceCounterId
 * and ChannelId pair, so lookups and set operations match counters by that pair.
 */
using System;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Shell.Views.DetailViews.Report
{
	public class Counter : IEquatable<Counter>
	{
		#region Public
		public int ChannelId { get; set; }
		public int DeviceCounterId { get; set; }
		public int Id { get; set; }
		public bool IsSelected { get; set; }
		public string Name { get; set; }
		public bool Equals(Counter other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			// Id, Name and IsSelected are ignored, so a saved counter equals the server's listing
			// of the same counter.
			return ChannelId == other.ChannelId && DeviceCounterId == other.DeviceCounterId;
		}
		public override bool Equals(object value)
		{
			if (!(value is Counter))
			{
				return false;
			}
			var counter = (Counter) value;
			return Equals(counter);
		}
		public override int GetHashCode()
		{
			return HashHelper.GetHashCode(DeviceCounterId, ChannelId);
		}
		#endregion
	}
}
