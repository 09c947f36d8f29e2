using System;
using System.IO;
using Xunit;

// The tests share the static Settings, the program folder and the stand-in's disc folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CdCreator.Tests
{
	/// <summary>
	/// Writes test files into a temporary folder of their own, so the program gets absolute paths
	/// as an Open dialog gives them.
	/// </summary>
	static class TestFiles
	{
		static readonly string m_folder = Path.Combine(Path.GetTempPath(), "CdCreator.Tests." + Guid.NewGuid().ToString("N"));
		static int m_count = 0;

		/// <summary>Each file gets a folder of its own, so names may repeat.</summary>
		public static string Write(string name, byte[] data)
		{
			string folder = Path.Combine(m_folder, (++m_count).ToString());
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		/// <summary>A block of the given size whose bytes count up from 1, with big-endian words and longs put in.</summary>
		public static byte[] Block(int size, params object[] offsetsAndValues)
		{
			byte[] data = new byte[size];
			for (int i = 0; i < size; i++)
				data[i] = (byte)(i + 1);
			for (int i = 0; i < offsetsAndValues.Length; i += 2)
			{
				int offset = (int)offsetsAndValues[i];
				object value = offsetsAndValues[i + 1];
				if (value is ushort)
					Put(data, offset, (ushort)value, 2);
				else if (value is string)
					System.Text.Encoding.ASCII.GetBytes((string)value).CopyTo(data, offset);
				else
					Put(data, offset, (uint)value, 4);
			}
			return data;
		}

		static void Put(byte[] data, int offset, uint value, int count)
		{
			for (int i = count - 1; i >= 0; i--, value >>= 8)
				data[offset + i] = (byte)value;
		}

		public static byte[] Slice(byte[] data, int offset, int count)
		{
			byte[] part = new byte[count];
			Array.Copy(data, offset, part, 0, count);
			return part;
		}
	}
}
