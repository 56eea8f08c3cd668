// Stand-in for the phone part of Caliburn.Micro (not served): the phone bootstrapper, created from
// App.xaml's resources, and the storage handlers that keep view-model state across suspension.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    public abstract class PhoneBootstrapperBase
    {
        private readonly List<IStorageHandler> _storageHandlers = new List<IStorageHandler>();

        /// <summary>
        /// Starts the app's framework when App.xaml's resources are created: the frame becomes the
        /// root visual, the app configures its container, and IoC is wired to it.
        /// </summary>
        protected PhoneBootstrapperBase()
        {
            AssemblySource.Instance.Clear();
            AssemblySource.Instance.AddRange(SelectAssemblies().Distinct());

            RootFrame = new PhoneApplicationFrame();
            Application.Current.RootVisual = RootFrame;

            var phoneService = PhoneApplicationService.Current;
            phoneService.Launching += OnLaunching;
            phoneService.Activated += OnActivated;
            phoneService.Deactivated += OnDeactivated;
            phoneService.Closing += OnClose;

            Configure();
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;

            foreach (var type in AssemblySource.Instance.SelectMany(x => x.GetTypes())
                         .Where(x => typeof(IStorageHandler).IsAssignableFrom(x) && !x.IsAbstract))
            {
                var handler = (IStorageHandler)Activator.CreateInstance(type);
                handler.Configure();
                _storageHandlers.Add(handler);
            }

            phoneService.Deactivated += (s, e) => ForEachHandledViewModel((h, vm) => h.Save(vm, phoneService.State));
            phoneService.Activated += (s, e) => ForEachHandledViewModel((h, vm) => h.Restore(vm, phoneService.State));
        }

        public PhoneApplicationFrame RootFrame { get; private set; }

        protected virtual void Configure()
        {
        }

        protected virtual IEnumerable<Assembly> SelectAssemblies()
        {
            return new[] { Application.Current.GetType().Assembly };
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnLaunching(object sender, LaunchingEventArgs e)
        {
        }

        protected virtual void OnActivated(object sender, ActivatedEventArgs e)
        {
        }

        protected virtual void OnDeactivated(object sender, DeactivatedEventArgs e)
        {
        }

        protected virtual void OnClose(object sender, ClosingEventArgs e)
        {
        }

        /// <summary>
        /// The view models of the shown page and of the back stack.
        /// </summary>
        private void ForEachHandledViewModel(Action<IStorageHandler, object> action)
        {
            var pages = new[] { RootFrame.CurrentPage }.Concat(RootFrame.BackStack).Where(x => x != null);
            foreach (var viewModel in pages.Select(x => x.DataContext).Where(x => x != null))
            {
                foreach (var handler in _storageHandlers.Where(x => x.Handles(viewModel)))
                {
                    action(handler, viewModel);
                }
            }
        }
    }

    public interface IStorageHandler
    {
        void Configure();
        bool Handles(object instance);
        void Save(object instance, IDictionary<string, object> state);
        void Restore(object instance, IDictionary<string, object> state);
    }

    /// <summary>
    /// Says which properties of a T are kept, and under which id.
    /// </summary>
    public abstract class StorageHandler<T> : IStorageHandler
        where T : class
    {
        private readonly List<StorageInstruction> _instructions = new List<StorageInstruction>();
        private Func<T, object> _id = x => typeof(T).FullName;

        public abstract void Configure();

        public void Id(Expression<Func<T, object>> id)
        {
            _id = id.Compile();
        }

        public StorageInstruction Property(Expression<Func<T, object>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            var instruction = new StorageInstruction((PropertyInfo)((MemberExpression)body).Member);
            _instructions.Add(instruction);
            return instruction;
        }

        public bool Handles(object instance)
        {
            return instance is T;
        }

        public void Save(object instance, IDictionary<string, object> state)
        {
            foreach (var instruction in _instructions.Where(x => x.InPhoneStateSet))
            {
                state[Key(instance, instruction)] = instruction.Property.GetValue(instance);
            }
        }

        /// <summary>
        /// Puts the kept values back; the host calls it after the view model is activated again.
        /// </summary>
        public void Restore(object instance, IDictionary<string, object> state)
        {
            foreach (var instruction in _instructions.Where(x => x.InPhoneStateSet))
            {
                object value;
                if (state.TryGetValue(Key(instance, instruction), out value))
                {
                    instruction.Property.SetValue(instance, value);
                }
            }
        }

        private string Key(object instance, StorageInstruction instruction)
        {
            return _id((T)instance) + "." + instruction.Property.Name;
        }
    }

    public class StorageInstruction
    {
        public StorageInstruction(PropertyInfo property)
        {
            Property = property;
        }

        public PropertyInfo Property { get; private set; }

        public bool InPhoneStateSet { get; private set; }

        public StorageInstruction InPhoneState()
        {
            InPhoneStateSet = true;
            return this;
        }

        /// <summary>
        /// Kept values are always put back after the view model is activated again.
        /// </summary>
        public StorageInstruction RestoreAfterActivation()
        {
            // In this stub the call changes nothing and returns the same instruction. In
            // Caliburn.Micro, it delays restoring the property until the instance is activated.
            return this;
        }
    }
}
