// Stand-in for the renderer Garvanex.D2D: the UI-properties plumbing of its scene objects.
using System;

namespace Garvanex.D2D
{
	public interface IUiProperties
	{
		/// <summary>Raised when a change needs the scene redrawn.</summary>
		event EventHandler Updated;
	}

	public interface IUiPropertiesProvider
	{
		IUiProperties GetUiProperties(object context);
	}

	/// <summary>What the property grid shows for one scene object; derived classes add the properties.</summary>
	public abstract class UiProperties<TOwner> : IUiProperties where TOwner : class
	{
		protected UiProperties(TOwner owner)
		{
			Owner = owner;
		}

		protected TOwner Owner { get; }

		public event EventHandler Updated;

		protected void OnUpdated()
		{
			Updated?.Invoke(this, EventArgs.Empty);
		}
	}

	public static class HelpersD2D
	{
		public static System.Drawing.Color ToColor(this SharpDX.Color color)
		{
			return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
		}

		public static SharpDX.Color ToColor(this System.Drawing.Color color)
		{
			return new SharpDX.Color(color.R, color.G, color.B, color.A);
		}
	}
}
