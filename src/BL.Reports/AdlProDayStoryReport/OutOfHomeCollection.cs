/*
 * Keeps out-of-home events in an inherited List and meets IOutOfHomeCollection by passing that
 * interface's RemoveAll and AddRange straight through to the matching List methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using PostSharp.Aspects;
using PostSharp.Serialization;
using PostSharp.Extensibility;

namespace BL.Reports.AdlProDayStoryReport
{
  /// <summary>
  /// A call made through a variable of this class type reaches List directly and skips the
  /// LogAspect-marked explicit members, which only interface callers go through.
  /// </summary>
  public class OutOfHomeCollection : List<IEventDataOutOfHome>, IOutOfHomeCollection, IList<IEventDataOutOfHome>, ICollection<IEventDataOutOfHome>, IEnumerable<IEventDataOutOfHome>, IEnumerable
  {
    /// <summary>Initializes a new instance of the OutOfHomeCollection class.</summary>
    public OutOfHomeCollection()
    {
    }

    /// <inheritdoc />
    [LogAspect()]
    int IOutOfHomeCollection.RemoveAll(Predicate<IEventDataOutOfHome> match) => this.RemoveAll(match);

    /// <inheritdoc />
    [LogAspect()]
    void IOutOfHomeCollection.AddRange(IEnumerable<IEventDataOutOfHome> collection) => this.AddRange(collection);
  }
}
