// Stand-in for MaterialDesignThemes.Wpf.PackIconKind (the icon-name enum of the MaterialDesignThemes
// package, which no registry here serves). CatiaAider.UserControls only uses it as the type of the
// Kind properties of Card, IconBtn and BtnIconContent and names no value, so it holds none.
namespace MaterialDesignThemes.Wpf;

public enum PackIconKind
{
}
