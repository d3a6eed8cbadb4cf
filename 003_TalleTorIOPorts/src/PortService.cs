using System;
using System.IO;
using System.Windows.Forms;
using TalleTor;

namespace TalleTor.IO.Ports
{
    /// <summary>
    /// Keeps the port chosen in the settings dialog in a file beside the program.
    /// </summary>
    public static class PortService
    {
        private static readonly string fFileName = Path.Combine ( AppDomain.CurrentDomain.BaseDirectory, "ComPort.xml" );

        /// <summary>
        /// The saved port, or a new one when none is saved or the file can't be read.
        /// </summary>
        public static ComPort PortLoad ()
        {
            try
            {
                ComPort port = (ComPort)ObjectKeeper.Load ( fFileName );
                port.Init ();
                return port;
            }
            catch ( UserException )
            {
                return new ComPort ();
            }
        }

        /// <summary>
        /// OK saves the edited port; Cancel puts the saved one back.
        /// </summary>
        public static void PortSettings ( ref ComPort port, IWin32Window owner )
        {
            FormSettings fs = new FormSettings ();
            if ( fs.Show ( port, owner ) == DialogResult.OK )
            {
                ObjectKeeper.Save ( port, fFileName );
            }
            else
            {
                port = PortLoad ();
            }
        }
    }
}
