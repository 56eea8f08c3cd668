/*
 * Maps model types to view model types and resolves view models through a Caliburn.Micro
 * SimpleContainer. Register must run for a model type before CreateViewModel can return anything
 * for it.
 */
namespace Veldenor.MyPersonalAssistant.UI.Services
{
    using System;
    using System.Collections.Generic;
    using Caliburn.Micro;

    public class ViewModelFactory<TViewModel, TModel>
        : IViewModelFactory<TViewModel, TModel>
        where TViewModel : class
    {
        private readonly SimpleContainer _container;
        /// <summary>
        /// Keyed by exact model type, so a subtype of a registered model does not match.
        /// </summary>
        private readonly IDictionary<Type, Type> _mapping;

        public ViewModelFactory(SimpleContainer container)
        {
            _container = container;
            _mapping = new Dictionary<Type, Type>();
        }

        public TViewModel CreateViewModel(Type modelType)
        {
            if (_mapping.ContainsKey(modelType))
            {
                var viewModelType = _mapping[modelType];
                // The null key asks the container for its default instance. The as cast yields
                // null if the result is not a TViewModel.
                return _container.GetInstance(viewModelType, null) as TViewModel;
            }

            // Unregistered model types give null rather than throwing, so callers must check the
            // result.
            return null;
        }

        public void Register<TChildModel, TChildViewModel>()
            where TChildModel : TModel
            where TChildViewModel : TViewModel
        {
            // Dictionary.Add throws if the same model type is registered twice.
            _mapping.Add(typeof (TChildModel), typeof(TChildViewModel));
        }
    }
}
