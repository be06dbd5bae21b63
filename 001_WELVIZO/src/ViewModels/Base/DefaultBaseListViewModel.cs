/*
 * List view model whose displayed items are the source items themselves: TDataModel fills both
 * type slots, and the change set is ItemsSource connected with no transform.
 */
using System;
using WELVIZO.Model;
using WELVIZO.Services.Rest;

namespace WELVIZO.ViewModels.Base
{
    public abstract class DefaultBaseListViewModel<TInitParams, TDataModel> : AbstractBaseListViewModel<TInitParams, TDataModel, TDataModel>
    where TInitParams : class
    {
        public DefaultBaseListViewModel(IRestService restService) : base(restService)
        {
        }

        protected override IObservable<DynamicData.IChangeSet<TDataModel>> GetObservableChangeSet()
        {
            return ItemsSource.Connect();
        }
    }
}
