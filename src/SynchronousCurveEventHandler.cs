/*
 * Declares a void delegate taking an int sender number and an untyped parameter object.
 */
using System;

namespace SOLVEZA
{
    public delegate void SynchronousCurveEventHandler(int _senderNumber, Object parameter);
}
