using System.Collections.Generic;
using Cyribex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Cyribex.Controls
{
    /// <summary>
    /// A map showing a parcel's tracking events; the platform renderer places them through an
    /// AbstractPushpinManager.
    /// </summary>
    public class CustomMap : Map
    {
        public static readonly BindableProperty TrackingProperty =
            BindableProperty.Create(nameof(Tracking), typeof(IEnumerable<Tracking>), typeof(CustomMap));

        public IEnumerable<Tracking> Tracking
        {
            get => (IEnumerable<Tracking>)GetValue(TrackingProperty);
            set => SetValue(TrackingProperty, value);
        }
    }
}
