using System;

namespace TalleTor
{
    //Исключение с сообщением для пользователя
    public class UserException : Exception
    {
        public UserException(string message)
            : base(message)
        {
        }
    }
}
