/*
 * Drives the window and both links end to end: the device list against the grid, saving and
 * restoring serial port settings, a serial write over a virtual line, and a network write to a
 * local listener. Each dialog is answered before it opens through Ui.Answer, which gets a close
 * result and property name and value pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using TalleTor.IO.Ports;
using Xunit;

namespace DeviceConfig.Tests
{
    public class LinkTests
    {
        [Fact]
        public void MainWindowOffersTheFourDevicesAndShowsTheChosenOneInTheGrid()
        {
            using (var form = new MainForm())
            {
                form.Show();
                // Single also checks that the window holds exactly one list and one grid.
                ListBox list = Ui.All(form).OfType<ListBox>().Single();
                PropertyGrid grid = Ui.All(form).OfType<PropertyGrid>().Single();
                var shown = new Type[list.Items.Count];
                for (int i = 0; i < shown.Length; i++)
                {
                    // Setting the index runs the form's handler, so the grid's object follows each
                    // selection.
                    list.SelectedIndex = i;
                    shown[i] = grid.SelectedObject.GetType();
                }
                Assert.Equal(new[] { typeof(USI), typeof(USIv01), typeof(DVT), typeof(RL_IMP) }, shown);
            }
        }

        [Fact]
        public void PortServiceSavesOnOkKeepsTheSavedPortOnCancelAndStartsAfreshOnABrokenFile()
        {
            // Content that cannot be loaded makes PortLoad fall back to a new port with default
            // settings.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComPort.xml"), "не SOAP");
            ComPort port = PortService.PortLoad();
            Assert.Equal(new ComPort().PortName, port.PortName);

            Ui.Answer(DialogResult.OK, "PortName", "/dev/ttyUSB7", "BaudRate", 2400);
            // OK saves the edited port to the file, so a fresh load sees the new name and speed.
            PortService.PortSettings(ref port, null);
            ComPort loaded = PortService.PortLoad();
            Assert.Equal("/dev/ttyUSB7", loaded.PortName);
            Assert.Equal(2400, loaded.BaudRate);

            Ui.Answer(DialogResult.Cancel, "BaudRate", 9600);
            // Cancel reloads the saved port, which drops the 9600 set in the dialog and keeps
            // 2400.
            PortService.PortSettings(ref loaded, null);
            Assert.Equal(2400, loaded.BaudRate);
        }

        [Fact]
        public void SerialLinkWritesThePacketOnTheSavedPortAndClosesIt()
        {
            using (var line = new VirtualLine())
            using (var far = line.OpenFar())
            {
                ComPort saved = PortService.PortLoad();
                // The near end is saved before the serial wrapper is made, and the wrapper then
                // writes on it.
                Ui.Answer(DialogResult.OK, "PortName", line.Near);
                PortService.PortSettings(ref saved, null);

                var device = new DVT();
                var link = new PortWrapper(0, null);
                link.BaudRate = device.comSpeed;
                link.DataSend(device.PacketEncode());

                // The far end gets the packet unchanged. The wrapper's private port is then read
                // by reflection to check that it ended disabled after sending.
                Assert.Equal(device.PacketEncode(), VirtualLine.Read(far, 10));
                var port = (ComPort)typeof(PortWrapper).GetField("CP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(link);
                Assert.False(port.Enabled);
            }
        }

        [Fact]
        public void NetworkLinkSendsTheMarkerAndThePacketToTheAddressItsDialogKeepsThenCloses()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The network dialog is answered with the loopback address and the listener's own
                // port when the wrapper is made. The later Cancel with port 1 must leave those
                // values in place.
                Ui.Answer(DialogResult.OK, "ipAddress", "127.0.0.1", "ipPort", ((IPEndPoint)listener.LocalEndpoint).Port);
                var link = new PortWrapper(1, null);
                Ui.Answer(DialogResult.Cancel, "ipPort", 1);
                link.PortSettings();

                var device = new RL_IMP();
                link.BaudRate = device.comSpeed;
                link.DataSend(device.PacketEncode());

                using (TcpClient centre = listener.AcceptTcpClient())
                {
                    centre.ReceiveTimeout = 3000;
                    var got = new byte[11];
                    // Reads until all 11 bytes are in: the 0x3b marker followed by the 10-byte
                    // packet.
                    for (int n = 0; n < got.Length; ) n += centre.GetStream().Read(got, n, got.Length - n);
                    Assert.Equal(new byte[] { 0x3b }.Concat(device.PacketEncode()), got);
                    // A read that returns zero means the link closed its connection after sending.
                    Assert.Equal(0, centre.GetStream().Read(got, 0, 1));
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
