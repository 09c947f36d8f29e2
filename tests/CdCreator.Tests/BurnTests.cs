/*
 * Burns layouts end to end through CdRecord and BurnCd, then reads back the track files the
 * recorder writes as 01, 02 and so on into the disc folder. Each test compares their bytes with
 * blocks rebuilt by small helpers. Burn is the shared setup: it sets Settings, picks the first
 * recorder, blanks the disc, burns one audio track, the boot file and two programs, and returns
 * the tracks in order. Atri, Long, Text and Concat let each test state a track's expected start as
 * a list of parts. Recorder errors collect in m_errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using AtariST.CDCreator;
using CD_Creator;

namespace CdCreator.Tests
{
	/// <summary>
	/// Burning as BurnCdForm joins it: CdRecord on the recorder that AvailableDevices lists, then
	/// BurnCd.BurnCdFactory(...).Burn(), against the cdrecord stand-in and its disc folder.
	/// </summary>
	public class BurnTests
	{
		static readonly string m_disc = Application.StartupPath + "/disc";
		/// <summary>
		/// xUnit builds a new instance for each test, so this list starts empty every time.
		/// </summary>
		readonly List<string> m_errors = new List<string>();

		CdRecord NewCdRecord()
		{
			// Error lines go to m_errors; standard output lines are dropped.
			return new CdRecord(new ErrorOutputDelegate(m_errors.Add), new StandardOutputDelegate(delegate(string line) {}));
		}

		/// <summary>Blanks the disc, then burns the start layout with a raw program below $800000 and a Jaguar Server one above it.</summary>
		List<byte[]> Burn(CdLayout.TrackFormatEnum format, bool prependWord)
		{
			// Settings are static and shared by every test, so the two that change the burned
			// bytes are set before each burn.
			Settings.TemponaryPath = "";
			Settings.PrependWord = prependWord;
			CdRecord cdRecord = NewCdRecord();
			// AvailableDevices(false) lists only recorders, and the first one's address becomes
			// the target.
			cdRecord.Device = ((CdRecord.CdDevice)cdRecord.AvailableDevices(false)[0]).Device;
			// Blanking must succeed and leave the folder empty, so the tracks read below come only
			// from this burn.
			Assert.Equal(0, cdRecord.BlankCd());
			Assert.Empty(Directory.GetFiles(m_disc));

			CdLayout layout = new CdLayout();
			layout.TrackFormat = format;
			layout.AudioTracks.Add(new AudioTrack("default.wav"));
			layout.BootFile = ProgramFileFactory.CreateProgramFile("cdk_0_2.abs");
			layout.BootFile.LoadAddress = 0x8000;
			// A raw file's addresses may be edited in the main window.
			ProgramFile plain = ProgramFileFactory.CreateProgramFile(TestFiles.Write("plain.bin", TestFiles.Block(10)));
			// MoverParameters expects 0x4010 as the mover's start long.
			plain.RunAddress = 0x4010;
			layout.ProgramFiles.Add(plain);
			// The 0x802000 placed at offset 34 reappears as the load address in the CDK tracks.
			// Only bytes 42 to 61 of this 62-byte file are burned as data (m_serverData).
			layout.ProgramFiles.Add(ProgramFileFactory.CreateProgramFile(TestFiles.Write("server.jag",
				TestFiles.Block(62, 0, (ushort)0x601A, 28, "JAGR", 32, (ushort)2, 34, 0x802000u, 38, 0u))));

			// BurnCdFactory picks the writer for layout.TrackFormat. Burn returns 0 on success and
			// the recorder's code otherwise; the failing-step test gets 2.
			Assert.Equal(0, BurnCd.BurnCdFactory(layout, cdRecord, null).Burn());
			Assert.Empty(m_errors);
			List<byte[]> tracks = new List<byte[]>();
			// Reading stops at the first missing number, so a gap would cut the list short.
			for (int track = 1; File.Exists(m_disc + "/" + track.ToString("00")); track++)
				tracks.Add(File.ReadAllBytes(m_disc + "/" + track.ToString("00")));
			Assert.Equal(4, tracks.Count);
			// The boot track's temporary file must be gone from the program folder after the burn.
			Assert.False(File.Exists(Application.StartupPath + "/boot.t00"));

			// The boot track: ATRI header, load address, length, the loader, tailer.
			AssertStartsWith(tracks[1], Atri(prependWord, "HEADER", 0), Long(0x8000), Long(64), new byte[64], Atri(false, "TAILER", 0));
			return tracks;
		}

		/// <summary>
		/// For a HEADER, the 16 repeats of ATRI come first; for a TAILER, they come after the text.
		/// The last character is 0x20 plus the track number, so track 1 gives '!'. The result is 64
		/// + 32 = 96 bytes, plus 2 leading zero bytes when prependWord is set.
		/// </summary>
		static byte[] Atri(bool prependWord, string kind, int track)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < 16; i++)
				text.Append("ATRI");
			string block = "ATARI APPROVED DATA " + kind + " ATRI" + (char)(0x20 + track);
			string all = kind == "HEADER" ? text + block : block + text;
			return Concat(prependWord ? new byte[2] : new byte[0], Encoding.ASCII.GetBytes(all));
		}

		static byte[] Long(uint value)
		{
			// Big-endian: Long(0x8000) gives 00 00 80 00.
			return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		static byte[] Text(string text)
		{
			return Encoding.ASCII.GetBytes(text);
		}

		static byte[] Concat(params byte[][] parts)
		{
			List<byte> all = new List<byte>();
			foreach (byte[] part in parts)
				all.AddRange(part);
			return all.ToArray();
		}

		/// <summary>
		/// Only the first expected.Length bytes are compared, so the track may hold more after
		/// them.
		/// </summary>
		static void AssertStartsWith(byte[] track, params byte[][] parts)
		{
			byte[] expected = Concat(parts);
			Assert.Equal(expected, TestFiles.Slice(track, 0, expected.Length));
		}

		/// <summary>The data mover's parameters after its 36 bytes of code: destination, start, length in longs plus one.</summary>
		static byte[] MoverParameters()
		{
			// 12 is the plain program's padded length, so the last long is 12 / 4 + 1 = 4.
			return Concat(Long(0x4000), Long(0x4010), Long(12 / 4 + 1));
		}

		/// <summary>
		/// The 10-byte raw file is burned padded with two zero bytes to 12.
		/// </summary>
		static readonly byte[] m_plainData = Concat(TestFiles.Block(10), new byte[2]);
		static readonly byte[] m_serverData = TestFiles.Slice(TestFiles.Block(62), 42, 20);

		[Fact]
		public void AtriFormatWritesEachProgramBetweenHeaderAndTailer()
		{
			// With prependWord, each program header gets the two zero bytes; tailers never do.
			List<byte[]> tracks = Burn(CdLayout.TrackFormatEnum.ATRI, true);
			AssertStartsWith(tracks[2], Atri(true, "HEADER", 1), m_plainData, Atri(false, "TAILER", 1));
			AssertStartsWith(tracks[3], Atri(true, "HEADER", 2), m_serverData, Atri(false, "TAILER", 2));
		}

		[Fact]
		public void Cdk1FormatWritesNameAndAddressesWithAMoverBelowCartSpace()
		{
			List<byte[]> tracks = Burn(CdLayout.TrackFormatEnum.CDK1, false);
			byte[] signature = Text("ATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRIATRI");
			// The name padded to 30, CRLF, 128 bytes of ATRI, two longs and two CRLFs make 32 +
			// 128 + 8 + 4 = 172 bytes before the data. The plain program is loaded at 0x802000 as
			// a 48-byte mover (36 bytes of code, 12 of parameters) ahead of its 12 data bytes, so
			// its length is 60.
			AssertStartsWith(tracks[2], Text("plain".PadRight(30) + "\r\n"), signature, Long(0x802000), Long(12 + 48), Text("\r\n\r\n"));
			Assert.Equal(MoverParameters(), TestFiles.Slice(tracks[2], 172 + 36, 12));
			Assert.Equal(m_plainData, TestFiles.Slice(tracks[2], 172 + 48, 12));
			// The server program already loads at 0x802000, so its data follows the header
			// directly with no mover.
			AssertStartsWith(tracks[3], Text("server".PadRight(30) + "\r\n"), signature, Long(0x802000), Long(20), Text("\r\n\r\n"), m_serverData);
		}

		[Fact]
		public void Cdk2FormatWritesGameTagNameAndAddressesInsideAtri()
		{
			List<byte[]> tracks = Burn(CdLayout.TrackFormatEnum.CDK2, true);
			// 98 bytes of ATRI header, 47 of GAME and padded name, one zero byte and two longs
			// make a 154-byte header.
			byte[] header = Concat(Atri(true, "HEADER", 1), Text("GAME" + "plain".PadRight(43)), new byte[1], Long(0x802000), Long(12 + 48));
			AssertStartsWith(tracks[2], header);
			Assert.Equal(MoverParameters(), TestFiles.Slice(tracks[2], header.Length + 36, 12));
			// The 12 data bytes are followed by the 96-byte tailer.
			Assert.Equal(Concat(m_plainData, Atri(false, "TAILER", 1)), TestFiles.Slice(tracks[2], header.Length + 48, 12 + 96));
			AssertStartsWith(tracks[3], Atri(true, "HEADER", 2), Text("GAME" + "server".PadRight(43)), new byte[1], Long(0x802000), Long(20), m_serverData, Atri(false, "TAILER", 2));
		}

		[Fact]
		public void JukeboxFormatIsRefused()
		{
			CdLayout layout = new CdLayout();
			layout.TrackFormat = CdLayout.TrackFormatEnum.Jukebox;
			// The format is refused when the factory is called, before anything is burned. The
			// message must match the code's spelling exactly.
			Exception ex = Assert.ThrowsAny<Exception>(() => BurnCd.BurnCdFactory(layout, NewCdRecord(), null));
			Assert.Equal("CD layout has unsuported track format.", ex.Message);
		}

		[Fact]
		public void AvailableDevicesListsRecordersOrEveryDevice()
		{
			ArrayList recorders = NewCdRecord().AvailableDevices(false);
			Assert.Single(recorders);
			Assert.Equal("0,0,0", ((CdRecord.CdDevice)recorders[0]).Device);
			// Only one device at 0,0,0 is listed as a recorder; with true the list grows to two,
			// the second at 0,2,0.
			Assert.EndsWith("Removable CD-ROM", ((CdRecord.CdDevice)recorders[0]).Description);

			ArrayList all = NewCdRecord().AvailableDevices(true);
			Assert.Equal(2, all.Count);
			Assert.Equal("0,2,0", ((CdRecord.CdDevice)all[1]).Device);
		}

		[Fact]
		public void FailingStepReturnsTheRecordersCodeAndNoDeviceIsRefused()
		{
			CdLayout layout = new CdLayout();
			layout.AudioTracks.Add(new AudioTrack("default.wav"));
			CdRecord cdRecord = NewCdRecord();
			cdRecord.Device = "1,0,0";
			// No device answers at 1,0,0, so Burn returns the recorder's code 2 and its single
			// error line reaches m_errors.
			Assert.Equal(2, BurnCd.BurnCdFactory(layout, cdRecord, null).Burn());
			Assert.Equal(new[] { "cdrecord: No such device: dev=1,0,0" }, m_errors.ToArray());

			// A CdRecord with no Device set throws instead of blanking.
			Exception ex = Assert.ThrowsAny<Exception>(() => NewCdRecord().BlankCd());
			Assert.Equal("No device specified.", ex.Message);
		}
	}
}
