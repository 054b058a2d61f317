/*
 * Plain data holder for one message with its texts, source form, level, logged flag and time.
 */
using System;

namespace prj1.utils
{
    public class Mesaj
    {
        public char tur;
        public string mesajTipi;
        public int seviye;
        public string mesaj;
        public string log_mesaj;
        public string form_name;
        public int logged;
        public DateTime zaman;
    }
}
