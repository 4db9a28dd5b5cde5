// Stand-in for the Xfx.Controls package (not served here): an entry with a list of suggestions.
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xfx
{
    /// <summary>
    /// Stores the suggestions and the sorting function only; unlike the package's combo box, this
    /// stub shows no suggestion list and never calls the function.
    /// </summary>
    public class XfxComboBox : Entry
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(XfxComboBox));

        public static readonly BindableProperty SortingAlgorithmProperty =
            BindableProperty.Create(nameof(SortingAlgorithm), typeof(Func<string, IEnumerable<string>, IEnumerable<string>>), typeof(XfxComboBox));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Func<string, IEnumerable<string>, IEnumerable<string>> SortingAlgorithm
        {
            get => (Func<string, IEnumerable<string>, IEnumerable<string>>)GetValue(SortingAlgorithmProperty);
            set => SetValue(SortingAlgorithmProperty, value);
        }
    }
}
