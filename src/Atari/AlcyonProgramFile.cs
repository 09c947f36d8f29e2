using System;
using System.IO;
using AtariST.CDCreator;
using CD_Creator;

namespace Atari
{
	[Serializable] 
	public class AlcyonProgramFile : ProgramFile
	{
		public AlcyonProgramFile(string fileName, string programName)
			:base(fileName, programName)
		{
		}

		/// <summary>Is the specified header an Acyon file?</summary>
		/// <param name="header">Header data to test</param>
		public static bool IsAcyonFile(byte[] header)
		{
			// filesize >= 36 headers
			if (header.Length < 36) return false;

			// first magic word
			if (Utils.ToUShort(header, 0) != 0x601B) return false;				

			// 20: SYMBOL TABLE SIZE: This is usually 0 (No Symbols)
			if (Utils.ToUInt(header, 18) != 0) return false;

			// Ok it slooks like a file...
			return true;
		}		

		/// <summary>Fill additional information for the ProgramFile</summary>
		/// <param name="fileInfo">FileInfo of the executable</param>
		/// <param name="header">First 36 bytes from the executable file</param>
		public override void	FillInfo(FileInfo fileInfo, byte[] header)
		{		
			// read data segment information, store as address & size
			LoadAddress	= Utils.ToUInt(header, 22);
			RunAddress	= Utils.ToUInt(header, 22);
			// Length is the sum of the sizes at offsets 2 and 6, rounded up to 4. For example,
			// 0x1001 + 0x200 = 0x1201 becomes 0x1204.
			Length		= Utils.ToUInt(header, 2) + Utils.ToUInt(header, 6);
			if (Length % 4 != 0) 
			{
				Length += 4u - Length % 4u;
			}

			// Skipped when the size at 6 or the address at 28 is zero. Otherwise the address at 28
			// must equal the load address plus the size at 2.
			if ((Utils.ToUInt(header, 6) != 0)&&
				(Utils.ToUInt(header, 28) != 0)&&
				(LoadAddress + Utils.ToUInt(header, 2) != Utils.ToUInt(header, 28)))
			{
				throw new Exception("Only Alcylon files supported where the data segment follows the text segment in memory.");
			}

			// set remarks, auto detected flag
			Remarks = "Detected as Alcyon absolute executable file.";
			AddressesAutoDetected = true;
		}

		/// <summary>Read the program data from the file</summary>
		/// <returns>Program data</returns>
		public override byte[] GetRawData()
		{
			byte[] header = new byte[36];
			byte[] data = new byte[Length];

			FileStream stream = OpenFileStream();

			// The 36 header bytes are read and dropped so data starts after them. Rounding bytes
			// past the file's end stay zero.
			stream.Read(header, 0, header.Length);
			stream.Read(data, 0, (int)Length);
			stream.Close();

			return data;
		}
	}
}
