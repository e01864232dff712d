/*
 * Declares drawing actions chosen by string type, plus tree-removal and selection handlers that
 * work on ProductInfoDrawingDTO nodes.
 */
using CatiaAider.Modules.DrawingModule.Models;
using System.Collections.ObjectModel;

namespace CatiaAider.Modules.DrawingModule.Impl
{
    public interface IDrawingViewImpl
    {
        void DrawingAction(string drawingType);
        void GetSelectedProductProjectOrentationAction(string getOrentationType);
        /// <summary>
        /// Receives the whole tree together with the selected nodes.
        /// </summary>
        void RemoveSelectedNodesAction(ObservableCollection<ProductInfoDrawingDTO> productInfoTree,
            ObservableCollection<ProductInfoDrawingDTO> selectedTreeNodes);
        void TreeViewSelectedItemChangedAction(ProductInfoDrawingDTO obj);
    }
}
