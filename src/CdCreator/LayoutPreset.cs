using System;
using System.Collections;
using System.IO;
using CD_Creator;
using System.Windows.Forms;

namespace CdCreator {
    /// <summary>
    /// A layoutpreset is used by the LoadPresetForm for loading and creating layouts.
    /// </summary>
    public class LayoutPreset {
        /// <summary>
        /// presets.txt is read from the executable folder; if it is missing, the StreamReader
        /// constructor throws FileNotFoundException.
        /// </summary>
        private static readonly string m_fileName = Application.StartupPath + @"\presets.txt";
        private string m_presetName;
        private string m_bootFileName;
        private uint m_loadAddress;
        private CdLayout.TrackFormatEnum m_trackFormat;
        private bool m_mayEdit;

        /// <summary>
        /// The name of the preset.
        /// </summary>
        public string PresetName {
            get {
                return m_presetName;
            }
            set {
                m_presetName = value;
            }
        }

        /// <summary>
        /// The name of the bootfile.
        /// </summary>
        public string BootFileName {
            get {
                return m_bootFileName;
            }
            set {
                m_bootFileName = value;
            }
        }

        /// <summary>
        /// The loadaddress of the program inside the bootfile.
        /// </summary>
        public uint LoadAddress {
            get {
                return m_loadAddress;
            }
            set {
                m_loadAddress = value;
            }
        }

        /// <summary>
        /// The format of the track.
        /// </summary>
        public CdLayout.TrackFormatEnum TrackFormat {
            get {
                return m_trackFormat;
            }
            set {
                m_trackFormat = value;
            }
        }

        /// <summary>
        /// If set to true, the LoadPresetForm will allow the user to edit
        /// the preset values by hand.
        /// </summary>
        public bool MayEdit {
            get {
                return m_mayEdit;
            }
            set {
                m_mayEdit=value;
            }
        }

        /// <summary>
        /// Returns the string representation of the LayoutPreset.
        /// </summary>
        /// <returns>The name of the preset.</returns>
        public override string ToString() {
            return m_presetName;
        }

        /// <summary>
        /// A static method for loading the layoutpresets from a file.
        /// </summary>
        /// <returns>The presets read from the file.</returns>
        public static LayoutPreset[] LoadPresets() {
            StreamReader presetFile = new StreamReader(m_fileName);
            string line;
            ArrayList presets = new ArrayList();
            try {
                do {
                    line = presetFile.ReadLine();
                    if (line != null) {
                        // A line starting with "//" is skipped, "//" later in a line cuts off the
                        // rest, and -1 means the whole line is used.
                        int pos = line.IndexOf("//");

                        if (pos != 0) {
                            // there is no comment at the beginning
                            // so this line is valid and should be used.
                            if (pos > 0) {
                                line = line.Substring(0, pos);
                            }

                            // Names and file names cannot contain commas. Lines that do not split into
                            // exactly five fields, blank lines included, are ignored without a
                            // message. Example: "My game, boot.bin, 4000, 2, false".
                            string[] values = line.Split(',');

                            if (values.Length == 5) {
                                LayoutPreset p = new LayoutPreset();
                                p.PresetName=values[0].Trim();
                                p.BootFileName=values[1].Trim();
                                p.LoadAddress=Utils.ParseHex(values[2].Trim());
                                // The format field is cast without range checks, so for example 7
                                // loads as an unknown format. int.Parse and bool.Parse accept
                                // surrounding spaces, but a non-numeric or non-boolean value throws
                                // FormatException out of LoadPresets.
                                p.TrackFormat=(CdLayout.TrackFormatEnum) int.Parse(values[3]);
                                p.MayEdit = bool.Parse(values[4]);

                                presets.Add(p);
                            }
                        }
                    }
                } while (line != null);
            } finally {
                presetFile.Close();
            }

            // The array keeps the order of the lines in the file.
            LayoutPreset[] res = new LayoutPreset[presets.Count];
            int c=0;
            foreach (LayoutPreset preset in presets) {
                res[c++] = preset;
            }
            return res;
        }
    }
}
