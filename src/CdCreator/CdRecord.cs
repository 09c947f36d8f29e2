using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using CD_Creator;

namespace CdCreator 
{
    /// <summary>
    /// CdRecord is a frontend to the cdrecord.exe program.
    /// </summary>
    public class CdRecord
    {
        private readonly bool m_test = false;
        /// <summary>
        /// cdrecord.exe has to sit next to the application executable; it is also started with that
        /// folder as its working directory.
        /// </summary>
        private string m_cdRecord = Application.StartupPath + @"\cdrecord.exe";
        private string m_device = null;
        /// <summary>
        /// Only the device/speed constructor sets the speed; the other constructors keep this
        /// default of 2.
        /// </summary>
        private int m_burnSpeed = 2;
        private ErrorOutputDelegate m_errorOutput = null;
        private StandardOutputDelegate m_standardOutput = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="device">The burner device.</param>
        /// <param name="burnSpeed">The recording speed.</param>
        public CdRecord(string device, int burnSpeed)
        {
            m_device = device;
            m_burnSpeed = burnSpeed;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="errorOutput">A delegate for texts sent to the error output stream.</param>
        /// <param name="standardOutput">A delegate for texts sent to the standard output stream.</param>
        public CdRecord(ErrorOutputDelegate errorOutput, StandardOutputDelegate standardOutput) {
            m_errorOutput = errorOutput;
            m_standardOutput = standardOutput;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="device">The burner device.</param>
        /// <param name="errorOutput">A delegate for texts sent to the error output stream.</param>
        /// <param name="standardOutput">A delegate for texts sent to the standard output stream.</param>
        public CdRecord(string device, ErrorOutputDelegate errorOutput, StandardOutputDelegate standardOutput) {
            m_device = device;
            m_errorOutput = errorOutput;
            m_standardOutput = standardOutput;
        }

        /// <summary>
        /// The recording device
        /// </summary>
        public string Device {
            get {
                return m_device;
            }
            set {
                m_device = value;
            }
        }

        /// <summary>
        /// The number of the recording speed.
        /// </summary>
        public int BurnSpeed {
            get {
                return m_burnSpeed;
            }
            set {
                m_burnSpeed = value;
            }
        }

        /// <summary>
        /// A delegate for texts sent to the error output stream.
        /// </summary>
        public ErrorOutputDelegate ErrorOutput {
            get {
                return m_errorOutput;
            }
            set {
                m_errorOutput = value;
            }
        }

        /// <summary>
        /// A delegate for texts sent to the standard output stream.
        /// </summary>
        public StandardOutputDelegate StandardOutput {
            get {
                return m_standardOutput;
            }
            set {
                m_standardOutput = value;
            }
        }

        /// <summary>
        /// Scans the SCSI bus for devices.
        /// </summary>
        /// <returns>The exit code.</returns>
        public int ScanBus() {
            return SendCommand("-scanbus");
        }
        
        /// <summary>
        /// Returns an arraylist with CdDevice objects that represent available
        /// cdrecoring devices, that have some recording power.
        /// </summary>
        /// <param name="showAll">If true, it will also return non-recording devices (like CD-ROM readers).</param>
        /// <returns>An ArrayList of CdDevice objects.</returns>
        public ArrayList AvailableDevices(bool showAll) {
            ArrayList devices = new ArrayList();

            ProcessStartInfo startinfo = new ProcessStartInfo();
            startinfo.FileName = m_cdRecord;
            startinfo.Arguments = "-scanbus";
            startinfo.RedirectStandardOutput = true;
            startinfo.RedirectStandardError = true;
            startinfo.RedirectStandardInput = true;
            startinfo.UseShellExecute = false;
            startinfo.CreateNoWindow = true;
            startinfo.WindowStyle = ProcessWindowStyle.Hidden;
            startinfo.WorkingDirectory = Application.StartupPath;
            
            // This call does not check m_test, so cdrecord.exe is always started, even in test
            // mode.
            Process process = Process.Start(startinfo);

            StreamReader error = process.StandardError;
            StreamReader output = process.StandardOutput;

            // Error output is read to its end beside standard output, so neither pipe fills up while
            // the other is waited on; it is thrown away here, not passed to m_errorOutput. Standard
            // output is read line by line until the scan ends.
            error.ReadToEndAsync();
            string line;
            while ((line = output.ReadLine()) != null) {
                int pos = -1;

                // With showAll, lines containing "*" and the "HOST ADAPTOR" header are
                // skipped, and any other line with a tab is taken as a device. Without it,
                // only lines containing "CD-ROM" are taken.
                if (showAll) {
                    if (line.IndexOf("*") != -1) {
                        pos = -1;
                    } else if (line.IndexOf("HOST ADAPTOR") != -1) {
                        pos = -1;
                    } else {
                        pos = line.IndexOf("\t");
                    }
                } else {
                    pos = line.IndexOf("CD-ROM");
                }

                // its worth checking the current line.
                if (pos != -1) {
                    CdDevice cd = new CdDevice();
                    // This assumes the scanbus layout "\t0,1,0\t  1) ...": the 5
                    // characters after the leading tab give the id "0,1,0", and everything
                    // after the first 12 characters is the description. A matched line
                    // shorter than 12 characters throws ArgumentOutOfRangeException.
                    cd.Device = line.Substring(1, 5);
                    cd.Description = line.Remove(0, 12);
                    devices.Add(cd);
                }
            }
            // The exit code of the scan is ignored; a failed scan just gives an empty or partial
            // list.
            process.WaitForExit();
            process.Close();
                        
            return devices;
        }

        /// <summary>
        /// Blanks a cdrw.
        /// </summary>
        /// <returns>The exit code.</returns>
        public int BlankCd() {
            // Only null is rejected; an empty device string is passed to cdrecord as "dev=".
            if (m_device == null) {
                throw new Exception("No device specified.");
            }

            string arguments = string.Format("dev={0} blank=fast", m_device);
            return SendCommand(arguments);   

        }

        /// <summary>
        /// Closes the session on the cd, so it will work on a Jaguar.
        /// </summary>
        /// <returns>The exit code.</returns>
        public int CloseCd() {
            // In test mode this returns 0 before the device check, so no exception is thrown.
            if (m_test) return 0;

            if (m_device == null) {
                throw new Exception("No device specified.");
            }

            // -fix writes no track and only closes the disc that earlier -nofix or -multi writes
            // left open.
            string arguments = string.Format("dev={0} speed={1} -fix", m_device, m_burnSpeed);
            return SendCommand(arguments);          
        }

        /// <summary>
        /// Burns an audio session. Track images should come in wav format.
        /// </summary>
        /// <param name="files">The files to burn.</param>
        /// <returns>The exit code.</returns>
        public int BurnAudioSession(string files) {
            if (m_test) return 0;

            if (m_device == null) {
                throw new Exception("No device specified.");
            }


            // files is inserted unquoted, so the caller must quote paths that contain spaces and
            // separate them with spaces. -multi leaves the disc open for the following data
            // session.
            string arguments = string.Format("dev={0} speed={1} -pad -multi -audio {2}", m_device, m_burnSpeed, files);
            return SendCommand(arguments);
        }

        /// <summary>
        /// Burns a raw datatrack.
        /// </summary>
        /// <param name="file">The files to burn.</param>
        /// <param name="close">True if you want to close the session.</param>
        /// <returns>The exit code.</returns>
        public int BurnDataTrack(string file, bool close) {
            if (m_test) return 0;

            if (m_device == null) {
                throw new Exception("No device specified.");
            }

            string closeArg;
            if (close) {
                // Without -nofix, cdrecord closes the disc after this track.
                closeArg = "";
            } else {
                closeArg = " -nofix";
            }
            
            // The single file is quoted here and written with -audio, so the raw image goes to
            // disc as an audio-format track.
            string arguments = string.Format("dev={0} speed={1} -pad{2} -audio \"{3}\"", m_device, m_burnSpeed, closeArg, file);
            return SendCommand(arguments);
        }
        
        /// <summary>
        /// Sends a recording command to the cdrecord program.
        /// </summary>
        /// <param name="commandString">The command to send.</param>
        /// <returns>The exit code.</returns>
        private int SendCommand(string commandString) {
            if (m_test) return 0;

            ProcessStartInfo startinfo = new ProcessStartInfo();
            startinfo.FileName = m_cdRecord;
            startinfo.Arguments = commandString;
            startinfo.RedirectStandardOutput = true;
            startinfo.RedirectStandardError = true;
            // Standard input is redirected but never written to.
            startinfo.RedirectStandardInput = true;
            startinfo.UseShellExecute = false;
            startinfo.CreateNoWindow = true;
            startinfo.WindowStyle = ProcessWindowStyle.Hidden;
            startinfo.WorkingDirectory = Application.StartupPath;
            
            Process process = Process.Start(startinfo);

            StreamReader error = process.StandardError;
            StreamReader output = process.StandardOutput;

            // Error output is read to its end beside standard output, so neither pipe fills up while
            // the other is waited on; its lines are passed on once standard output has ended. The
            // delegates run on the thread that called SendCommand; when a delegate is null, its
            // lines are dropped.
            Task<string> errorText = error.ReadToEndAsync();
            string line;
            while ((line = output.ReadLine()) != null) {
                if (m_standardOutput != null) {
                    m_standardOutput(line);
                }
            }
            StringReader errorLines = new StringReader(errorText.Result);
            while ((line = errorLines.ReadLine()) != null) {
                if (m_errorOutput != null) {
                    m_errorOutput(line);
                }
            }
            process.WaitForExit();
            int exitCode = process.ExitCode;
            process.Close();
                        
            // 0 is also what test mode returns, so callers cannot tell a skipped command from a
            // successful one.
            return exitCode;
        }

        /// <summary>
        /// Represents a cd recording device.
        /// Is is the most convenient way to return recording devices
        /// because of the string syntax required for starting a burning job.
        /// </summary>
        public class CdDevice {
            private string m_device = null;
            private string m_description = null;

            /// <summary>
            /// Empty constructor.
            /// </summary>
            public CdDevice() {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="device">The device id.</param>
            /// <param name="description">The description.</param>
            public CdDevice(string device, string description) {
                m_device = device;
                m_description = description;
            }

            /// <summary>
            /// The device id.
            /// </summary>
            public string Device {
                get {
                    return m_device;
                }
                set {
                    m_device=value;
                }
            }

            /// <summary>
            /// The description.
            /// </summary>
            public string Description {
                get {
                    return m_description;
                }
                set {
                    m_description=value;
                }
            }

            /// <summary>
            /// Returns the string representation (for display purposes) of the burner.
            /// </summary>
            /// <returns>The device id and description.</returns>
            public override string ToString() {
                return string.Format("{0} - {1}", m_device, m_description);
            }
        }
    }
}
