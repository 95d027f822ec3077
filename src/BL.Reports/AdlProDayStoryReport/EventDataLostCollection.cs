/*
 * Holds lost-event records for the day-story report in a plain List and satisfies
 * IEventDataLostCollection by forwarding that interface's RemoveAll and AddRange to the inherited
 * List methods.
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
  /// Both interface members are explicit, so LogAspect applies only when called through the
  /// interface; inside them this.RemoveAll binds to List's public method, not back to itself, and
  /// returns the removed count.
  /// </summary>
  public class EventDataLostCollection : List<IEventDataLost>, IEventDataLostCollection, IList<IEventDataLost>, ICollection<IEventDataLost>, IEnumerable<IEventDataLost>, IEnumerable
  {
    /// <summary>
    /// Initializes a new instance of the EventDataLostCollection class.
    /// </summary>
    public EventDataLostCollection()
    {
    }

    /// <inheritdoc />
    [LogAspect()]
    int IEventDataLostCollection.RemoveAll(Predicate<IEventDataLost> match) => this.RemoveAll(match);

    /// <inheritdoc />
    [LogAspect()]
    void IEventDataLostCollection.AddRange(IEnumerable<IEventDataLost> collection) => this.AddRange(collection);
  }
}
