using System;

namespace prj1.utils
{
    /// <summary>An error the library raises with a message for the user and, where given, a code.</summary>
    public class MyException : Exception
    {
        public int HataKodu;

        public MyException(string mesaj) : base(mesaj)
        {
        }

        public MyException(string mesaj, int hataKodu) : base(mesaj)
        {
            HataKodu = hataKodu;
        }
    }

    /// <summary>Input that fails a check before it is saved.</summary>
    public class MyValidationException : Exception
    {
        public MyValidationException(string mesaj) : base(mesaj)
        {
        }
    }
}
