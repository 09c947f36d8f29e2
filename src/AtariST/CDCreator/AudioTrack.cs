namespace AtariST.CDCreator
{
	using System;
  using System.Windows.Forms;
  using CD_Creator;

  /// <summary>
	/// Summary description for AudioTrack.
	/// </summary>
	[Serializable]
	public class AudioTrack
	{
		private string m_fileName = "";
		private uint m_length = 0;
     
		// ***************************************************************
		public AudioTrack( string fileName )
		{
			m_fileName = fileName;
			// Length is read here and again on every FileName set, so it reflects the file at that
			// moment.
			m_length = Utils.GetFileLenght( m_fileName );
      }  //Constructor

		// ***************************************************************
		public string FileName 
		{
			get {return m_fileName;}
			set {m_fileName = value; m_length = Utils.GetFileLenght( m_fileName );}
		} //FileName

    // ***************************************************************
    public string FileNameComplete
    {      
      get{
        string ApplicationPath = Application.StartupPath;

        // Names that are not rooted are taken relative to the application folder, as in ProgramFile.
        string fileNameComplete = m_fileName;
        //Relative path is given, it shall be appended to the absolute application path
        if ( !System.IO.Path.IsPathRooted(fileNameComplete) )
        {
          fileNameComplete = ApplicationPath + "\\" + fileNameComplete;
        }

        return fileNameComplete;
      }
    } //FileNameComplete

		// ***************************************************************
		public uint Length { get { return m_length; } }
	} //Class AudioTrack
} //AtariST.CDCreator
