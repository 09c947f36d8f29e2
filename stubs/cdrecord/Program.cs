// Stand-in for the cdrecord program, which can't be had here. Its disc is a folder: "disc" in the
// working directory, one file a track, named by track number. It takes the command lines that
// CdCreator's CdRecord builds: -scanbus, audio and data track writes, -fix and blank=fast.
using System;
using System.Collections.Generic;
using System.IO;

class Program
{
	// The bus: one CD recorder, one disk, an empty target and the host adaptor. Only the recorder
	// takes a dev=.
	static readonly string[] Bus =
	{
		"\t0,0,0\t  0) 'STANDIN ' 'CD-R RECORDER   ' '1.0 ' Removable CD-ROM",
		"\t0,1,0\t  1) *",
		"\t0,2,0\t  2) 'STANDIN ' 'HARD DISK       ' '1.0 ' Disk",
		"\t0,7,0\t  7) HOST ADAPTOR",
	};

	const int SectorSize = 2352;

	static int Main(string[] args)
	{
		string device = null;
		bool pad = false;
		bool audio = false;
		List<string> files = new List<string>();
		foreach (string arg in args)
		{
			if (arg == "-scanbus")
			{
				// The transport is named on standard error; each target takes a moment to answer.
				Console.Error.WriteLine("scsidev: 'stand-in'");
				Console.WriteLine("scsibus0:");
				foreach (string line in Bus)
				{
					System.Threading.Thread.Sleep(50);
					Console.WriteLine(line);
				}
				return 0;
			}
			if (arg.StartsWith("dev=")) device = arg.Substring(4);
			else if (arg == "-pad") pad = true;
			else if (arg == "-audio") audio = true;
			else if (audio) files.Add(arg);
		}

		if (device == null || !Array.Exists(Bus, line => line.StartsWith("\t" + device + "\t") && line.EndsWith("CD-ROM")))
		{
			Console.Error.WriteLine("cdrecord: No such device: dev=" + device);
			return 2;
		}

		string disc = Path.Combine(Directory.GetCurrentDirectory(), "disc");
		if (Array.IndexOf(args, "blank=fast") != -1)
		{
			if (Directory.Exists(disc)) Directory.Delete(disc, true);
			Directory.CreateDirectory(disc);
			Console.WriteLine("Blanking done.");
			return 0;
		}
		if (Array.IndexOf(args, "-fix") != -1)
		{
			Console.WriteLine("Fixating done.");
			return 0;
		}

		if (files.Count == 0)
		{
			Console.Error.WriteLine("cdrecord: No tracks specified.");
			return 1;
		}
		foreach (string file in files)
		{
			if (!File.Exists(file))
			{
				Console.Error.WriteLine("cdrecord: Cannot open '" + file + "'.");
				return 1;
			}
		}

		Directory.CreateDirectory(disc);
		int track = Directory.GetFiles(disc).Length;
		foreach (string file in files)
		{
			byte[] data = TrackData(file);
			int length = data.Length;
			if (pad && length % SectorSize != 0) length += SectorSize - length % SectorSize;
			Array.Resize(ref data, length);
			track++;
			File.WriteAllBytes(Path.Combine(disc, track.ToString("00")), data);
			Console.WriteLine("Track {0:00}: {1} bytes written from {2}", track, data.Length, file);
		}
		return 0;
	}

	// A WAV file gives the samples of its data chunk; any other file is written as it is.
	static byte[] TrackData(string file)
	{
		byte[] data = File.ReadAllBytes(file);
		if (data.Length < 12 || BitConverter.ToUInt32(data, 0) != 0x46464952 || BitConverter.ToUInt32(data, 8) != 0x45564157)
			return data;
		int pos = 12;
		while (pos + 8 <= data.Length)
		{
			int size = BitConverter.ToInt32(data, pos + 4);
			if (BitConverter.ToUInt32(data, pos) == 0x61746164)
			{
				byte[] samples = new byte[Math.Min(size, data.Length - pos - 8)];
				Array.Copy(data, pos + 8, samples, 0, samples.Length);
				return samples;
			}
			pos += 8 + size + (size & 1);
		}
		return data;
	}
}
