using System;
using System.IO;
using AtariST.CDCreator;
using CD_Creator;

namespace Atari
{
	[Serializable] 
	public class CoffProgramFile : ProgramFile
	{
		public CoffProgramFile(string fileName, string programName)
			:base(fileName, programName)
		{
		}
		
		/// <summary>Is the specified header an COFF file?</summary>
		/// <param name="header">Header data to test</param>
		public static bool IsCoffFile(byte[] header)
		{
			// filesize >= 72 headers
			if (header.Length < 72) return false;

			// first magic word
			if (Utils.ToUShort(header, 0) != 0x150) return false;				

			uint dataSeg = Utils.ToUInt(header, 56);
			uint textSeg = Utils.ToUInt(header, 60);
			// The address at 60 becomes RunAddress and the one at 56 becomes LoadAddress, so
			// accepted files never have a run address below the load address.
			if (textSeg < dataSeg) return false;			
											
			// Ok it looks like a file...
			return true;
		}		

		/// <summary>Fill additional information for the ProgramFile</summary>
		/// <param name="fileInfo">FileInfo of the executable</param>
		/// <param name="header">First bytes from the executable file</param>
		public override void	FillInfo(FileInfo fileInfo, byte[] header)
		{
			// read data en text segment information, store as address & size
			uint dataSeg = Utils.ToUInt(header, 56);
			uint textSeg = Utils.ToUInt(header, 60);
			
			LoadAddress	= dataSeg;
			RunAddress	= textSeg;

			uint symtabSize = Utils.ToUInt(header, 68);

			// Data runs from offset symtabSize to end of file. A 0x5000-byte file with 0x100 at
			// offset 68 gives Length 0x4F00.
			Length = (uint) fileInfo.Length - symtabSize;
			if (Length % 4 != 0) 
			{
				Length += 4u - Length % 4u;
			}

			// set remarks, auto detected flag
			Remarks = "Detected as COFF absolute executable file.";
			AddressesAutoDetected = true;
		}

		/// <summary>Read the program data from the file</summary>
		/// <returns>Program data</returns>
		public override byte[] GetRawData()
		{
			byte[] header = new byte[72];
			byte[] data = new byte[Length];

			FileStream stream = OpenFileStream();

			// read COFF header
			stream.Read(header, 0, header.Length);

			// skip header data to get to the start of .data
			uint symtabSize = Utils.ToUInt(header, 68);

			// After the 72 header bytes, this relative seek lands at absolute offset symtabSize.
			// For 0x100, it moves 0xB8 forward.
			stream.Seek(symtabSize-header.Length, SeekOrigin.Current);
			stream.Read(data, 0, (int)Length);
			stream.Close();

			return data;
		}
	}
}
