/*
 * Lets the user load the parts under the active CATIA product into a flat list, reorder it by
 * BuildLevel, and write that order back to CATIA. Loading walks the product tree, applies the same
 * reordering as the up command, and disposes the previous list's models before replacing it. Both
 * sort commands first move each group sharing ArrangeGroup plus MouldingUpper to the end of the
 * list in reverse order. They then sort a copy by BuildLevel and write it back slot by slot.
 * Writing back runs on a worker task over a snapshot, reports progress through the dispatcher, and
 * reloads the list when done.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Xaml.Mvvm;
using Prism.Commands;
using ProductStructureTypeLib;
using CatiaAider.Modules.RePartNumberModule.Models;
using CatiaAider.Modules.RePartNumberModule.Services;
namespace CatiaAider.Modules.RePartNumberModule.ViewModels;
public class ReSortViewModel : MyBindableBase
{
    #region Commands
		public DelegateCommand GetReSortModelsCommand { get; set; }
	public DelegateCommand<ObservableCollection<ReSortModel>> UpSortCommand { get; set; }
	public DelegateCommand<ObservableCollection<ReSortModel>> DownSortCommand { get; set; }
    public DelegateCommand UpdateToCatiaCommand { get; set; }
    public DelegateCommand ClearReSortModelsCommand { get; set; }
    #endregion
    #region Properties
    /// <summary>
    /// Picks the sort direction: true makes SortUp ascending and SortDown descending by BuildLevel,
    /// and false swaps them. Like the two properties below it, this is a plain auto-property with
    /// no change notification.
    /// </summary>
    public bool IsIgnoreSymmetry { get; set; } = true;
	/// <summary>
	/// When false, the write-back loop neither updates the progress bar nor sleeps.
	/// </summary>
	public bool IsUpdateToCatiaBtnAnimate { get; set; } = true;
	/// <summary>
	/// Milliseconds the write-back loop sleeps after each part when animation is on; the default 0
	/// adds no delay.
	/// </summary>
	public int SleepTime { get; set; }
	public ObservableCollection<ReSortModel> ReSortModels { get => GetProperty<ObservableCollection<ReSortModel>>(); set => SetProperty(value); }
	/// <summary>How far the update to CATIA is, 0 to 1.</summary>
	public decimal PercentOfProgressBar { get => GetProperty<decimal>(); set => SetProperty(value); }
	#endregion

	public ReSortViewModel() => InitializeCommand();

	private void SetPercentOfProgressBar(decimal percent) => PercentOfProgressBar = percent;

	#region Methods
	[SuppressMessage("Style", "IDE0051:删除未使用的私有成员", Justification = "<挂起>")]
	private void InitializeCommand()
	{
	    GetReSortModelsCommand = new DelegateCommand(ExecuteGetReSortModelsCommand);
	    // The command parameter is the collection reordered in place, which need not be
	    // ReSortModels.
	    UpSortCommand = new DelegateCommand<ObservableCollection<ReSortModel>>(g => SortUp(g));
	    DownSortCommand = new DelegateCommand<ObservableCollection<ReSortModel>>(g => SortDown(g));
        UpdateToCatiaCommand = new DelegateCommand(ExecuteUpdateToCatiaCommand);
        ClearReSortModelsCommand = new DelegateCommand(ExecuteClearReSortModelsCommand);
    }

	[SuppressMessage("Style", "IDE0051:删除未使用的私有成员", Justification = "<挂起>")]
	private static List<ReSortModel> InitializeReSortModels()
	{
	    return new List<ReSortModel>();
	}

	[SuppressMessage("Style", "IDE0051:删除未使用的私有成员", Justification = "<挂起>")]
	public override void FinalAction()
	{
	    base.FinalAction();
	    // Disposes every model still held; a list that was never loaded is null and is skipped.
	    if (ReSortModels is null)
	    {
	        return;
	    }
	    foreach (var reSortModel in ReSortModels)
	    {
	        reSortModel.Dispose();
	    }
	}
	private void ExecuteGetReSortModelsCommand()
	{
	    if (CatiaUtilities.CatProduct is not null)
	    {
	        // GetReSortModels returns the tree in post-order, which SortUp then regroups and sorts
	        // before the list is bound.
	        var reSortModels = GetReSortModels(CatiaUtilities.CatProduct);
	        var newReSortModels = new ObservableCollection<ReSortModel>();
	        foreach (var reSortModel in reSortModels)
	        {
	            newReSortModels.Add(reSortModel);
	        }
	        SortUp(newReSortModels);
	        // Old models are disposed and cleared only after the new list is built, so an
	        // exception while loading leaves the old list in place.
	        var oldReSortModels = ReSortModels;
	        if (oldReSortModels is not null)
	        {
	            foreach (var oldReSortModel in oldReSortModels)
	            {
	                oldReSortModel.Dispose();
	            }
	            oldReSortModels.Clear();
	        }
	        ReSortModels = newReSortModels;
	        MessageBox.Show("获取选中零件中");
	    }
	}

	private void SortUp(ObservableCollection<ReSortModel> models)
	{
	    List<ReSortModel> buildLevelModels;
	    GroupBy(models);
	    ReCalculateBuildLevel(out buildLevelModels, models);
	    if (IsIgnoreSymmetry)
	    {
	        SelectionSort(buildLevelModels, SortOrder.Ascending);
	    }
	    else
	    {
	        SelectionSort(buildLevelModels, SortOrder.Descending);
	    }
	    // The copy holds the same items as models, so writing by index replaces every slot without
	    // changing the count.
	    for (var index = 0; index < buildLevelModels.Count; index++)
	    {
	        models[index] = buildLevelModels[index];
	    }
	}
	private void GroupBy(ObservableCollection<ReSortModel> models)
	{
	    // Items whose two fields concatenate to null or empty stay where they are, and groups come
	    // out in order of their first member. Example: [A(g), X, B(g)] becomes [X] after removal,
	    // then [X, B, A].
	    var groups = models
	        .Where(x => !string.IsNullOrEmpty(x.ArrangeGroup + x.MouldingUpper))
	        .GroupBy(x => x.ArrangeGroup + x.MouldingUpper)
	        .ToList();
	    foreach (var group in groups)
	    {
	        // Pushing each group member and then popping them all reverses the group's order.
	        var stack = group.Aggregate(new Stack<ReSortModel>(), (q, d) => { q.Push(d); return q; });
	        var reversedModels = new List<ReSortModel>();
	        while (stack.Count > default(int))
	        {
	            reversedModels.Add(stack.Pop());
	        }
	        foreach (var item in group)
	        {
	            models.Remove(item);
	        }
	        foreach (var item in reversedModels)
	        {
	            models.Add(item);
	        }
	    }
	}
	/// <summary>
	/// Copies the collection into a List in its current order; BuildLevel values are not changed
	/// here.
	/// </summary>
	private void ReCalculateBuildLevel(out List<ReSortModel> buildLevelModels, ObservableCollection<ReSortModel> models)
	{
	    buildLevelModels = new List<ReSortModel>();
	    foreach (var model in models)
	    {
	        buildLevelModels.Add(model);
	    }
	}
	private void SortDown(ObservableCollection<ReSortModel> models)
	{
	    List<ReSortModel> buildLevelModels;
	    GroupBy(models);
	    ReCalculateBuildLevel(out buildLevelModels, models);
	    // The opposite of SortUp: descending BuildLevel when IsIgnoreSymmetry is true, else ascending.
	    if (IsIgnoreSymmetry)
	    {
	        InsertionSort(buildLevelModels, SortOrder.Descending);
	    }
	    else
	    {
	        InsertionSort(buildLevelModels, SortOrder.Ascending);
	    }
	    for (var index = 0; index < buildLevelModels.Count; index++)
	    {
	        models[index] = buildLevelModels[index];
	    }
	}

	private void ExecuteUpdateToCatiaCommand()
	{
	    // A null list makes the lifted comparison false, so nothing runs.
	    if (CatiaUtilities.CatProduct is not null && ReSortModels?.Count > default(int))
	    {
	        // This snapshot keeps the worker loop unaffected if the bound collection is cleared or
	        // replaced meanwhile.
	        var reSortModels = ReSortModels.ToList();
	        _ = Task.Factory.StartNew(() =>
	        {
	            GetCatAttributesValueToNew(reSortModels);
	            // Reloads the list on the UI thread, which owns the bound collection, after the
	            // progress loop ends.
	            Application.Current.Dispatcher.Invoke(ExecuteGetReSortModelsCommand);
	        });
	    }

	    void GetCatAttributesValueToNew(List<ReSortModel> models)
	    {
	        var index = 1m;
	        foreach (var model in models)
	        {
	            // The parts are put back in CATIA in the list's order, so each parent's children end up in it.
	            model.MoveToEndOfParent();
	            if (IsUpdateToCatiaBtnAnimate)
	            {
	                // Decimal division gives the fraction done; with 4 models the bar reads 0.25,
	                // 0.5, 0.75 and then 1.
	                var percent = index / models.Count;
	                // Invoke blocks the worker until the UI thread has set the property.
	                Application.Current.Dispatcher.Invoke(() => SetPercentOfProgressBar(percent));
	                ++index;
	                Thread.Sleep(SleepTime);
	            }
	        }
	    }
	}

	private static List<ReSortModel> GetReSortModels(Product rootProduct)
	{
	    List<ReSortModel> reSortModels = new();
	    // The root gets level 0 and is not added itself; its direct children get level 1.
	    AddChildren(rootProduct, 0);
	    return reSortModels;
	    void AddChildren(Product parentProduct, int level)
	    {
	        var products = parentProduct.Products;
	        // CATIA collections are indexed from 1, so the loop runs up to Count inclusive.
	        for (var index = 1; index <= products.Count; index++)
	        {
	            var childProduct = products.Item(index);
	            // Recursing before the Add puts every part's descendants ahead of it. For example,
	            // a root with A (holding A1) and B yields A1 at level 2, then A at level 1, then B
	            // at level 1.
	            AddChildren(childProduct, level + 1);
	            reSortModels.Add(new ReSortModel(childProduct, level + 1));
	        }
	    }
	}
	private void ExecuteClearReSortModelsCommand()
	{
	    var reSortModels = ReSortModels;
	    if (reSortModels is not null)
	    {
	        // An existing list is emptied in place, so bindings keep the same instance.
	        reSortModels.Clear();
	        return;
	    }
	    ReSortModels = new ObservableCollection<ReSortModel>();
	}

	#region Sort
	private enum SortOrder
	{
	    Ascending,
	    Descending
	}
	/// <summary>
	/// For each position i, scans the rest of the list for the lowest (ascending) or highest
	/// (descending) BuildLevel; the strict comparison keeps the first of equal values. Example,
	/// ascending [2, 1, 1]: i=0 swaps in index 1, giving [1, 2, 1], and i=1 swaps in index 2,
	/// giving [1, 1, 2].
	/// </summary>
	private static void SelectionSort<T>(List<T> models, SortOrder sortOrder) where T : ReSortModel
	{
	    var count = models.Count;
	    for (var i = default(int); i < count; i++)
	    {
	        var selectedIndex = i;
	        for (var j = i + 1; j < count; j++)
	        {
	            int left, right;
	            (left, right) = sortOrder switch
	            {
	                SortOrder.Ascending => (models[j].BuildLevel, models[selectedIndex].BuildLevel),
	                SortOrder.Descending => (models[selectedIndex].BuildLevel, models[j].BuildLevel),
	            };
	            if (left < right)
	            {
	                selectedIndex = j;
	            }
	        }
	        // Swapping a far element forward can reorder items with equal BuildLevel. For example,
	        // ascending [2a, 2b, 1] becomes [1, 2b, 2a].
	        if (i != selectedIndex)
	        {
	            var first = models[i];
	            var second = models[selectedIndex];
	            (models[i], models[selectedIndex]) = (second, first);
	        }
	    }
	}
	/// <summary>
	/// Shifts each earlier item one slot right while it belongs after current, then drops current
	/// into the gap. The strict comparison stops at equal levels, so equal items keep their order.
	/// </summary>
	private static void InsertionSort<T>(List<T> models, SortOrder sortOrder) where T : ReSortModel
	{
	    var count = models.Count;
	    for (var i = 1; i < count; i++)
	    {
	        var current = models[i];
	        var j = i - 1;
	        while (j >= 0)
	        {
	            int left, right;
	            (left, right) = sortOrder switch
	            {
	                SortOrder.Ascending => (models[j].BuildLevel, current.BuildLevel),
	                SortOrder.Descending => (current.BuildLevel, models[j].BuildLevel),
	            };
	            // Ascending shifts while current is smaller than models[j]; descending shifts
	            // while current is larger.
	            if (right < left)
	            {
	                models[j + 1] = models[j];
	                j--;
	            }
	            else
	            {
	                break;
	            }
	        }
	        // j + 1 is the gap; if the loop ran past the start, j is -1 and current goes to index
	        // 0.
	        models[j + 1] = current;
	    }
	}
	#endregion
	#endregion
}
