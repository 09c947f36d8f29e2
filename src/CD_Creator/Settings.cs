/*
 * Keeps the program's options in static fields exposed through properties, and stores them in a
 * binary file in the startup directory. SaveSettings writes the fields in a fixed order and
 * LoadSettings reads them back in that same order, so adding or moving a field needs the same
 * change in both methods. Strings are written with a leading presence flag so that a null value
 * survives the round trip.
 */
using System.IO;
using System.Windows.Forms;

namespace CD_Creator
{
	public abstract class Settings
	{
		readonly static string m_fileName = Application.StartupPath + @"\settings.bin";

		static string m_tempPath = "";
		static public string TemponaryPath
		{
			get{return m_tempPath;}
			set{m_tempPath = value;}
		}
		static public string TemponaryPathFull
		{
			get{
				// An empty value or "." means no folder was chosen, so the startup directory is
				// returned instead.
				if(m_tempPath != "" && m_tempPath != ".")return m_tempPath;
				else return Application.StartupPath;
			}
		}
		static bool m_prependWord = true;
		static public bool PrependWord
		{
			get{return m_prependWord;}
			set{m_prependWord = value;}
		}

		static string m_device = "";
		static public string Device
		{
			get{return m_device;}
			set{m_device = value;}
		}

		static bool m_showAllDevices = false;
		static public bool ShowAllDevices
		{
			get{return m_showAllDevices;}
			set{m_showAllDevices = value;}
		}

		static int m_burnSpeed = 2;
		static public int BurnSpeed
		{
			get{return m_burnSpeed;}
			set{m_burnSpeed = value;}
		}

		static bool m_allowAddressEdit = false;
		static public bool AllowAddressEdit
		{
			get{return m_allowAddressEdit;}
			set{m_allowAddressEdit = value;}
		}

		static bool m_showStartupDialog = true;
		static public bool ShowStartupDialog
		{
			get{return m_showStartupDialog;}
			set{m_showStartupDialog = value;}
		}

		/// <summary>
		/// Reads the flag written by WriteString first; false yields null without consuming any
		/// string data.
		/// </summary>
		static string ReadString(BinaryReader reader)
		{
			bool hasValue = reader.ReadBoolean();
			return hasValue ? reader.ReadString() : null;
		}

		static void WriteString(BinaryWriter writer, string value)
		{
			writer.Write(value != null);
			if(value != null)writer.Write(value);
		}

		static public void LoadSettings()
		{
			// File.Open with FileMode.Open throws when the file is missing; if a later read fails,
			// the fields read so far stay overwritten, and finally still closes the file.
			Stream stream = File.Open(m_fileName, System.IO.FileMode.Open);
			BinaryReader reader = new BinaryReader(stream);

			try
			{
				m_tempPath = ReadString(reader);
				m_prependWord = reader.ReadBoolean();
				m_device = ReadString(reader);
				m_showAllDevices = reader.ReadBoolean();
				m_burnSpeed = reader.ReadInt32();
				m_allowAddressEdit = reader.ReadBoolean();
				m_showStartupDialog = reader.ReadBoolean();
			}
			finally
			{
				stream.Close();
			}
		}

		static public void SaveSettings()
		{
			Stream stream = File.Open(m_fileName, System.IO.FileMode.Create);
			BinaryWriter writer = new BinaryWriter(stream);

			WriteString(writer, m_tempPath);
			writer.Write(m_prependWord);
			WriteString(writer, m_device);
			writer.Write(m_showAllDevices);
			writer.Write(m_burnSpeed);
			writer.Write(m_allowAddressEdit);
			writer.Write(m_showStartupDialog);

			writer.Flush();
			stream.Flush();
			stream.Close();
		}
	}
}
