/*
 * Holds the settings of a line device that a property grid edits, and packs them into a 43-byte
 * packet for the device. The connection and dialing setters store a value only while TlTch equals
 * the second entry of TlTchTypeConverter's list; otherwise the assignment is dropped and the old
 * value stays. Numeric setters pass values through StaticMethods.ValueCheck with the bounds stated
 * in the grid descriptions. SensorNumber2Change picks between two sensor layouts: TDS, with two
 * temperature pairs, and THS, with one temperature pair and one humidity pair. Both the filter
 * attributes and PacketEncode follow that choice.
 */
using System;
using System.ComponentModel;
using TalleTor;
using PropertyGridUtils;

namespace DeviceConfig
{
    /// <summary>
    /// Derives from FilterablePropertyBase. The sensor properties below carry DynamicPropertyFilter
    /// attributes that name SensorNumber2Change.
    /// </summary>
    [Serializable]
    public class USI : FilterablePropertyBase, IDevice
    {
        /// <summary>
        /// _addr and _tk are written to the packet only in the mode branch of PacketEncode; _addr
        /// defaults to 0 and _tk to 20 minutes.
        /// </summary>
        private byte _addr;
        private byte _tk = 20;
        /// <summary>
        /// _tk2 defaults to 0, a value the Tk2 setter allows beside 3..240.
        /// </summary>
        private byte _tk2;
        /// <summary>
        /// Starts at the second TlTch entry, the value every gated setter compares against, so
        /// those setters accept input until TlTch is changed.
        /// </summary>
        private string _tltch = TlTchTypeConverter._valueList[1];
        /// <summary>
        /// Thresholds are sbyte because they can be negative; each default minimum is below its
        /// maximum (15 &lt; 30), which the cross-checked setters depend on.
        /// </summary>
        private sbyte _T1maxTDS = 30;
        private sbyte _T1minTDS = 15;
        private sbyte _T2maxTDS = 30;
        private sbyte _T2minTDS = 15;
        private sbyte _TmaxTHS = 30;
        private sbyte _TminTHS = 15;
        private byte _HumidityMaxTHS = 55;
        private byte _HumidityMinTHS = 35;
        /// <summary>
        /// Dialing defaults, which stay in effect if the gated setters never accept a value.
        /// </summary>
        private byte _tryCall = 5;
        private byte _timeBusyLine = 3;
        private byte _timeOut = 3;
        private byte _pauseAfterOneDigForNum1;
        private byte _pauseAfterOneDigForNum2;
        /// <summary>
        /// PacketEncode reads _hotTel directly; when it is true, the phone-number bytes stay 0.
        /// </summary>
        private bool _hotTel;
        /// <summary>
        /// Empty numbers leave both phone slots filled with 255 only.
        /// </summary>
        private string _telNum1 = "";
        private string _telNum2 = "";
        private byte _timeBusyQust = 8;
        /// <summary>
        /// Defaults to the entry "2", which FreqQuerySensorTypeConverter.ToByte turns into byte 2.
        /// </summary>
        private string _freqQuerySensor = FreqQuerySensorTypeConverter._valueList[1];
        private bool _tryConnectExt;
        /// <summary>
        /// Defaults to the first entry, which selects the TDS layout in PacketEncode.
        /// </summary>
        private string _sensorNumber2Change = SensorNumber2ChangeTypeConverter._valueList[0];
        /// <summary>
        /// Outer limits for the threshold setters; the inner limit comes from the partner
        /// threshold.
        /// </summary>
        private const sbyte cTmaxTDS = 120;
        private const sbyte cTminTDS = -50;
        private const sbyte cTmaxTHS = 120;
        private const sbyte cTminTHS = -35;

        /// <summary>
        /// Line speed returned by comSpeed.
        /// </summary>
        private const int cComSpeed = 9600;
        private const byte cHumidityMaxTHS = 100;
        private const byte cHumidityMinTHS = 0;

        /// <summary>
        /// Функция формирует массив байт с данными для передачи в прибор
        /// </summary>
        /// <returns>Массив байт формата прибора</returns>
        public byte[] PacketEncode()
        {
            // Layout: [0] type 0x01, [1] 40 = length minus 3, [2] Addr, [3] Tk, [4] mode, [5..8]
            // thresholds, [9..13] dial timings, [14..24] and [25..35] two 11-byte phone slots,
            // [36] TimeBusyQust, [37] frequency, [38] extenders, [39..40] humidity, [41] Tk2, [42]
            // CRC.
            var buf = new byte[43];
            var ind = 0;
            buf[ind++] = 0x01;
            buf[ind++] = (byte)(buf.Length - 3);
            // Skips bytes 2 and 3; they stay 0 unless the mode branch below writes Addr and Tk.
            ind += 2;
            // The mode byte goes to index 4.
            buf[ind++] = TlTchTypeConverter.ToByte(TlTch);
            // Signed thresholds are cast to byte as two's complement, so -50 is sent as 206. In
            // the THS layout, bytes 5 and 6 carry the single temperature pair and bytes 7 and 8
            // are 255.
            buf[ind++] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)T1maxTDS : (byte)TmaxTHS;
            buf[ind++] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)T1minTDS : (byte)TminTHS;
            buf[ind++] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)T2maxTDS : (byte)255;
            buf[ind++] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)T2minTDS : (byte)255;
            // Fixed indexes are used from here on because ind stops at 9, and the later bytes are
            // filled out of order.
            buf[37] = FreqQuerySensorTypeConverter.ToByte(FreqQuerySensor);
            buf[38] = TryConnectExt ? (byte)1 : (byte)0;
            // The humidity bytes are 255 in the TDS layout, matching the unused second temperature
            // pair in the THS layout.
            buf[39] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)255 : HumidityMaxTHS;
            buf[40] = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0] ? (byte)255 : HumidityMinTHS;
            
            // Address, dial settings, phone numbers, TimeBusyQust and Tk2 are written only when
            // the mode byte is 0; otherwise those bytes stay 0.
            if (TlTchTypeConverter.ToByte(TlTch) == 0)
            {
                buf[2] = Addr;
                buf[3] = Tk;
                // ind is 9 here, so the five dial settings go to bytes 9..13.
                buf[ind++] = TryCall;
                buf[ind++] = TimeBusyLine;
                buf[ind++] = TimeOut;
                buf[ind++] = PauseAfterOneDigForNum1;
                buf[ind++] = PauseAfterOneDigForNum2;
                // When hot phone is on, bytes 14..35 stay 0 and carry no numbers.
                if (!_hotTel)
                {
                    // Fills both slots with 255 first, so digit positions a number does not reach
                    // read as 255.
                    for (var i = 14; i < 36; i++)
                        buf[i] = 255;
                    // Digit '0' is coded as 10 and other digits as their own value; e.g. "905"
                    // becomes 9, 10, 5 in bytes 14..16.
                    for (var i = 0; i < TelNum1.Length; i++)
                        buf[14 + i] = TelNum1[i] == '0' ? (byte)10 : (byte)(TelNum1[i] - '0');
                    if (TelNum2.Length > 0)
                        for (var i = 0; i < TelNum2.Length; i++)
                            buf[25 + i] = TelNum2[i] == '0' ? (byte)10 : (byte)(TelNum2[i] - '0');
                }   
                buf[36] = TimeBusyQust;
                buf[41] = Tk2;
            }
            // The CRC is computed over the whole buffer while its last byte is still 0, and is
            // then stored in that byte.
            buf[buf.Length - 1] = Crc.GetCRC8xor(buf);
            return buf;
        }

        #region Главные параметры

        [DisplayName("2)   Адрес")]
        [Description("Адрес программируемого устройства в системе Ценсор. Необходим для идентификации " +
            "устройства (диапазон 0..31)")]
        [Category("Главные параметры")]
        public byte Addr
        {
            get { return _addr; }
            set
            {
                // When TlTch holds any other value, the assignment is ignored and the old address
                // remains.
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _addr = (byte)StaticMethods.ValueCheck(value, 0, 31);
            }
        }

        [DisplayName("3)   Время контр. дозвона")]
        [Category("Главные параметры")]
        [Description("Время контрольного дозвона для программируемого устройства. Интервал времени в минутах, через " +
            "который устройство будет передавать данные в центр независимо от состояния входов (мин) (диапазон 3..240)")]
        public byte Tk
        {
            get { return _tk; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _tk = (byte)StaticMethods.ValueCheck(value, 3, 240);
            }
        }

        [DisplayName("4)   Время контр. дозвона в режиме \"Объект снят с охраны\"")]
        [Description("Время контрольного дозвона в режиме \"Объект снят с охраны\". Интервал времени в минутах, " +
            "через который устройство, находящееся в режиме \"Объект снят с охраны\", будет передавать данные в " +
            "центр независимо от состояния входов (мин) (диапазон 3..240; 0 - режим не используется)")]
        [Category("Главные параметры")]
        public byte Tk2
        {
            get { return _tk2; }
            set
            {
                // 0 skips the range check and is stored as is; any other value is checked against
                // 3..240.
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _tk2 = value == 0 ? value : (byte)StaticMethods.ValueCheck(value, 3, 240);
            }
        }

        [Description("Режим ТЧ/ТЛ. Установка режима связи с центром для устройств, не имеющих аппаратных средств для " +
            "задания режима связи (джамперов, переключателей)")]
        [TypeConverter(typeof(TlTchTypeConverter))]
        [Category("Главные параметры")]
        [DisplayName("1)   Режим ТЧ/ТЛ")]
        public string TlTch
        {
            get { return _tltch; }
            // Unchecked, and nothing else is reset: changing the mode keeps the stored connection
            // values, but the gated setters stop or start accepting input.
            set { _tltch = value; }
        }

        #endregion
            
        #region Датчик TDS

        /// <summary>
        /// The filter pair is SensorNumber2Change and TDS; these four values reach the packet only
        /// when that property holds its first list entry.
        /// </summary>
        [DisplayName("1)   Максимум датчика температуры 1")]
        [Description("Верхний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        public sbyte T1maxTDS
        {
            get { return _T1maxTDS; }
            // The lower bound is the current minimum plus one, so with T1minTDS at 15 the maximum
            // is checked against 16..120. To lower both thresholds set the minimum first; to raise
            // both set the maximum first.
            set { _T1maxTDS = (sbyte)StaticMethods.ValueCheck(value, T1minTDS + 1, cTmaxTDS); }
        }

        [DisplayName("2)   Минимум датчика температуры 1")]
        [Description("Нижний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        public sbyte T1minTDS
        {
            get { return _T1minTDS; }
            // Mirrors T1maxTDS: the upper bound is the current maximum minus one, e.g. 29 with the
            // default maximum of 30.
            set { _T1minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T1maxTDS - 1); }
        }

        [DisplayName("3)   Максимум датчика температуры 2")]
        [Description("Верхний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        public sbyte T2maxTDS
        {
            get { return _T2maxTDS; }
            // The same cross-check as the first pair, made against T2minTDS.
            set { _T2maxTDS = (sbyte)StaticMethods.ValueCheck(value, T2minTDS + 1, cTmaxTDS); }
        }

        [DisplayName("4)   Минимум датчика температуры 2")]
        [Description("Нижний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        public sbyte T2minTDS
        {
            get { return _T2minTDS; }
            set { _T2minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T2maxTDS - 1); }
        }

        #endregion

        #region Датчик THS

        /// <summary>
        /// Sent in bytes 5 and 6 only in the THS layout; PacketEncode ignores it in the TDS layout.
        /// </summary>
        [DisplayName("1)   Максимум датчика температуры")]
        [Description("Верхний порог датчика температуры (C°) (диапазон -35..120)")]
        [Category("Датчик THS")]
        [DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public sbyte TmaxTHS
        {
            get { return _TmaxTHS; }
            // The bounds are TminTHS + 1 and 120, e.g. 16..120 with the default minimum of 15.
            set { _TmaxTHS = (sbyte)StaticMethods.ValueCheck(value, TminTHS + 1, cTmaxTHS); }
        }

        [DisplayName("2)   Минимум датчика температуры")]
        [Description("Нижний порог датчика температуры (C°) (диапазон -35..120)")]
        [Category("Датчик THS")]
        [DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public sbyte TminTHS
        {
            get { return _TminTHS; }
            set { _TminTHS = (sbyte)StaticMethods.ValueCheck(value, cTminTHS, TmaxTHS - 1); }
        }

        [DisplayName("3)   Максимум датчика влажности")]
        [Description("Верхний порог датчика влажности (%) (диапазон 0..100)")]
        [Category("Датчик THS")]
        [DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public byte HumidityMaxTHS
        {
            get { return _HumidityMaxTHS; }
            // Kept above HumidityMinTHS: with the default minimum of 35 the range is 36..100; sent
            // in byte 39.
            set { _HumidityMaxTHS = (byte)StaticMethods.ValueCheck(value, HumidityMinTHS + 1, cHumidityMaxTHS); }
        }

        [DisplayName("4)   Минимум датчика влажности")]
        [Description("Нижний порог датчика влажности (%) (диапазон 0..100)")]
        [Category("Датчик THS")]
        [DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public byte HumidityMinTHS
        {
            get { return _HumidityMinTHS; }
            // The upper bound is HumidityMaxTHS - 1, i.e. 54 with the default; sent in byte 40.
            set { _HumidityMinTHS = (byte)StaticMethods.ValueCheck(value, cHumidityMinTHS, HumidityMaxTHS - 1); }
        }

        #endregion
            
        #region Доп. параметры телефонного соединения
        

        [DisplayName("1)   Количество попыток дозвона")]
        [Description("Количество попыток дозвона. Это количество повторяемых попыток соединения в случае некорректной " +
            "передачи данных по каждому номеру. После серии попыток дозвона устройство уходит в «Таймаут» (шт) (диапазон 2..10)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte TryCall
        {
            // Sent in byte 9, and only when the mode byte is 0.
            get { return _tryCall; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _tryCall = (byte)StaticMethods.ValueCheck(value, 2, 10);
            }
        }

        [DisplayName("2)   Время занятия линии")]
        [Description("Время занятия линии. Интервал времени в секундах, который необходим устройству для занятия " +
            "линии (сек) (диапазон 1..8)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte TimeBusyLine
        {
            // Sent in byte 10 in the mode branch.
            get { return _timeBusyLine; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _timeBusyLine = (byte)StaticMethods.ValueCheck(value, 1, 8);
            }
        }

        [DisplayName("3)   Время таймаута")]
        [Description("Время таймаута. Это интервал времени в минутах после серии неудачных попыток дозвона, после " +
            "которого устройство вновь предпримет попытку передачи данных (мин) (диапазон 1..10)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte TimeOut
        {
            // Sent in byte 11 in the mode branch.
            get { return _timeOut; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _timeOut = (byte)StaticMethods.ValueCheck(value, 1, 10);
            }
        }

        [DisplayName("4)   Пауза после первой цифры номера 1")]
        [Description("Пауза после первой цифры номера 1. Пауза в секундах, которую отрабатывает устройство в " +
            "наборе номера после первой набранной цифры (сек) (диапазон 0..5)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte PauseAfterOneDigForNum1
        {
            // Sent in bytes 12 and 13 together with the second pause.
            get { return _pauseAfterOneDigForNum1; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _pauseAfterOneDigForNum1 = (byte)StaticMethods.ValueCheck(value, 0, 5);
            }
        }

        [DisplayName("5)   Пауза после первой цифры номера 2")]
        [Description("Пауза после первой цифры номера 2. Пауза в секундах, которую отрабатывает устройство в " +
            "наборе номера после первой набранной цифры (сек) (диапазон 0..5)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte PauseAfterOneDigForNum2
        {
            get { return _pauseAfterOneDigForNum2; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _pauseAfterOneDigForNum2 = (byte)StaticMethods.ValueCheck(value, 0, 5);
            }
        }
        #endregion

        #region Параметры телефонного соединения

        [DisplayName("1)   Горячий телефон")]
        [Description("Горячий телефон. Режим связи по полупостоянным соединениям.")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [Category("Параметры телефонного соединения")]
        public bool HotTel
        {
            // Read as _hotTel by PacketEncode, where true keeps both phone slots at 0.
            get { return _hotTel; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _hotTel = value;
            }
        }

        [DisplayName("2)   Первый номер телефона центра")]
        [Description("Первый номер телефона центра. К абонентскому комплекту с этим номером подключен " +
            "центральный контроллер системы")]
        [Category("Параметры телефонного соединения")]
        public string TelNum1
        {
            get { return _telNum1; }
            set
            {
                // TelCheck gets the new string and 11, the size of each phone slot in the packet;
                // its result is stored as is.
                if (TlTch == TlTchTypeConverter._valueList[1])           
                    _telNum1 = StaticMethods.TelCheck(value, 11);
            }
        }

        [DisplayName("3)   Второй номер телефона центра")]
        [Description("Второй номер телефона центра. К абонентскому комплекту с этим номером подключен " +
            "центральный контроллер системы")]
        [Category("Параметры телефонного соединения")]
        public string TelNum2
        {
            get { return _telNum2; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])           
                    _telNum2 = StaticMethods.TelCheck(value, 11);
            }
        }

        [DisplayName("6)   Время ожидания запроса")]
        [Description("Время ожидания запроса. Пауза в секундах, которую отрабатывает устройство в наборе номера " +
            "после последней набранной цифры (сек) (диапазон 8..60)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte TimeBusyQust
        {
            // Sent in byte 36 only in the mode branch; its Category places it in the
            // extra-connection group.
            get { return _timeBusyQust; }
            set
            {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _timeBusyQust = (byte)StaticMethods.ValueCheck(value, 8, 60);
            }
        }

        #endregion

        #region Расширители

        [DisplayName("2)   Частота опроса датчиков")]
        [Description("Частота опроса датчиков.")]
        [Category("Расширители")]
        [TypeConverter(typeof(FreqQuerySensorTypeConverter))]
        public string FreqQuerySensor
        {
            get { return _freqQuerySensor; }
            // Unchecked; a string outside the list makes ToByte send 0xFF.
            set { _freqQuerySensor = value; }
        }

        [DisplayName("1)   Подключение расширителей")]
        [Description("Возможность подключения расширителей к УСИ16СЛ.")]
        [Category("Расширители")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool TryConnectExt
        {
            get { return _tryConnectExt; }
            // Sent in byte 38 as 1 or 0.
            set { _tryConnectExt = value; }
        }

        #endregion

        #region Служебная

        [DisplayName("5)   Тип датчика")]
        [Description("Установка типа датчика. Возможные варианты: TDS (2 датчика температуры) или THS (1 датчик температуры и 1 датчик влажности)")]
        [Category("Главные параметры")]
        [TypeConverter(typeof(SensorNumber2ChangeTypeConverter))]
        public string SensorNumber2Change
        {
            get { return _sensorNumber2Change; }
            // Unchecked; PacketEncode treats any value other than the first list entry as the THS
            // layout.
            set { _sensorNumber2Change = value; }
        }

        #endregion

        #region Реализация интерфейса IDevice
        /// <summary>
        /// Hidden from the grid; it returns the fixed line speed.
        /// </summary>
        [Browsable(false)]
        public int comSpeed { get { return cComSpeed; } }
        #endregion
    }
}
