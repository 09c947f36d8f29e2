/*
 * Static helpers for file sizes, durations from audio byte counts, hex parsing, and big-endian
 * conversion between integers and byte arrays.
 */
using System;
using System.IO;
using System.Globalization;

namespace CD_Creator
{
	public class Utils
	{
		/// <summary>
		/// Any exception from FileInfo yields 0.
		/// </summary>
		static public uint GetFileLenght(string fileName)
		{
			try
			{
				FileInfo fi = new FileInfo(fileName);
				return (uint)fi.Length;
			}
			catch(Exception)
			{
				return 0;
			}
		}

		static public string ByteLengthToTime(int length)
		{
			// Divides by 176400 bytes per second, so 352800 yields "2 seconds".
			return (length/(44100.0*4.0)).ToString()+" seconds";
		}

		static public uint ParseHex(string str)
		{
			int index;

			string hex = str;

			// Drops everything up to and including "0x" or "$", so "0x1F" parses as 31; text that
			// does not parse returns 0.
			index = hex.IndexOf("0x");
			if( index >= 0)hex = hex.Remove(0, index+2);
			index = hex.IndexOf("$");
			if( index >= 0)hex = hex.Remove(0, index+1);

			try
			{
				return uint.Parse(hex , NumberStyles.HexNumber);
			}
			catch(Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// Most significant byte first: 0x1234 gives {0x12, 0x34}.
		/// </summary>
		static public byte[] ToBytes(ushort word)
		{
			byte[] data = new byte[2];

			data[0] = (byte)(word/256);
			data[1] = (byte)(word%256);

			return data;
		}

		static public byte[] ToBytes(uint data)
		{
			byte[] ret = new byte[4];

			ushort word;

			word = (ushort)(data/65536);
			ret[0] = (byte)(word/256);
			ret[1] = (byte)(word%256);
			word = (ushort)(data%65536);
			ret[2] = (byte)(word/256);
			ret[3] = (byte)(word%256);

			return ret;
		}

		/// <summary>
		/// Reads big-endian starting at offset, the inverse of ToBytes.
		/// </summary>
		public static ushort ToUShort(byte[] word, int offset)
		{
			return (ushort)((word[0+offset] << 8) + word[1+offset]);
		}

		public static uint ToUInt(byte[] word, int offset)
		{
			return (uint)((word[0+offset] << 24) + (word[1+offset] << 16) + (word[2+offset]<<8) + word[3+offset]);
		}
	}
}
