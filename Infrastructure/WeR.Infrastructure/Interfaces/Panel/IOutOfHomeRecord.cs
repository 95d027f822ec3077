/*
 * A time span whose end, unlike its start, may be null.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    public interface IOutOfHomeRecord
    {
        DateTime Started { get; set; }
        DateTime? Ended { get; set; }
    }
}
