/*
 * Declares the program's own message-only exception type and a marker attribute allowed on any
 * target.
 */
using System;

namespace Garvanex.Infrastructure.Exceptions
{
    public class GarvanexException : Exception
    {
        public GarvanexException( string message ) : base( message )
        {
        }
    }
}

namespace Garvanex.Infrastructure.Annotations
{
    [AttributeUsage( AttributeTargets.All )]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
