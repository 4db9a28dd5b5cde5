/*
 * Defines an attached bindable property that, when its value changes on a view, finds a view model
 * by naming convention and makes a container-resolved instance the view's binding context. The
 * view model type name is built from the view's full type name by swapping the Views namespace
 * segment for ViewModels and appending "Model", and it is looked up in the view's own assembly.
 * Views with no matching type are left untouched.
 */
using Cyribex.Bootstrap;
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Cyribex.Utility
{
    public class ViewModelLocator
    {
        #region [Public]
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);
        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }
        #endregion

        #region [Private member]
        /// <summary>
        /// Runs on every value change, including a change back to false, because newValue is not
        /// inspected.
        /// </summary>
        static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Element view))
                return;
            Type viewType = view.GetType();
            if (viewType.FullName == null)
                return;
            // For Cyribex.Views.TarifView this gives Cyribex.ViewModels.TarifView, and the format
            // below appends "Model" to reach Cyribex.ViewModels.TarifViewModel.
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
            // Qualifying the name with the view's assembly lets Type.GetType search that assembly;
            // it returns null instead of throwing when the type is missing.
            var viewModelType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName));
            if (viewModelType == null)
            {
                return;
            }
            // The container builds the view model, so its constructor dependencies must be
            // registered there.
            var viewModel = AppContainer.Resolve(viewModelType);
            view.BindingContext = viewModel;
        }
        #endregion
    }
}
