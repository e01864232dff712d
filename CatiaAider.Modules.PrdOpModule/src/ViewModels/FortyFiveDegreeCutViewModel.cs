/*
 * A view model for a 45-degree cut tool that exposes two commands, each of which shows a message
 * and then opens its own assist window without blocking. It also holds bindable state: a depth
 * text, a status text, animation flags and a reverse-cut availability flag. Of these, only
 * StatusText and CanReverseCut raise change notification. IsValidDouble and SetStatus are small
 * helpers for parsing input and updating the status bar.
 */
using CatiaAider.Modules.PrdOpModule.CatiaWindow;
using CatiaInterop.Shared;
using INFITF;
using MECMOD;
using Prism.Commands;
using SPATypeLib;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Xaml.Mvvm;
using Vanara.PInvoke;

namespace CatiaAider.Modules.PrdOpModule.ViewModels
{
    /// <summary>
    /// 创建等于45度角的切开区域
    /// </summary>
    public class FortyFiveDegreeCutViewModel : MyBindableBase
    {
        public FortyFiveDegreeCutViewModel()
        {
            // Each command is bound to a parameterless private handler, so any command parameter
            // from the view is ignored.
            ExecuteCutCommand = new DelegateCommand(ExecuteCutAction);
            ReverseCutCommand = new DelegateCommand(ExecuteReverseCut);
        }

        string _CutDepthText;
        public string CutDepthText
        {
            get { return _CutDepthText; }
            set { _CutDepthText = value; }
        }

        /// <summary>
        /// 状态栏文本
        /// </summary>
        string _StatusText;
        public string StatusText
        {
            get { return _StatusText; }
            set { _StatusText = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Both animation flags start as true, and their setters raise no change notification.
        /// </summary>
        bool _IsCutAnimate = true;

        public bool IsCutAnimate
        {
            get { return _IsCutAnimate; }
            set { _IsCutAnimate = value; }
        }

        bool _IsReverseAnimate = true;

        public bool IsReverseAnimate
        {
            get { return _IsReverseAnimate; }
            set { _IsReverseAnimate = value; }
        }

        bool _CanReverseCut = true;

        public bool CanReverseCut
        {
            get { return _CanReverseCut; }
            set { _CanReverseCut = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// 执行切开
        /// </summary>
        public DelegateCommand ExecuteCutCommand { get; }
        /// <summary>
        /// 执行反切
        /// </summary>
        public DelegateCommand ReverseCutCommand { get; }

        /// <summary>
        /// 执行45度切开
        /// </summary>
        private void ExecuteCutAction()
        {

            MsgWrapper.Show("执行45度切开");

            FortyFiveDegreeCutAssistWindow fortyFiveDegreeCutAssistWin = new FortyFiveDegreeCutAssistWindow();
            // Show is non-modeless-blocking (it returns at once), so the command ends while the
            // window stays open, and each invocation creates a new window.
            fortyFiveDegreeCutAssistWin.Show();
        }



        /// <summary>
        /// 执行45度反切
        /// </summary>
        private void ExecuteReverseCut()
        {
            MsgWrapper.Show("执行45度反切");

            FortyFiveDegreeReverseCutAssistWindow fortyFiveDegreeReverseCutAssistWin = new FortyFiveDegreeReverseCutAssistWindow();
            // Only the reverse-cut window is explicitly centered on screen.
            fortyFiveDegreeReverseCutAssistWin.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            fortyFiveDegreeReverseCutAssistWin.Show();


        }

        /// <summary>
        /// 验证文本是否数值
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        static bool IsValidDouble(string inputText, out double value)
        {
            // InvariantCulture with NumberStyles.Float expects a '.' decimal separator, so "2.5"
            // gives 2.5, while "2,5" returns false and leaves value at 0.
            var isDouble = double.TryParse(inputText, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

            return isDouble;
        }

        /// <summary>
        /// 设置状态文本
        /// </summary>
        /// <param name="status">文本</param>
        private void SetStatus(string status)
        {
            // Going through the property raises PropertyChanged, so the bound status bar
            // refreshes.
            this.StatusText = status;

        }





        /// <summary>
        /// This override only writes a debug trace line.
        /// </summary>
        public override void FinalAction()
        {
            Debug.WriteLine("41");

        }



    }
}
