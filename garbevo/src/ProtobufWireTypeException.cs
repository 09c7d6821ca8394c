/*
 * Exception type for protobuf wire-type errors, derived from BufferOverflowException so that
 * handlers for that type also catch it.
 */
#region Using Directives
using garbevo;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
#endregion

namespace garbevo
{
    internal sealed class ProtobufWireTypeException : BufferOverflowException
    {
        public ProtobufWireTypeException(string message) : base(message)
        {
        }
    }
}
