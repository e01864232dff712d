using System.Windows;

// The default styles of Card, MyTip, IconBtn, MyTog, MyTbx and BtnIconContent are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
