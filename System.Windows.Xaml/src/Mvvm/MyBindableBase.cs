/*
 * Serves as the base for view models: it adds to Prism's BindableBase a dictionary-backed property
 * store keyed by the calling property's name, the IDataErrorInfo members, wrappers that run user
 * actions with exception capture, and static events for enabling or disabling views. The action
 * wrappers bracket the work with the application's StartCommand and EndCommand, log any exception
 * under a tick timestamp, show it in a popup and bump a shared counter. Services are looked up
 * through Global.CurrentServiceProvider each time they are used.
 */
using Microsoft.Extensions.DependencyInjection;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Xaml.Service;
using System.Windows.Xaml.Using;


namespace System.Windows.Xaml.Mvvm
{
    public abstract class MyBindableBase : BindableBase, IDataErrorInfo
    {

        #region 构造
        /// <summary>
        /// The "final constructor": the container runs it once, right after it has built the view
        /// model (see AppContainer).
        /// </summary>
        public virtual void FinalAction()
        {
        }

        public MyBindableBase()
        {
        }

        public MyBindableBase(IEventAggregator eventAggregator) => this.EventAggregator = eventAggregator;
        #endregion

        #region 属性
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Error => this._errorInfo;
        private string _errorInfo = null;

        /// <summary>
        /// Returns null for any property name, which WPF's IDataErrorInfo support reads as no error
        /// for that property.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return null;
            }
        }

        public string ViewName { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Reads true until a value is first set, because true is passed to GetProperty as the
        /// default.
        /// </summary>
        public bool IsViewEnabled { get => GetProperty(true); set => SetProperty(value); }

        /// <summary>The view this view model is shown in, when its view sets it.</summary>
        public FrameworkElement View { get; set; }

        /// <summary>The program's container.</summary>
        public IContainerProvider Container => Global.CurrentServiceProvider?.GetService<IContainerProvider>();

        protected IContainerProvider _container => Container;
        #endregion

        #region 属性存取
        /// <summary>
        /// Backs GetProperty and SetProperty; values are stored as object, so reading a name with a
        /// different T than the one it was stored with throws InvalidCastException.
        /// </summary>
        private readonly Dictionary<string, object> _values = new();

        /// <summary>SetProperty under a shorter name.</summary>
        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) =>
            SetProperty(ref storage, value, propertyName);

        /// <summary>The value stored for the calling property, or default until one is set.</summary>
        protected T GetProperty<T>([CallerMemberName] string propertyName = null) =>
            GetProperty(default(T), propertyName);

        /// <summary>The value stored for the calling property, or defaultValue until one is set.</summary>
        protected T GetProperty<T>(T defaultValue, [CallerMemberName] string propertyName = null) =>
            _values.TryGetValue(propertyName, out var value) ? (T)value : defaultValue;

        /// <summary>The current value of another property, e.g. GetProperty(() => SomeCommand).</summary>
        protected T GetProperty<T>(Expression<Func<T>> property) => property.Compile()();

        /// <summary>Stores the value for the calling property and raises PropertyChanged if it changed.</summary>
        protected bool SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // A name not yet in the dictionary always counts as a change: setting IsViewEnabled to
            // true the first time stores it and raises PropertyChanged, even though the getter
            // already returned true.
            if (_values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value)) return false;
            _values[propertyName] = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region 引用CATIA
        #region CATI_API

        [DllImport(@"EX\CATIAVersionControl\DataTransform.dll", CallingConvention = CallingConvention.Cdecl)]
        [System.Security.SecurityCritical]
        [System.Security.SuppressUnmanagedCodeSecurity]
        private extern static int GetCatiaRealse(IntPtr accountPtr, ref IntPtr resultPtr);

        /// <summary>
        /// The BStr out parameter is marshalled into a managed string, and the marshaller frees the
        /// native BSTR after copying it.
        /// </summary>
        [DllImport(@"EX\CATIAVersionControl\CatInterop.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetParentProductIndex(
           int code, [MarshalAs(UnmanagedType.BStr)] out string message);
        #endregion
        #region Methodss
        public bool IsValidated()
        {
            return true;
        }

        public void ExecuteWithCatia(Action action)
        {
            ExcuteAction(action);
            MyLogger.IncreaseCountNumber += 1;
        }

        private void OnActionSucceeded()
        {

        }

        public void ExcuteAction(Action action)
        {
            // Opens the command before the try, so if StartCommand throws, the action never runs
            // and EndCommand is not called.
            Global.CurrentInst.StartCommand(this.ViewName);

            try
            {
                // A null action is skipped but still counts as a success, so OnActionSucceeded
                // runs.
                action?.Invoke();
                this.OnActionSucceeded();
            }

            catch (Exception ex)
            {
                // The exception is handled here and not rethrown, so callers never see it; the one
                // tick value ties the popup text to the log entry.
                this.HandleException(ex, Global.CurrentServiceProvider.GetService<ILogService>(),
                       DateTime.Now.Ticks);

            }

            finally
            {

                // Runs whether or not the action threw, so each StartCommand that returned is
                // paired with an EndCommand.
                Global.CurrentInst.EndCommand();
            }
            // Reached only when nothing escapes the try, which here means unless HandleException
            // itself throws.
            MyLogger.IncreaseCountNumber += 1;

        }

        /// <summary>
        /// Same capture and counting as ExcuteAction, but without opening or closing a command
        /// around the action.
        /// </summary>
        public void ExcuteActionWithoutCATIA(Action action)
        {
            try
            {
                action?.Invoke();
                this.OnActionSucceeded();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, Global.CurrentServiceProvider.GetService<ILogService>(),
                        DateTime.Now.Ticks);

            }
            MyLogger.IncreaseCountNumber += 1;
        }

        private void HandleException(Exception exception, ILogService logService, long timeStamp)
        {
            MyLogger.LogException(exception, timeStamp);
            // The popup shows the timestamp, a notice that the problem was captured automatically
            // along with a contact name, and then the exception message.
            string notificationString =
                "时间戳：" + timeStamp.ToString() + "\n问题已自动捕获\n请尽快联系Tom.Lee\n" + exception.Message;
            PopupWindowMessage popupWindowMessage = new PopupWindowMessage() { NotificationBody = notificationString };
            Global.CurrentServiceProvider.GetService<IPopupService>().CreatePopUpWindow(popupWindowMessage);

        }
        #endregion

        #region 事件
        #region 按钮Disable事件

        /// <summary>
        /// Static, so one subscriber list is shared by every view model, and handlers stay
        /// referenced until they unsubscribe.
        /// </summary>
        public static event EventHandler<MyEventArgs> ViewDisEnableEvent;
        /// <summary>
        /// MyEventArgs(string vN, bool bE = true, long uI = 0)
        /// </summary>
        public void OnViewDisEnableEvent(MyEventArgs args)
        {
            // Raises the event with this view model as sender, so handlers can tell which view
            // model raised it.
            ViewDisEnableEvent?.Invoke(this, args);
        }

        //button Enable事件
        public static event EventHandler<MyEventArgs> ViewEnableEvent;
        /// <summary>
        /// MyEventArgs(string vN, bool bE = true, long uI = 0)
        /// </summary>
        public void OnViewEnableEvent(MyEventArgs args)
        {
            ViewEnableEvent?.Invoke(this, args);
        }
        #endregion
        #endregion
        #endregion
    }

}
