/*
 * Two CDK loader track writers, each turning one program file into a temporary track that
 * BurnCdSeparateTracks then burns. Version 0.1 writes a 30-byte name line, 128 bytes of repeated
 * ATRI signature, and then the load address and length. Version 0.2 writes the ATRI header, a GAME
 * tag, a 43-byte name and the same address pair, and ends with the ATRI tailer. In both, a program
 * loading below 0x800000 is declared at 0x802000 with 48 bytes added to its length. WriteDataMover
 * output, given the real load address, length and run address, then precedes the program data.
 */
using System.IO;
using AtariST.CDCreator;
using CdCreator;
using CD_Creator;
using System.Text;

namespace Atari
{
	public class BurnCdCdk_0_1 : BurnCdSeparateTracks
	{
		public BurnCdCdk_0_1(CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput) : 
			base(cdLayout, cdRecord, infoOutput)
		{
		}

		protected override int	CreateTempProgramTrack(string fileName, ProgramFile pf, int counter)
		{
			byte[] signature = m_ascii.GetBytes("ATRI");
			byte[] data = pf.GetRawData();
			
			// construct CDK program file header
			FileStream stream = File.Create(fileName);

			// optional prepend word 
			if (Settings.PrependWord)
			{
				stream.WriteByte(0);
				stream.WriteByte(0);
			}

			// header byte[30]=descriptive name, replaced by (1) or [2]
			byte[] name = new byte[30];
			// Spaces fill the field first, so a 5-character name still yields exactly 30 bytes.
			for(int i=0; i<name.Length; i++)
				name[i] = 32;

			// copy max 30 characters of name
			int copyLength = name.Length < pf.ProgramName.Length ? name.Length : pf.ProgramName.Length;
			m_ascii.GetBytes(pf.ProgramName, 0, copyLength, name, 0);				
			stream.Write(name, 0, name.Length);
			stream.WriteByte(13);
			stream.WriteByte(10);

			// we use file name to store detection word
			for(int i=0; i<32; i++)
				stream.Write(signature, 0, 4);

			// Example: LoadAddress 0x4000 and Length 0x1000 declare 0x802000 and 0x1030.
			if (pf.LoadAddress < 0x800000)
			{
				stream.Write(Utils.ToBytes(0x802000), 0, 4);
				stream.Write(Utils.ToBytes(pf.Length + 48), 0, 4);
				stream.WriteByte(13);
				stream.WriteByte(10);

				stream.WriteByte(13);
				stream.WriteByte(10);

				WriteDataMover(stream, pf.LoadAddress, pf.Length, pf.RunAddress);
			}
			else
			{
				stream.Write( Utils.ToBytes(pf.LoadAddress), 0, 4);
				stream.Write( Utils.ToBytes(pf.Length), 0, 4);
				stream.WriteByte(13);
				stream.WriteByte(10);

				stream.WriteByte(13);
				stream.WriteByte(10);
			}

			// write executable data (possible null padded)
			stream.Write(data, 0, data.Length);

			stream.Flush();
			stream.Close();

			return 0;
		}
	}

	public class BurnCdCdk_0_2 : BurnCdSeparateTracks
	{
		public BurnCdCdk_0_2(CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput) : 
			base(cdLayout, cdRecord, infoOutput)
		{
		}
		
		protected override int	CreateTempProgramTrack(string fileName, ProgramFile pf, int counter)
		{
			byte[] data = pf.GetRawData();

			FileStream stream = File.Create(fileName);
			WriteAtriHeader(stream, counter);

			stream.Write(m_ascii.GetBytes("GAME"), 0, 4);

			// header byte[43]=descriptive name
			byte[] name = new byte[43];
			// Same padding as version 0.1, with a 43-byte field followed by one zero byte.
			for(int i=0; i<name.Length; i++)
				name[i] = 32;

			// copy max 43 characters of name
			int copyLength = name.Length < pf.ProgramName.Length ? name.Length : pf.ProgramName.Length;
			m_ascii.GetBytes(pf.ProgramName, 0, copyLength, name, 0);				
			stream.Write(name, 0, name.Length);
			stream.WriteByte(0);

			if (pf.LoadAddress < 0x800000)
			{
				stream.Write(Utils.ToBytes(0x802000), 0, 4);
				stream.Write(Utils.ToBytes(pf.Length + 48), 0, 4);

				// write cd-rom data mover code
				WriteDataMover(stream, pf.LoadAddress, pf.Length, pf.RunAddress);
			}
			else
			{
				stream.Write( Utils.ToBytes(pf.LoadAddress), 0, 4);
				stream.Write( Utils.ToBytes(pf.Length), 0, 4);
			}
			
			// write executable data
			stream.Write(data, 0, data.Length);
			// The tailer follows the data, so it is not counted in the declared length.
			WriteAtriTailer(stream, counter);

			stream.Flush();
			stream.Close();

			return 0;
		}
	}
}
