using System;

namespace garbevo
{
    internal sealed class DeviceInfoMessage : Message
    {
        public string Identifier;
        public string Label;
        public string ServiceType;
        public string Path;
        public string Scope;
        public string ServiceName;
        public int Mode;
        public int Level;
        public bool IsEnabled;
        public bool IsVisible;
        public string Description;
        public string Owner;
        public int? Flags;
        public int? Status;
        public int? Revision;
        public int? Timeout;
        public string Token;
        public string Category;
        public string Hostname;
        public string Version;
        public string Signature;
        public DeviceInfoMessage()
        {
            Identifier =
            Label =
            Path = Scope = "";
            Mode = 1;
            IsEnabled = (IsVisible = true);
        }
        private static readonly int Tag = 20;

        public override int MessageTag()
        {
            return Tag;
        }

        public override int ComputeSize()
        {
            var num = 0;
            num += SizeOfString(1, Identifier, false);
            num += SizeOfString(2, Label, false);
            num += SizeOfString(3, ServiceType, true);
            num += SizeOfString(4, Path, true);
            num += SizeOfString(5, Scope, false);
            num += SizeOfString(6, ServiceName, true);
            num += SizeOfInt32(7, Mode, false);
            num += SizeOfInt32(8, Level, false);
            num += SizeOfBool(9, IsEnabled, false);
            num += SizeOfBool(10, IsVisible, false);
            return num;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) > 0u)
            {
                uint num2 = num;
                switch (num2)
                {
                    case 1u:
                        Identifier = reader.ReadString();
                        break;
                    case 2u:
                        Label = reader.ReadString();
                        break;
                    case 3u:
                        ServiceType = reader.ReadString();
                        break;
                    case 4u:
                        Path = reader.ReadString();
                        break;
                    case 5u:
                        Scope = reader.ReadString();
                        break;
                    case 6u:
                        ServiceName = reader.ReadString();
                        break;
                    case 7u:
                        Mode = reader.ReadInt32();
                        break;
                    case 8u:
                        Level = reader.ReadInt32();
                        break;
                    case 9u:
                        IsEnabled = reader.ReadBool();
                        break;
                    case 10u:
                        IsVisible = reader.ReadBool();
                        break;
                    case 12u:
                        Token = reader.ReadString();
                        break;
                    case 13u:
                        Flags = reader.ReadInt32();
                        break;
                    case 14u:
                        Status = reader.ReadInt32();
                        break;
                    case 15u:
                        Revision = reader.ReadInt32();
                        break;
                    case 17u:
                        Timeout = reader.ReadInt32();
                        break;
                    case 19u:
                        Description = reader.ReadString();
                        break;
                    case 20u:
                        Owner = reader.ReadString();
                        break;
                    case 26u:
                        Hostname = reader.ReadString();
                        break;
                    case 31u:
                        Category = reader.ReadString();
                        break;
                    case 32u:
                        Version = reader.ReadString();
                        break;
                    case 33u:
                        Signature = reader.ReadString();
                        break;
                    default:
                        reader.SkipField();
                        break;
                }
            }
        }

        public override void WriteTo(FrameWriter writer)
        {
            this.WriteString(writer, 1, Identifier, false);
            this.WriteString(writer, 2, Label, false);
            this.WriteString(writer, 3, ServiceType, true);
            this.WriteString(writer, 4, Path, true);
            this.WriteString(writer, 5, Scope, false);
            this.WriteString(writer, 6, ServiceName, true);
            this.WriteInt32(writer, 7, Mode, false);
            this.WriteInt32(writer, 8, Level, false);
            this.WriteBool(writer, 9, IsEnabled, false);
            this.WriteBool(writer, 10, IsVisible, false);
        }
    }
}
