using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CatiaAider.Modules.PrdOpModule.Models;
using CatiaAider.Modules.PrdOpModule.Services;
using CatiaAider.UserControls;

namespace CatiaAider.Modules.PrdOpModule.Views
{
    /// <summary>
    /// ProductOperateView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductOperateView : UserControl
    {
        public ProductOperateView()
        {
            // InitializeComponent must run first, because the named XAML elements such as the
            // toggle button and the list boxes are null until it does.
            InitializeComponent();
        }

        /// <summary>
        /// Holds the state of the last toggle so that one button can switch between expanding and
        /// collapsing all cards.
        /// </summary>
        private bool allCardsExpanded;

        private void ToggleAllCardsButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PlugitContentBestFitButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TrimListToggleButton_Click(object sender, EventArgs e)
        {
        }

        private void UpdateAllCardsButtonText()
        {
        }

        private List<Card> GetAllVisibleCards()
        {
            return null;
        }

        /// <summary>
        /// The caller supplies the target list, so cards gathered from several parents add up in
        /// one list.
        /// </summary>
        private static void CollectListBoxCards(DependencyObject parent, List<Card> cards)
        {
        }
    }
}
