/*
 * Three ordered levels with values 10, 20 and 30, marked [Serializable].
 */
using System;

namespace Agilent.InstrDiag.Common
{
    [Serializable]
    public enum HermesLevel
    {
        Off = 10,
        Light = 20,
        Full = 30,
    }
}
