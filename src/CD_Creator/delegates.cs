/*
 * Declares three callback types that each receive one string of output.
 */
using System.Windows.Forms;

namespace CD_Creator
{
	public delegate void StandardOutputDelegate(string output);
	public delegate void ErrorOutputDelegate(string output);
	public delegate void InfoOutputDelegate(string output);
}
