/*
 * Holds one device-information message, identified as message 20, and converts it to and from a
 * tagged field stream through the Message base class helpers. MergeFrom reads field numbers in a
 * loop and stores each known field, so any field missing from the input keeps its constructor
 * default or null. ComputeSize and WriteTo cover only fields 1 to 10, in the same order with the
 * same flags, and must be kept in step so the computed size matches the bytes written. Fields 12
 * and above are decoded but never written back out.
 */
using System;

namespace garbevo
{
    internal sealed class DeviceInfoMessage : Message
    {
        public string Identifier;
        public string Name;
        public string LocalizedModelName;
        public string SystemBuildVersion;
        public string ApplicationBundleIdentifier;
        public string ApplicationBundleVersion;
        public int ProtocolVersion;
        public int LastSupportedMessageType;
        public bool SupportsSystemPairing;
        public bool AllowsPairing;
        public string DeviceUid;
        public string ManagedConfigDeviceId;
        /// <summary>
        /// Nullable so that a field missing from the input stays null rather than reading as zero.
        /// </summary>
        public int? SupportsAcl;
        public int? SupportsSharedQueue;
        public int? SupportsExtendedMotion;
        public int? SharedQueueVersion;
        public string SystemMediaApplication;
        public string SystemPodcastApplication;
        public string GroupUid;
        public string SenderDefaultGroupUid;
        public string AirplayReceivers;
        /// <summary>
        /// The chained assignment starts Identifier, Name, SystemBuildVersion and
        /// ApplicationBundleIdentifier as empty strings, while LocalizedModelName and
        /// ApplicationBundleVersion stay null.
        /// </summary>
        public DeviceInfoMessage()
        {
            Identifier =
            Name =
            SystemBuildVersion = ApplicationBundleIdentifier = "";
            ProtocolVersion = 1;
            // The nested assignment starts both pairing flags as true.
            SupportsSystemPairing = (AllowsPairing = true);
        }
        /// <summary>
        /// MessageTag returns this to identify the message type; it is not a field number.
        /// </summary>
        private static readonly int Tag = 20;

        public override int MessageTag()
        {
            return Tag;
        }

        /// <summary>
        /// Sums the encoded size of each written field; the third argument of every call must match
        /// the one WriteTo passes for the same field.
        /// </summary>
        public override int ComputeSize()
        {
            var num = 0;
            num += SizeOfString(1, Identifier, false);
            num += SizeOfString(2, Name, false);
            num += SizeOfString(3, LocalizedModelName, true);
            num += SizeOfString(4, SystemBuildVersion, true);
            num += SizeOfString(5, ApplicationBundleIdentifier, false);
            num += SizeOfString(6, ApplicationBundleVersion, true);
            num += SizeOfInt32(7, ProtocolVersion, false);
            num += SizeOfInt32(8, LastSupportedMessageType, false);
            num += SizeOfBool(9, SupportsSystemPairing, false);
            num += SizeOfBool(10, AllowsPairing, false);
            return num;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            // Shifting the tag right by three drops the wire-type bits and leaves the field
            // number; the loop ends when that number is zero.
            while ((num = reader.ReadTag() >> 3) > 0u)
            {
                // If a field appears twice, the later value overwrites the earlier one.
                switch (num)
                {
                    case 1u:
                        Identifier = reader.ReadString();
                        break;
                    case 2u:
                        Name = reader.ReadString();
                        break;
                    case 3u:
                        LocalizedModelName = reader.ReadString();
                        break;
                    case 4u:
                        SystemBuildVersion = reader.ReadString();
                        break;
                    case 5u:
                        ApplicationBundleIdentifier = reader.ReadString();
                        break;
                    case 6u:
                        ApplicationBundleVersion = reader.ReadString();
                        break;
                    case 7u:
                        ProtocolVersion = reader.ReadInt32();
                        break;
                    case 8u:
                        LastSupportedMessageType = reader.ReadInt32();
                        break;
                    case 9u:
                        SupportsSystemPairing = reader.ReadBool();
                        break;
                    case 10u:
                        AllowsPairing = reader.ReadBool();
                        break;
                    case 12u:
                        SystemMediaApplication = reader.ReadString();
                        break;
                    case 13u:
                        SupportsAcl = reader.ReadInt32();
                        break;
                    case 14u:
                        SupportsSharedQueue = reader.ReadInt32();
                        break;
                    case 15u:
                        SupportsExtendedMotion = reader.ReadInt32();
                        break;
                    case 17u:
                        SharedQueueVersion = reader.ReadInt32();
                        break;
                    case 19u:
                        DeviceUid = reader.ReadString();
                        break;
                    case 20u:
                        ManagedConfigDeviceId = reader.ReadString();
                        break;
                    case 26u:
                        GroupUid = reader.ReadString();
                        break;
                    case 31u:
                        SystemPodcastApplication = reader.ReadString();
                        break;
                    case 32u:
                        SenderDefaultGroupUid = reader.ReadString();
                        break;
                    case 33u:
                        AirplayReceivers = reader.ReadString();
                        break;
                    // Unlisted numbers such as 11, 16 and 18 are skipped, so their data does not
                    // upset the next tag read.
                    default:
                        reader.SkipField();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the same ten fields as ComputeSize, in field order; DeviceUid, GroupUid and the
        /// other fields that are only decoded are left out.
        /// </summary>
        public override void WriteTo(FrameWriter writer)
        {
            this.WriteString(writer, 1, Identifier, false);
            this.WriteString(writer, 2, Name, false);
            this.WriteString(writer, 3, LocalizedModelName, true);
            this.WriteString(writer, 4, SystemBuildVersion, true);
            this.WriteString(writer, 5, ApplicationBundleIdentifier, false);
            this.WriteString(writer, 6, ApplicationBundleVersion, true);
            this.WriteInt32(writer, 7, ProtocolVersion, false);
            this.WriteInt32(writer, 8, LastSupportedMessageType, false);
            this.WriteBool(writer, 9, SupportsSystemPairing, false);
            this.WriteBool(writer, 10, AllowsPairing, false);
        }
    }
}
