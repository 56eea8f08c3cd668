/*
 * Contract for building a view model from a model's runtime type once model and view model type
 * pairs are registered.
 */
namespace Veldenor.MyPersonalAssistant.UI.Services
{
    using System;

    public interface IViewModelFactory<TViewModel, TModel>
    {
        TViewModel CreateViewModel(Type modelType);
        void Register<TChildModel, TChildViewModel>()
            where TChildModel : TModel
            where TChildViewModel : TViewModel;
    }
}
