/*
 * Base for map pin managers: AddTracking hands each item in turn to the subclass's
 * AddTrackingToMap, while removal is left wholly to subclasses, which all work on the CustomMap
 * given at construction.
 */
using System.Collections.Generic;
using Cyribex.Controls;
using Cyribex.Models;

namespace Cyribex.Maps
{
  public abstract class AbstractPushpinManager
  {
    protected readonly CustomMap FormsMap;

    public void AddTracking(IEnumerable<Tracking> tracking)
    {
      // A null sequence throws here, and an empty one adds nothing.
      foreach (var pin in tracking)
      {
        AddTrackingToMap(pin);
      }
    }

    public abstract void RemoveAllTracking();

    protected abstract void AddTrackingToMap(Tracking tracking);

    public abstract void RemoveTracking(IEnumerable<Tracking> removedTracking);

    protected AbstractPushpinManager(CustomMap formsMap)
    {
      FormsMap = formsMap;
    }
  }
}
