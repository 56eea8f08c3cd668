namespace Veldenor.Infra.DM
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// The base class to bring basic functionalities to most classes.
    /// </summary>
    [DataContract]
    public abstract class NotifyingObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds every property value by name. It is created in Init and never serialized itself,
        /// so only the properties marked on subclasses travel through the data contract.
        /// </summary>
        private IDictionary<string, object> _values;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingObject"/> class.
        /// </summary>
        protected NotifyingObject()
        {
            Init();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when the object is deserialized.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializing(StreamingContext c)
        {
            // The data contract serializer does not run constructors, so without this the
            // dictionaries would be null when deserialized members are set. It must run before any
            // member is assigned, which is why it hooks OnDeserializing rather than
            // OnDeserialized.
            this.Init();
        }

        /// <summary>
        /// Initializes the specified property in the values dictionary with a default value if it is absent.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property.</param>
        protected virtual void InitProperty<T>(Expression<Func<T>> propertySelector)
        {
            var propertyName = this.GetPropertyName(propertySelector);
            // A missing key writes default of T and raises a notification; a stored value stays.
            if (!_values.ContainsKey(propertyName))
            {
                this.SetValue(propertyName, default(T));
            }
        }

        /// <summary>
        /// Sets the value of the specified property in the values dictionary.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property.</param>
        /// <param name="value">The value to be set in the values dictionary.</param>
        protected virtual void SetValue<T>(Expression<Func<T>> propertySelector, T value)
        {
            var propertyName = this.GetPropertyName(propertySelector);
            // The first write of a property always stores and notifies, even when the value equals
            // default of T, so the name then appears in GetAllPropertyNames.
            if (!_values.ContainsKey(propertyName) || 
                !EqualityComparer<T>.Default.Equals(this.GetValue(propertySelector), value))
            {
                this.SetValue(propertyName, value);
            }
        }

        /// <summary>
        /// Sets the value of the specified property in the values dictionary.
        /// </summary>
        /// <param name="propertyName">The name of the property to be set.</param>
        /// <param name="value">The value to be set in the values dictionary.</param>
        protected virtual void SetValue(string propertyName, object value)
        {
            // The object comparison uses reference equality, while the generic overload compares
            // with EqualityComparer of T before reaching this method. A change notification is
            // raised only when a value is stored.
            if (!_values.ContainsKey(propertyName) || _values[propertyName] != value)
            {
                _values[propertyName] = value;
                this.NotifyPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Gets the value of a specified property  in the values dictionary.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property</param>
        /// <returns>
        /// The retrieved value
        /// </returns>
        protected T GetValue<T>(Expression<Func<T>> propertySelector)
        {
            var propertyName = this.GetPropertyName(propertySelector);
            object value;
            if (_values.TryGetValue(propertyName, out value))
            {
                // Throws InvalidCastException if the stored object is not a T, for example after
                // an untyped SetValue with another type under the same name.
                return (T)value;
            }

            return default(T);
        }

        /// <summary>
        /// Gets the value of a specified property  in the values dictionary.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>
        /// The retrieved value
        /// </returns>
        protected object GetValue(string propertyName)
        {
            object value;

            return _values.TryGetValue(propertyName, out value) ? value : default(object);
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> propertyChanged if needed.
        /// </summary>
        /// <typeparam name="T">The type of the containing property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property</param>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertySelector)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null invocation.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                var propertyName = this.GetPropertyName(propertySelector);
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> propertyChanged if needed.
        /// </summary>
        /// <param name="propertyName">The name of the containing property.</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets the name of the selected property using its <see cref="LambdaExpression"/> instance.
        /// </summary>
        /// <param name="expression">An expresion that selects the property.</param>
        /// <returns>The selected property's name</returns>
        protected string GetPropertyName(LambdaExpression expression)
        {
            // Only a plain member access such as () => Name is accepted. A lambda whose body is a
            // conversion or a method call throws here.
            var body = expression.Body as MemberExpression;
            if (body == null)
            {
                throw new InvalidOperationException();
            }

            return body.Member.Name;
        }

        /// <summary>
        /// Returns a list of all property names in the underlying values dictionary.
        /// </summary>
        /// <returns>The list of properties names</returns>
        protected IEnumerable<string> GetAllPropertyNames()
        {
            // Returns a copy, so callers may call SetValue while iterating without changing the
            // enumerated collection.
            return new List<string>(_values.Keys);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            _values = new Dictionary<string, object>();
            // Called from the base constructor, so an override runs before the subclass
            // constructor body and its field initializers have not yet been seen by its own
            // constructor logic. Overrides should only create their own state here.
            this.OnInit();
        }

        #region Abstract members

        /// <summary>
        /// called so the child class can use its initialize routine.
        /// </summary>
        protected abstract void OnInit();

        #endregion
    }
}
