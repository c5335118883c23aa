/*
 * Lists the motion-detector update choices for channel bulk edit. Each member's caption comes from
 * Properties.Resources through its Display attribute, which names the resource key.
 */
using System.ComponentModel.DataAnnotations;

namespace Garvanex.Shell.Views.BulkEdit.Channel
{
	public enum MotionDetectorUpdateMode
	{
		/// <summary>
		/// None comes first, so it has value 0, and 0 is what default(MotionDetectorUpdateMode) and
		/// an unassigned field hold; the rest follow in declaration order, from Disabled as 1 to
		/// SoftwareHighAccuracy as 6.
		/// </summary>
		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_None")]
		None,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_Disabled")]
		Disabled,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_HardwareOrSoftwareHighPerformance")]
		HardwareOrSoftwareHighPerformance,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_HardwareOrSoftwareHighAccuracy")]
		HardwareOrSoftwareHighAccuracy,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_Hardware")]
		Hardware,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_SoftwareHighPerformance")]
		SoftwareHighPerformance,

		[Display(ResourceType = typeof(Properties.Resources), Name = "MotionDetectorUpdateMode_SoftwareHighAccuracy")]
		SoftwareHighAccuracy,
	}
}
