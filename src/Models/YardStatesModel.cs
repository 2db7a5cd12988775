using System.Windows.Input;
using DorraLio.Common;

namespace DorraLio.Models
{
    /// <summary>
    /// A state tab of the Locations tab ("ALL STATES" or a state that has showrooms).
    /// </summary>
    public class YardStatesModel : BaseModel
    {
        private string _StateCode, _StateName;
        private int _BottomLineHeight;
        private bool _IsSelected;
        private ICommand _StateTapped;

        public string StateCode { get => _StateCode; set => SetProperty(ref _StateCode, value); }
        public string StateName { get => _StateName; set => SetProperty(ref _StateName, value); }
        /// <summary>
        /// Independent of IsSelected: selecting a state does not change the line height, so whoever
        /// sets one has to set the other.
        /// </summary>
        public int BottomLineHeight { get => _BottomLineHeight; set => SetProperty(ref _BottomLineHeight, value); }
        public bool IsSelected { get => _IsSelected; set => SetProperty(ref _IsSelected, value); }
        public ICommand StateTapped { get => _StateTapped; set => SetProperty(ref _StateTapped, value); }
    }
}
