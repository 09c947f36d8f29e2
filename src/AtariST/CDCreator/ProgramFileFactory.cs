/*
 * Chooses a ProgramFile subclass for a file by testing its first bytes against each known format
 * in turn and falling back to a raw file. When the name contains the application folder, the
 * stored name is made relative to it. FillInfo is then called with the header to populate the new
 * object.
 */
namespace AtariST.CDCreator
{
	using System;
	using System.IO;
  using System.Windows.Forms;
  using Atari;

	/// <summary>
	/// Summary description for ProgramFileFactory.
	/// </summary>
	public abstract class ProgramFileFactory
	{
		// ***************************************************************
		public static ProgramFile CreateProgramFile( string fileName )
		{
      // An empty name gives a placeholder without touching the disk or calling FillInfo.
      if (fileName.Length == 0)
        return new RawProgramFile("", "No file selected");

      string ApplicationPath = Application.StartupPath;
      
      string fileNameCut;
      //Remove the start path of the string
      int index = fileName.IndexOf( ApplicationPath );  // Returns -1 if not found
      if (index >= 0) 
      {
        // Removes the folder and one more character, so C:\App\games\x.prg with startup folder
        // C:\App stores games\x.prg.
        fileNameCut = fileName.Remove ( index, ApplicationPath.Length + 1 );
      }
      else
      {
        fileNameCut = fileName;
      }

      if ( !Path.IsPathRooted(fileName) )
      {
        //Relative path is given, it shall be appended to the absolute application path
        fileName = ApplicationPath + "\\" + fileName;
      }

      FileInfo fileInfo = new FileInfo( fileName );

			string programName = fileInfo.Name;
			// Strips the extension, e.g. demo.prg gives demo.
			programName = programName.Substring( 0, programName.Length - fileInfo.Extension.Length );

			byte[] header = LoadHeader( fileInfo );

			ProgramFile programFile;
			// The checks run in this order and the first match wins.
			if( CoffProgramFile.IsCoffFile( header ) )
			{
				programFile = new CoffProgramFile( fileNameCut, programName );
			} 
			else if( AlcyonProgramFile.IsAcyonFile( header ) )
			{
				programFile = new AlcyonProgramFile( fileNameCut, programName );
			}
			else if( JaguarServerProgramFile.IsJaguarServerFile( header ) )
			{
				programFile = new JaguarServerProgramFile( fileNameCut, programName );
			}
			else if( GemDosProgramFile.IsGemDosFile( header ) )
			{
        programFile = new GemDosProgramFile(fileNameCut, programName);
			}
			else
			{
        programFile = new RawProgramFile(fileNameCut, programName);
			}
			programFile.FillInfo( fileInfo, header );	
			return programFile;
		} //CreateProgramFile

		// ***************************************************************
		private static byte[] LoadHeader( FileInfo fileInfo )
		{
			// Reads at most 0x48 bytes, fewer for a shorter file; an empty file yields an empty
			// array.
			long size = fileInfo.Length < 0x48 ? fileInfo.Length : 0x48;
			byte[] header = new byte[size];
			FileStream fileStream = fileInfo.OpenRead();
			try
			{
				fileStream.Read( header, 0, header.Length );
			}
			finally
			{
				fileStream.Close();
			}
			return header;
		} //LoadHeader
	} //ProramFileFactory
} //ATariST.CDCreator
