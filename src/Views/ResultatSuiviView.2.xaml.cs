using Cyribex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
        
namespace Cyribex.Views
{        
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResultatSuiviView : ContentPage
	{
		public ResultatSuiviView ()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Looks in the page's own resources first, then the application's; a key missing from both
		/// makes the application indexer throw KeyNotFoundException, so each style key used below
		/// must exist somewhere.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// Each tracking event becomes one ViewCell: date over time in column 1, marker in column
		/// 2, status over location in column 3.
		/// </summary>
		private DataTemplate CreateEtatTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid();
				// Row 0 is a fixed 5-unit spacer above every event, so content starts in row 1.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// Column 0 is a fixed 20-unit left indent and the trailing star column absorbs the
				// remaining width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var dateLabel = new Label
				{
					FontSize = (double)FindResource("MediumFontSize"),
					TextColor = (Color)FindResource("CustomBlueColor")
				};
				dateLabel.SetBinding(Label.TextProperty, "date_etat_affichage");
				Grid.SetRow(dateLabel, 1);
				Grid.SetColumn(dateLabel, 1);
				grid.Children.Add(dateLabel);

				var timeLabel = new Label
				{
					Margin = new Thickness(0, -10, 0, 0),
					FontSize = (double)FindResource("SmallFontSize"),
					HorizontalOptions = LayoutOptions.Center,
					TextColor = (Color)FindResource("CustomBlueColor")
				};
				timeLabel.SetBinding(Label.TextProperty, "time_etat");
				Grid.SetRow(timeLabel, 2);
				Grid.SetColumn(timeLabel, 1);
				grid.Children.Add(timeLabel);

				var markerLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = (double)FindResource("MediumFontSize"),
					Text = "o",
					TextColor = (Color)FindResource("CustomBlueColor")
				};
				Grid.SetRow(markerLabel, 1);
				Grid.SetColumn(markerLabel, 2);
				grid.Children.Add(markerLabel);

				var etatLabel = new Label
				{
					BackgroundColor = (Color)FindResource("CustomBlueColor"),
					FontSize = 14,
					TextColor = (Color)FindResource("CustomYelowColor"),
					VerticalOptions = LayoutOptions.Center
				};
				etatLabel.SetBinding(Label.TextProperty, "etat");
				Grid.SetRow(etatLabel, 1);
				Grid.SetColumn(etatLabel, 3);
				grid.Children.Add(etatLabel);

				var lieuLabel = new Label
				{
					Margin = new Thickness(0, -5, 0, 0),
					FontSize = (double)FindResource("XSmallFontSize"),
					TextColor = (Color)FindResource("CustomBlueColor")
				};
				lieuLabel.SetBinding(Label.TextProperty, "lieu");
				Grid.SetRow(lieuLabel, 2);
				Grid.SetColumn(lieuLabel, 3);
				grid.Children.Add(lieuLabel);

				return new ViewCell { View = grid };
			});
		}
	}
}
