/*
 * Gives ProductInfoDTOBase change notification for data binding. A private delegate field backs a
 * custom PropertyChanged event, and every raise goes through the virtual OnPropertyChanged.
 * SetProperty compares, stores, then raises through RaisePropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml.Models.Demo

{
    public partial class ProductInfoDTOBase : INotifyPropertyChanged
    {

        #region INotifyPropertyChanged
        /// <summary>
        /// Subscribers added and removed through the PropertyChanged event accessors are combined
        /// here, and the field stays null while nobody is subscribed.
        /// </summary>
        PropertyChangedEventHandler PropertyChangedHandler;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(args);
        }

        /// <summary>Stores the value and raises PropertyChanged when it differs from the stored one.</summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The default equality comparer is used, so storing 5 over 5 returns false and raises
            // nothing, and reference types compare through their Equals.
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // With no subscribers the null-conditional call does nothing, so raising on an unbound
            // object is harmless.
            PropertyChangedHandler?.Invoke(this, args);
        }


        /// <summary>
        /// Explicit accessors route subscriptions into PropertyChangedHandler, so derived types
        /// raise only through OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add => PropertyChangedHandler += value;
            remove => PropertyChangedHandler -= value;
        }

        #endregion
    }
}
