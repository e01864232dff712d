using System.Windows.Xaml.EventAggregator;
using CatiaAider.Modules.BoltInsertModule.Service;
using Prism.Commands;
using Prism.Events;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    /// <summary>The hole check works on the bolt page's shared data (R) and shows the progress of a run.</summary>
    public partial class HoleCheckViewModel
    {
        public HoleCheckViewModel(IEventAggregator eventAggregator, BoltInsertViewModel boltInsertViewModel) : base(eventAggregator)
        {
            R = boltInsertViewModel;
            Settings = boltInsertViewModel.Settings;
            MiniDistanceOfHoleAndThreadHole = boltInsertViewModel.MiniDistanceOfHoleAndThreadHole;
            CheckHoleCommand = new DelegateCommand<string>(obj => ExcuteAction(() => CheckHoleAction(obj)));
            Subscription = eventAggregator?.GetEvent<BoltOrShimProgressUpdateEvent>().Subscribe(UpateProgress, ThreadOption.UIThread);
        }

        /// <summary>The bolt page's view model, whose hole and bolt lists the check fills.</summary>
        public object R { get; }

        /// <summary>Hands this page's options to the shared view model before a check.</summary>
        void UpdateProperty()
        {
            var shared = (BoltInsertViewModel)R;
            shared.IsIgnoreHiddenOnFaceSearch = IsIgnoreHiddenOnFaceSearch;
            shared.MiniDistanceOfHoleAndThreadHole = MiniDistanceOfHoleAndThreadHole;
            BoltInsertFuncHelper.MiniDistanceOfHoleEndPts = MiniDistanceOfHoleAndThreadHole;
            Settings = shared.Settings;
        }
    }
}
