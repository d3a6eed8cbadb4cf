/*
 * Tests ComPort and its synchronous wrapper over a virtual serial line. The cases are a plain send
 * and receive through the handler, a request whose answer comes in two chunks, a request that gets
 * no answer, and a wrapper whose constructor fails. Each write at the far end is followed by
 * VirtualLine.Arrive before anything is checked.
 */
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using TalleTor;
using TalleTor.IO.Ports;
using Xunit;

namespace DeviceConfig.Tests
{
    public class PortTests
    {
        [Fact]
        public void ComPortSendsAndHandsWhatArrivesToItsHandler()
        {
            using (var line = new VirtualLine())
            using (var far = line.OpenFar())
            using (var port = new ComPort(line.Near, 9600))
            {
                byte[] received = null;
                // The handler is given each arrival as a byte array, and the lambda keeps the last
                // one.
                port.DataReceiveHandler = data => received = data;
                port.Enabled = true;
                port.DataSend(new byte[] { 1, 2, 3 });
                Assert.Equal(new byte[] { 1, 2, 3 }, VirtualLine.Read(far, 3));

                far.Write(new byte[] { 9, 8 }, 0, 2);
                VirtualLine.Arrive(port, 2);
                Assert.Equal(new byte[] { 9, 8 }, received);
            }
        }

        [Fact]
        public async Task SendAndReceiveCollectsTheAnswerChunksUntilAQuietGapThenClosesAndLetsGoOnDispose()
        {
            using (var line = new VirtualLine())
            using (var far = line.OpenFar())
            using (var port = new ComPort(line.Near, 9600))
            using (var sync = new WrapperSyncPort(port))
            {
                Task<byte[]> device = Task.Run(() =>
                {
                    byte[] request = VirtualLine.Read(far, 2);
                    far.Write(new byte[] { 0x10, 0x11 }, 0, 2);
                    VirtualLine.Arrive(port, 2);
                    far.Write(new byte[] { 0x12 }, 0, 1);
                    VirtualLine.Arrive(port, 1);
                    return request;
                });
                // The far end answers on another thread while this call waits. With a 300 ms gap
                // and a 3000 ms time-out, the two chunks must come back joined, and the port must
                // end disabled.
                byte[] answer = sync.SendAndReceive(new byte[] { 0xA0, 0xA1 }, 300, 3000, true);

                Assert.Equal(new byte[] { 0xA0, 0xA1 }, await device);
                Assert.Equal(new byte[] { 0x10, 0x11, 0x12 }, answer);
                Assert.False(port.Enabled);

                // A disposed wrapper lets go of the port, which takes what arrives later.
                sync.Dispose();
                port.Enabled = true;
                far.Write(new byte[] { 0x13 }, 0, 1);
                VirtualLine.Arrive(port, 1);
            }
        }

        [Fact]
        public void SendAndReceiveReturnsEmptyAfterItsTimeOutWithNoAnswer()
        {
            using (var line = new VirtualLine())
            using (var port = new ComPort(line.Near, 9600))
            using (var sync = new WrapperSyncPort(port))
            {
                var clock = Stopwatch.StartNew();
                // With nothing arriving, the 200 ms time-out decides. The 4000 ms upper bound
                // shows the 5000 ms gap was not waited out.
                Assert.Empty(sync.SendAndReceive(new byte[] { 1 }, 5000, 200, true));
                Assert.InRange(clock.ElapsedMilliseconds, 200, 4000);
            }
            // A half-made port's finalizer runs Dispose, and the test host swallows a finalizer's
            // exception: so the constructor runs on a blank object, which is then disposed.
            var half = (WrapperSyncPort)FormatterServices.GetUninitializedObject(typeof(WrapperSyncPort));
            ConstructorInfo construct = typeof(WrapperSyncPort).GetConstructor(new[] { typeof(ComPort) });
            // A null port makes the constructor throw UserException, and reflection wraps it in
            // TargetInvocationException.
            var failure = Assert.Throws<TargetInvocationException>(() => construct.Invoke(half, new object[] { null }));
            Assert.Equal("Объект порта равен null", Assert.IsType<UserException>(failure.InnerException).Message);
            // Disposing the half-made wrapper must not throw.
            half.Dispose();
        }
    }
}
