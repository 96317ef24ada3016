/*
 * Supplies the plug-in's message texts as static properties. Each property returns its own
 * identifier through nameof, so LocalizedMessage05 yields the text "LocalizedMessage05".
 */
namespace FeatureMotorControl
{
    /// <summary>
    /// Placeholder for the plug-in's hidden texts: each entry gives its own name.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// nameof yields the identifier as a constant string, so renaming a property also changes
        /// the text it returns. No resource lookup or culture is involved, so every caller on every
        /// thread gets the same text.
        /// </summary>
        internal static string LocalizedMessage01 => nameof(LocalizedMessage01);
        internal static string LocalizedMessage02 => nameof(LocalizedMessage02);
        internal static string LocalizedMessage03 => nameof(LocalizedMessage03);
        internal static string LocalizedMessage04 => nameof(LocalizedMessage04);
        internal static string LocalizedMessage05 => nameof(LocalizedMessage05);
        internal static string LocalizedMessage06 => nameof(LocalizedMessage06);
        internal static string LocalizedMessage07 => nameof(LocalizedMessage07);
        internal static string LocalizedMessage08 => nameof(LocalizedMessage08);
        internal static string LocalizedMessage09 => nameof(LocalizedMessage09);
        internal static string LocalizedMessage10 => nameof(LocalizedMessage10);
        internal static string LocalizedMessage11 => nameof(LocalizedMessage11);
        internal static string LocalizedMessage12 => nameof(LocalizedMessage12);
        internal static string LocalizedMessage13 => nameof(LocalizedMessage13);
        internal static string LocalizedMessage14 => nameof(LocalizedMessage14);
        internal static string LocalizedMessage15 => nameof(LocalizedMessage15);
        internal static string LocalizedMessage16 => nameof(LocalizedMessage16);
        internal static string LocalizedMessage17 => nameof(LocalizedMessage17);
        internal static string LocalizedMessage18 => nameof(LocalizedMessage18);
        internal static string LocalizedMessage23 => nameof(LocalizedMessage23);
        internal static string LocalizedMessage24 => nameof(LocalizedMessage24);
        internal static string LocalizedMessage25 => nameof(LocalizedMessage25);
        internal static string LocalizedMessage26 => nameof(LocalizedMessage26);
        internal static string LocalizedMessage27 => nameof(LocalizedMessage27);
        internal static string LocalizedMessage28 => nameof(LocalizedMessage28);
        internal static string LocalizedMessage29 => nameof(LocalizedMessage29);
        internal static string LocalizedMessage30 => nameof(LocalizedMessage30);
        internal static string LocalizedMessage31 => nameof(LocalizedMessage31);
        internal static string LocalizedMessage32 => nameof(LocalizedMessage32);
        internal static string LocalizedMessage33 => nameof(LocalizedMessage33);
        internal static string LocalizedMessage34 => nameof(LocalizedMessage34);
        internal static string LocalizedMessage35 => nameof(LocalizedMessage35);
        internal static string LocalizedMessage36 => nameof(LocalizedMessage36);
        internal static string LocalizedMessage37 => nameof(LocalizedMessage37);
        internal static string LocalizedMessage38 => nameof(LocalizedMessage38);
        internal static string LocalizedMessage39 => nameof(LocalizedMessage39);
        internal static string LocalizedMessage40 => nameof(LocalizedMessage40);
        internal static string LocalizedMessage41 => nameof(LocalizedMessage41);
        /// <summary>
        /// If one of these texts is used as a string.Format format, it contains no placeholders, so
        /// any arguments are ignored and the name comes back unchanged.
        /// </summary>
        internal static string LocalizedMessage42 => nameof(LocalizedMessage42);
    }
}
