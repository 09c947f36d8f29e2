/*
 * Tests what a layout does apart from burning. A shipped preset fills in the boot file and track
 * format, and a layout survives saving and reopening with CdLayout.LayoutBinder checking types on
 * the way in. CheckFiles reports each broken rule in a fixed order, and Settings round-trip
 * through settings.bin. Test files come from TestFiles.Write, and the settings file is deleted
 * after its test.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;
using AtariST.CDCreator;
using CD_Creator;

namespace CdCreator.Tests
{
	public class LayoutTests
	{
		/// <summary>What MainForm.cmbLayoutPreset_SelectedIndexChanged does with a preset.</summary>
		static void ApplyPreset(CdLayout layout, LayoutPreset preset)
		{
			layout.BootFile = ProgramFileFactory.CreateProgramFile(preset.BootFileName);
			// Only a boot file whose addresses were not found in the file takes the preset's load
			// address, for both load and run. The flag is then set although the values came from
			// the preset.
			if (layout.BootFile.AddressesAutoDetected == false)
			{
				layout.BootFile.LoadAddress = preset.LoadAddress;
				layout.BootFile.RunAddress = preset.LoadAddress;
				layout.BootFile.AddressesAutoDetected = true;
			}
			layout.TrackFormat = preset.TrackFormat;
		}

		[Fact]
		public void StartLayoutUsesTheShippedCdk2PresetAndCanBeBurned()
		{
			LayoutPreset[] presets = LayoutPreset.LoadPresets();

			// MainForm.NewLayout: default.wav and the first CDK 0.2 preset.
			CdLayout layout = new CdLayout();
			layout.AudioTracks.Add(new AudioTrack("default.wav"));
			// Array.Find returns the first CDK2 preset, or null, which would fail on the next
			// line.
			LayoutPreset cdk2 = Array.Find(presets, p => p.TrackFormat == CdLayout.TrackFormatEnum.CDK2);
			Assert.Equal("cdk_0_2.abs", cdk2.BootFileName);
			Assert.False(cdk2.MayEdit);
			ApplyPreset(layout, cdk2);

			Assert.Equal("cdk_0_2.abs", layout.BootFile.FileName);
			Assert.Equal(0x8000u, layout.BootFile.LoadAddress);
			// The boot file's Length is its size on disk.
			Assert.Equal((uint)new FileInfo(Application.StartupPath + "/cdk_0_2.abs").Length, layout.BootFile.Length);
			Assert.Equal(CdLayout.TrackFormatEnum.CDK2, layout.TrackFormat);
			// An empty list means the layout breaks no rule.
			Assert.Empty(layout.CheckFiles());

			// The editable preset has no boot file until the user selects one.
			LayoutPreset own = Array.Find(presets, p => p.MayEdit);
			ApplyPreset(layout, own);
			// With no boot file chosen, the name reads "No file selected", but the load address
			// still comes from the preset.
			Assert.Equal("No file selected", layout.BootFile.ProgramName);
			Assert.Equal(own.LoadAddress, layout.BootFile.LoadAddress);
		}

		[Fact]
		public void SavedLayoutOpensAgainUnchanged()
		{
			CdLayout layout = new CdLayout();
			layout.TrackFormat = CdLayout.TrackFormatEnum.CDK1;
			string wav = TestFiles.Write("second.wav", new byte[100]);
			layout.AudioTracks.Add(new AudioTrack("default.wav"));
			layout.AudioTracks.Add(new AudioTrack(wav));
			layout.BootFile = ProgramFileFactory.CreateProgramFile("cdk_0_2.abs");
			layout.BootFile.LoadAddress = 0x8000;
			layout.ProgramFiles.Add(ProgramFileFactory.CreateProgramFile(TestFiles.Write("demo.cof",
				TestFiles.Block(106, 0, (ushort)0x150, 56, 0x4000u, 60, 0x4010u, 68, 96u))));
			ProgramFile raw = ProgramFileFactory.CreateProgramFile(TestFiles.Write("demo.bin", TestFiles.Block(10)));
			raw.ProgramName = "Renamed";
			raw.LoadAddress = 0x6000;
			layout.ProgramFiles.Add(raw);

			CdLayout opened = SaveAndOpen(layout);

			Assert.Equal(CdLayout.TrackFormatEnum.CDK1, opened.TrackFormat);
			Assert.Equal(2, opened.AudioTracks.Count);
			Assert.Equal("default.wav", ((AudioTrack)opened.AudioTracks[0]).FileName);
			Assert.Equal(wav, ((AudioTrack)opened.AudioTracks[1]).FileName);
			// The 100-byte wav gives a length of 100, and that length is restored on opening.
			Assert.Equal(100u, ((AudioTrack)opened.AudioTracks[1]).Length);
			Assert.Equal("cdk_0_2.abs", opened.BootFile.FileName);
			Assert.Equal(0x8000u, opened.BootFile.LoadAddress);
			Assert.Equal(2, opened.ProgramFiles.Count);
			for (int i = 0; i < 2; i++)
			{
				ProgramFile before = (ProgramFile)layout.ProgramFiles[i];
				ProgramFile after = (ProgramFile)opened.ProgramFiles[i];
				// The factory chose the ProgramFile subclass from the file's contents, and
				// reopening must keep that subclass.
				Assert.Equal(before.GetType(), after.GetType());
				Assert.Equal(before.FileName, after.FileName);
				Assert.Equal(before.ProgramName, after.ProgramName);
				Assert.Equal(before.LoadAddress, after.LoadAddress);
				Assert.Equal(before.RunAddress, after.RunAddress);
				Assert.Equal(before.Length, after.Length);
				Assert.Equal(before.Remarks, after.Remarks);
			}
			Assert.Equal("Renamed", ((ProgramFile)opened.ProgramFiles[1]).ProgramName);

			// A file that holds any other type does not open.
			layout.ProgramFiles.Add(new Version(1, 0));
			Exception ex = Assert.ThrowsAny<SerializationException>(() => SaveAndOpen(layout));
			Assert.Equal("A Jaguar CD layout cannot hold System.Version.", ex.Message);
		}

		/// <summary>MainForm.SaveFile and LoadFile.</summary>
		static CdLayout SaveAndOpen(CdLayout layout)
		{
			// Writing an empty file first yields the path; FileMode.Create then truncates it.
			string fileName = TestFiles.Write("layout.jcd", new byte[0]);
			Stream fileStream = File.Open(fileName, FileMode.Create);
			new BinaryFormatter().Serialize(fileStream, layout);
			fileStream.Close();
			fileStream = File.Open(fileName, FileMode.Open);
			BinaryFormatter converter = new BinaryFormatter();
			converter.Binder = new CdLayout.LayoutBinder();
			try
			{
				return (CdLayout)converter.Deserialize(fileStream);
			}
			finally
			{
				fileStream.Close();
			}
		}

		[Fact]
		public void CheckFilesListsEachBrokenRule()
		{
			CdLayout layout = new CdLayout();
			string boot = TestFiles.Write("gone.abs", TestFiles.Block(8));
			string program = TestFiles.Write("gone.bin", TestFiles.Block(8));
			layout.BootFile = ProgramFileFactory.CreateProgramFile(boot);
			layout.ProgramFiles.Add(ProgramFileFactory.CreateProgramFile(program));
			// The files existed when the factory read them, so only CheckFiles sees them missing.
			File.Delete(boot);
			File.Delete(program);
			// Messages come in a fixed order: audio track count, then boot file, then each program
			// file.
			Assert.Equal(new object[] {
				"A Jaguar CD must have at least one audio track.",
				"Bootfile: " + boot + " could not be found.",
				"Program file: " + program + " could not be found." }, layout.CheckFiles().ToArray());

			layout = new CdLayout();
			layout.AudioTracks.Add(new AudioTrack("missing.wav"));
			// A missing boot file is reported before the audio file check.
			Assert.Equal(new object[] {
				"A Jaguar CD must have a boot file.",
				"Audio track: missing.wav could not be found." }, layout.CheckFiles().ToArray());
		}

		[Fact]
		public void SettingsAreKeptBetweenRuns()
		{
			// A null TemponaryPath must come back as null.
			Settings.TemponaryPath = null;
			Settings.PrependWord = false;
			Settings.Device = "0,0,0";
			Settings.ShowAllDevices = true;
			Settings.BurnSpeed = 8;
			Settings.AllowAddressEdit = true;
			Settings.ShowStartupDialog = false;
			Settings.SaveSettings();

			// Every value is changed, so LoadSettings must restore each one.
			Settings.TemponaryPath = "elsewhere";
			Settings.PrependWord = true;
			Settings.Device = null;
			Settings.ShowAllDevices = false;
			Settings.BurnSpeed = 2;
			Settings.AllowAddressEdit = false;
			Settings.ShowStartupDialog = true;
			Settings.LoadSettings();
			// The file is deleted so later runs start with no saved settings.
			File.Delete(Application.StartupPath + "/settings.bin");

			Assert.Null(Settings.TemponaryPath);
			Assert.False(Settings.PrependWord);
			Assert.Equal("0,0,0", Settings.Device);
			Assert.True(Settings.ShowAllDevices);
			Assert.Equal(8, Settings.BurnSpeed);
			Assert.True(Settings.AllowAddressEdit);
			Assert.False(Settings.ShowStartupDialog);
		}
	}
}
