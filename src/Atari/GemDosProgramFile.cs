using System;
using System.IO;
using AtariST.CDCreator;
using CD_Creator;

namespace Atari
{
	[Serializable] 
	public class GemDosProgramFile : ProgramFile
	{
		public GemDosProgramFile(string fileName, string programName)
			:base(fileName, programName)
		{
		}
		
		/// <summary>Is the specified header an GEM DOS file?</summary>
		/// <param name="header">Header data to test</param>
		public static bool IsGemDosFile(byte[] header)
		{
			// filesize >= 32 headers
			if (header.Length < 32) return false;

			// first magic word
			if (Utils.ToUShort(header, 0) != 0x601A) return false;				

			// check signature
			uint signature = Utils.ToUInt(header, 28);
			// The 32-byte minimum covers the 4-byte value at offset 28. A JAGL or JAGR signature
			// there marks a Jaguar Server file, not a GEMDOS one.
			if (signature == 0x4A41474C) return false;
			if (signature == 0x4A414752) return false;
			
			// Ok it slooks like a file...
			return true;
		}		

		/// <summary>Fill additional information for the ProgramFile</summary>
		/// <param name="fileInfo">FileInfo of the executable</param>
		/// <param name="header">First bytes from the executable file</param>
		public override void	FillInfo(FileInfo fileInfo, byte[] header)
		{
			Length = (uint)fileInfo.Length;
			if (Length % 4 != 0) 
			{
				Length += 4u - Length % 4u;
			}

			// set remarks, auto detected flag
			Remarks = "GEMDOS relocatable file";

			// FillInfo always throws after setting Length and Remarks. Callers get an exception
			// for every file of this type.
			throw new Exception(fileInfo.Name + "\nGEMDOS relocatable files not yet supported");
		}

		/// <summary>Read the program data from the file</summary>
		/// <returns>Always null</returns>
		public override byte[] GetRawData()
		{
			return null;
		}
	}
}
