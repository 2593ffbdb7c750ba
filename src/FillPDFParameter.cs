/*
 * Bit flags that choose options when PDF form fields are filled; None is zero, so it combines with
 * nothing.
 */
using System;

namespace Lorvomex.Common.PDFCreator
{
    [Flags]
    public enum FillPDFParameter
    {
        None = 0b_0000_0000,
        Flatten = 0b_0000_0001,
    }
}
