/*
 * Checks the byte packets each device builds from its settings against arrays written out by hand.
 * Each case sets a few properties and leaves the rest at their defaults. Several cases switch the
 * sensor type to THS, which must put the THS values into the packet.
 */
using Xunit;

namespace DeviceConfig.Tests
{
    // Packets worked out by hand from the layouts in the devices' comments.
    public class PacketTests
    {
        [Fact]
        public void UsiPacketInTdsDialUpAndInThsLeasedLine()
        {
            // Negative temperatures go out as two's complement bytes, so -50 is 0xCE and -10 is
            // 0xF6. 100 is 0x64 and Tk 30 is 0x1E.
            var usi = new USI { Addr = 5, Tk = 30, Tk2 = 3, T1minTDS = -50, T2maxTDS = 100, T2minTDS = -10,
                TelNum1 = "0105", FreqQuerySensor = "4-меньше", TryConnectExt = true };
            Assert.Equal(new byte[] { 0x01, 0x28, 0x05, 0x1E, 0x00, 0x1E, 0xCE, 0x64, 0xF6, 0x05, 0x03, 0x03, 0x00, 0x00,
                0x0A, 0x01, 0x0A, 0x05, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                0xFF, 0xFF, 0xFF, 0xFF, 0x08, 0x04, 0x01, 0xFF, 0xFF, 0x03, 0x7E }, usi.PacketEncode());

            // In THS mode on the leased line, -20 and -35 appear as 0xEC and 0xDD, and the
            // humidity limits 90 and 10 appear as 0x5A and 0x0A. All other bytes but the few set
            // below stay zero.
            usi = new USI { Addr = 7, SensorNumber2Change = "THS", TminTHS = -35, TmaxTHS = -20, HumidityMaxTHS = 90,
                HumidityMinTHS = 10, TlTch = "ТЧ" };
            var expected = new byte[43];
            new byte[] { 0x01, 0x28, 0x00, 0x00, 0xFF, 0xEC, 0xDD, 0xFF, 0xFF }.CopyTo(expected, 0);
            expected[37] = 0x02;
            expected[39] = 0x5A;
            expected[40] = 0x0A;
            expected[42] = 0xB4;
            Assert.Equal(expected, usi.PacketEncode());
        }

        [Fact]
        public void UsiV01PacketWithPausedNumbersAndLoopModesAndInThsLeasedLine()
        {
            // Tk 240 gives 0xF0 and TimeBusyQust 60 gives 0x3C. This case fills nearly every
            // field, so almost every byte of the 36-byte packet is pinned.
            var usi = new USIv01 { Addr = 31, Tk = 240, Tk2 = 240, T1minTDS = -50, TryCall = 10, TimeBusyLine = 8,
                SyncLevel = "Высокий", TelNum1 = "2p3987654", TelNum2 = "0p51", TimeBusyQust = 60,
                FreqQuerySensor = "4-меньше", TryConnectExt = true, TimeCtrlDataSend = 7,
                Train1Mode = "Включен", Train2Mode = "Включен" };
            Assert.Equal(new byte[] { 0x03, 0x21, 0x1F, 0xF0, 0x0E, 0x1E, 0xCE, 0x1E, 0x0F, 0xA8, 0x32,
                0xD2, 0x89, 0x67, 0x45, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFA, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x3C, 0x54, 0xF0, 0x02, 0x83 }, usi.PacketEncode());

            // Loop 2 is switched on while loop 1 stays off, which is the pairing the loop rule
            // covers.
            usi = new USIv01 { HotTel = true, SensorNumber2Change = "THS", PulseTone = false, TlTch = "ТЧ",
                Train2Mode = "Включен" };
            var expected = new byte[36];
            new byte[] { 0x03, 0x21, 0x00, 0x00, 0x11, 0x1E, 0x0F, 0x37, 0x23 }.CopyTo(expected, 0);
            expected[32] = 0x02;
            expected[34] = 0x01;
            expected[35] = 0x36;
            Assert.Equal(expected, usi.PacketEncode());
        }

        [Fact]
        public void DvtPacketInBothSensorTypes()
        {
            // Water "Низкая" goes out as 1, followed by 120 as 0x78 and -50 as 0xCE.
            var dvt = new DVT { Water = "Низкая", T1maxTDS = 120, T1minTDS = -50 };
            Assert.Equal(new byte[] { 0x03, 0x07, 0x01, 0x78, 0xCE, 0x1E, 0x0F, 0xFF, 0xFF, 0xA1 }, dvt.PacketEncode());

            // Water is left at its default, entry 1, so it goes out as 2. -35 is 0xDD, and
            // humidity 100 and 0 are 0x64 and 0x00.
            dvt = new DVT { SensorNumber2Change = "THS", TminTHS = -35, HumidityMaxTHS = 100, HumidityMinTHS = 0 };
            Assert.Equal(new byte[] { 0x03, 0x07, 0x02, 0x1E, 0xDD, 0xFF, 0xFF, 0x64, 0x00, 0xA2 }, dvt.PacketEncode());
        }

        [Fact]
        public void RlImpPacketWithBigEndianCountsAndLevelSteps()
        {
            // Counts go out high byte first: 1000 is 0x03 0xE8 and 300 is 0x01 0x2C. TP_Imp true
            // gives 0x01, and K_Imp "0,1" gives 1.
            var rl = new RL_IMP { N_Imp = 1000, L_Imp = 300, TP_Imp = true, V_Imp = 2.3, K_Imp = "0,1" };
            Assert.Equal(new byte[] { 0x04, 0x07, 0x03, 0xE8, 0x01, 0x2C, 0x01, 0x73, 0x01, 0xB2 }, rl.PacketEncode());
        }
    }
}
