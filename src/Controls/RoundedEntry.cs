/*
 * An Entry with three extra bindable properties: border colour, border width and corner radius.
 * This class only stores them and draws nothing, so they have an effect only where a renderer
 * reads them.
 */
using Xamarin.Forms;

namespace Cyribex.Controls
{
    /// <summary>
    /// An entry with a rounded border; the platform renderer draws the border from these values.
    /// </summary>
    public class RoundedEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedEntry), Color.Default);

        /// <summary>
        /// The defaults are Color.Default, 0 and 0, and a renderer sees these when a page sets none
        /// of them. BorderWidth holds whole numbers only, while CornerRadius takes fractions.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(RoundedEntry), 0);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RoundedEntry), 0d);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
