/*
 * Carries one discovered device's name, address and port to handlers.
 */
using System;
using Crestron.SimplSharp;

namespace garbevo
{
    internal sealed class AppleTvEventArgs : EventArgs
    {
        public string Name;
        public IPAddress Address;
        public ushort Port;
    }
}
