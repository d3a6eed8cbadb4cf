/*
 * Holds a device's settings for editing in a property grid, checking each value as it is set, and
 * PacketEncode packs them into a 36-byte configuration packet that ends in a CRC byte. Many
 * setters keep a new value only while TlTch equals the second entry of
 * TlTchTypeConverter._valueList; otherwise the assignment is dropped without an error. PortWrapper
 * sends bytes either through a serial port or through a socket client, chosen by an integer mode
 * fixed at construction. StaticMethods supplies the range and phone-number checks that throw on
 * bad input, and PulseEditor draws a bitmap resource named after a boolean value.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using TalleTor.IO.Ports;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using DeviceConfig.Properties;

namespace DeviceConfig {
    /// <summary>
    /// Paired minimum and maximum thresholds check against each other: a maximum must be at least
    /// its minimum plus one, and a minimum at most its maximum minus one. With the defaults
    /// T1minTDS 15 and T1maxTDS 30, setting T1minTDS to 40 throws, so T1maxTDS must be raised
    /// first, for example to 50, and then the minimum can be moved.
    /// </summary>
    [Serializable()]
    public class USIv01 : PropertyGridUtils.FilterablePropertyBase, IDevice {

        /// <summary>
        /// Outer bounds for the threshold checks; the inner bound of each check comes from the
        /// paired property's current value.
        /// </summary>
        const sbyte cTmaxTDS = 120;
        const sbyte cTminTDS = -50;
        const sbyte cTmaxTHS = 120;
        const sbyte cTminTHS = -35;

        const int cComSpeed = 9600;

        const byte cHumidityMaxTHS = 100;
        const byte cHumidityMinTHS = 0;

        /// <summary>
        /// The upper limit is 255 times 5, so TimeCtrlDataSend / 5 always fits the single byte
        /// PacketEncode writes at index 34.
        /// </summary>
        const int cTimeCtrlDataSendMax = 1275;
        const int cTimeCtrlDataSendMin = 5;

        byte  _addr;
        
        [Category("Главные параметры")]
        [Description("Адрес программируемого устройства в системе Ценсор. Необходим для идентификации устройства (диапазон 0..31)")]
        [DisplayName("2)   Адрес")]
        public byte Addr {
            get { return _addr; }
            set {
                // ValueCheck throws on values outside 0..31 instead of clamping them, so a
                // rejected value leaves _addr unchanged.
                if (TlTch == TlTchTypeConverter._valueList[1]) _addr = (byte)StaticMethods.ValueCheck(value, 0, 31);
            }
        }

        byte _tk = 20;
        [Description("Время контрольного дозвона для программируемого устройства. Интервал времени в минутах, через который устройство будет передавать данные в центр независимо от состояния входов (мин) (диапазон 3..240)")]
        [DisplayName("3)   Время контр. дозвона")]
        [Category("Главные параметры")]
        public byte Tk {
            get { return _tk; }
            set {
                if (TlTch == TlTchTypeConverter._valueList[1]) _tk = (byte)StaticMethods.ValueCheck(value, 3, 240);
            }
        }

        byte _tk2;
        [DisplayName("4)   Время контр. дозвона в режиме \"Объект снят с охраны\"")]
        [Description("Время контрольного дозвона в режиме \"Объект снят с охраны\". Интервал времени в минутах, через который устройство, находящееся в режиме \"Объект снят с охраны\", будет передавать данные в центр независимо от состояния входов (мин) (диапазон 3..240; 0 - режим не используется)")]
        [Category("Главные параметры")]
        public byte Tk2 {
            get { return _tk2; }
            set {
                // Zero skips the range check and is stored as is, while 1 and 2 reach ValueCheck
                // and throw.
                if (TlTch == TlTchTypeConverter._valueList[1]) _tk2 = value == 0 ? value : (byte)StaticMethods.ValueCheck(value, 3, 240);
            }
        }

        /// <summary>
        /// The default is the same entry the gated setters compare against, so on a new instance
        /// those setters accept values.
        /// </summary>
        string _tltch = TlTchTypeConverter._valueList[1];
        [Category("Главные параметры")]
        [Description("Режим ТЧ/ТЛ. Установка режима связи с центром для устройств, не имеющих аппаратных средств для задания режима связи (джамперов, переключателей)")]
        [DisplayName("1)   Режим ТЧ/ТЛ")]
        [TypeConverter(typeof(TlTchTypeConverter))]
        public string TlTch {
            get { return _tltch; }
            set { _tltch = value; }
        }

        sbyte _T1maxTDS = 30;
        [Category("Датчик TDS")]
        [Description("Верхний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        [DisplayName("1)   Максимум датчика температуры 1")]
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        public sbyte T1maxTDS {
            get { return _T1maxTDS; }
            set {
                // T1minTDS + 1 is computed as an int, and because ValueCheck throws on anything
                // out of range, the cast back to sbyte never truncates.
                _T1maxTDS = (sbyte)StaticMethods.ValueCheck(value, T1minTDS + 1, cTmaxTDS);
            }
        }
        sbyte _T1minTDS = 15;
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        [Description("Нижний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DisplayName("2)   Минимум датчика температуры 1")]
        public sbyte T1minTDS {
            get { return _T1minTDS; }
            set {
                // The upper bound depends on the current maximum, so with T1maxTDS 30 the largest
                // accepted minimum is 29.
                _T1minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T1maxTDS - 1);
            }
        }

        sbyte _T2maxTDS = 30;
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        [Description("Верхний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DisplayName("3)   Максимум датчика температуры 2")]
        public sbyte T2maxTDS {
            get { return _T2maxTDS; }
            set {
                _T2maxTDS = (sbyte)StaticMethods.ValueCheck(value, T2minTDS + 1, cTmaxTDS);
            }
        }
        sbyte _T2minTDS = 15;
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "TDS")]
        [Description("Нижний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        [Category("Датчик TDS")]
        [DisplayName("4)   Минимум датчика температуры 2")]
        public sbyte T2minTDS {
            get { return _T2minTDS; }
            set {
                _T2minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T2maxTDS - 1);
            }
        }

        sbyte _TmaxTHS = 30;
        [Category("Датчик THS")]
        [Description("Верхний порог датчика температуры (C°) (диапазон -35..120)")]
        [DisplayName("1)   Максимум датчика температуры")]
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public sbyte TmaxTHS {
            get { return _TmaxTHS; }
            set {
                _TmaxTHS = (sbyte)StaticMethods.ValueCheck(value, TminTHS + 1, cTmaxTHS);
            }
        }
        sbyte _TminTHS = 15;
        [Description("Нижний порог датчика температуры (C°) (диапазон -35..120)")]
        [Category("Датчик THS")]
        [DisplayName("2)   Минимум датчика температуры")]
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public sbyte TminTHS {
            get { return _TminTHS; }
            set {
                _TminTHS = (sbyte)StaticMethods.ValueCheck(value, cTminTHS, TmaxTHS - 1);
            }
        }

        byte _HumidityMaxTHS = 55;
        [Category("Датчик THS")]
        [Description("Верхний порог датчика влажности (%) (диапазон 0..100)")]
        [DisplayName("3)   Максимум датчика влажности")]
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "THS")]
        public byte HumidityMaxTHS {
            get { return _HumidityMaxTHS; }
            set {
                // The lower bound is the current minimum plus one, so with the defaults 35 and 55
                // the maximum can go no lower than 36.
                _HumidityMaxTHS = (byte)StaticMethods.ValueCheck(value, HumidityMinTHS + 1, cHumidityMaxTHS);
            }
        }
        byte _HumidityMinTHS = 35;
        [Category("Датчик THS")]
        [Description("Нижний порог датчика влажности (%) (диапазон 0..100)")]
        [PropertyGridUtils.DynamicPropertyFilter("SensorNumber2Change", "THS")]
        [DisplayName("4)   Минимум датчика влажности")]
        public byte HumidityMinTHS {
            get { return _HumidityMinTHS; }
            set {
                _HumidityMinTHS = (byte)StaticMethods.ValueCheck(value, cHumidityMinTHS, HumidityMaxTHS - 1);
            }
        }

        /// <summary>
        /// PacketEncode treats the first list entry as the TDS layout and any other value as THS;
        /// the threshold properties name this property in their DynamicPropertyFilter attributes.
        /// </summary>
        string _sensorNumber2Change = SensorNumber2ChangeTypeConverter._valueList[0];
        [DisplayName("6)   Тип датчика")]
        [Description("Установка типа датчика. Возможные варианты: TDS (2 датчика температуры) или THS (1 датчик температуры и 1 датчик влажности)")]
        [Category("Главные параметры")]
        [TypeConverter(typeof(SensorNumber2ChangeTypeConverter))]
        public string SensorNumber2Change {
            get { return _sensorNumber2Change; }
            set {
                _sensorNumber2Change = value;
            }
        }

        byte _tryCall = 5;
        [DisplayName("1)   Количество попыток дозвона")]
        [Description("Количество попыток дозвона. Это количество повторяемых попыток соединения в случае некорректной передачи данных по каждому номеру. После серии попыток дозвона устройство уходит в «Таймаут» (шт) (диапазон 2..10)")]
        [Category("Доп. параметры телефонного соединения ")]
        public byte TryCall {
            get { return _tryCall; }
            set {
                // Gated on TlTch like the other phone settings; the accepted range 2..10 fits the
                // high nibble PacketEncode gives this value in byte 9.
                if (TlTch == TlTchTypeConverter._valueList[1]) _tryCall = (byte)StaticMethods.ValueCheck(value, 2, 10);
            }
        }
        byte _timeBusyLine = 3;
        [Description("Время занятия линии. Интервал времени в секундах, который необходим устройству для занятия линии (сек) (диапазон 1..8)")]
        [DisplayName("2)   Время занятия линии")]
        [Category("Доп. параметры телефонного соединения")]
        public byte TimeBusyLine {
            get { return _timeBusyLine; }
            set {
                // The range 1..8 fits the low nibble of byte 9 in the packet.
                if (TlTch == TlTchTypeConverter._valueList[1]) _timeBusyLine = (byte)StaticMethods.ValueCheck(value, 1, 8);
            }
        }
        byte _timeOut = 3;
        [Category("Доп. параметры телефонного соединения")]
        [DisplayName("3)   Время таймаута")]
        [Description("Время таймаута. Это интервал времени в минутах после серии неудачных попыток дозвона, после которого устройство вновь предпримет попытку передачи данных (мин) (диапазон 1..10)")]
        public byte TimeOut {
            get { return _timeOut; }
            set {
                if (TlTch == TlTchTypeConverter._valueList[1]) _timeOut = (byte)StaticMethods.ValueCheck(value, 1, 10);
            }
        }
        bool _hotTel;
        [Description("Горячий телефон. Режим связи по полупостоянным соединениям.")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [Category("Параметры телефонного соединения")]
        [DisplayName("1)   Горячий телефон")]
        public bool HotTel {
            get { return _hotTel; }
            set {
                if (TlTch == TlTchTypeConverter._valueList[1]) _hotTel = value;
            }
        }

        bool _pulseTone = true;
        [Category("Главные параметры")]
        [TypeConverter(typeof(BooleanPulseToneTypeConverter))]
        [Description("Выбор импульсного или тонального режима набора номера телефона центра")]
        [DisplayName("5)   Режим набора номера")]
        public bool PulseTone {
            get { return _pulseTone; }
            set {
                _pulseTone = value;
            }
        }

        byte _timeBusyQust = 8;
        string _telNum1 = "";
        string _telNum2 = "";
        [DisplayName("2)   Первый номер телефона центра")]
        [Description("Первый номер телефона центра. К абонентскому комплекту с этим номером подключен центральный контроллер системы. Запись пауз - буква p (англ. прописная) и длительность паузы - цифра 1..5. Пример: номер телефона 2 [пауза длительность 3 сек] 987654 запишется как 2p3987654. Пауз может быть несколько, их местоположение в номере - любое")]
        [Category("Параметры телефонного соединения")]
        public string TelNum1 {
            get { return _telNum1; }
            set {
                // TelCheckv01 throws on a bad character or a bad pause value, and on more than 20
                // characters once the p letters are removed; 20 such characters fill exactly the
                // 10 packet bytes TelNumPut gets per number.
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _telNum1 = StaticMethods.TelCheckv01(value, 20);
            }
        }

        [DisplayName("3)   Второй номер телефона центра")]
        [Category("Параметры телефонного соединения")]
        [Description("Второй номер телефона центра. К абонентскому комплекту с этим номером подключен центральный контроллер системы. Запись пауз - буква p (англ. прописная) и длительность паузы - цифра 1..5. Пример: номер телефона 2 [пауза длительность 3 сек] 987654 запишется как 2p3987654. Пауз может быть несколько, их местоположение в номере - любое")]
        public string TelNum2 {
            get { return _telNum2; }
            set {
                if (TlTch == TlTchTypeConverter._valueList[1])
                    _telNum2 = StaticMethods.TelCheckv01(value, 20);
            }
        }

        [Category("Доп. параметры телефонного соединения")]
        [DisplayName("4)   Время ожидания запроса")]
        [Description("Время ожидания запроса. Пауза в секундах, которую отрабатывает устройство в наборе номера после последней набранной цифры (сек) (диапазон 8..60)")]
        public byte TimeBusyQust {
            get { return _timeBusyQust; }
            set {
                if (TlTch == TlTchTypeConverter._valueList[1]) _timeBusyQust = (byte)StaticMethods.ValueCheck(value, 8, 60);
            }
        }

        string _freqQuerySensor = FreqQuerySensorTypeConverter._valueList[1];
        [Category("Расширители")]
        [DisplayName("2)   Частота опроса датчиков")]
        [TypeConverter(typeof(FreqQuerySensorTypeConverter))]
        [Description("Частота опроса датчиков.")]
        public string FreqQuerySensor {
            get { return _freqQuerySensor; }
            set {
                _freqQuerySensor = value;
            }
        }

        string _syncLevel = SyncLevelTypeConverter._valueList[0];
        [Category("Доп. параметры телефонного соединения")]
        [Description("Уровень синхронизации")]
        [TypeConverter(typeof(SyncLevelTypeConverter))]
        [DisplayName("5)   Уровень синхронизации")]
        public string SyncLevel {
            get { return _syncLevel; }
            set { _syncLevel = value; }
        }

        /// <summary>
        /// Packs a number two characters per byte, skipping the p letters: the even-numbered
        /// character goes in the low nibble and the odd one in the high nibble. Digit 0 is written
        /// as 10, and the digit right after a p, which is the pause length 1..5, is written as that
        /// digit plus 10. Because it adds into pack, the target bytes must start at zero.
        /// </summary>
        void TelNumPut(byte[] pack, int startInx, string telNum)
        {
            bool pauseMode = false;
            int telPauseCounter = 0;
            for (int i = 0; i < telNum.Length; i++)
            {
                if (telNum[i] == 'p')
                {
                    pauseMode = true;
                    telPauseCounter++;
                }
                else
                {
                    // The expression equals (i - telPauseCounter) / 2, the position among non-p
                    // characters halved. For "2p3987654": '2' at i 0 goes to startInx, '3' at i 2
                    // with one pause is at position 1 and also goes to startInx, and '9' at i 3 is
                    // at position 2 and goes to startInx + 1.
                    int ind = startInx + (int)decimal.Truncate((decimal)(i / 2f - telPauseCounter * 0.5));

                    // For "2p3987654" the '3' after the p becomes 13 and the '2' becomes 2, so the
                    // first byte ends up 0xD2.
                    byte k = pauseMode ? (byte)(telNum[i] - '0' + 10) : (telNum[i] == '0' ? (byte)10 : (byte)(telNum[i] - '0'));
                    // Non-p characters at an even position take the low nibble and those at an odd
                    // position take the high nibble, so each pair of characters fills one byte.
                    pack[ind] += ((i - telPauseCounter) % 2 == 0) ? k : (byte)(k << 4);
                    // Cleared after every non-p character, so only the single digit right after a
                    // p gets the plus-10 encoding.
                    pauseMode = false;
                }
            }
        }
        #region IDevice Members 
        bool _tryConnectExt;
        [Category("Расширители")]
        [Description("Возможность подключения расширителей к УСИ16СЛ")]
        [DisplayName("1)   Подключение расширителей")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool TryConnectExt {
            get { return _tryConnectExt; }
            set {
                _tryConnectExt = value;
            }
        }

        int _TimeCtrlDataSend = 5;
        [Category("Главные параметры")]
        [DisplayName("7)   Время контр. отправки данных")]
        [Description("Время контрольной отправки данных по последовательному интерфейсу и/или по сети. Интревал времени, через который устройство будет передавать данные в центр независимо от состояния входов (сек) (диапазон 5..1275, кратно пяти)")]
        public int TimeCtrlDataSend {
            get { return _TimeCtrlDataSend; }
            set {
                // The checked result is used only for the modulus test; a value that is not a
                // multiple of 5 is rounded up to the next one. For example 12 becomes 15 and 1273
                // becomes 1275, and anything outside 5..1275 throws first.
                _TimeCtrlDataSend = ((StaticMethods.ValueCheck(value, cTimeCtrlDataSendMin, cTimeCtrlDataSendMax) % 5) == 0) ? value : (value / 5 + 1) * 5;
            }
        }

        /// <summary>
        /// Byte layout: 0 is the protocol version, 1 the length minus three, 2 Addr, 3 Tk, 4
        /// control flags, 5 to 8 the sensor thresholds, 9 and 10 nibble pairs, 11 to 20 and 21 to
        /// 30 the two phone numbers, 31 TimeBusyQust, 32 polling rate and loop modes, 33 Tk2, 34
        /// TimeCtrlDataSend divided by 5, and 35 the CRC.
        /// </summary>
        public byte[] PacketEncode() {
            bool isTDS = SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0];
            byte control = 0;
            // A new array starts zeroed, which TelNumPut relies on, and every byte the code below
            // does not write is sent as zero.
            byte[] pack = new byte[36];
            pack[0] = 3;                                                        // версия протокола
            pack[1] = (byte)(pack.Length - 3);                                  // длина пакета без учета версии протокола и вида команды
            // Bit 0 is set only when the converter maps the current TlTch string to 0xFF.
            control |= (byte)(TlTchTypeConverter.ToByte(TlTch) == 0xFF ? 1 : 0);
            control |= (byte)(TryConnectExt ? 0x02 : 00);
            control |= (byte)(PulseTone ? 0x04 : 00);
            control |= (byte)(isTDS ? 0x08 : 00);
            control |= (byte)(HotTel ? 0x10 : 00);
            // A negative sbyte keeps its two's complement bits in the byte, so a threshold of -5
            // is sent as 251.
            pack[5] = isTDS ? (byte)T1maxTDS : (byte)TmaxTHS;
            pack[6] = isTDS ? (byte)T1minTDS : (byte)TminTHS;
            pack[7] = isTDS ? (byte)T2maxTDS : HumidityMaxTHS;
            pack[8] = isTDS ? (byte)T2minTDS : HumidityMinTHS;
            // The control byte is stored only after all five flag bits have been ORed in.
            pack[4] = control;
            // The polling rate fills the low bits, loop 1's mode is shifted into bits 6 and 7, and
            // loop 2's mode into bits 4 and 5.
            pack[32] = FreqQuerySensorTypeConverter.ToByte(FreqQuerySensor);
            pack[32] |= (byte)(TrainModeTypeConverter.ToByte(_train1Mode) << 6);
            pack[32] |= (byte)(TrainModeTypeConverter.ToByte(_train2Mode) << 4);

            
            // Sent in units of 5 seconds, so the default of 5 becomes 1 and 1275 becomes 255.
            pack[34] = (byte) (TimeCtrlDataSend / 5);

            // The address, the call settings and the phone numbers are written only when the
            // converter maps TlTch to 0; otherwise bytes 2, 3, 9 to 31 and 33 stay zero.
            if (TlTchTypeConverter.ToByte(TlTch) == 0) {
                pack[2] = Addr;
                pack[3] = Tk;
                // With the defaults TryCall 5 and TimeBusyLine 3 this byte is 0x53.
                pack[9] = (byte)((TryCall << 4) + TimeBusyLine);
                pack[10] = (byte)((TimeOut << 4) + SyncLevelTypeConverter.ToByte(SyncLevel));

                // With HotTel on, bytes 11 to 30 stay zero and no numbers are sent.
                if (!HotTel) {
                    TelNumPut(pack, 11, TelNum1);
                    TelNumPut(pack, 21, TelNum2);
                }
                pack[31] = TimeBusyQust;
                pack[33] = Tk2;

            }

            // The CRC is computed over the whole array while its last byte is still zero, and then
            // written into that byte.
            pack[pack.Length - 1] = TalleTor.Crc.GetCRC8xor(pack);

            return pack;
        }

        [Browsable(false)]
        public int comSpeed { get { return cComSpeed; } }
        #endregion

        string _train1Mode = TrainModeTypeConverter._valueList[0];
        /// <summary>
        /// Режим работы ШС1
        /// </summary>
        [Category("Параметры адресных шлейфов сигнализации")]
        [DisplayName("1)   Выбор режима работы ШС1")]
        [TypeConverter(typeof(TrainModeTypeConverter))]
        [Description("Выбор режима работы шлейфа сигнализации 1")]
        public string Train1Mode {
            get { return _train1Mode; }
            set {
                _train1Mode = value;
                // Writes the field directly, so moving loop 1 to the first list entry also resets
                // loop 2 to it.
                if (_train1Mode == TrainModeTypeConverter._valueList[0]) _train2Mode = TrainModeTypeConverter._valueList[0];
            }
        }
        string _train2Mode = TrainModeTypeConverter._valueList[0];
        /// <summary>
        /// Режим работы ШС2
        /// </summary>
        [Category("Параметры адресных шлейфов сигнализации")]
        [DisplayName("2)   Выбор режима работы ШС2")]
        [TypeConverter(typeof(TrainModeTypeConverter))]
        [Description("Выбор режима работы шлейфа сигнализации 2")]
        public string Train2Mode {
            get { return _train2Mode; }
            set { 
                // While loop 1 is at the first list entry, loop 2 is held there too, so loop 1
                // must be changed before loop 2 for a new loop 2 value to stick.
                if(_train1Mode==TrainModeTypeConverter._valueList[0]) _train2Mode = TrainModeTypeConverter._valueList[0];
                else _train2Mode = value;
            }
        }

    }
    /// <summary>
    /// The mode is 0 for the serial port and 1 for the socket client; for any other value both are
    /// left null and every method falls into a case that does nothing.
    /// </summary>
    class PortWrapper
    {
        int portMode = 0;

        TalleTor.IO.Ports.ComPort CP;
        SocketClient SC;
        IWin32Window hnd;

        public PortWrapper(int portMode, System.Windows.Forms.IWin32Window hnd)
        {
            this.hnd = hnd;
            this.portMode = portMode;
            switch (this.portMode)
            {
                case 0: CP = TalleTor.IO.Ports.PortService.PortLoad();
                    break;
                // In socket mode the settings dialog is shown at construction, while serial mode
                // only loads the port.
                case 1: SC = new SocketClient();
                    PortSettings();
                    break;
                default: break;
            }
        }
        public void PortSettings()
        {
            switch (portMode)
            {
                case 0:
                    // The port is disabled before its settings dialog opens; DataSend turns it on
                    // only for the duration of a send.
                    CP.Enabled = false;
                    TalleTor.IO.Ports.PortService.PortSettings(ref CP, hnd);
                    break;
                case 1:
                    // The current address and port are saved so they are put back whenever the
                    // dialog does not return OK.
                    string ipAddress = SC.ipAddress;
                    int ipPort = SC.ipPort;
                    TalleTor.FormSettings fs = new TalleTor.FormSettings();
                    if (fs.Show(SC, hnd) != DialogResult.OK)
                    {
                        SC.ipAddress = ipAddress;
                        SC.ipPort = ipPort;
                    }
                    break;
                default: break;
            }
        }
        public void DataSend(byte[] data)
        {
            switch (portMode)
            {
                case 0:
                    // The finally block disables the port again even when DataSend throws.
                    CP.Enabled = true;
                    try
                    {
                        CP.DataSend(data);
                    }
                    finally
                    {
                        CP.Enabled = false;
                    }
                    break;
                case 1:
                    // Network frames are one byte longer than serial ones: a fixed leading byte is
                    // placed first, followed by the packet unchanged.
                    byte[] netData = new byte[data.Length + 1];
                    netData[0] = 0x3b;
                    data.CopyTo(netData, 1);
                    SC.DataSend(netData);
                    break;
                default: break;
            }
        }

        public int PortMode
        {
            get { return this.portMode; }
        }

        public int BaudRate
        {
            set
            {
                // Ignored in socket mode, where no serial port exists.
                if (portMode == 0) CP.BaudRate = value;
            }
        }


    }

    public class StaticMethods
    {
        /// <summary>
        /// Bounds are inclusive, and the input is returned unchanged, so callers cast the result
        /// back to their own narrower type.
        /// </summary>
        public static int ValueCheck(int _data, int _min, int _max)
        {
            if (_data < _min || _data > _max)
                throw new Exception("значение " + _data.ToString() + " выходит за пределы диапазона " + _min.ToString() + "..." + _max.ToString());
            return _data;
        }

        public static double ValueCheck(double _data, double _min, double _max)
        {
            // The negated form makes NaN fail the check and throw, since every comparison with NaN
            // is false.
            if (!(_data >= _min && _data <= _max))
                throw new Exception("значение " + _data.ToString() + " выходит за пределы диапазона " + _min.ToString() + "..." + _max.ToString());
            return _data;
        }

        /// <summary>
        /// Accepts only the digits 0 to 9, with the length limit counting every character.
        /// </summary>
        public static string TelCheck(string _data, int _len)
        {
            if (_data.Length > _len)
                throw new Exception("количество цифр в телефонном номере превышает" + _len.ToString());
            for (int i = 0; i < _data.Length; i++)
                if (_data[i] < '0' || _data[i] > '9') throw new Exception("символ " + _data[i].ToString() + " недопустим в телефонном номере");

            return _data;
        }

        public static string TelCheckv01(string _data, int _len)
        {
            if (_data.Length == 0) return _data;
            // Rejecting a trailing p here means the _data[i + 1] lookup inside the loop always
            // stays in range.
            if (_data[_data.Length - 1] == 'p') throw new Exception("после символа p (пауза) обязательно должна стоять величина паузы (цифра из диапазона 1..5)");
            for (int i = 0; i < _data.Length; i++)
            {
                if ((_data[i] < '0' || _data[i] > '9') && (_data[i] != 'p')) throw new Exception("символ " + _data[i].ToString() + " недопустим в телефонном номере");
                // A longer pause is written as several p groups in a row, and each pause length is
                // checked separately.
                if (_data[i] == 'p') if (_data[i + 1] < '1' || _data[i + 1] > '5') throw new Exception("величина паузы должна входить в диапазон 1..5 (если необходима длинная пауза - можно поставить несколько пауз подряд - p5p3 - соответствует паузе в 8 сек)");
            }
            // The limit counts digits and pause lengths but not the p letters, so "2p3987654"
            // counts as 8.
            if (_data.Replace("p", "").Length > _len)
                throw new Exception("количество цифр (вместе с величинами задержек) в телефонном номере превышает" + _len.ToString());
            return _data;
        }
    }

    public class PulseEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e) {
            // The boolean text, True or False, is used as the resource name to look up.
            string name = ((Boolean)e.Value).ToString();
            Bitmap b = (System.Drawing.Bitmap) Properties.Resources.ResourceManager.GetObject(name);

            b.MakeTransparent();
            e.Graphics.DrawImage(b, e.Bounds);
            // Each lookup makes a new bitmap, so it is released once drawn.
            b.Dispose();
            return;
        }
    }
}
