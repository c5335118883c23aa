/*
 * Couples an Enabled flag with an ICSObject; ICloneable's Clone returns object.
 */
using System;
using CentralServer;

namespace Garvanex.Shell.Views.Common
{
	public interface IEnableableCsObject : ICloneable
	{
		bool Enabled { get; set; }

		ICSObject CsObject { get; }
	}
}
