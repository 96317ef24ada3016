/*
 * Provides the default table mapping each speed-unit code byte to a localized label, with sixteen
 * entries whose keys come from ValueResolver.
 */
using System.Collections.Generic;

namespace FeatureMotorControl
{
    public static class MotorControlViewModelDefaults
    {
        /// <summary>
        /// The expression-bodied property builds a new dictionary on every read, so a caller can
        /// add or remove entries without affecting later reads; the collection initializer calls
        /// Add, so two keys resolving to the same byte would throw ArgumentException when the
        /// property is read.
        /// </summary>
        public static Dictionary<byte, string> SpeedUnitsDefaults => new Dictionary<byte, string>
        {
            { (byte) ValueResolver.dn(4), Strings.LocalizedMessage27 },
            { (byte) ValueResolver.dn(6), Strings.LocalizedMessage28 },
            { (byte) ValueResolver.dn(0), Strings.LocalizedMessage35 },
            { (byte) ValueResolver.dn(8), Strings.LocalizedMessage36 },
            { (byte) ValueResolver.dn(1), Strings.LocalizedMessage37 },
            { (byte) ValueResolver.dn(10), Strings.LocalizedMessage38 },
            { (byte) ValueResolver.dn(13), Strings.LocalizedMessage39 },
            { (byte) ValueResolver.dn(11), Strings.LocalizedMessage40 },
            { (byte) ValueResolver.dn(7), Strings.LocalizedMessage41 },
            { (byte) ValueResolver.dn(12), Strings.LocalizedMessage42 },
            { (byte) ValueResolver.dn(5), Strings.LocalizedMessage29 },
            { (byte) ValueResolver.dn(20), Strings.LocalizedMessage30 },
            { (byte) ValueResolver.dn(21), Strings.LocalizedMessage31 },
            { (byte) ValueResolver.dn(22), Strings.LocalizedMessage32 },
            { (byte) ValueResolver.dn(23), Strings.LocalizedMessage33 },
            { (byte) ValueResolver.dn(24), Strings.LocalizedMessage34 }
        };
    }
}
