using System.Collections.Generic;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Xunit;

namespace CatiaAider.Tests.Xaml;

public class PrismTests
{
    private class Owner : BindableBase
    {
        private bool _enabled;
        public bool Enabled { get => _enabled; set => SetProperty(ref _enabled, value); }
    }

    [Fact]
    public void Command_can_execute_follows_its_condition_and_reports_changes()
    {
        var owner = new Owner();
        int runs = 0, changes = 0;
        var command = new DelegateCommand(() => runs++).ObservesCanExecute(() => owner.Enabled);
        command.CanExecuteChanged += (_, _) => changes++;

        Assert.False(command.CanExecute(null));
        owner.Enabled = true;
        Assert.True(command.CanExecute(null));
        Assert.Equal(1, changes);

        var typed = new DelegateCommand<string>(s => runs += s.Length, s => s == "ab");
        Assert.False(typed.CanExecute("x"));
        typed.Execute((object)"ab");
        Assert.Equal(2, runs);
    }

    [Fact]
    public void Event_reaches_subscribers_until_they_unsubscribe()
    {
        var aggregator = new EventAggregator();
        var got = new List<string>();
        var token = aggregator.GetEvent<PubSubEvent<string>>().Subscribe(got.Add, ThreadOption.PublisherThread);

        aggregator.GetEvent<PubSubEvent<string>>().Publish("a");
        token.Unsubscribe();
        aggregator.GetEvent<PubSubEvent<string>>().Publish("b");

        Assert.Equal(new[] { "a" }, got);
    }
}
