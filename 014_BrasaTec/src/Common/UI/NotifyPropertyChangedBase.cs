/*
 * Base for bindable classes: a PropertyChanged event plus helpers that store a new value and raise
 * the event only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace BrasaTec.Common.UI
{
    [Serializable()]
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name when none is passed.
        /// </summary>
        protected void RaiseEventPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //old version to be used only to modify existing code binding problems
        protected bool CheckPropertyChanged<T>(string propertyName, ref T oldValue, ref T newValue,
            bool raiseEventPropertyChanged = false)
        {
            // Two nulls count as equal and a null against a value as a change; otherwise Equals
            // decides. The new value is written back through oldValue, and the event is raised
            // only when requested.
            if (oldValue == null && newValue == null) return false;
            if (oldValue != null && newValue != null && oldValue.Equals(newValue)) return false;

            oldValue = newValue;

            if (raiseEventPropertyChanged)
            {
                RaiseEventPropertyChanged(propertyName);
            }

            return true;
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            // An empty property name returns false without storing the value.
            if (string.IsNullOrEmpty(propertyName)) return false;

            field = value;
            RaiseEventPropertyChanged(propertyName);

            return true;
        }
    }
}
