/*
 * Menu entry that names the view model type to load; each setter raises PropertyChanged so bound
 * menu views refresh.
 */
using System;
using Cyribex.Enumerations;
using Xamarin.Forms;

namespace Cyribex.Models
{
  public class MainMenuItem : BindableObject
  {

    private string _menuText;

    private MenuItemType _menuItemType;
    public MenuItemType MenuItemType
    {
      get { return _menuItemType; }
      set
      {
        _menuItemType = value;
        // Raised on every assignment, even an equal one, and the string literal must match the
        // property name for bindings to update.
        OnPropertyChanged("MenuItemType");
      }
    }

    public string MenuText
    {
      get { return _menuText; }
      set
      {
        _menuText = value;
        OnPropertyChanged("MenuText");
      }
    }

    private Type _viewModelToLoad;
    public Type ViewModelToLoad
    {
      get { return _viewModelToLoad; }
      set
      {
        _viewModelToLoad = value;
        OnPropertyChanged("ViewModelToLoad");
      }
    }
  }
}
