/*
 * Runs the main window, which restores its saved screen position on load and writes it back on
 * close. By default it stays topmost and auto-hides at the top screen edge. When the auto-hide
 * toggle is checked, a 100 ms timer polls the cursor and slides the window up out of view or back
 * down. Minimizing hides the window behind a tray icon that restores it on a left click. Closing
 * goes through SaveAndClose, which can abort the close if a file copy fails.
 */
using CatiaAider.EarlyInterop;
using CatiaAider.Main.Common;
using CatiaAider.Main.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xaml;
using System.Windows.Xaml.ProgramConfig;
using System.Windows.Xaml.Service;
using Timer = System.Timers.Timer;

namespace CatiaAider.Main.Views
{
    /// <summary>
    /// Interaction logic for MainView_Pro_2.xaml
    /// </summary>
    public partial class MainView_Pro_2 : Window
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so CheckMousePosition
        /// marshals to the UI dispatcher.
        /// </summary>
        private Timer timerCheckMousePos = new Timer()
        {
            Interval = 100
        };
        private System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();
        private readonly WindowApplicationSettings appSettings;
        private readonly IEventAggregator eventAggregator;

        public MainView_Pro_2(IEventAggregator eventAggregator,MainViewModel mainViewModel)
        {
            this.DataContext = mainViewModel;

            InitializeComponent();

            menuToggleButton.IsChecked = false;  
            this.gridMenu.Width = 40;

            appSettings = new WindowApplicationSettings();
            this.Loaded += this.OnLoaded;
            this.btnMinimize.Click += this.OnMinimize;
            this.btnClose.Click += this.OnClose;
            // IsChecked is set before the Checked handler is attached, so Topmost has to be set
            // directly on the next line.
            this.isTopMostToggleButton.IsChecked = true;
            this.Topmost = true;
            this.isTopMostToggleButton.Checked += OnIsTopMost;
            this.isTopMostToggleButton.Click += IsTopMostToggleButton_Click;

            timerCheckMousePos.Elapsed += CheckMousePosition;
            // This Checked handler is attached before IsChecked is set, so the next line raises
            // Checked and starts the mouse timer.
            this.isAutoHiddenToggleButton.Checked += OnIsAutoHiddenToggleButton_Checked;
            this.isAutoHiddenToggleButton.IsChecked= true;
            this.isAutoHiddenToggleButton.Click += isAutoHiddenToggleButton_Click;

            notifyIcon = new System.Windows.Forms.NotifyIcon();
            this.notifyIcon.Visible = true;

            this.eventAggregator = eventAggregator;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            SaveAndClose();
        }

        private void SaveAndClose()
        {
            AppContainer.Instance.SP.GetRequiredService<IAppConfig>().SaveToFileAsync();
            // The position is truncated to whole pixels, and OnLoaded restores it on the next run.
            this.appSettings.WinLocation = new System.Drawing.Point((int)this.Left, (int)this.Top);
            this.appSettings.Save();

            string extensionFile = Path.Combine(StVar.ExtensionFolderPath + StringResolver.Decoder.rpFcYDnAIM(1434),
                StringResolver.Decoder.rpFcYDnAIM(1440));
            // The copy runs only when the built path contains the given string; otherwise the
            // window closes at once.
            if (extensionFile.Contains(StringResolver.Decoder.rpFcYDnAIM(734)))
            {
                try
                {
                    string parentFolder = Directory.GetParent(Environment.CurrentDirectory).ToString();
                    // The file is copied into the parent of the current working directory,
                    // overwriting any existing copy.
                    File.Copy(extensionFile, parentFolder + StringResolver.Decoder.rpFcYDnAIM(768), true);
                }
                catch (Exception ex)
                {
                    MessageDialog.MsgShow(StringResolver.Decoder.rpFcYDnAIM(792), ex.Message, ex.Message, "");
                    // Returning here leaves the window open after a failed copy.
                    return;
                }
            }
            Close();
        }

        private void OnMinimize(object sender, RoutedEventArgs e)
        {
            MinimizeToNotifyIcon();
        }

        private void MinimizeToNotifyIcon()
        {
            // The window is only hidden, so the tray icon's click handler can show it again.
            this.Visibility = Visibility.Hidden;
            this.notifyIcon.BalloonTipText = StringResolver.Decoder.rpFcYDnAIM(1034);
            this.notifyIcon.Text = StringResolver.Decoder.rpFcYDnAIM(1162);
            this.notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            this.notifyIcon.ShowBalloonTip(1000);
            this.notifyIcon.MouseClick += OnNotifyIconMouseClick;
        }

        private void OnNotifyIconMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left click restores the window, and only while it is hidden.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && this.Visibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Visible;
                this.Activate();
                this.Topmost = true;
            }
        }

        private void OnMouseDrag(object e, MouseButtonEventArgs mouseButtonEvtArgs)
        {
            // WPF allows DragMove only while the left button is held down.
            if (mouseButtonEvtArgs.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this);
        }

        private void IsTopMostToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Click fires after the toggle has flipped, so this reads the new state. Only
            // unchecking is handled here, because OnIsTopMost handles checking.
            if (!this.isTopMostToggleButton.IsChecked.Value)
            {
                Topmost = false;
            }
        }
        private void isAutoHiddenToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // This handler only stops the timer on uncheck; the Checked handler starts it.
            if (!this.isAutoHiddenToggleButton.IsChecked.Value)
            {
                timerCheckMousePos.Stop();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.appSettings.Reload();
            this.Left = this.appSettings.WinLocation.X;
            this.Top = this.appSettings.WinLocation.Y;
        }
        private void OnIsTopMost(object e, RoutedEventArgs e2)
        {
            Topmost = true;
        }
        private void OnIsAutoHiddenToggleButton_Checked(object e, RoutedEventArgs e2)
        {
            timerCheckMousePos.Start();
        }
        public void CheckMousePosition(object sender, EventArgs e)
        {
            try
            {
                // Invoke blocks the timer thread until the check has run on the UI thread, so any
                // exception it throws surfaces here and is logged as a warning.
                Application.Current.Dispatcher.Invoke(CheckMousePosition_Below);
            }
            catch (Exception ex)
            {
                var log = AppContainer.Instance.SP.GetRequiredService<ILogService>();
                log.Warning("鼠标检查位置 时发生错误" + ex.Message, StringResolver.Decoder.rpFcYDnAIM(1486));
            }

        }

        private void CheckMousePosition_Below()
        {
            // A window that is more than 3 pixels from both the top and left edges is left alone.
            // A window near only the left edge passes this test, but neither branch below acts on
            // it.
            if (Top > 3 && Left > 3)
            {
                return;
            }
            double mouse_X = System.Windows.Forms.Control.MousePosition.X;
            double mouse_Y = System.Windows.Forms.Control.MousePosition.Y;

            // The cursor counts as outside when it is below or beside the window; above is not
            // tested, because a docked window has the screen edge there.
            bool mouseOutside = mouse_Y > this.Top + this.Height ||
                mouse_X < this.Left || mouse_X > this.Left + this.Width;

            bool mouseOutsideTop = mouse_Y < 1 &&
                mouse_X >= this.Left && mouse_X <= this.Left + this.Width;

            // When the window is docked at the top (Top from 0 up to 3) and the cursor leaves, it
            // waits 300 ms and then slides up until only 3 pixels show; for example, an
            // ActualHeight of 400 gives Top = -397.
            if ((Top < 3 && Top >= 0 && Left > 3) && mouseOutside)
            {
                Thread.Sleep(300);
                this.Top = -this.ActualHeight + 3;
            }

            // When the cursor touches the top screen row above a hidden window, it drops to Top =
            // 1. The next tick then finds it docked and can hide it again once the cursor leaves.
            if ((Top < 0 && Left > 3) && mouseOutsideTop)
            {
                this.Top = 1;
            }
        }

    }
}
