/*
 * Base for the view models here. IsBusy and Title go through SetProperty, which skips values that
 * have not changed and then raises PropertyChanged. Subclasses with hand-written setters call
 * OnPropertyChanged directly.
 */
using Garbetec.Models;
using Garbetec.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool isBusy = false;
        /// <summary>
        /// Resolved through DependencyService on every read instead of being kept in a field.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();


        public BaseViewModel()
        {
        }

        string title = string.Empty;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>
        /// When the default equality comparer finds the value unchanged, returns false and raises
        /// nothing. Otherwise stores the value, runs onChanged, then notifies under the caller's
        /// property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
                [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copied to a local so that a handler removed after the null check cannot leave a null
            // delegate to invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
