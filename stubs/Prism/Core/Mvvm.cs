// Stand-in for Prism's Mvvm namespace (Prism is not served here): written from the calls CatiaAider makes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    /// <summary>
    /// Finds the view model of a view: one registered for it, else by name, "X.Views.NameView" →
    /// "X.ViewModels.NameViewModel" in the view's assembly.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static readonly ConcurrentDictionary<Type, Type> Registered = new();

        public static void Register(Type viewType, Type viewModelType) => Registered[viewType] = viewModelType;

        public static Type GetViewModelType(Type viewType)
        {
            if (Registered.TryGetValue(viewType, out var registered)) return registered;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
