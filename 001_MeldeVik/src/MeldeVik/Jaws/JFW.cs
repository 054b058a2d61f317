/*
 * A static wrapper around three functions of the native jfwapi.dll library: speak text, stop
 * speech and run a named script. The static constructor probes the library once by speaking an
 * empty string, and Enabled records whether that worked. While Enabled is false, every public call
 * does nothing. Once enabled, a false return from a native call raises JawsNotFoundException.
 */
using System;
using System.Runtime.InteropServices;

namespace MeldeVik.Jaws
{
    public static class JFW
    {
        [DllImport("jfwapi.dll", CharSet = CharSet.Auto)]
        private static extern bool JFWRunScript([MarshalAs(UnmanagedType.LPStr)] string ScriptName);
        [DllImport("jfwapi.dll", CharSet = CharSet.Auto)]
        private static extern bool JFWSayString([MarshalAs(UnmanagedType.LPStr)] string Text, bool Interrupt);
        [DllImport("jfwapi.dll")]
        private static extern bool JFWStopSpeech();

        /// <summary>
        /// Set by Check during type initialization, but it is publicly writable, so callers can
        /// switch speech off or force it on.
        /// </summary>
        public static bool Enabled { get; set; }

        /// <summary>
        /// Passed as the interrupt flag on every Say call and shared by all callers.
        /// </summary>
        public static bool Interrupt = true;

        static JFW()
        {
            Init();
        }

        private static void Init()
        {
            Enabled = Check();
        }

        public static bool Check()
        {
            try
            {
                // Only a missing DLL or entry point is turned into false. Any other exception
                // escapes the static constructor as a TypeInitializationException.
                return JFWSayString("", false);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        public static void Say(string Text)
        {
            if (Enabled)
            {
                if (!JFWSayString(Text, Interrupt))
                {
                    throw new JawsNotFoundException();
                }
            }
        }

        public static void Say(int Num)
        {
            Say(Convert.ToString(Num));
        }

        public static void Say(bool Boolean)
        {
            Say(Convert.ToString(Boolean));
        }

        public static void Stop()
        {
            if (Enabled)
            {
                if (!JFWStopSpeech())
                {
                    throw new JawsNotFoundException();
                }
            }
        }

        public static void Script(string ScriptName)
        {
            if (Enabled)
            {
                if (!JFWRunScript(ScriptName))
                {
                    throw new JawsNotFoundException();
                }
            }
        }
    }
}
