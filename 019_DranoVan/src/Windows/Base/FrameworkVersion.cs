using System;

namespace DranoVan.Windows.Base
{
    /// <summary>
    /// Version of the .NET Framework the program runs on.
    /// </summary>
    public static class FrameworkVersion
    {
        /// <summary>
        /// ReflectionContext first appeared in .NET Framework 4.5.
        /// </summary>
        public static bool IsNet45OrNewer()
        {
            return Type.GetType("System.Reflection.ReflectionContext", false) != null;
        }
    }
}
