/*
 * Shared static state: three IntVector10 values, plus a jagged and a flat Node array.
 */
using Crestron.SimplSharp;

namespace garbevo
{
    internal static partial class Registry
    {
        internal static IntVector10 PrimaryHandle;
        internal static IntVector10 SecondaryHandle;
        internal static IntVector10 TertiaryHandle;
        internal static Node[][] NodeGrid;
        /// <summary>
        /// Readonly fixes the array reference after type initialization, but its elements stay
        /// writable.
        /// </summary>
        internal static readonly Node[] NodeList;
    }
}
