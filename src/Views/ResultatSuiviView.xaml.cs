/*
 * Builds the parcel-tracking result page entirely in code as a four-row grid: a map, a status bar
 * with a toggleable details panel drawn over it, a list of tracking events and a three-tab footer.
 * Every shown value and tap command comes from bindings against the view model that
 * ViewModelLocator auto-wires, so the page holds no data logic. The map and the event list both
 * bind to the same Tracking path. Two helpers build the footer tabs and the per-event row
 * template.
 */
using Cyribex.Controls;
using Cyribex.Services;
using Cyribex.Utility;
using Cyribex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultatSuiviView : ContentPage
    {
        private ResultatSuiviView ResultatSuiviViewPage;
        private Grid mainLayout;
        /// <summary>
        /// Its TrackingProperty is bound to Tracking, the same collection the event list shows.
        /// </summary>
        private CustomMap mapi;
        /// <summary>
        /// Image_1 and Image_2 are the icons of footer tabs 1 and 2, handed back through
        /// CreateFooterTab's out parameter; the third tab's icon is discarded.
        /// </summary>
        private Image Image_1;
        private Image Image_2;

        public ResultatSuiviView()
        {
            // Calls the private builder below, which creates the whole visual tree and assigns
            // Content.
            InitializeComponent();
        }

        private static T AppResource<T>(string key)
        {
            // A missing key or a resource of another type throws here, so every key used (such as
            // MediumFontSize as a double) must exist app-wide with that type.
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Row 0 (280 high) holds the map, row 1 the status bar and details overlays, row 2 the
        /// star-sized event list, and row 3 the footer. Children with no Grid.SetRow, the map
        /// layout and the busy indicator, fall into row 0, so the indicator is centred over the
        /// map. The negative top margins of 50 and 150 lift the two row 1 overlays up over the map.
        /// </summary>
        private void InitializeComponent()
        {
            ResultatSuiviViewPage = this;
            Title = "RESULTAT DU SUIVI";
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            mainLayout = new Grid
            {
                BackgroundColor = AppResource<Color>("CustomGray"),
                RowDefinitions =
                {
                    new RowDefinition { Height = 280 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Map
            mapi = new CustomMap { MapType = MapType.Street };
            AbsoluteLayout.SetLayoutBounds(mapi, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mapi, AbsoluteLayoutFlags.All);
            mapi.SetBinding(CustomMap.TrackingProperty, "Tracking");
            var mapLayout = new AbsoluteLayout();
            mapLayout.Children.Add(mapi);
            mainLayout.Children.Add(mapLayout);

            // Button opening the parcel details
            var openDetailLayout = new AbsoluteLayout { Margin = new Thickness(25, -50, 0, 0) };
            Grid.SetRow(openDetailLayout, 1);
            openDetailLayout.SetBinding(VisualElement.IsVisibleProperty, "IsOpenClientDetail", BindingMode.TwoWay);
            var openDetailGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 300 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var moreInfoTap = new TapGestureRecognizer();
            moreInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, "Grid_MoreInfo_Tapped");
            openDetailGrid.GestureRecognizers.Add(moreInfoTap);
            var openDetailStack = new StackLayout { HeightRequest = 50, Orientation = StackOrientation.Horizontal };
            openDetailStack.Children.Add(new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "information.png"
            });
            openDetailGrid.Children.Add(openDetailStack, 1, 0);
            openDetailLayout.Children.Add(openDetailGrid);
            mainLayout.Children.Add(openDetailLayout);

            // Parcel details
            var closeDetailLayout = new AbsoluteLayout { Margin = new Thickness(25, -150, 0, 0) };
            Grid.SetRow(closeDetailLayout, 1);
            closeDetailLayout.SetBinding(VisualElement.IsVisibleProperty, "IsCloseClientDetail", BindingMode.TwoWay);
            var closeDetailGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 300 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 100 }
                }
            };
            var closeInfoTap = new TapGestureRecognizer();
            closeInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, "Grid_CloseInfo_Tapped");
            closeDetailGrid.GestureRecognizers.Add(closeInfoTap);
            var closeDetailStack = new StackLayout { HeightRequest = 50, Orientation = StackOrientation.Horizontal };
            closeDetailStack.Children.Add(new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "informationDown.png"
            });
            closeDetailGrid.Children.Add(closeDetailStack, 1, 0);

            var detailGrid = new Grid
            {
                Margin = new Thickness(0, -10, 0, 0),
                BackgroundColor = AppResource<Color>("DetailYelowColor"),
                RowDefinitions =
                {
                    new RowDefinition { Height = 6 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 6 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 6 },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = 6 }
                }
            };
            detailGrid.Children.Add(new Label
            {
                FontSize = AppResource<double>("MediumFontSize"),
                Text = "Produit",
                TextColor = AppResource<Color>("WhiteColor"),
                VerticalTextAlignment = TextAlignment.End
            }, 1, 1);
            var produitLabel = new Label
            {
                Margin = new Thickness(0, -10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = AppResource<double>("MediumFontSize"),
                TextColor = AppResource<Color>("CustomBlueColor"),
                VerticalTextAlignment = TextAlignment.End
            };
            produitLabel.SetBinding(Label.TextProperty, "Produit", BindingMode.TwoWay);
            detailGrid.Children.Add(produitLabel, 1, 2);
            detailGrid.Children.Add(new Label
            {
                FontSize = AppResource<double>("MediumFontSize"),
                Text = "Poids",
                TextColor = AppResource<Color>("WhiteColor"),
                VerticalTextAlignment = TextAlignment.Start
            }, 3, 1);
            var poidsLabel = new Label
            {
                Margin = new Thickness(0, -10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = AppResource<double>("MediumFontSize"),
                TextColor = AppResource<Color>("CustomBlueColor"),
                VerticalTextAlignment = TextAlignment.Start
            };
            poidsLabel.SetBinding(Label.TextProperty, "Poids", BindingMode.TwoWay);
            detailGrid.Children.Add(poidsLabel, 3, 2);
            closeDetailGrid.Children.Add(detailGrid, 1, 1);
            closeDetailLayout.Children.Add(closeDetailGrid);
            mainLayout.Children.Add(closeDetailLayout);

            // Busy indicator
            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 60,
                Color = AppResource<Color>("CustomYelowColor")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy", BindingMode.TwoWay);
            mainLayout.Children.Add(busyIndicator);

            // Delivery code and status
            var statusGrid = new Grid
            {
                Margin = new Thickness(0, -5, 0, 0),
                BackgroundColor = AppResource<Color>("CustomBlueColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 6 },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = 8 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 3 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 3 }
                }
            };
            Grid.SetRow(statusGrid, 1);
            statusGrid.Children.Add(new Label
            {
                FontSize = AppResource<double>("SmallFontSize"),
                Text = "CODE LIVRAISON:",
                TextColor = AppResource<Color>("CustomYelowColor"),
                VerticalTextAlignment = TextAlignment.End
            }, 1, 1);
            var codeLivraisonLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = AppResource<double>("MediumFontSize"),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Start
            };
            codeLivraisonLabel.SetBinding(Label.TextProperty, "CodeLivraison", BindingMode.TwoWay);
            statusGrid.Children.Add(codeLivraisonLabel, 1, 2);
            statusGrid.Children.Add(new Label
            {
                FontSize = AppResource<double>("SmallFontSize"),
                Text = "STATUT:",
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.End
            }, 3, 1);
            var statutLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = AppResource<double>("MediumFontSize"),
                TextColor = AppResource<Color>("CustomYelowColor"),
                VerticalTextAlignment = TextAlignment.Start
            };
            statutLabel.SetBinding(Label.TextProperty, "Statut");
            statusGrid.Children.Add(statutLabel, 3, 2);
            var truckGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 6 },
                    new RowDefinition { Height = 25 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 6 },
                    new ColumnDefinition { Width = 25 },
                    new ColumnDefinition { Width = 6 }
                }
            };
            var truckStack = new StackLayout { HeightRequest = 10, Orientation = StackOrientation.Horizontal };
            truckStack.Children.Add(new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "camion.png"
            });
            truckGrid.Children.Add(truckStack, 1, 1);
            statusGrid.Children.Add(truckGrid, 4, 5, 1, 3);
            mainLayout.Children.Add(statusGrid);

            // Tracking events
            var trackingList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = AppResource<Color>("CustomGray"),
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = CreateEtatTemplate()
            };
            Grid.SetRow(trackingList, 2);
            trackingList.SetBinding(ListView.ItemsSourceProperty, "Tracking");
            mainLayout.Children.Add(trackingList);

            // Footer tabs
            var footerGrid = new Grid
            {
                BackgroundColor = AppResource<Color>("DarkGrayColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(footerGrid, 3);
            footerGrid.Children.Add(CreateFooterTab(new Thickness(0, 2, 0, 0), "Grid_Select_Tab1_Tapped", "ColorTap1", "suivi_tap.png", "SUIVI DE COLIS", out Image_1), 0, 0);
            footerGrid.Children.Add(CreateFooterTab(new Thickness(-3, 2, 0, 0), "Grid_Select_Tab2_Tapped", "ColorTap2", "tarif_tap.png", "NOS TARIFS", out Image_2), 1, 0);
            footerGrid.Children.Add(CreateFooterTab(new Thickness(-3, 2, 0, 0), "Grid_Select_Tab3_Tapped", "ColorTap3", "agence_tap.png", "AGENCES", out _), 2, 0);
            mainLayout.Children.Add(footerGrid);

            Content = mainLayout;
        }

        private static Grid CreateFooterTab(Thickness margin, string commandPath, string colorPath, string imageSource, string text, out Image image)
        {
            // Rows are a 3-high selection strip, the 30-high icon, an empty row, the 13-high label
            // and bottom padding.
            var tab = new Grid
            {
                Margin = margin,
                BackgroundColor = AppResource<Color>("GreyColor"),
                RowDefinitions =
                {
                    new RowDefinition { Height = 3 },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 0 },
                    new RowDefinition { Height = 13 },
                    new RowDefinition { Height = 3 }
                }
            };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            tab.GestureRecognizers.Add(tap);

            var selection = new Grid();
            // This child has no row set, so it fills only the 3-high top strip; its colour comes
            // from colorPath, for example ColorTap1 for the first tab, which marks the selected
            // tab.
            selection.SetBinding(VisualElement.BackgroundColorProperty, colorPath, BindingMode.TwoWay);
            tab.Children.Add(selection);

            var imageStack = new StackLayout { HeightRequest = 20, Orientation = StackOrientation.Horizontal };
            // The image is passed out so the caller can keep a reference to it.
            image = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = imageSource
            };
            imageStack.Children.Add(image);
            tab.Children.Add(imageStack, 0, 1);

            tab.Children.Add(new Label
            {
                Style = AppResource<Style>("FooterStyle"),
                Text = text
            }, 0, 3);
            return tab;
        }

        private object FindResource(string key)
        {
            // Looks up the page's own resources first and falls back to the application
            // dictionary, so a page-level entry overrides the app-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateEtatTemplate()
        {
            // The factory runs once for each cell the list creates; with RecycleElement, cells are
            // reused and only their bindings change for each tracking item.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 is a 20-wide indent, columns 1 to 3 hold date and time, the marker, and
                // state and place, and column 4 takes the remaining width.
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
