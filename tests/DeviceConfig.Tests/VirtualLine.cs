/*
 * Supplies a linked pair of pseudo-terminals for tests, lets the test read whole replies on the
 * far end and raises the port's DataReceived event by hand. Dispose stops the socat process that
 * holds the pair open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using TalleTor.IO.Ports;

namespace DeviceConfig.Tests
{
    // A serial line made by socat out of two pseudo-terminals: the program opens Near, the test
    // plays the device on Far. Opening needs stubs/libptyioctl.so preloaded.
    sealed class VirtualLine : IDisposable
    {
        /// <summary>
        /// These are the paths of the links socat creates.
        /// </summary>
        public readonly string Near;
        public readonly string Far;
        private readonly Process socat;

        public VirtualLine()
        {
            // A GUID stem in the temp directory keeps each line's links apart from those of any
            // other line.
            string stem = Path.Combine(Path.GetTempPath(), "dc-line-" + Guid.NewGuid().ToString("N"));
            Near = stem + "-near";
            Far = stem + "-far";
            socat = Process.Start(new ProcessStartInfo("socat",
                "PTY,link=" + Near + ",raw,echo=0 PTY,link=" + Far + ",raw,echo=0") { UseShellExecute = false });
            // Waits at most 100 × 50 ms = 5 s for both links to appear and does not throw if they
            // never do, so a later open fails instead.
            for (int i = 0; i < 100 && !(File.Exists(Near) && File.Exists(Far)); i++) Thread.Sleep(50);
        }

        public SerialPort OpenFar()
        {
            // The 3000 ms timeout turns a missing reply into a TimeoutException instead of a hang.
            var far = new SerialPort(Far, 9600) { ReadTimeout = 3000 };
            far.Open();
            return far;
        }

        public static byte[] Read(SerialPort far, int count)
        {
            var data = new byte[count];
            // Loops because a single Read may return fewer bytes than were asked for.
            for (int got = 0; got < count; ) got += far.Read(data, got, count - got);
            return data;
        }

        // Waits for count bytes at the port, then raises its DataReceived as the runtime would.
        public static void Arrive(ComPort port, int count)
        {
            // Polls up to 300 × 10 ms = 3 s and goes on even if fewer bytes have arrived.
            for (int i = 0; i < 300 && port.Port.BytesToRead < count; i++) Thread.Sleep(10);
            // The event args have no public constructor, so reflection creates them.
            var args = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(SerialDataReceivedEventArgs) }, null).Invoke(port.Port, new object[] { args });
        }

        public void Dispose()
        {
            // Kills socat only while it is still running, then releases the process handle.
            if (!socat.HasExited) socat.Kill();
            socat.Dispose();
        }
    }
}
