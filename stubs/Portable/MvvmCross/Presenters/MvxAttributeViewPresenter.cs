// Stand-in for MvvmCross (MvvmCross.Presenters): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);

        Task<bool> ChangePresentation(MvxPresentationHint hint);

        Task<bool> Close(IMvxViewModel viewModel);

        void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint;
    }

    public class MvxPresentationAttributeAction
    {
        public Func<Type, MvxBasePresentationAttribute, MvxViewModelRequest, Task<bool>> ShowAction { get; set; }

        public Func<IMvxViewModel, MvxBasePresentationAttribute, Task<bool>> CloseAction { get; set; }
    }

    // Hint handlers by hint type (a close hint closes its view model); Show and Close dispatch on
    // the presentation attribute of the view registered for the view model.
    public abstract class MvxAttributeViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Func<MvxPresentationHint, Task<bool>>> _hintHandlers
            = new Dictionary<Type, Func<MvxPresentationHint, Task<bool>>>();

        private IMvxViewsContainer _viewsContainer;
        private Dictionary<Type, MvxPresentationAttributeAction> _attributeTypesToActionsDictionary;

        public virtual IMvxViewsContainer ViewsContainer
        {
            get => _viewsContainer ?? (_viewsContainer = Mvx.IoCProvider.Resolve<IMvxViewsContainer>());
            set => _viewsContainer = value;
        }

        public Dictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary
        {
            get
            {
                if (_attributeTypesToActionsDictionary == null)
                {
                    _attributeTypesToActionsDictionary = new Dictionary<Type, MvxPresentationAttributeAction>();
                    RegisterAttributeTypes();
                }

                return _attributeTypesToActionsDictionary;
            }
        }

        public abstract void RegisterAttributeTypes();

        public abstract MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);

        /// <summary>
        /// This stub always returns null. MvvmCross first asks a view type that implements
        /// IMvxOverridePresentationAttribute for the attribute to use.
        /// </summary>
        public virtual MvxBasePresentationAttribute GetOverridePresentationAttribute(MvxViewModelRequest request, Type viewType) => null;

        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            var attribute = GetOverridePresentationAttribute(request, viewType)
                ?? viewType.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true).Cast<MvxBasePresentationAttribute>().FirstOrDefault()
                ?? CreatePresentationAttribute(request.ViewModelType, viewType);
            attribute.ViewType = attribute.ViewType ?? viewType;
            attribute.ViewModelType = attribute.ViewModelType ?? request.ViewModelType;
            return attribute;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var attribute = GetPresentationAttribute(request);
            return GetPresentationAttributeAction(attribute).ShowAction(attribute.ViewType, attribute, request);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var attribute = GetPresentationAttribute(new MvxViewModelInstanceRequest(viewModel));
            return GetPresentationAttributeAction(attribute).CloseAction(viewModel, attribute);
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            for (var type = hint.GetType(); type != null; type = type.BaseType)
            {
                if (_hintHandlers.TryGetValue(type, out var handler))
                {
                    return handler(hint);
                }
            }

            if (hint is MvxClosePresentationHint closeHint)
            {
                return Close(closeHint.ViewModelToClose);
            }

            return Task.FromResult(false);
        }

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint
            => _hintHandlers[typeof(THint)] = hint => action((THint)hint);

        protected MvxPresentationAttributeAction GetPresentationAttributeAction(MvxBasePresentationAttribute attribute)
        {
            // This stub also accepts an action registered for a base attribute type. MvvmCross
            // looks up only the attribute's exact type and throws KeyNotFoundException otherwise.
            for (var type = attribute.GetType(); type != null; type = type.BaseType)
            {
                if (AttributeTypesToActionsDictionary.TryGetValue(type, out var action))
                {
                    return action;
                }
            }

            throw new KeyNotFoundException("No presentation action registered for " + attribute.GetType().Name);
        }
    }
}
