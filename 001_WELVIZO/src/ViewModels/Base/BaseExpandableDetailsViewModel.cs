/*
 * Base for detail screens that show a title above expandable groups of items; the non-generic
 * variant fixes the navigation data to IdNavigationData.
 */
using System.Collections.Generic;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;

namespace WELVIZO.ViewModels.Base
{
    public abstract class BaseExpandableDetailsViewModel<TNavigationData> : BaseApplicationMvxViewModel<TNavigationData>
        where TNavigationData : class
    {
        public abstract string Title { get; }

        private IEnumerable<IEnumerable<object>> _expandableItems;

        /// <summary>
        /// Each inner sequence is one expandable group; assigning raises change notification only
        /// when the value differs.
        /// </summary>
        public IEnumerable<IEnumerable<object>> ExpandableItems
        {
            get => _expandableItems;
            set => SetProperty(ref _expandableItems, value);
        }
    }

    public abstract class BaseExpandableDetailsViewModel : BaseExpandableDetailsViewModel<IdNavigationData>
    {
    }
}
