/*
 * Code-behind for the product operation view that adds one button to expand or collapse every card
 * at once. The flag allCardsExpanded holds the state the button last applied; each click flips it,
 * sets it on every Card found in the visual trees of the visible lists, and then refreshes the
 * button caption. Only cards present in the visual tree at the moment of the click are changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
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
            InitializeComponent();
            // Cards start expanded, so the first click collapses them.
            allCardsExpanded = true;
            UpdateAllCardsButtonText();
        }

        /// <summary>
        /// Not read back from the cards, so a card expanded or collapsed by hand does not change
        /// this flag or the caption.
        /// </summary>
        private bool allCardsExpanded;

        private void ToggleAllCardsButton_Click(object sender, RoutedEventArgs e)
        {
            allCardsExpanded = !allCardsExpanded;
            foreach (var card in GetAllVisibleCards())
            {
                card.IsExpanded = allCardsExpanded;
            }
            UpdateAllCardsButtonText();
        }

        private void PlugitContentBestFitButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TrimListToggleButton_Click(object sender, EventArgs e)
        {
        }

        private void UpdateAllCardsButtonText()
        {
            // The caption names the action the next click performs: collapse all while the cards
            // are expanded, expand all otherwise.
            ToggleAllCardsButton.Content = allCardsExpanded ? "全部折叠" : "全部展开";
        }

        /// <summary>
        /// The cards shown by the four lists; a hidden list contributes none.
        /// </summary>
        private List<Card> GetAllVisibleCards()
        {
            var cards = new List<Card>();
            foreach (var list in new[] { OpenStateActionList, OpenStateRotSurfaceList, PartPatternNodeList, repeatListBox })
            {
                // IsVisible is false when the list or any of its ancestors is hidden, so cards on
                // a hidden part of the view are left as they are.
                if (list.IsVisible)
                {
                    CollectListBoxCards(list, cards);
                }
            }
            return cards;
        }

        /// <summary>
        /// Depth-first walk that stops descending at a Card, so a card nested inside another card
        /// is never collected.
        /// </summary>
        private static void CollectListBoxCards(DependencyObject parent, List<Card> cards)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is Card card)
                {
                    cards.Add(card);
                }
                else
                {
                    CollectListBoxCards(child, cards);
                }
            }
        }
    }
}
