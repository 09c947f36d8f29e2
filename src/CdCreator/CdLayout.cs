using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using AtariST.CDCreator;

namespace CdCreator {
    /// <summary>
    /// The CdLayout class represents the layout of a Jaguar CD.
    /// </summary>
    [Serializable]
    public class CdLayout {
        /// <summary>
        /// The list is created with the layout and never replaced, so AudioTracks never returns
        /// null.
        /// </summary>
        private ArrayList m_audioTracks = new ArrayList();
        private ProgramFile m_bootFile = null;
        private ArrayList m_programFiles = new ArrayList();
        /// <summary>
        /// New layouts default to the CDK 0.2 format.
        /// </summary>
        private TrackFormatEnum m_trackFormat = TrackFormatEnum.CDK2;

        /// <summary>
        /// The track format enumeration contains track formats that can be
        /// recognized by the Jaguar boot loader. These format require some
        /// different ways of determining the loadaddress and length of the
        /// programfile.
        /// </summary>
        public enum TrackFormatEnum {
            /// <summary>
            /// The ATRI format makes no use of the unused disktitle. The
            /// beginning of the image is used to determine the length and the
            /// end of the image is used to determine the loadaddress.
            /// Use this format with homebrew and older programs, atrimain
            /// or coff2atri.
            /// </summary>
            ATRI = 0,
            /// <summary>
            /// The CDK 0.1 format holds the 32-bit length at offset 0x68
            /// and the 32-bit loadaddress at offset 0x6C.
            /// Only use this header if your console is equipped with a CD-ROM
            /// that has not been upgraded to the new hardware design.
            /// </summary>
            CDK1 = 1,
            /// <summary>
            /// The CDK 0.2 format holds the 32-bit length at offset 0x68
            /// and holds an inverted bootflag at the first byte at offset
            /// 0x6C.
            /// </summary>
            CDK2 = 2,
            /// <summary>
            /// The Jukebox format uses a small sub header to optionally
            /// display a picture/logo. This format adds another 8192 bytes
            /// to the filesize.
            /// </summary>
            Jukebox = 3
        }

        /// <summary>
        /// The bootfile of this layout.
        /// </summary>
        public ProgramFile BootFile {
            get {
                return m_bootFile;
            }
            set {
                m_bootFile = value;
            }
        }

        /// <summary>
        /// The audio tracks.
        /// </summary>
        public ArrayList AudioTracks {
            get {
                // The live list is returned, so callers add and remove audio tracks on the layout
                // directly.
                return m_audioTracks;
            }
        }

        /// <summary>
        /// The data track with program files.
        /// </summary>
        public ArrayList ProgramFiles {
            get {
                // The live list is returned, so callers edit the program files of the layout
                // directly.
                return m_programFiles;
            }
        }

        /// <summary>
        /// The format of the track.
        /// </summary>
        public TrackFormatEnum TrackFormat {
            get {
                return m_trackFormat;
            }
            set {
                m_trackFormat = value;
            }
        }

        /// <summary>
        /// Checks whether the Jaguar CD conforms to the rules.
        /// </summary>
        /// <returns>A list of the issues found.</returns>
        /// <remarks>Currently the following rules are enforced:
        /// - There must be a bootfile.
        /// - There must be at least one audio track.
        /// - All files must exist.
        /// </remarks>
        public ArrayList CheckFiles() {
            ArrayList issues = new ArrayList();

            // A boot file with Length 0 is reported as missing, the same as a null one.
            if (m_bootFile == null || m_bootFile.Length == 0) {
                issues.Add("A Jaguar CD must have a boot file.");
            }

            if (m_audioTracks.Count == 0) {
                issues.Add("A Jaguar CD must have at least one audio track.");
            }

            // This runs even when the check above fired, so a boot file that has Length 0 and does
            // not exist on disk gives two issues.
            if (m_bootFile != null && !File.Exists(m_bootFile.FileNameComplete)) {
                issues.Add("Bootfile: " + m_bootFile.FileName + " could not be found.");
            }
            
            // foreach casts each element to AudioTrack, so any other object in the list throws
            // InvalidCastException.
            foreach (AudioTrack track in m_audioTracks) {
                if (!File.Exists(track.FileNameComplete)) {
                    issues.Add("Audio track: " + track.FileName + " could not be found.");
                }
            }

            // Each element must be a ProgramFile; any other object in the list throws
            // InvalidCastException here.
            foreach (ProgramFile file in m_programFiles) {
                if (!File.Exists(file.FileNameComplete)) {
                    issues.Add("Program file: " + file.FileName + " could not be found.");
                }
            }

            // An empty list means every rule passed; the method never returns null.
            return issues;
        }

        /// <summary>
        /// Returns the string representation of the trackformat.
        /// </summary>
        /// <param name="tf">The track format.</param>
        /// <returns>The description of the track format.</returns>
        public string TrackFormatToString(TrackFormatEnum tf) {
            switch (tf) {
                case TrackFormatEnum.ATRI:
                    return "Atari plain ATRI header/trailer";
                case TrackFormatEnum.CDK1:
                    return "CDK 0.1 format";
                case TrackFormatEnum.CDK2:
                    // CDK2 is described as covering the Jukebox format as well; Jukebox itself
                    // stands for the variant with pictures.
                    return "CDK 0.2 format/Jukebox format";
                case TrackFormatEnum.Jukebox:
                    return "Jukebox format with pictures";
                // Values outside the enum, such as an unchecked int cast from a preset file, end
                // up here.
                default:
                    return "Unsupported track format";
            }
        }

        /// <summary>
        /// Lets a layout file bring in only the types of this program and the lists that hold
        /// them; any other type stops the file from opening.
        /// </summary>
        public class LayoutBinder : SerializationBinder {
            /// <summary>
            /// Returns the type named in the layout file.
            /// </summary>
            /// <param name="assemblyName">The assembly named in the file.</param>
            /// <param name="typeName">The type named in the file.</param>
            /// <returns>The type of this program, or ArrayList.</returns>
            public override Type BindToType(string assemblyName, string typeName) {
                Type type = typeof(CdLayout).Assembly.GetType(typeName);
                if (type == null && typeName == typeof(ArrayList).FullName) {
                    type = typeof(ArrayList);
                }
                if (type == null) {
                    throw new SerializationException("A Jaguar CD layout cannot hold " + typeName + ".");
                }
                return type;
            }
        }
    }
}
