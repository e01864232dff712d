/*
 * Passes an event aggregator to MyBindableBase and overrides FinalAction with an empty body.
 */
using Prism.Events;
using System.Windows.Xaml.Mvvm;

namespace EventViewModels
{
    class EventAggregatorViewModel : MyBindableBase
    {
        public EventAggregatorViewModel(IEventAggregator e)
          : base(e) { }

        public override void FinalAction() { }
    }
}
