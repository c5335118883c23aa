/*
 * Provides pure checks for form input: inclusive integer ranges, port numbers and two loose e-mail
 * patterns.
 */
using System.Text.RegularExpressions;

namespace Garvanex.Infrastructure.Validation
{
    public static class ValidationHelpers
    {
        public static bool IsInRange( int value, int min, int max )
        {
            return value >= min && value <= max;
        }

        public static bool IsValidPort( int port )
        {
            // 0 is rejected and 65535 is accepted.
            return IsInRange( port, 1, 65535 );
        }

        public static bool IsValidEmail( string email )
        {
            // Requires a single @ with non-empty, whitespace-free text on both sides: "a@b"
            // passes, "a b@c" does not.
            return email != null && Regex.IsMatch( email, @"^[^@\s]+@[^@\s]+$" );
        }

        /// <summary>
        /// An address whose domain has a dot, as in user@example.com.
        /// </summary>
        public static bool IsValidEmailRequireDomain( string email )
        {
            // Each dot-separated domain part must be non-empty, so "a@b" and "a@b..c" fail.
            return email != null && Regex.IsMatch( email, @"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$" );
        }
    }
}
