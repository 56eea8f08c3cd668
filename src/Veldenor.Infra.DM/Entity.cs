namespace Veldenor.Infra.DM
{
    #region Usings

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// Provides basic business entity functionality. It can also be used as a ViewModel wrapper if needed.
    /// </summary>
    [DataContract]
    public abstract class Entity : NotifyingObject, INotifyDataErrorInfo
    {
        private IDictionary<string, object> _oldValues;
        private Dictionary<string, IList<string>> _errors;
        private bool _isEditMode;

        /// <summary>
        /// Occurs when all changes have been applied in the edit mode.
        /// </summary>
        public event EventHandler AppliedChanges;

        /// <summary>
        /// Starts the edit mode.
        /// </summary>
        public void StartEditMode()
        {
            // Calling this again while already editing keeps the first snapshot. A nested start
            // does not move the rollback point.
            if (!_isEditMode)
            {
                _isEditMode = true;
                _oldValues.Clear();
                foreach (var propName in this.GetAllPropertyNames())
                {
                    // The snapshot stores references, so later changes inside a mutable stored
                    // object are not rolled back, only reassignments are.
                    _oldValues[propName] = this.GetValue(propName);
                }
            }
        }

        /// <summary>
        /// Applies the changes and exits the edit mode.
        /// </summary>
        public virtual void ApplyChanges()
        {
            if (_isEditMode)
            {
                _isEditMode = false;
            }

            // The event is raised even when no edit was in progress, so listeners can see it
            // without a preceding StartEditMode.
            this.OnChangesApplied();
        }

        /// <summary>
        /// Cancels the changes made by setting properties to their original values and exits the edit mode.
        /// </summary>
        public virtual void CancelChanges()
        {
            if (_isEditMode)
            {
                foreach (var propName in this.GetAllPropertyNames())
                {
                    // Each restore goes through SetValue, so a notification is raised for every
                    // property whose stored reference differs from the snapshot.
                    this.SetValue(propName, _oldValues[propName]);
                }

                _isEditMode = false;
            }
        }

        /// <summary>
        /// Gets the validation errors for a specified property or for the entire entity.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve validation errors for; or null or <see cref="F:System.String.Empty"/>, to retrieve entity-level errors. </param>
        /// <returns>
        /// The validation errors for the property or entity.
        /// </returns>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // Entity-level errors are the flattened lists of all properties. No errors are
                // stored separately for the entity itself.
                return _errors.Values.SelectMany(x => x);
            }

            // Asking for a property creates its empty list, so the returned list is live and later
            // additions appear in it.
            EnsurePropertyErrorList(propertyName);
            return _errors[propertyName];
        }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors
        {
            get
            {
                // A getter that has side effects: every read re-runs the setters of public
                // read-write properties, which clears and revalidates their errors and can raise
                // ErrorsChanged and PropertyChanged.
                this.ValidateAll();

                // Properties with an empty list count as having no errors.
                return _errors.Where(c => c.Value.Count > 0).Count() > 0;
            }
        }

        /// <summary>
        /// Occurs when the validation errors have changed for a property or for the entire entity.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Called so the child class can use its initialize routine.
        /// </summary>
        protected override void OnInit()
        {
            _errors = new Dictionary<string, IList<string>>();
            _oldValues = new Dictionary<string, object>();
        }

        /// <summary>
        /// Sets the value of a specified property in the values dictionary with validation.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property.</param>
        /// <param name="value">The value to be set in the values dictionary.</param>
        protected override void SetValue<T>(Expression<Func<T>> propertySelector, T value)
        {
            string propertyName = GetPropertyName(propertySelector);
            // This overload takes no validator, so any earlier errors for the property are dropped
            // and ErrorsChanged is raised on every set, even if the value is unchanged.
            ClearErrorFromProperty(propertyName);
            base.SetValue(propertySelector, value);
        }

        /// <summary>
        /// Sets the value of a specified property in the values dictionary with validation.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="propertySelector">An expression that selects the specified property.</param>
        /// <param name="value">The value to be set in the values dictionary.</param>
        /// <param name="validator">The custom validator.</param>
        protected virtual void SetValue<T>(Expression<Func<T>> propertySelector, T value, Func<T, IList<string>> validator)
        {
            string propertyName = GetPropertyName(propertySelector);
            // Errors are cleared before the validator runs, so the property only ever shows the
            // result of the latest value. Listeners get one ErrorsChanged for the clear and one
            // per added error.
            this.ClearErrorFromProperty(propertyName);
            if (validator != null)
            {
                IList<string> errors = validator(value);
                // A null list from the validator means no errors. The value is stored even when
                // errors are reported.
                if (errors != null)
                {
                    foreach (var error in errors)
                    {
                        this.AddErrorForProperty(propertyName, error);
                    }
                }
            }

            base.SetValue(propertySelector, value);
        }

        private void FireErrorsChanged(string propertyName)
        {
            if (this.ErrorsChanged != null)
            {
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        private void ClearErrorFromProperty(string propertyName)
        {
            EnsurePropertyErrorList(propertyName);
            this._errors[propertyName].Clear();
            this.FireErrorsChanged(propertyName);
        }

        private void AddErrorForProperty(string propertyName, string error)
        {
            EnsurePropertyErrorList(propertyName);
            this._errors[propertyName].Add(error);
            this.FireErrorsChanged(propertyName);
        }

        private void EnsurePropertyErrorList(string propertyName)
        {
            if (!_errors.ContainsKey(propertyName))
            {
                // Lists are created lazily on first access, so _errors holds an entry for every
                // property that was ever set or queried.
                _errors[propertyName] = new List<string>();
            }
        }

        private void ValidateAll()
        {
            var properties = this.GetAllPublicProperties();
            
            foreach (var property in properties)
            {
                // Only properties missing from the edit snapshot are reassigned. Names captured by
                // StartEditMode are skipped, including after the edit has ended, because the
                // snapshot is only cleared on the next start.
                if (!_oldValues.ContainsKey(property.Name))
                {
                    var value = property.GetValue(this, null);
                    // Setting a property to its own current value makes its setter run again, so
                    // any validator passed to SetValue is applied to the current value.
                    property.SetValue(this, value, null);
                }
            }
        }

        private IEnumerable<PropertyInfo> GetAllPublicProperties()
        {
            var properties = new List<PropertyInfo>();

            var props = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var propertyInfo in props)
            {
                // Both accessors must be public. GetGetMethod(false) and GetSetMethod(false)
                // return null for non-public accessors, so read-only or privately settable
                // properties are excluded.
                if (propertyInfo.CanWrite && propertyInfo.CanRead)
                {
                    MethodInfo getMethodInfo = propertyInfo.GetGetMethod(false);
                    MethodInfo setMethodInfo = propertyInfo.GetSetMethod(false);
                    if (getMethodInfo != null && setMethodInfo != null)
                    {
                        properties.Add(propertyInfo);
                    }
                }
            }

            return properties;
        }

        private void OnChangesApplied()
        {
            EventHandler appliedChanges = this.AppliedChanges;
            if (appliedChanges != null)
            {
                appliedChanges(this, new EventArgs());
            }
        }
    }
}
