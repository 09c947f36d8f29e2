/*
 * Burns each program file as its own data track, with the raw program bytes wrapped in the ATRI
 * header and tailer for that track's counter.
 */
using System.IO;
using AtariST.CDCreator;
using CdCreator;
using CD_Creator;

namespace Atari
{
	/// <summary> Write multi-file Atari CD with Atari proprietary boot track. </summary>
	public class BurnCdAtari : BurnCdSeparateTracks
	{
		public BurnCdAtari(CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput)
			: base(cdLayout, cdRecord, infoOutput)
		{
		}

		protected override int	CreateTempProgramTrack(string fileName, ProgramFile pf, int counter)
		{
			byte[] data = pf.GetRawData();

			FileStream stream = File.Create(fileName);
			WriteAtriHeader(stream, counter);
			stream.Write(data, 0, data.Length);
			WriteAtriTailer(stream, counter);

			stream.Flush();
			stream.Close();

			// Zero tells BurnProgramFile to go on and burn the file.
			return 0;
		}		
	}
}
