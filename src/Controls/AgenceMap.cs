using System.Collections.Generic;
using Cyribex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Cyribex.Controls
{
    /// <summary>
    /// A map showing offices and the user's own position; the platform renderer draws them.
    /// </summary>
    public class AgenceMap : Map
    {
        public static readonly BindableProperty AgencesProperty =
            BindableProperty.Create(nameof(Agences), typeof(IEnumerable<GpsAgence>), typeof(AgenceMap));

        public IEnumerable<GpsAgence> Agences
        {
            get => (IEnumerable<GpsAgence>)GetValue(AgencesProperty);
            set => SetValue(AgencesProperty, value);
        }
    }
}
