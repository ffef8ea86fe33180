/*
 * A header entry with a visibility flag that can be toggled; only IsVisible raises change
 * notifications. Equality is by value across all four properties.
 */
using System;
using System.ComponentModel;

namespace PellaLix.Data.Objects
{
    public class ToggleHeader: INotifyPropertyChanged, IEquatable<ToggleHeader>
    {
        private bool isVisible = true;
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    OnPropertyChanged(nameof(IsVisible));
                }
            }
        }

        /// <summary>
        /// Not tied to IsVisible, and setting it raises no notification.
        /// </summary>
        public bool InitialVisibility { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Value is virtual, so an override supplies what Equals and GetHashCode read.
        /// </summary>
        public virtual string Value { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool Equals(ToggleHeader other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Key and Value are compared ordinally, so "a" and "A" differ. Toggling IsVisible on
            // either header makes two previously equal headers unequal.
            return IsVisible == other.IsVisible
                   && InitialVisibility == other.InitialVisibility
                   && string.Equals(Key, other.Key, StringComparison.Ordinal)
                   && string.Equals(Value, other.Value, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ToggleHeader);
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal headers hash alike. The
            // hash changes whenever any of those values changes.
            return HashCode.Combine(IsVisible, InitialVisibility, Key, Value);
        }
    }
}
