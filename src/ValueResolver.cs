namespace FeatureMotorControl
{
    /// <summary>
    /// Placeholder for the plug-in's hidden constants: each hands back its argument.
    /// </summary>
    internal static class ValueResolver
    {
        internal static int dn(int value)
        {
            return value;
        }

        internal static double jf(int value)
        {
            return value;
        }
    }
}
