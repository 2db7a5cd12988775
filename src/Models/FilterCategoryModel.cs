using System.Collections.Generic;
using System.Windows.Input;
using DorraLio.Common;

namespace DorraLio.Models
{
    /// <summary>
    /// A row of the product finder: a filter group (colours, finishes, ...) with its values, or one value of a group.
    /// </summary>
    public class FilterCategoryModel : BaseModel
    {
        /// <summary>
        /// Plain storage: nothing here ties one row to another.
        /// </summary>
        private string _key;
        private string _value;
        /// <summary>
        /// A group's flag is not worked out from its values here; whoever changes a value must
        /// update its group too.
        /// </summary>
        private bool _IsSelected;
        private ICommand _SelectFilterCategory;
        /// <summary>
        /// A List does not report adds or removes: assign a new list for the view to see a changed
        /// set of values.
        /// </summary>
        private List<FilterCategoryModel> _FilterValues;

        /// <summary>
        /// The key sent to the product finder: the query parameter of a group, the facet key of a value.
        /// </summary>
        public string key { get { return _key; } set { SetProperty(ref _key, value); } }

        /// <summary>
        /// The text shown in the row.
        /// </summary>
        public string value { get { return _value; } set { SetProperty(ref _value, value); } }

        /// <summary>
        /// A value: chosen. A group: one of its values is chosen.
        /// </summary>
        public bool IsSelected { get { return _IsSelected; } set { SetProperty(ref _IsSelected, value); } }

        /// <summary>
        /// Tap on the row: opens the group, or chooses / unchooses the value.
        /// </summary>
        public ICommand SelectFilterCategory { get { return _SelectFilterCategory; } set { SetProperty(ref _SelectFilterCategory, value); } }

        /// <summary>
        /// The values of a group (null for a value).
        /// </summary>
        public List<FilterCategoryModel> FilterValues { get { return _FilterValues; } set { SetProperty(ref _FilterValues, value); } }
    }
}
