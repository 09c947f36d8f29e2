/*
 * Holds what the CD layout needs about one program: its stored file name, display name, length,
 * load and run addresses, remarks and whether the addresses were detected automatically.
 * Subclasses handle one file format each, filling these values in FillInfo from the file's header
 * and producing the bytes to burn in GetRawData. OpenFileStream gives them the file resolved
 * against the application's startup folder.
 */
namespace AtariST.CDCreator
{
	using System;
	using System.IO;
  using System.Windows.Forms;

	/// <summary>
	/// Summary description for ProgramFile.
	/// </summary>
	[Serializable]
	public abstract class ProgramFile
	{
		/// <summary>
		/// Set only by the constructor; may be relative to the application folder or rooted.
		/// </summary>
		private string m_fileName = "";
		private string m_programName = "";
		/// <summary>
		/// Unlike AudioTrack, the length is not read from the file here; it stays 0 until something
		/// assigns it.
		/// </summary>
		private uint m_length = 0;
		private uint m_loadAddress = 0;
		private uint m_runAddress = 0;
		private string m_remarks = "";
		private bool m_addressesAutoDetected = false;

		// ***************************************************************
		public ProgramFile() {}

    // ***************************************************************
    public ProgramFile(string fileName, string programName)
		{
			m_fileName = fileName;
			m_programName = programName;
		} //Constructor

		// ***************************************************************
    public string FileName
		{
			get{return m_fileName;}
		} //FileName

    // ***************************************************************
    public string FileNameComplete
    {      
      get{
        string ApplicationPath = Application.StartupPath;

        string fileNameComplete = m_fileName;
        //Relative path is given, it shall be appended to the absolute application path
        if ( !Path.IsPathRooted(fileNameComplete) )
        {
          fileNameComplete = ApplicationPath + "\\" + fileNameComplete;
        }

        return fileNameComplete;
      }
    } //FileNameComplete

		// ***************************************************************
		public uint Length
		{
			get{return m_length;}
			set{m_length=value;}
		} //Length

		// ***************************************************************
		public string ProgramName
		{
			get{return m_programName;}
			set{m_programName=value;}
		} //ProgramName

		// ***************************************************************
		public uint LoadAddress 
		{
			get{return m_loadAddress;}
			set{m_loadAddress=value;}
		} //LoadAddress
		
		// ***************************************************************
		public uint RunAddress
		{
			get{return m_runAddress;}
			set{m_runAddress=value;}
		} //RunAddress 

		// ***************************************************************
		public string Remarks
		{
			get{return m_remarks;}
			set{m_remarks=value;}
		} //Remarks

		// ***************************************************************
		public bool AddressesAutoDetected 
		{
			get{return m_addressesAutoDetected;}
			set{m_addressesAutoDetected=value;}
		} //AddressesAutoDetected
		
		// ***************************************************************
		protected FileStream OpenFileStream()
		{
      // Resolves the name the same way as FileNameComplete and opens it read-only; the caller owns
      // the returned stream and must close it.
      string ApplicationPath = Application.StartupPath;

      string fileNameComplete = m_fileName;
      //Relative path is given, it shall be appended to the absolute application path
      if ( !Path.IsPathRooted(fileNameComplete) )
      {
        fileNameComplete = ApplicationPath + "\\" + fileNameComplete;
      }

			return File.OpenRead( fileNameComplete );
		} //OpenFileStream

		/// ***************************************************************
		public abstract void FillInfo( FileInfo fileInfo, byte[] header );

		// ***************************************************************
		public abstract byte[] GetRawData();
	} //class ProgramFile
} //AtariSt.CDCreator 
