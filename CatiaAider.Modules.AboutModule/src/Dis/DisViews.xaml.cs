using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CatiaAider.Extensions.Ioc;
using CatiaAider.Modules.Infrastructure.Schedule.Contracts;
using Prism.Commands;

// The About page's windows. Each shows the one AboutViewModel of the program, which reaches them
// through Application.Current.Windows.
namespace CatiaAider.Modules.AboutModule.ViewModels.Dis
{
    public partial class RegisterDisView : UserControl
    {
        public RegisterDisView()
        {
            InitializeComponent();
            DataContext = App.Container.Resolve<AboutViewModel>();
        }
    }

    public partial class AccountDisView : UserControl
    {
        private int _wait;

        public AccountDisView()
        {
            InitializeComponent();
            DataContext = App.Container.Resolve<AboutViewModel>();
            // After a code request the button waits a minute before the next one.
            GoSafe.Tick += (_, _) =>
            {
                // The first tick after Start begins the minute.
                if (_wait <= 0)
                {
                    _wait = 60;
                    PhoneCodeButton.IsEnabled = false;
                }
                PhoneCodeButton.Content = --_wait > 0 ? $"{_wait} s" : "获取验证码 Get code";
                if (_wait > 0) return;
                GoSafe.Stop();
                PhoneCodeButton.IsEnabled = true;
            };
            SaveLoginInfoCommand = new DelegateCommand(() => App.Container.Resolve<ISchedulerService>().SetLogInfoAsync(true), () => ShowStartButton);
            StartButton.Command = SaveLoginInfoCommand;
            StartButton.Click += (_, _) => Window.GetWindow(this)?.Close();
        }

        /// <summary>Counts down the wait for the next phone code.</summary>
        public DispatcherTimer GoSafe { get; } = new() { Interval = TimeSpan.FromSeconds(1) };

        /// <summary>Keeps the login for the next starts (offered once the server accepted it).</summary>
        public DelegateCommand SaveLoginInfoCommand { get; }

        public bool ShowStartButton
        {
            get => StartButton.Visibility == Visibility.Visible;
            set => StartButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public partial class AboutDisView : UserControl
    {
        public AboutDisView()
        {
            InitializeComponent();
            DataContext = App.Container.Resolve<AboutViewModel>();
        }
    }

    public partial class InputMachineDisView : UserControl
    {
        public InputMachineDisView()
        {
            InitializeComponent();
            DataContext = App.Container.Resolve<AboutViewModel>();
        }

        /// <summary>Submits the licence code (AboutViewModel.FinalAction: store it, then send it).</summary>
        private void OnSubmit(object sender, RoutedEventArgs e) => ((AboutViewModel)DataContext).FinalAction();
    }
}
