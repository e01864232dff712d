/*
 * Exposes drawing-generation options to a settings view by passing each property straight through
 * to an injected IAppConfig store. The class keeps no fields of its own: every getter asks the
 * store with GetProperty<T>() and every setter hands the new value to SaveProperty, so the store
 * is the only place values live. The options cover sheet naming, part-number handling, title-block
 * labels and contents, frame and title-bar dimensions, technical-region placement, view scale and
 * page layout. Two string properties carry validation attributes from the ValidatesOnDataErrors
 * namespace; the setters themselves accept any value.
 */
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using System.Windows.Xaml.ProgramConfig;

namespace CatiaAider.Modules.DrawingModule.ViewModels;

/// <summary>
/// Every property follows the same pattern, with no backing field and no caching. A read therefore
/// reflects whatever the store holds at that moment, including writes made through the same store
/// from elsewhere. When adding a setting, copy the pattern and keep the GetProperty type argument
/// equal to the property's declared type, so that reads and writes use the same type.
/// </summary>
public class DrawingSettingViewModel : MyBindableBase
{
    /// <summary>The settings store; each setting is kept under its property's name.</summary>
    private IAppConfig App { get; }

    /// <summary>
    /// The config is stored without a null check. A null argument is accepted here and only fails,
    /// with a NullReferenceException, on the first property get or set.
    /// </summary>
    public DrawingSettingViewModel(IAppConfig appConfig) => App = appConfig;

    /// <summary>
    /// Stored as its own flag. Nothing in this class clears it when
    /// IsUseSplitPartNumberAndLastIndex or IsUseTotalPartNumber is set, so any exclusivity among
    /// these options must be enforced by the view or by the code that reads them.
    /// </summary>
    public bool IsUseTotalPartNumberAndLastIndex
    {
        [MethodImpl]
        get
        {
            // Neither GetProperty nor SaveProperty is given a key in any accessor. Which stored
            // entry is used therefore depends on how the store identifies the calling member, so
            // renaming a property should be treated as possibly moving it to a different stored
            // entry.
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            // The setter saves the value and does nothing else. It makes no range check and no
            // comparison with the old value, and this class raises no change notification of its
            // own.
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Independent of IsUseTotalPartNumberAndLastIndex. Both flags can be true, or both false, at
    /// the same time.
    /// </summary>
    public bool IsUseSplitPartNumberAndLastIndex
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Stored as an int, unlike the inner-line and title-bar dimensions further down, which are
    /// strings. This class applies no lower or upper bound, so zero or negative widths are saved
    /// exactly as given.
    /// </summary>
    public int TechnicalWidth
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Paired in meaning with TechnicalWidth, but the two values are saved separately. Changing one
    /// never adjusts the other.
    /// </summary>
    public int TechnicalHeight
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A plain stored flag. This class does not tie it to TechnicalWidth, TechnicalHeight or
    /// IsTechnicalAtLeft; all of them are read and written independently.
    /// </summary>
    public bool CanViewUseTechnicalRegion
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A bool holds only two placements, left when true and the other side when false. A third
    /// position would need a different type here and in the store.
    /// </summary>
    public bool IsTechnicalAtLeft
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Stored as an int, whereas the four InnerLineDistanceToFrame values below are strings. Code
    /// that combines these distances has to convert between the two types.
    /// </summary>
    public int DistanceToInnerEdge
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Kept as text exactly as typed, and no validation attribute is attached. Any consumer must
    /// parse the value and cope with empty or non-numeric input. The same applies to the right, top
    /// and bottom values that follow.
    /// </summary>
    public string InnerLineDistanceToFrameLeftEdge
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string InnerLineDistanceToFrameRightEdge
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string InnerLineDistanceToFrameTopEdge
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string InnerLineDistanceToFrameBottomEdge
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Like TitleBarWidth, this is a string with no validation rule. An empty value or a value with
    /// units is saved unchanged.
    /// </summary>
    public string TitleBarHeight
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleBarWidth
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Fifteen TitleName properties, 1 to 15, each with its own stored entry. The numbering is only
    /// part of the name, so adding a sixteenth means writing another property in the same pattern.
    /// </summary>
    public string TitleName1
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName2
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName3
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName4
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName5
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName6
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName7
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName8
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName9
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName10
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName11
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName12
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName13
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName14
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName15
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Fifteen PropertyName properties, numbered 1 to 15 like the TitleName series. Each is saved
    /// separately, and nothing in this class keeps the two series in step.
    /// </summary>
    public string PropertyName1
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName2
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName3
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName4
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName5
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName6
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName7
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName8
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName9
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName10
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName11
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName12
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName13
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName14
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyName15
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Ten TitleContent_Global properties, 1 to 10, each stored separately. They are separate from
    /// the fifteen TitleName properties above.
    /// </summary>
    public string TitleContent1_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent2_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent3_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent4_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent5_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent6_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent7_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent8_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent9_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleContent10_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Ten TitleName_Global properties. They are distinct members from TitleName1 to TitleName10
    /// above, so editing TitleName3 does not change TitleName3_Global, and the reverse also holds.
    /// </summary>
    public string TitleName1_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName2_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName3_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName4_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName5_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName6_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName7_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName8_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName9_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string TitleName10_Global
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Three PropertyNameForDetail properties, 1 to 3, each stored as free text with no validation.
    /// </summary>
    public string PropertyNameForDetail1
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyNameForDetail2
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    public string PropertyNameForDetail3
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A stored flag. This class does not tie it to IsometricViewScale or to any other scale
    /// setting.
    /// </summary>
    public bool IsUseScaleThree
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// The rule attribute declares the bounds 0.05 and 2.0 and an error message. The scale is held
    /// as a string so that text which does not parse can still be typed and then reported as an
    /// error.
    /// </summary>
    [NumberFloatRangeRule(0.05, 2.0, "轴测图缩放比例必须是0.05~2之间的数字")]
    public string IsometricViewScale
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            // Validation is declared through the attribute, not in this setter. A string outside
            // the range is still passed to SaveProperty, so code that reads the scale should parse
            // it and expect values the rule would reject.
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// An int with no bounds applied here, so zero or negative counts are stored unchanged.
    /// </summary>
    public int AssemblyPageCount
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// Free text saved as typed. Empty strings are accepted.
    /// </summary>
    public string DetailsSheetName
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// An int with no bounds in this class. Whether it means spacing between drawings is decided by
    /// the code that reads it.
    /// </summary>
    public int DistanceOfEachDrawing
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A separate entry from IsUseTotalPartNumberAndLastIndex, even though the names are close.
    /// Setting one leaves the other unchanged.
    /// </summary>
    public bool IsUseTotalPartNumber
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// An int with no range check. Zero or a negative number is saved as given, so any code that
    /// splits part numbers by this count must handle those values.
    /// </summary>
    public int NumberOfDivideCharOfPartNumber
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<int>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A stored flag, independent of SheetNamePrefix, CustomSheetStartNumber and SheetNameSuffix.
    /// All of them keep their values whichever way this is set.
    /// </summary>
    public bool IsSheetNameIsPartNumber
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// A stored flag with no link in this class to IsSheetNameIsPartNumber.
    /// </summary>
    public bool IsViewNameWithPartNumber
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<bool>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// The prefix, CustomSheetStartNumber and the suffix are three separately stored strings.
    /// Combining them into a sheet name happens outside this class.
    /// </summary>
    public string SheetNamePrefix
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            App.SaveProperty(value);
        }
    }

    /// <summary>
    /// The number rule is given null as its argument. The start number is a string so that
    /// non-numeric text can be held and reported rather than rejected by binding.
    /// </summary>
    [NumberRule(null)]
    public string CustomSheetStartNumber
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            // As with IsometricViewScale, the rule does not stop this save. Text that is not a
            // number reaches the store.
            App.SaveProperty(value);
        }
    }

    public string SheetNameSuffix
    {
        [MethodImpl]
        get
        {
            return App.GetProperty<string>();
        }
        [MethodImpl]
        set
        {
            // Saved as typed, including an empty string.
            App.SaveProperty(value);
        }
    }

    [MethodImpl]
    public override void FinalAction()
    {

    }

    [MethodImpl]
    private void ApplySettings()
    {

    }
}
