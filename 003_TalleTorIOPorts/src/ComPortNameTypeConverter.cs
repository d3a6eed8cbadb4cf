/*
 * Gives a grid's port name cell a drop-down whose entries are read afresh from the system each
 * time they are requested.
 */
using System.ComponentModel;
using System.IO.Ports;

namespace TalleTor.IO.Ports
{
    //Список имен последовательных портов системы; имя не из списка тоже можно ввести
    public class ComPortNameTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False leaves the cell editable, so a name that is not listed, such as a virtual
            // device path, can still be typed.
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(SerialPort.GetPortNames());
        }
    }
}
