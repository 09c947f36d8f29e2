using System;
using System.IO;
using AtariST.CDCreator;
using CD_Creator;

namespace Atari
{
	[Serializable] 
	public class JaguarServerProgramFile : ProgramFile
	{
		public JaguarServerProgramFile(string fileName, string programName)
			:base(fileName, programName)
		{
		}

		/// <summary>Is the specified header a Jaguar Server file?</summary>
		/// <param name="header">Header data to test</param>
		public static bool IsJaguarServerFile(byte[] header)
		{
			// filesize >= 44 headers
			if (header.Length < 44) return false;

			// first magic word
			if (Utils.ToUShort(header, 0) != 0x601A) return false;				

			// check signature
			uint signature = Utils.ToUInt(header, 28);
			// Unlike the other detectors, this one throws instead of returning false for this
			// signature and for unsupported types. A caller probing formats sees an exception, not
			// a mismatch.
			if (signature == 0x4A41474C) throw new Exception("Jaguar Server (.JAG) files with JAGL header not supported.");
			if (signature != 0x4A414752) return false;

			// check type & skip lenght
			ushort fileType = Utils.ToUShort(header, 32);
			if ((fileType != 2)&&(fileType != 3)) throw new Exception("Only type 2 & 3 Jaguar Server files supported");
			
			// Ok it slooks like a file...
			return true;
		}		

		/// <summary>Fill additional information for the ProgramFile</summary>
		/// <param name="fileInfo">FileInfo of the executable</param>
		/// <param name="header">First bytes from the executable file</param>
		public override void	FillInfo(FileInfo fileInfo, byte[] header)
		{
			ushort type = Utils.ToUShort(header, 32);
			LoadAddress = Utils.ToUInt(header, 34);

			// set runAddress depending on type 2|3
			if (type == 2) RunAddress = LoadAddress;
			// Type 3 takes its run address from offset 42. Type 2 starts at the load address.
			if (type == 3) RunAddress = Utils.ToUInt(header, 42);
			
			Length = Utils.ToUInt(header, 38);
			// A zero length at offset 38 means the size comes from the file. The 42-byte header is
			// subtracted, and for type 3 its extra 4-byte field too. A 0x1030-byte type 3 file
			// gives 0x1002, rounded to 0x1004.
			if (Length == 0) 
			{
				Length = (uint)fileInfo.Length;
				if (type == 2) Length -= 42;
				if (type == 3) Length -= (42+4);
			}
			if (Length % 4 != 0) 
			{
				Length += 4u - Length % 4u;
			}

			// set remarks, auto detected flag
			Remarks = string.Format("Detected as a type {0} Jaguar Server absolute executable file", type);
			AddressesAutoDetected = true;
		}

		/// <summary>Read the program data from the file</summary>
		/// <returns>Program data</returns>
		public override byte[] GetRawData()
		{
			// type 2 output length
			byte[] header = new byte[42];
			// The array is zero-filled, so alignment bytes past the file's data stay zero.
			byte[] data = new byte[Length];

			// read type 2 header
			FileStream stream = OpenFileStream();

			// Skip Jaguar Server header
			stream.Read(header, 0, header.Length);

			// type 3 files have a 4 byte data length at position 42-46
			ushort type = Utils.ToUShort(header, 32);
			// The 4 extra bytes skipped here match the 46 bytes subtracted for type 3 in FillInfo.
			if (type == 3)
			{
				// read and skip type 3's 4 byte data length header
				stream.Seek(4, SeekOrigin.Current);
			}			

			// read entire data block; the ProgramFile.Length is such that it 
			// should be 4 byte aligned
			stream.Read(data, 0, (int)Length);
			stream.Close();
		
			return data;
		}
	}
}
