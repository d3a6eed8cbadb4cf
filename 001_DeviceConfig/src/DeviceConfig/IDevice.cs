namespace DeviceConfig
{
    /// <summary>
    /// A device configuration that can encode itself into a packet and report the serial speed to
    /// send it at.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Функция формирует массив байт с данными для передачи в прибор
        /// </summary>
        /// <returns>Массив байт формата прибора</returns>
        byte[] PacketEncode();

        /// <summary>
        /// Baud rate for the serial line.
        /// </summary>
        int comSpeed { get; }
    }
}
