using System;
using System.IO;
using AtariST.CDCreator;
using CD_Creator;

namespace Atari
{
	[Serializable] 
	public class RawProgramFile : ProgramFile
	{
		public RawProgramFile(string fileName, string programName)
			:base(fileName, programName)
		{
		}
		
		/// <summary>Fill additional information for the ProgramFile</summary>
		/// <param name="fileInfo">FileInfo of the executable</param>
		/// <param name="header">First bytes from the executable file</param>
		public override void FillInfo(FileInfo fileInfo, byte[] header)
		{
			// set length: 4 byte aflign
			Length = (uint) fileInfo.Length;
			// Rounding happens before the switch. A 0xFFFFD-byte file rounds to 0x100000 and
			// counts as a 1Mb cart.
			if (Length % 4 != 0) Length += 4u - Length % 4u;
			
			// set remarks, address when the file is a cart-image
			switch(Length)
			{
				// Full cart images load at 0x800000 and run 0x2000 bytes in, at 0x802000.
				case 0x100000:
				case 0x200000:
				case 0x400000:
					Remarks = string.Format("Detected as {0}Mb cart image.", Length/1048576u);
					LoadAddress = 0x800000;
					RunAddress	= 0x802000;
					// Each call appends another size suffix to ProgramName.
					ProgramName += string.Format(" [{0}Mb]", Length/1048576u);
					AddressesAutoDetected = true;
					break;
				// Images 0x2000 short of a cart size are loaded at 0x802000 directly. 0xFE000 is
				// reported as 1Mb.
				case 0x100000 - 0x2000:
				case 0x200000 - 0x2000:
				case 0x400000 - 0x2000:
					Remarks = string.Format("Detected as {0}Mb headerless cart image.", (Length+0x2000)/1048576u);
					LoadAddress = 0x802000;
					RunAddress	= 0x802000;
					ProgramName += string.Format(" [{0}Mb]", (Length+0x2000)/1048576u);
					AddressesAutoDetected = true;
					break;
				default:
					Remarks = "Detected as raw file.";
					LoadAddress = 0x4000;
					RunAddress	= 0x4000;
					// False marks the 0x4000 addresses as defaults, not values found in the file.
					AddressesAutoDetected = false;
					break;
			}
		}

		/// <summary>Read the program data from the file</summary>
		/// <returns>Program data, 4 byte aligned</returns>
		public override byte[] GetRawData()
		{
			// 4 byte flign
			uint dataLen = Utils.GetFileLenght(FileNameComplete);
			// This uses the same rounding as FillInfo, so the array matches Length while the file
			// is unchanged.
			if (dataLen % 4 != 0) dataLen += 4u - dataLen % 4u;

			// read entire file
			byte[] data = new byte[dataLen];
			FileStream stream = OpenFileStream();
			stream.Read(data, 0, (int)dataLen);
			stream.Close();
			return data;
		}
	}
}
