/*
 * Defines an exception type with only a parameterless constructor.
 */
using System;

namespace MeldeVik.Jaws
{
    class JawsNotFoundException : System.Exception
    {
        #region Konstruktorok

        public JawsNotFoundException() 
        { 
        }        

        #endregion
    }
}
