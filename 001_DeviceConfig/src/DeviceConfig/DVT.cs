/*
 * Holds the settings of a type-3 device, edited through a property grid, and encodes them into the
 * 10-byte packet returned by PacketEncode. SensorNumber2Change picks TDS (two temperature sensors)
 * or THS (one temperature and one humidity sensor), and the threshold properties are tagged with
 * DynamicPropertyFilter on that value. Each min/max setter passes the current value of its partner
 * to StaticMethods.ValueCheck as a bound. PacketEncode reads whichever threshold group matches the
 * chosen type and fills the other slots with 0xFF.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyGridUtils;
using TalleTor;
namespace DeviceConfig
{
	[Serializable]
	class DVT : FilterablePropertyBase, IDevice
	{
        #region IDevice Members
        /// <summary>
        /// The layout is: byte 0 is the device type, byte 1 is the payload length, bytes 2..8 are
        /// the payload and byte 9 is the CRC. Only the sensor slots change meaning between TDS and
        /// THS.
        /// </summary>
        public byte[] PacketEncode()
        {
            byte[] data = new byte[10]; //тип устройства + кол-во байт + 7 байт данных + crc

            data[0] = 3;                                                                        //тип устройства
            // This is the count of payload bytes, without the type, length and CRC bytes: 10 - 3 =
            // 7.
            data[1] = (byte)(data.Length - 3);                                              //кол-во байт: должно быть равно 7 байтам
            data[2] = WaterTypeConverter.ToByte(Water);                                             //чувствительность датчика влаги
            // TDS is chosen only when the value equals the first entry of the converter's list,
            // and any other string selects the THS layout. Negative sbyte limits keep their
            // two's-complement bits when cast to byte, so -50 is sent as 206.
            data[3] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)T1maxTDS : (byte)TmaxTHS;          //Максимум для сенсора 1
            data[4] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)T1minTDS : (byte)TminTHS;          //Минимум для сенсора 1
            // In THS mode there is no second temperature sensor, so both of its slots carry 0xFF.
            data[5] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)T2maxTDS : (byte)0xFF;          //Максимум для сенсора 2 или отсутствие первого сенсора 
            data[6] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)T2minTDS : (byte)0xFF;          //Минимум для сенсора 2 или отсутствие первого сенсора
            // The humidity slots are always filled from the THS properties, so in TDS mode they
            // are 0xFF even though the humidity values are still stored.
            data[7] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)0xFF        : HumidityMaxTHS;          //Отсутствие второго сенсора или Максимум для сенсора 2
            data[8] = (SensorNumber2Change == SensorNumber2ChangeTypeConverter._valueList[0]) ? (byte)0xFF        : HumidityMinTHS;          //Отсутствие второго сенсора или Минимум для сенсора 2
            

            // The array goes to GetCRC8xor while its last byte is still zero from allocation.
            data[data.Length - 1] = Crc.GetCRC8xor(data);                                                     //CRC

            return data;
        }

        #endregion
        #region DVT specific consts
        /// <summary>
        /// These are the outer bounds given to ValueCheck by the threshold setters. TDS and THS
        /// share the upper temperature limit but differ in the lower one.
        /// </summary>
        const sbyte cTmaxTDS = 120;                                        //Максимум температуры
        const sbyte cTminTDS = -50;                                        //Минимум температуры
        const sbyte cTmaxTHS = 120;                                        //Максимум температуры
        const sbyte cTminTHS = -35;                                        //Минимум температуры
        /// <summary>
        /// This value is exposed only through the comSpeed property.
        /// </summary>
        const int cComSpeed = 2400;                                             //скорость передачи данных по кабелю
        const byte cHumidityMaxTHS = 100;                                  //Максимум влажности
        const byte cHumidityMinTHS = 0;                                     //Минимум влажности
        #endregion

        #region Category 0:  Главные параметры
        /// <summary>
        /// The default is the first list entry, which PacketEncode treats as TDS.
        /// </summary>
        string _sensorNumber2Change = SensorNumber2ChangeTypeConverter._valueList[0];
        [CategoryAttribute("Главные параметры"), DisplayName("1)   Тип датчика"),
            TypeConverter(typeof(SensorNumber2ChangeTypeConverter)),
            DescriptionAttribute("Установка типа датчика. Возможные варианты: TDS (2 датчика температуры) или THS (1 датчик температуры и 1 датчик влажности)")]
        public string SensorNumber2Change 
        {
            get
            {
                return _sensorNumber2Change;
            }
            set
            {
                _sensorNumber2Change = value;
            }
        }
        #endregion
        #region Category 1: Датчик температуры

        #region Параметры датчика TDS
        sbyte _T1maxTDS = 30;        //максимум температуры в датчике №1
        [DynamicPropertyFilter("SensorNumber2Change", "TDS"), CategoryAttribute("Датчик TDS"),
         DisplayName("1)   Максимум датчика температуры 1"), 
        DescriptionAttribute("Верхний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        public sbyte T1maxTDS
        {
            get { return _T1maxTDS; }
            // The lower bound is the current minimum plus one. With the default minimum of 15, the
            // bounds are 16..120, so lowering the maximum below the minimum first requires
            // lowering the minimum.
            set { _T1maxTDS = (sbyte)StaticMethods.ValueCheck(value, T1minTDS + 1, cTmaxTDS); }
        }

        sbyte _T1minTDS = 15;    //минимум в датчике №1
        [DynamicPropertyFilter("SensorNumber2Change", "TDS"), CategoryAttribute("Датчик TDS"),
         DisplayName("2)   Минимум датчика температуры 1"), 
        DescriptionAttribute("Нижний порог датчика температуры 1 (C°) (диапазон -50..120)")]
        public sbyte T1minTDS
        {
            get { return _T1minTDS; }
            // The upper bound is the current maximum minus one. With the default maximum of 30,
            // the bounds are -50..29, so the order of assignment matters when both limits move.
            set
            { _T1minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T1maxTDS-1); }
        }

        sbyte _T2maxTDS = 30;        //максимум температуры в датчике №2
        [DynamicPropertyFilter("SensorNumber2Change", "TDS"), CategoryAttribute("Датчик TDS"),
         DisplayName("3)   Максимум датчика температуры 2"), 
        DescriptionAttribute("Верхний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        public sbyte T2maxTDS
        {
            get { return _T2maxTDS; }
            // Sensor 2 follows the same pairing as sensor 1, with the lower bound tied to
            // T2minTDS.
            set { _T2maxTDS = (sbyte)StaticMethods.ValueCheck(value, T2minTDS+1, cTmaxTDS); }
        }

        sbyte _T2minTDS = 15;    //минимум в датчике №2
        [DynamicPropertyFilter("SensorNumber2Change", "TDS"), CategoryAttribute("Датчик TDS"),
         DisplayName("4)   Минимум датчика температуры 2"), 
        DescriptionAttribute("Нижний порог датчика температуры 2 (C°) (диапазон -50..120)")]
        public sbyte T2minTDS
        {
            get { return _T2minTDS; }
            // The upper bound follows T2maxTDS, which keeps the pair ordered as min < max.
            set { _T2minTDS = (sbyte)StaticMethods.ValueCheck(value, cTminTDS, T2maxTDS-1); }
        }
        #endregion

        #region Параметры датчика THS
        sbyte _TmaxTHS = 30;        //максимум температуры в датчике
        [DynamicPropertyFilter("SensorNumber2Change", "THS"), CategoryAttribute("Датчик THS"),
         DisplayName("1)   Максимум датчика температуры"), 
        DescriptionAttribute("Верхний порог датчика температуры (C°) (диапазон -35..120)")]
        public sbyte TmaxTHS
        {
            get { return _TmaxTHS; }
            // The THS maximum shares the 120 ceiling but is paired with TminTHS.
            set { _TmaxTHS = (sbyte)StaticMethods.ValueCheck(value, TminTHS + 1, cTmaxTHS); }
        }

        sbyte _TminTHS = 15;    //минимум в датчике
        [DynamicPropertyFilter("SensorNumber2Change", "THS"), CategoryAttribute("Датчик THS"),
         DisplayName("2)   Минимум датчика температуры"), 
        DescriptionAttribute("Нижний порог датчика температуры (C°) (диапазон -35..120)")]
        public sbyte TminTHS
        {
            get { return _TminTHS; }
            // The floor is -35 here, not the -50 used for TDS.
            set
            { _TminTHS = (sbyte)StaticMethods.ValueCheck(value, cTminTHS, TmaxTHS - 1); }
        }
        #endregion

        #endregion

        #region Category 2:  Датчик влажности
        byte _HumidityMaxTHS = 55;        //максимум влажности в датчике №2
        [DynamicPropertyFilter("SensorNumber2Change", "THS"), CategoryAttribute("Датчик THS"),
         DisplayName("3)   Максимум датчика влажности"), 
        DescriptionAttribute("Верхний порог датчика влажности (%) (диапазон 0..100)")]
        public byte HumidityMaxTHS
        {
            get { return _HumidityMaxTHS; }
            // This setter uses byte instead of sbyte and has the same pairing: the bounds are
            // HumidityMinTHS + 1 up to 100.
            set { _HumidityMaxTHS = (byte)StaticMethods.ValueCheck(value, HumidityMinTHS + 1, cHumidityMaxTHS); }
        }

        byte _HumidityMinTHS = 35;    //минимум в датчике №2
        [DynamicPropertyFilter("SensorNumber2Change", "THS"), CategoryAttribute("Датчик THS"),
         DisplayName("4)   Минимум датчика влажности"), 
        DescriptionAttribute("Нижний порог датчика влажности (%) (диапазон 0..100)")]
        public byte HumidityMinTHS
        {
            get { return _HumidityMinTHS; }
            // With the default maximum of 55, the bounds are 0..54.
            set { _HumidityMinTHS = (byte)StaticMethods.ValueCheck(value, cHumidityMinTHS, HumidityMaxTHS - 1); }
        }
        #endregion

        #region Category 3: Прочие параметры
        /// <summary>
        /// The default is the second entry of the converter's list. WaterTypeConverter.ToByte turns
        /// the selection into packet byte 2.
        /// </summary>
        string _water = WaterTypeConverter._valueList[1];
        [CategoryAttribute("Прочие параметры"), DisplayName("1)   Чувствительность датчика влаги"),
         TypeConverter(typeof(WaterTypeConverter)),
        DescriptionAttribute("Чувствительность датчика наличия влаги")]
        public string Water 
        {
            get
            {
                return _water;
            }
            set
            {
                _water = value;
            }
        }
        #endregion

        #region IDevice Members


        /// <summary>
        /// Browsable(false) keeps the fixed 2400 line speed out of the property grid.
        /// </summary>
        [Browsable(false)]
        public int comSpeed { get { return cComSpeed; } }

        #endregion
    }
}
