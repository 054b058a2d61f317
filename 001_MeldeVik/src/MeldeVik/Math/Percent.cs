/*
 * Rounds part divided by num times 100; 1 of 3 gives 33.
 */
using System;

namespace MeldeVik.Math
{
    public static class Percent
    {
        public static int IsWhatPercentOf(double part, long num)
        {
            return (int)System.Math.Round((part / num) * 100);
        }
    }
}
