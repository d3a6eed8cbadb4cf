/*
 * Checks the rules that the device settings and their checks enforce, each test building its own
 * objects: numeric range checks, phone number checks, which threshold properties the grid shows
 * for each sensor type, setters that coerce or reset values, converter fallbacks and the pulse
 * editor's painting. Failed checks throw a plain Exception, and the tests compare its message
 * where the text matters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Xunit;

namespace DeviceConfig.Tests
{
    // The rules the devices' settings and packets rest on.
    public class RuleTests
    {
        [Fact]
        public void ValueCheckRefusesValuesOutsideItsBoundsAndNaN()
        {
            // The upper bound is inclusive, so 31 comes back unchanged; one step past it throws,
            // and the message carries both the value and the range.
            Assert.Equal(31, StaticMethods.ValueCheck(31, 0, 31));
            Assert.Equal("значение 32 выходит за пределы диапазона 0...31",
                Assert.Throws<Exception>(() => StaticMethods.ValueCheck(32, 0, 31)).Message);
            Assert.Throws<Exception>(() => StaticMethods.ValueCheck(-1, 0, 31));
            // NaN is refused as well, even though it lies neither below nor above the bounds.
            Assert.Throws<Exception>(() => StaticMethods.ValueCheck(double.NaN, 0.5, 4.5));
        }

        [Fact]
        public void GridOffersOnlyTheThresholdsOfTheChosenSensorTypeAndRefusesOutOfRangeValues()
        {
            // A fresh USI starts with the TDS sensor type, so its TDS thresholds are listed and
            // its THS ones are hidden.
            var usi = new USI();
            PropertyDescriptorCollection tds = TypeDescriptor.GetProperties(usi);
            Assert.NotNull(tds["T2minTDS"]);
            Assert.Null(tds["HumidityMaxTHS"]);

            // The type descriptor must be asked again after the change, because the shown property
            // set depends on the current sensor type.
            usi.SensorNumber2Change = "THS";
            PropertyDescriptorCollection ths = TypeDescriptor.GetProperties(usi);
            Assert.Null(ths["T2minTDS"]);
            Assert.NotNull(ths["HumidityMaxTHS"]);

            // The lower bound is the humidity minimum (35) + 1: max and min bound each other.
            Exception error = Record.Exception(() => ths["HumidityMaxTHS"].SetValue(usi, (byte)101));
            // A setter that throws during a descriptor SetValue arrives wrapped by reflection, so
            // GetBaseException is needed to reach the setter's own message.
            Assert.Equal("значение 101 выходит за пределы диапазона 36...100", error.GetBaseException().Message);
        }

        [Fact]
        public void TelCheckTakesOnlyDigitsUpToItsLength()
        {
            // Ten digits fit a limit of 11 and are returned unchanged.
            Assert.Equal("0123456789", StaticMethods.TelCheck("0123456789", 11));
            Assert.Equal("символ - недопустим в телефонном номере",
                Assert.Throws<Exception>(() => StaticMethods.TelCheck("12-34", 11)).Message);
            // Twelve digits go past the limit of 11.
            Assert.Throws<Exception>(() => StaticMethods.TelCheck("123456789012", 11));
        }

        [Fact]
        public void TelCheckv01TakesPausesOfOneToFiveAndCountsWithoutTheLetters()
        {
            // The pause letter is not counted, but its digit is: 1 + 19 nines = 20 is accepted,
            // while 1 + 20 = 21 is refused on the next line.
            Assert.Equal("p1" + new string('9', 19), StaticMethods.TelCheckv01("p1" + new string('9', 19), 20));
            Assert.Throws<Exception>(() => StaticMethods.TelCheckv01("p1" + new string('9', 20), 20));
            // Any letter other than the pause letter is refused, as is a pause with no digit after
            // it and pauses of 6 or 0.
            Assert.Throws<Exception>(() => StaticMethods.TelCheckv01("12x", 20));
            Assert.Throws<Exception>(() => StaticMethods.TelCheckv01("12p", 20));
            Assert.Throws<Exception>(() => StaticMethods.TelCheckv01("1p61", 20));
            Assert.Throws<Exception>(() => StaticMethods.TelCheckv01("1p01", 20));
        }

        [Fact]
        public void DialUpSettingsAreIgnoredOutsideTheDialUpMode()
        {
            // The initializer sets TlTch first, so the later dial-up values are reset to 0, empty
            // and false.
            var usi = new USIv01 { TlTch = "ТЧ", Addr = 5, TelNum1 = "123", HotTel = true };
            Assert.Equal(0, usi.Addr);
            Assert.Equal("", usi.TelNum1);
            Assert.False(usi.HotTel);
        }

        [Fact]
        public void Tk2TakesZeroOrThreeTo240()
        {
            // The value 2 falls in the gap between 0 and 3, so it is refused, while 0 is still
            // accepted after 10.
            var usi = new USI { Tk2 = 10 };
            usi.Tk2 = 0;
            Assert.Equal(0, usi.Tk2);
            Assert.Throws<Exception>(() => usi.Tk2 = 2);
        }

        [Fact]
        public void TimeCtrlDataSendIsRoundedUpToAMultipleOfFive()
        {
            // 1271 is raised to the next multiple of five, 1275, and an exact multiple such as 20
            // stays as it is; 1276 is refused.
            var usi = new USIv01 { TimeCtrlDataSend = 1271 };
            Assert.Equal(1275, usi.TimeCtrlDataSend);
            usi.TimeCtrlDataSend = 20;
            Assert.Equal(20, usi.TimeCtrlDataSend);
            Assert.Throws<Exception>(() => usi.TimeCtrlDataSend = 1276);
        }

        [Fact]
        public void FirstModeOfLoopOneSwitchesLoopTwoOff()
        {
            // Switching loop 1 on leaves loop 2 on, while switching loop 1 off also switches loop
            // 2 off.
            var usi = new USIv01 { Train1Mode = "Включен", Train2Mode = "Включен" };
            Assert.Equal("Включен", usi.Train2Mode);
            usi.Train1Mode = "Выключен";
            Assert.Equal("Выключен", usi.Train2Mode);
        }

        [Fact]
        public void ConvertersMapAnUnknownValueToTheirFallback()
        {
            // Four converters map unknown text or null to 0xFF, and the last two map it to 0.
            Assert.Equal(0xFF, FreqQuerySensorTypeConverter.ToByte("5"));
            Assert.Equal(0xFF, WaterTypeConverter.ToByte(null));
            Assert.Equal(0xFF, DiscontinuityDataSendTypeConverter.ToByte("2"));
            Assert.Equal(0xFF, TlTchTypeConverter.ToByte("?"));
            Assert.Equal(0, SyncLevelTypeConverter.ToByte("?"));
            Assert.Equal(0, TrainModeTypeConverter.ToByte("?"));
        }

        [Fact]
        public void PulseEditorPaintsThePolarityImage()
        {
            // The test passes if painting both values into a 20×20 bitmap with no context throws
            // nothing.
            using (var bitmap = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                var editor = new PulseEditor();
                editor.PaintValue(new PaintValueEventArgs(null, true, g, new Rectangle(0, 0, 20, 20)));
                editor.PaintValue(new PaintValueEventArgs(null, false, g, new Rectangle(0, 0, 20, 20)));
            }
        }
    }
}
