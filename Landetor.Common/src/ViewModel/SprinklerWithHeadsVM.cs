using Landetor.Model.DTO.Core;

namespace Landetor.Common.ViewModel
{
    /// <summary>
    /// A sprinkler with the heads that fit it, as the designer's sprinkler chooser lists them.
    /// </summary>
    public class SprinklerWithHeadsVM : SprinklerVM
    {
        private SprinklersHeadsVM _availableHeads;

        public SprinklersHeadsVM AvailableHeads
        {
            get { return _availableHeads; }
            set
            {
                _availableHeads = value;
                RaisePropertyChanged(() => AvailableHeads);
            }
        }
    }

    public class SprinklersWithHeadsListVM : LandetorEditableCollection<SprinklerWithHeadsVM, Sprinkler, SprinklersWithHeadsListVM>
    {
    }
}
