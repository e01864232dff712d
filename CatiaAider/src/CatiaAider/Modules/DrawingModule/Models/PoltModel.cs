using Prism.Mvvm;

namespace CatiaAider.Modules.DrawingModule.Models;

/// <summary>A file in the plot list; Sort is its 0-based place in the print order.</summary>
public class PoltModel : BindableBase
{
    private int _sort;
    private bool _isSelected = true;

    public string File { get; set; }
    public string FileName { get; set; }
    public string Suffix { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public int Sort
    {
        get => _sort;
        set => SetProperty(ref _sort, value);
    }
}
