using System;
using Xunit;
using AtariST.CDCreator;
using CD_Creator;

namespace CdCreator.Tests
{
	/// <summary>
	/// The rules that Programs > Add rests on: ProgramFileFactory.CreateProgramFile on a file
	/// picked from another folder, as btnProgramAdd_Click calls it.
	/// </summary>
	public class ProgramFileTests
	{
		static ProgramFile Add(string name, byte[] data)
		{
			string path = TestFiles.Write(name, data);
			ProgramFile pf = ProgramFileFactory.CreateProgramFile(path);
			Assert.Equal(path, pf.FileName);
			return pf;
		}

		static void AssertProgram(ProgramFile pf, string type, uint load, uint run, uint length, bool detected)
		{
			Assert.Equal(type, pf.GetType().Name);
			Assert.Equal(load, pf.LoadAddress);
			Assert.Equal(run, pf.RunAddress);
			Assert.Equal(length, pf.Length);
			Assert.Equal(detected, pf.AddressesAutoDetected);
		}

		[Fact]
		public void DetectedFormatsGiveAddressesRoundedLengthsAndTheProgramBytes()
		{
			// COFF: the data starts at the offset in the long at 68 and runs to the end of the file.
			byte[] coff = TestFiles.Block(106, 0, (ushort)0x150, 56, 0x4000u, 60, 0x4010u, 68, 96u);
			ProgramFile pf = Add("game.cof", coff);
			AssertProgram(pf, "CoffProgramFile", 0x4000, 0x4010, 12, true);
			Assert.Equal("game", pf.ProgramName);
			Assert.Equal("Detected as COFF absolute executable file.", pf.Remarks);
			Assert.Equal(TestFiles.Slice(coff, 96, 10), TestFiles.Slice(pf.GetRawData(), 0, 10));
			Assert.Equal(12, pf.GetRawData().Length);

			// Alcyon: text and data sizes at 2 and 6, the program after the 36-byte header.
			byte[] alcyon = TestFiles.Block(44, 0, (ushort)0x601B, 2, 5u, 6, 2u, 18, 0u, 22, 0x5000u, 28, 0u);
			pf = Add("alcyon.abs", alcyon);
			AssertProgram(pf, "AlcyonProgramFile", 0x5000, 0x5000, 8, true);
			Assert.Equal(TestFiles.Slice(alcyon, 36, 8), pf.GetRawData());

			// Jaguar Server type 2: length 0 means the file less its 42-byte header.
			byte[] jag2 = TestFiles.Block(60, 0, (ushort)0x601A, 28, "JAGR", 32, (ushort)2, 34, 0x802000u, 38, 0u);
			pf = Add("server2.jag", jag2);
			AssertProgram(pf, "JaguarServerProgramFile", 0x802000, 0x802000, 20, true);
			Assert.Equal("Detected as a type 2 Jaguar Server absolute executable file", pf.Remarks);
			byte[] raw = pf.GetRawData();
			Assert.Equal(TestFiles.Slice(jag2, 42, 18), TestFiles.Slice(raw, 0, 18));
			Assert.Equal(new byte[2], TestFiles.Slice(raw, 18, 2));

			// Type 3 has its run address at 42 and its data after a 46-byte header.
			byte[] jag3 = TestFiles.Block(60, 0, (ushort)0x601A, 28, "JAGR", 32, (ushort)3, 34, 0x5000u, 38, 0u, 42, 0x5100u);
			pf = Add("server3.jag", jag3);
			AssertProgram(pf, "JaguarServerProgramFile", 0x5000, 0x5100, 16, true);
			Assert.Equal(TestFiles.Slice(jag3, 46, 14), TestFiles.Slice(pf.GetRawData(), 0, 14));
		}

		[Fact]
		public void RawFilesAndCartImages()
		{
			byte[] plain = TestFiles.Block(5);
			ProgramFile pf = Add("plain.bin", plain);
			AssertProgram(pf, "RawProgramFile", 0x4000, 0x4000, 8, false);
			Assert.Equal("Detected as raw file.", pf.Remarks);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 0, 0, 0 }, pf.GetRawData());

			pf = Add("cart.rom", new byte[0x100000]);
			AssertProgram(pf, "RawProgramFile", 0x800000, 0x802000, 0x100000, true);
			Assert.Equal("cart [1Mb]", pf.ProgramName);
			Assert.Equal("Detected as 1Mb cart image.", pf.Remarks);

			pf = Add("headerless.rom", new byte[0x200000 - 0x2000]);
			AssertProgram(pf, "RawProgramFile", 0x802000, 0x802000, 0x200000 - 0x2000, true);
			Assert.Equal("Detected as 2Mb headerless cart image.", pf.Remarks);
		}

		[Fact]
		public void UnsupportedFilesAreRefusedWithTheirMessage()
		{
			Exception ex = Assert.ThrowsAny<Exception>(() => Add("jagl.jag", TestFiles.Block(60, 0, (ushort)0x601A, 28, "JAGL")));
			Assert.Contains("JAGL header not supported", ex.Message);

			ex = Assert.ThrowsAny<Exception>(() => Add("type4.jag", TestFiles.Block(60, 0, (ushort)0x601A, 28, "JAGR", 32, (ushort)4)));
			Assert.Equal("Only type 2 & 3 Jaguar Server files supported", ex.Message);

			ex = Assert.ThrowsAny<Exception>(() => Add("reloc.prg", TestFiles.Block(60, 0, (ushort)0x601A, 28, 0u)));
			Assert.Equal("reloc.prg\nGEMDOS relocatable files not yet supported", ex.Message);

			// An Alcyon file whose data segment does not follow its text segment.
			ex = Assert.ThrowsAny<Exception>(() => Add("split.abs", TestFiles.Block(44, 0, (ushort)0x601B, 2, 5u, 6, 2u, 18, 0u, 22, 0x5000u, 28, 0x6000u)));
			Assert.StartsWith("Only Alcylon files supported", ex.Message);
		}

		[Fact]
		public void ParseHexTakesDollarAndZeroXPrefixesAndGivesZeroForJunk()
		{
			Assert.Equal(0x8000u, Utils.ParseHex("$8000"));
			Assert.Equal(0x1Fu, Utils.ParseHex("0x1F"));
			Assert.Equal(0u, Utils.ParseHex("junk"));
		}
	}
}
