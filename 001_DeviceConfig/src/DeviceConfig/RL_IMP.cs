/*
 * Holds the settings of a pulse-input device, edited through a property grid, and packs them into
 * a 10-byte packet with PacketEncode. The numeric setters pass values through
 * StaticMethods.ValueCheck with the constant bounds below. The polarity and the send-step string
 * are stored unchecked and are converted only when the packet is built.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using TalleTor;

namespace DeviceConfig
{
    [Serializable]
    class RL_IMP : IDevice
    {
        /// <summary>
        /// The 0..65535 bounds of N and L span the whole ushort range.
        /// </summary>
        private const ushort cNmax = 65535;
        private const ushort cNmin = 0;
        private const ushort cLmax = 65535;
        private const ushort cLmin = 0;
        /// <summary>
        /// Level bounds in volts; at the 0.02 V packet step they map to 25..225, which fits in one
        /// byte.
        /// </summary>
        private const double cVmax = 4.5;
        private const double cVmin = 0.5;
        
        /// <summary>
        /// Line speed returned by comSpeed, which is hidden from the grid.
        /// </summary>
        private const int cComSpeed = 4800;

        /// <summary>
        /// Defaults are 800 pulses, 10 ms, a 2.0 V level, and the second send-step entry.
        /// </summary>
        private ushort _N_Imp = 800;
        private ushort _L_Imp = 10;
        private bool _TP_Imp;
        private double _V_Imp = 2;
        private string _K_Imp = DiscontinuityDataSendTypeConverter._valueList[1];

        #region Реализация интерфейса IDevice

        /// <summary>
        /// Функция формирует массив байт с данными для передачи в прибор
        /// </summary>
        /// <returns>Массив байт формата прибора</returns>
        public byte[] PacketEncode()
        {
            // Layout: [0] type 0x04, [1] 7 = length minus 3, [2..3] N high then low byte, [4..5] L
            // high then low byte, [6] polarity 0 or 1, [7] level, [8] send step, [9] CRC.
            var buf = new byte[10];
            var ind = 0;
            buf[ind++] = 0x04;
            buf[ind++] = (byte)(buf.Length - 3);
            // Example: N = 800 = 0x0320 gives bytes 0x03 then 0x20.
            buf[ind++] = (byte)((_N_Imp & 0xFF00) >> 8);
            buf[ind++] = (byte)(_N_Imp & 0x00FF);
            buf[ind++] = (byte)((_L_Imp & 0xFF00) >> 8);
            buf[ind++] = (byte)(_L_Imp & 0x00FF);
            buf[ind++] = Convert.ToByte(_TP_Imp);
            // The level is sent in 0.02 V units: 2.0 V gives 100, and 4.5 V gives 225.
            buf[ind++] = (byte)Math.Round(_V_Imp / 0.02, 0);
            buf[ind++] = DiscontinuityDataSendTypeConverter.ToByte(_K_Imp);
            // The CRC is computed over the whole buffer while its last byte is still 0, and is
            // then stored in that byte.
            buf[buf.Length - 1] = Crc.GetCRC8xor(buf);
            return buf;
        }

        #endregion

        #region Свойства

        [Category("Общие параметры")]
        [DisplayName("1)   Количество импульсов на кВт*ч")]
        [Description("Количество импульсов на 1 кВт*ч потребленной энергии (шт) (диапазон 0..65535)")]
        public ushort N_Imp
        {
            get { return _N_Imp; }
            set { _N_Imp = (ushort)StaticMethods.ValueCheck(value, cNmin, cNmax); }
        }

        [Category("Общие параметры")]
        [DisplayName("2)   Время нахождения перепада")]
        [Description("Время нахождения перепада (мс) (диапазон 0..65535)")]
        public ushort L_Imp
        {
            get { return _L_Imp; }
            set { _L_Imp = (ushort)StaticMethods.ValueCheck(value, cLmin, cLmax); }
        }

        [Category("Общие параметры")]
        [DisplayName("3)   Импульс")]
        [Description("Полярность импульса")]
        [Editor(typeof(PulseEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(BooleanPulseTypeConverter))]
        public bool TP_Imp
        {
            get { return _TP_Imp; }
            // Sent in the packet as 1 for true and 0 for false.
            set { _TP_Imp = value; }
        }

        [Category("Общие параметры")]
        [DisplayName("4)   Уровень импульса")]
        [Description("Уровень перехода из состояния '0' в состояние '1' импульсного входа устройства (В) (диапазон 0,5..4,5 с точностью до одного знака после запятой)")]
        public double V_Imp
        {
            get { return _V_Imp; }
            set
            {
                // The value is stored at full precision; rounding to 0.02 V steps happens only in
                // PacketEncode.
                _V_Imp = StaticMethods.ValueCheck(value, cVmin, cVmax);
            }
        }

        [Category("Общие параметры")]
        [DisplayName("5)   Дискретность посылки данных")]
        [Description("Шаг с которым данные будут передаваться в центр (кВт*ч)")]
        [TypeConverter(typeof(DiscontinuityDataSendTypeConverter))]
        public string K_Imp
        {
            get { return _K_Imp; }
            // Stored unchecked; PacketEncode converts it with
            // DiscontinuityDataSendTypeConverter.ToByte.
            set { _K_Imp = value; }
        }

        #endregion
        
        #region Реализация интерфейса IDevice
        [Browsable(false)]
        public int comSpeed { get { return cComSpeed; } }
        #endregion
    }
}
