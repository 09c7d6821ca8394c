namespace garbevo
{
    internal sealed partial class DeviceMessage
    {
        /// <summary>
        /// MRP message types. Each member carries the type number of the payload its call site
        /// sends (the names are the callers' own).
        /// </summary>
        public enum MessageKind
        {
            Command = 0,
            SEND_COMMAND = 1,
            REGISTER_HID_DEVICE = 6,
            SEND_HID_EVENT = 8,
            SEND_TOUCH_EVENT = 10,
            DEVICE_INFO = 15,
            SET_CONNECTION_STATE = 16,
            GET_KEYBOARD_SESSION = 24,
            PLAYER_PATH = 25,
            CLIENT_UPDATES_CONFIG = 32,
            CRYPTO_PAIRING = 34,
            TOUCH_START = 38,
            SEND_VENDOR_MESSAGE = 43
        }

        /// <summary>The peer's error code (field 4); absent means Ok.</summary>
        public enum MessageStatus
        {
            Ok = 0
        }
    }

    internal sealed partial class StatefulProcessor
    {
        /// <summary>Connection states of the set-connection-state message.</summary>
        public enum ModeKind
        {
            Enabled = 2
        }
    }

    /// <summary>
    /// The virtual touch event (x, y, phase, finger).
    /// </summary>
    internal sealed partial class TouchEvent
    {
        public enum TouchPhase
        {
            Began = 1,
            Moved = 2,
            Ended = 4
        }

        private enum WireTag
        {
            relativeX = 1,
            relativeY = 2,
            contactState = 3,
            identification = 4
        }
    }

    internal static partial class Registry
    {
        internal sealed class Node
        {
        }
    }
}
