/*
 * Writes a CD in a fixed order: an audio session from the layout's audio tracks, then a boot track
 * built in a temporary file, then the program files through the subclass's BurnProgramFiles. Burn
 * stops at the first step that returns a nonzero code and passes that code back, so 0 means every
 * step succeeded. Subclasses share the layout, recorder and optional progress callback through
 * protected fields, and reuse the header, tailer and data-mover writers to frame their own tracks.
 * BurnCdFactory picks the subclass from the layout's track format.
 */
namespace AtariST.CDCreator
{
	using System;
	using System.Text;
	using System.IO;
	using CdCreator;
	using CD_Creator;
	using Atari;
	/// <summary>
	/// Summary description for BurnCD.
	/// </summary>
	public abstract class BurnCd
	{
		protected CdLayout m_cdLayout = null;
		protected CdRecord m_cdRecord = null;
		/// <summary>
		/// May be null; every progress message is guarded by a null check.
		/// </summary>
		protected InfoOutputDelegate m_infoOutput = null;

		protected ASCIIEncoding m_ascii = new ASCIIEncoding();

		// ***************************************************************
		public BurnCd( CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput )
		{
			m_cdLayout = cdLayout;
			m_cdRecord = cdRecord;
			m_infoOutput = infoOutput;
		} //BurnCD

		// ***************************************************************
		protected abstract int BurnProgramFiles();

		// ***************************************************************
		public int Burn()
		{
			int result = 0;

			result = BurnAudio();
			if( result != 0 )
				return result;

			result = BurnBoot();
			if( result != 0 )
				return result;
			
			// Program files are burned only when the layout has any, and BurnBoot uses the same
			// count to set cdEnd, so the two checks must stay in step.
			if( m_cdLayout.ProgramFiles.Count > 0 )
			{
				result = BurnProgramFiles();
				if( result != 0 )
					return result;
			} //if

			return result;
		} //Burn

		// ***************************************************************
		private int BurnAudio()
		{
			string audioFiles = "";
			foreach( AudioTrack audioTrack in m_cdLayout.AudioTracks )
			{
				// Each name is quoted and followed by a space, leaving a trailing space; with no
				// tracks an empty string is still passed on to the recorder.
				audioFiles += "\"" + audioTrack.FileName + "\" ";
			}

			if( m_infoOutput != null )
			{
				m_infoOutput( "Writing audio tracks session..." );
			}
			return m_cdRecord.BurnAudioSession( audioFiles );
		} //BurnAudio

		// ***************************************************************
		private int BurnBoot()
		{
			int result;
			string tempBootTrackFile = Settings.TemponaryPathFull + @"\boot.t00";
  
  			if( m_infoOutput != null )
			{
				m_infoOutput( "Creating boot track..." );
			}
			result = CreateTempBootTrack( tempBootTrackFile );
			if( result != 0 )
				return result;

			// cdEnd is true exactly when no program-file track will follow the boot track.
			bool cdEnd;
			if( m_cdLayout.ProgramFiles.Count == 0 )
			{
				cdEnd = true;
			}
			else
			{
				cdEnd = false;
			}

			if( m_infoOutput != null )
			{
				m_infoOutput( "Writing boot track..." );
			}
			result = m_cdRecord.BurnDataTrack( tempBootTrackFile, cdEnd );

			// The temporary file is deleted after the burn, whatever code BurnDataTrack returned.
			File.Delete( tempBootTrackFile );
			return result;
		} //BurnBoot

		// ***************************************************************
		private int CreateTempBootTrack( string fileName )
		{
			byte[] rawData = m_cdLayout.BootFile.GetRawData();

			FileStream fileStream = File.Create( fileName );
			// Boot track layout: ATRI header for track 0, 4-byte load address, 4-byte length, the
			// raw program bytes, then the matching tailer.
			WriteAtriHeader( fileStream, 0 );

			fileStream.Write( Utils.ToBytes( m_cdLayout.BootFile.LoadAddress ), 0, 4 );
			fileStream.Write( Utils.ToBytes( m_cdLayout.BootFile.Length ), 0, 4 );
			fileStream.Write( rawData, 0, rawData.Length );

			WriteAtriTailer( fileStream, 0 );
			fileStream.Flush();
			fileStream.Close();	
			return 0;
		} //CreateTempBootTrack


		// ***************************************************************
		protected void WriteAtriHeader( Stream stream, int track )
		{
			byte[] atri = m_ascii.GetBytes( "ATRI" );

			// Two optional zero bytes before the header, controlled by Settings.PrependWord; the
			// tailer has no counterpart.
			if( Settings.PrependWord )
			{
				stream.WriteByte( 0 );
				stream.WriteByte( 0 );
			}
			
			// 16 copies of "ATRI" give 64 bytes, followed by the 31-character text and one track
			// byte, e.g. 0x20 for track 0 and 0x21 for track 1.
			for( int i=0; i < 16; ++i )
				stream.Write( atri, 0, 4 );

			stream.Write( m_ascii.GetBytes( "ATARI APPROVED DATA HEADER ATRI" ), 0, 31 );
			stream.WriteByte( (byte) (track + 0x20) );
		} //WriteAtriHeader
		
		// ***************************************************************
		protected void WriteAtriTailer( Stream stream, int track )
		{
			byte[] atri = m_ascii.GetBytes( "ATRI" );

			// Mirrors the header in reverse: text and track byte first, then the 64 bytes of
			// "ATRI".
			stream.Write( m_ascii.GetBytes( "ATARI APPROVED DATA TAILER ATRI" ), 0, 31 );
			stream.WriteByte( (byte) (track + 0x20 ) );

			for( int i=0; i < 16; ++i )
				stream.Write( atri, 0, 4 );
		} //WriteAtriTailer

		// ***************************************************************
		protected void WriteDataMover( Stream stream, uint destination, uint length, uint start )
		{
			byte[] moverCode =
				{
					0x20, 0x39, 0x00, 0x80,
					0x20, 0x2C, 0x41, 0xF9, 0x00, 0x80,
					0x20, 0x30, 0x22, 0x79, 0x00, 0x80,
					0x20, 0x24, 0x22, 0xD8, 0x53, 0x80, 
					0x66, 0xFA, 0x20, 0x79, 0x00, 0x80,
					0x20, 0x28, 0x4E, 0x90, 0x60, 0xF6, 
					0x4E, 0x71
				};
			// A fixed code block is followed by three 4-byte values: destination, start, and a
			// count of length / 4 + 1, so a length of 10 gives 3.
			stream.Write( moverCode, 0, moverCode.Length );
			stream.Write( Utils.ToBytes( destination ), 0, 4 );
			stream.Write( Utils.ToBytes( start ), 0, 4 );
			stream.Write( Utils.ToBytes( length / 4 + 1 ), 0, 4 );
		} //WriteDataMover

		// ***************************************************************
		public static BurnCd BurnCdFactory( CdLayout cdLayout, CdRecord cdRecord, InfoOutputDelegate infoOutput )
		{
			switch( cdLayout.TrackFormat )
			{
				case CdLayout.TrackFormatEnum.ATRI:
					return new BurnCdAtari( cdLayout, cdRecord, infoOutput );

				case CdLayout.TrackFormatEnum.CDK1:
					return new BurnCdCdk_0_1( cdLayout, cdRecord, infoOutput );

				case CdLayout.TrackFormatEnum.CDK2:
					return new BurnCdCdk_0_2( cdLayout, cdRecord, infoOutput );
			} //switch

			throw new Exception( "CD layout has unsuported track format." );
		} //BurnCDFactory
	}
}
