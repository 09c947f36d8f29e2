using System;
using System.IO;
using AtariST.CDCreator;
using CdCreator;
using CD_Creator;

namespace Atari
{
	/// <summary> Construct separate CD tracks for program files and write the program files in Atari proprietary format (separate loader track only). </summary>
	public abstract class BurnCdSeparateTracks : BurnCd
	{
		public BurnCdSeparateTracks(CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput)
			: base(cdLayout, cdRecord, infoOutput)
		{
		}

		/// <summary> Write the track data of a program file to a temporary file </summary>
		protected abstract int	CreateTempProgramTrack(string fileName, ProgramFile pf, int counter);

		/// <summary>
		/// Tracks are burned in layout order with counters from 1. The first nonzero error stops
		/// the loop and is returned, so later files are never burned. An empty list returns 0.
		/// </summary>
		protected override int	BurnProgramFiles()
		{
			int error = 0;
			int counter = 1;
			foreach(ProgramFile pf in m_cdLayout.ProgramFiles)
			{
				error = BurnProgramFile(pf, counter++);
				if (error != 0)
					return error;
			}
			return error;
		}
		
		private int	BurnProgramFile(ProgramFile pf, int counter)
		{
			int error = 0;

			// 1. store file data in temp file
			string trackName = String.Format("t{0:d2}", counter);
			// Counter 3 gives the track name "t03" and the temp file "pf.t03".
			string tempFileName = Settings.TemponaryPathFull + @"\pf." + trackName;
			if (m_infoOutput != null) m_infoOutput(String.Format("Creating program track {0}/{1}...", counter, m_cdLayout.ProgramFiles.Count));
			error = CreateTempProgramTrack(tempFileName, pf, counter);
			if (error != 0) return error;

			// 2. write temp file data to CD
			bool isFinalTrack = (counter == m_cdLayout.ProgramFiles.Count);
			if (m_infoOutput != null) m_infoOutput(String.Format("Burning program track {0}/{1}...", counter, m_cdLayout.ProgramFiles.Count));
			error = m_cdRecord.BurnDataTrack(tempFileName, isFinalTrack);
			// The temp file is deleted after the burn whatever error it returned.
			File.Delete(tempFileName);

			return error;
		}
	}
}
