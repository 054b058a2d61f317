using prj1.utils;

namespace DalneVio.Code
{
    /// <summary>The web's shared Genel, made once at application start (Global.asax).</summary>
    public static class WebUtils
    {
        public static Genel GenBase;
    }
}
