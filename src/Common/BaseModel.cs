using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DorraLio.Common
{
    /// <summary>
    /// Base of the models and BOs the pages bind to: raises PropertyChanged when a property really changes.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value in its backing field and notifies the bindings of the calling property.
        /// </summary>
        /// <returns><c>true</c> if the value changed.</returns>
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return false;
            backingField = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Notifies the bindings that the named property changed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
