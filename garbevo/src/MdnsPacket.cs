using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Crestron.SimplSharp;

namespace garbevo
{
	/* The object holding a Multi-cast DNS packet
	 * Header Data Allows for reply/request and counters
	 * Question Records are what are being asked for
	 * Answer Records are the "what do you know" records
	 * Authority Records are a list of sources for said knowledge (Optional)
	 * Additional Records are what the message sender had on their mind, but wasn't asked for
	 */
	
	internal sealed class MdnsPacket
	{
		public ushort TransactionId;
		public ushort Flags;
		public List<DnsRecord> Questions = new List<DnsRecord>();
		public List<DnsRecord> Answers = new List<DnsRecord>();
		public List<DnsRecord> Authorities = new List<DnsRecord>();
		public List<DnsRecord> AdditionalRecords = new List<DnsRecord>();
		private sealed class NameOffset
		{
			public byte[] Name;
			public ushort Offset;
			public NameOffset(byte[] name, ushort offset)
			{
				this.Name = name;
				this.Offset = offset;
			}
		}
		public static ushort ResponseFlag = 32768;
		public static ushort AuthoritativeFlag = 1024;
		public static ushort TruncatedFlag = 512;
		public static ushort RecursionDesiredFlag = 256;
		public static ushort RecursionAvailableFlag = 128;
		public static ushort ReservedFlag = 64;

		public byte[] Encode()
		{
			var buffer = new byte[2048];
			ushort offset = 0;
			var offsets = new List<NameOffset>();
			WriteUInt16(buffer, ref offset, TransactionId);
			WriteUInt16(buffer, ref offset, Flags);
			WriteUInt16(buffer, ref offset, (ushort)Questions.Count);
			WriteUInt16(buffer, ref offset, (ushort)Answers.Count);
			WriteUInt16(buffer, ref offset, (ushort)Authorities.Count);
			WriteUInt16(buffer, ref offset, (ushort)AdditionalRecords.Count);
			foreach (var question in Questions)
			{
				WriteQuestion(buffer, ref offset, question, offsets);
			}
			foreach (var answer in Answers)
			{
				WriteRecord(buffer, ref offset, answer, offsets);
			}
			foreach (var authority in Authorities)
			{
				WriteRecord(buffer, ref offset, authority, offsets);
			}
			foreach (var additional in AdditionalRecords)
			{
				WriteRecord(buffer, ref offset, additional, offsets);
			}
			var result = new byte[offset];
			Array.Copy(buffer, result, offset);
			return result;
		}

		/* Encodes question records
		 * Format:
		 * Name (if new label) - length byte and data, terminated on \0, or by a pointer address 0xc00N
		 * Label Type (PTR)
		 * Label Class (IN, with the unicast-response bit set)
		 */

		private void WriteQuestion(byte[] buffer, ref ushort offset, DnsRecord question, List<NameOffset> offsets)
		{
			WriteName(buffer, ref offset, question.Name, offsets);
			WriteUInt16(buffer, ref offset, (ushort)DnsRecordType.Ptr);
			WriteUInt16(buffer, ref offset, 32769);
		}

		/* Encodes RR records - mostly answers etc.
		 * Byte arrays are terminated with 0 length label, compressed only at discretion of encoder ...
		 * Format:
		 * Name (as above)
		 * Label Type
		 * Label Class
		 * TTL
		 * RR Data Length
		 * RR Data - Encoded as below, length as expected.
		 */

		private void WriteRecord(byte[] buffer, ref ushort offset, DnsRecord record, List<NameOffset> offsets)
		{
			WriteName(buffer, ref offset, record.Name, offsets);
			WriteUInt16(buffer, ref offset, (ushort)record.Type);
			WriteUInt16(buffer, ref offset, record.Class);
			WriteUInt32(buffer, ref offset, record.Ttl);
			int lengthOffset = offset;
			offset = (ushort)(offset + 2);
			switch (record.Type)
			{
				case DnsRecordType.A:
				{
					var aRecord = (ARecord)record;
					WriteUInt32(buffer, ref offset, aRecord.ToUInt32());
					break;
				}
				case DnsRecordType.Aaaa:
				{
					var aaaaRecord = (AaaaRecord)record;
					Array.Copy(aaaaRecord.Address, 0, buffer, offset, 16);
					offset = (ushort)(offset + 16);
					break;
				}
				case DnsRecordType.Ptr:
				{
					var ptr = (PtrRecord)record;
					byte[] target;
					if (ptr.Target != null && ptr.Target.Name != null)
					{
						target = ptr.Target.Name;
					}
					else
					{
						target = ptr.TargetName ?? ptr.Name;
					}
					WriteName(buffer, ref offset, target, offsets);
					break;
				}
				case DnsRecordType.Txt:
				{
					var txt = (TxtRecord)record;
					foreach (var keyValuePair in txt.Attributes)
					{
						buffer[offset++] = (byte)(keyValuePair.Key.Length + 1 + keyValuePair.Value.Length);
						Array.Copy(Encoding.ASCII.GetBytes(keyValuePair.Key), 0, buffer, offset, keyValuePair.Key.Length);
						offset = (ushort)(offset + (byte)keyValuePair.Key.Length);
						buffer[offset++] = (byte)'=';
						Array.Copy(Encoding.ASCII.GetBytes(keyValuePair.Value), 0, buffer, offset, keyValuePair.Value.Length);
						offset = (ushort)(offset + (byte)keyValuePair.Value.Length);
					}
					break;
				}
				case DnsRecordType.Srv:
				{
					var srv = (SrvRecord)record;
					WriteUInt16(buffer, ref offset, srv.Priority);
					WriteUInt16(buffer, ref offset, srv.Weight);
					WriteUInt16(buffer, ref offset, srv.Port);
					WriteName(buffer, ref offset, srv.Target, offsets);
					break;
				}
				case DnsRecordType.Opt:
				{
					var opt = (OptRecord)record;
					foreach (var option in opt.Options)
					{
						WriteUInt16(buffer, ref offset, option.Code);
						WriteUInt16(buffer, ref offset, (ushort)option.Data.Length);
						Array.Copy(option.Data, 0, buffer, offset, option.Data.Length);
						offset = (ushort)(offset + (ushort)option.Data.Length);
					}
					break;
				}
				case DnsRecordType.Nsec:
				{
					var nsec = (NsecRecord)record;
					WriteName(buffer, ref offset, record.Name, offsets);
					buffer[offset++] = 0;
					buffer[offset++] = (byte)nsec.TypeBitmap.Length;
					Array.Copy(nsec.TypeBitmap, 0, buffer, offset, nsec.TypeBitmap.Length);
					offset = (ushort)(offset + (ushort)nsec.TypeBitmap.Length);
					break;
				}
				default:
					throw new Exception("MdnsPacket: Bad RR record type! - " + record.Type.ToString());
			}
			buffer[lengthOffset] = (byte)(offset - lengthOffset - 2 >> 8);
			buffer[lengthOffset + 1] = (byte)(offset - lengthOffset - 2);
		}

		/** Encodes a DNS name in DNS format
		 * Compression support means every suffix of the name is remembered together
		 * with its offset, so that later names can point back to it. The first
		 * matching suffix wins, which may not be the optimal compression, but
		 * should be acceptable.
		 */

		private void WriteName(byte[] buffer, ref ushort offset, byte[] name, List<NameOffset> offsets)
		{
			for (var label = name; label != null; label = NextLabel(label))
			{
				foreach (var entry in offsets)
				{
					if (NamesEqual(entry.Name, label))
					{
						WriteUInt16(buffer, ref offset, (ushort)(49152 | entry.Offset));
						return;
					}
				}
				offsets.Add(new NameOffset(label, offset));
				Array.Copy(label, 0, buffer, offset, label[0] + 1);
				offset = (ushort)(offset + (ushort)(label[0] + 1));
			}
			buffer[offset++] = 0;
		}

		/** Encodes a ushort in network byte order */

		private void WriteUInt16(byte[] buffer, ref ushort offset, ushort value)
		{
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)value;
		}

		/** Encodes a uint in network byte order */

		private void WriteUInt32(byte[] buffer, ref ushort offset, uint value)
		{
			buffer[offset++] = (byte)(value >> 24);
			buffer[offset++] = (byte)(value >> 16);
			buffer[offset++] = (byte)(value >> 8);
			buffer[offset++] = (byte)value;
		}

		private byte[] NextLabel(byte[] name)
		{
			var rest = new byte[name.Length - name[0] - 1];
			Array.Copy(name, name[0] + 1, rest, 0, rest.Length);
			if (rest.Length == 1)
			{
				return null;
			}
			return rest;
		}

		/**
		 * Attempt to decode a byte array to a full multicast DNS packet
		 * We don't want to accept malformed packets, so we attempt to parse in
		 * full, and reject the packet if the section counts or the length don't match.
		 */

		public bool Decode(byte[] data, ushort length)
		{
			ushort questionCount = 0;
			ushort answerCount = 0;
			ushort authorityCount = 0;
			ushort additionalCount = 0;
			ushort offset = 0;
			try
			{
				this.TransactionId = ReadUInt16(data, ref offset);
				this.Flags = ReadUInt16(data, ref offset);
				questionCount = ReadUInt16(data, ref offset);
				answerCount = ReadUInt16(data, ref offset);
				authorityCount = ReadUInt16(data, ref offset);
				additionalCount = ReadUInt16(data, ref offset);

				/* Reads each section's records from the packet in turn.
				 * Assumes sections are correctly formatted.
				 */
				for (int i = 0; i < questionCount; i++)
				{
					ReadQuestion(data, ref offset);
				}
				for (int i = 0; i < answerCount; i++)
				{
					ReadRecord(data, ref offset, this.Answers);
				}
				for (int i = 0; i < authorityCount; i++)
				{
					ReadRecord(data, ref offset, this.Authorities);
				}
				for (int i = 0; i < additionalCount; i++)
				{
					ReadRecord(data, ref offset, this.AdditionalRecords);
				}
			}
			catch
			{
				ErrorLog.Error("MdnsPacket: Malformed Packet - Decode Failed");
			}
			return questionCount == this.Questions.Count && answerCount == this.Answers.Count && authorityCount == this.Authorities.Count && additionalCount == this.AdditionalRecords.Count && length == offset;
		}

		private ushort ReadUInt16(byte[] data, ref ushort offset)
		{
			int high = data[offset++] << 8;
			return (ushort)(high + data[offset++]);
		}

		private uint ReadUInt32(byte[] data, ref ushort offset)
		{
			int value = data[offset++] << 24;
			value = value + (data[offset++] << 16);
			value = value + (data[offset++] << 8);
			return (uint)(value + data[offset++]);
		}

		/** Extracts a question (name only) from the incoming stream */

		private void ReadQuestion(byte[] data, ref ushort offset)
		{
			var nameBuffer = new byte[512];
			ushort nameLength = 0;
			ReadName(data, ref offset, nameBuffer, ref nameLength);
			var name = new byte[nameLength];
			Array.Copy(nameBuffer, name, nameLength);
			var item = new DnsRecord(name);
			ReadUInt16(data, ref offset);
			ReadUInt16(data, ref offset);
			this.Questions.Add(item);
		}

		/* Parses one resource record from the packet and adds it to the list.
		 * Record types that aren't understood are kept as plain records, their data skipped over.
		 */

		private void ReadRecord(byte[] data, ref ushort offset, List<DnsRecord> records)
		{
			try
			{
				DnsRecord record = null;
				var nameBuffer = new byte[512];
				ushort nameLength = 0;
				ReadName(data, ref offset, nameBuffer, ref nameLength);
				var name = new byte[nameLength];
				Array.Copy(nameBuffer, name, nameLength);
				var type = (DnsRecordType)ReadUInt16(data, ref offset);
				var recordClass = ReadUInt16(data, ref offset);
				var ttl = ReadUInt32(data, ref offset);
				var dataLength = ReadUInt16(data, ref offset);
				switch (type)
				{
					case DnsRecordType.A:
					{
						var address = new byte[4];
						Array.Copy(data, offset, address, 0, 4);
						record = new ARecord(name, address);
						offset = (ushort)(offset + 4);
						break;
					}
					case DnsRecordType.Aaaa:
					{
						var address = new byte[16];
						Array.Copy(data, offset, address, 0, 16);
						record = new AaaaRecord(name, address);
						offset = (ushort)(offset + 16);
						break;
					}
					case DnsRecordType.Ptr:
					{
						record = new PtrRecord(name, null);
						var targetBuffer = new byte[512];
						ushort targetLength = 0;
						ReadName(data, ref offset, targetBuffer, ref targetLength);
						var target = new byte[targetLength];
						Array.Copy(targetBuffer, target, targetLength);
						((PtrRecord)record).TargetName = target;
						break;
					}
					case DnsRecordType.Txt:
					{
						ushort consumed = 0;
						record = new TxtRecord(name);
						while (consumed < dataLength)
						{
							ushort textLength = data[offset++];
							string text = Encoding.ASCII.GetString(data, offset, textLength);
							consumed = (ushort)(consumed + textLength + 1);
							offset = (ushort)(offset + textLength);
							var parts = text.Split('=');
							if (parts.Length > 1)
							{
								((TxtRecord)record).Add(parts[0], parts[1]);
							}
						}
						break;
					}
					case DnsRecordType.Srv:
					{
						var priority = ReadUInt16(data, ref offset);
						var weight = ReadUInt16(data, ref offset);
						var port = ReadUInt16(data, ref offset);
						var targetBuffer = new byte[512];
						ushort targetLength = 0;
						ReadName(data, ref offset, targetBuffer, ref targetLength);
						var target = new byte[targetLength];
						Array.Copy(targetBuffer, target, targetLength);
						record = new SrvRecord(name, port, target);
						((SrvRecord)record).Priority = priority;
						((SrvRecord)record).Weight = weight;
						break;
					}
					case DnsRecordType.Nsec:
					{
						record = new NsecRecord(name, null);
						var nextNameBuffer = new byte[512];
						ushort nextNameLength = 0;
						ReadName(data, ref offset, nextNameBuffer, ref nextNameLength);
						offset++;
						byte bitmapLength = data[offset++];
						((NsecRecord)record).TypeBitmap = new byte[bitmapLength];
						Array.Copy(data, offset, ((NsecRecord)record).TypeBitmap, 0, bitmapLength);
						offset = (ushort)(offset + bitmapLength);
						break;
					}
					case DnsRecordType.Opt:
					{
						record = new OptRecord(null);
						while (dataLength > 0)
						{
							var code = ReadUInt16(data, ref offset);
							var optionLength = ReadUInt16(data, ref offset);
							var optionData = new byte[optionLength];
							Array.Copy(data, offset, optionData, 0, optionLength);
							offset = (ushort)(offset + optionLength);
							((OptRecord)record).Options.Add(new OptOption(code, optionData));
							dataLength = (ushort)(dataLength - (4 + optionLength));
						}
						break;
					}
					default:
						record = new DnsRecord(name);
						offset = (ushort)(offset + dataLength);
						break;
				}
				if (record != null)
				{
					record.Type = type;
					record.Class = recordClass;
					record.Ttl = ttl;
					records.Add(record);
				}
			}
			catch
			{
			}
		}

		/* Reads a DNS name in DNS format, following compression pointers.
		 * Each pointer must refer to an earlier position than the last one followed.
		 */

		private void ReadName(byte[] data, ref ushort offset, byte[] name, ref ushort nameLength)
		{
			var position = offset;
			var limit = offset;
			var followed = false;
			ushort labelLength;
			do
			{
				labelLength = data[position++];
				if ((labelLength & 192) == 0)
				{
					Array.Copy(data, position - 1, name, nameLength, labelLength + 1);
					nameLength = (ushort)(nameLength + (ushort)(labelLength + 1));
					position = (ushort)(position + labelLength);
				}
				else
				{
					int high = (labelLength & 63) << 8;
					var pointer = (ushort)(high + data[position++]);
					if (!followed)
					{
						offset = position;
						followed = true;
					}
					if (pointer >= limit)
					{
						throw new Exception("MdnsPacket: Bad name pointer - " + pointer.ToString());
					}
					limit = pointer;
					position = pointer;
				}
			}
			while (labelLength != 0);
			if (!followed)
			{
				offset = position;
			}
		}

		/**
		 * Take a Service-specifier (eg: _mediaremote._tcp.local) return all services that it can reply to as a list - mostly for debug only
		 */

		public List<string> GetPointerTargets(string service)
		{
			var list = new List<string>();
			foreach (var record in Answers)
			{
				var ptr = record as PtrRecord;
				if (ptr != null)
				{
					var text = DecodeName(record.Name);
					if (text.EndsWith(service))
					{
						if (ptr.Target != null)
						{
							list.Add(DecodeName(ptr.Target.Name));
						}
						else
						{
							list.Add(DecodeName(ptr.TargetName));
						}
					}
				}
			}
			return list;
		}

		/** Get the IP Address of a specific service from the IP Additional query section. Returns null if none.
		 */

		public IPAddress GetAddress(string service)
		{
			var encodedService = EncodeName(service);
			byte[] target = null;
			foreach (var record in AdditionalRecords)
			{
				var srv = record as SrvRecord;
				if (srv != null && NamesEqual(record.Name, encodedService))
				{
					target = srv.Target;
					break;
				}
			}
			if (target != null)
			{
				foreach (var record in AdditionalRecords)
				{
					var aRecord = record as ARecord;
					if (aRecord != null && NamesEqual(record.Name, target))
					{
						return new IPAddress(aRecord.Address);
					}
				}
			}
			return null;
		}

		/** As above but for ports */

		public ushort GetPort(string service)
		{
			var encodedService = EncodeName(service);
			foreach (var record in AdditionalRecords)
			{
				var srv = record as SrvRecord;
				if (srv != null && NamesEqual(record.Name, encodedService))
				{
					return srv.Port;
				}
			}
			return 0;
		}

		/**	Get the properties of the device as structured text in a collection - list for i/o - dictionary for processing */

		public Dictionary<string, string> GetTextAttributes(string service)
		{
			var encodedService = EncodeName(service);
			foreach (var record in AdditionalRecords)
			{
				var txt = record as TxtRecord;
				if (txt != null && NamesEqual(record.Name, encodedService))
				{
					return txt.Attributes;
				}
			}
			return null;
		}

		/** Converts a dot delimited name to a byte array in DNS format */

		public static byte[] EncodeName(string name)
		{
			var encoded = new byte[name.Length + 2];
			var position = 0;
			var parts = name.Split('.');
			foreach (var label in parts)
			{
				encoded[position++] = (byte)label.Length;
				Array.Copy(Encoding.ASCII.GetBytes(label), 0, encoded, position, label.Length);
				position += label.Length;
			}
			encoded[name.Length + 1] = 0;
			return encoded;
		}

		/** Concatenate two encoded names, dropping the terminator of the first */

		public static byte[] JoinNames(byte[] first, byte[] second)
		{
			var joined = new byte[first.Length + second.Length - 1];
			Array.Copy(first, 0, joined, 0, first.Length);
			Array.Copy(second, 0, joined, first.Length - 1, second.Length);
			return joined;
		}

		/**	Compares two byte arrays of equal length, ignoring the ASCII case bit */
		public static bool NamesEqual(byte[] first, byte[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			for (var i = 0; i < first.Length; i++)
			{
				if ((first[i] & -33) != (second[i] & -33))
				{
					return false;
				}
			}
			return true;
		}

		/**	DNS name conversion to string, passing through all interesting characters,
		* outputs a dot delimited string */
		public static string DecodeName(byte[] name)
		{
			var result = "";
			var position = 0;
			while (name[position] > 0)
			{
				var label = new byte[name[position]];
				Array.Copy(name, position + 1, label, 0, name[position]);
				result += Encoding.ASCII.GetString(label, 0, label.Length);
				position += name[position] + 1;
				if (name[position] != 0)
				{
					result += '.';
				}
			}
			return result;
		}
	}
}
