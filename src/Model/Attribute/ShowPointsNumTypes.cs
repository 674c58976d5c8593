/*
 * Defines ShowPointsNumTypes, with Normal as 0 and Extraction as 1.
 */
using System;

namespace SOLVEZA.Model.Attribute
{
    public enum ShowPointsNumTypes
    {
        Normal = 0,
        Extraction = 1,
    }
}
