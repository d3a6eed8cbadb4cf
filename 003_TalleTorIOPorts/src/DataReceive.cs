namespace TalleTor.IO.Ports
{
    //Обработчик принятых из порта данных
    public delegate void DataReceive(byte[] data);
}
