using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CatiaAider.Modules.PrdOpModule.Models;
using Prism.Commands;
using Prism.Events;
using System.Windows.Xaml.Mvvm;
using static CatiaAider.Modules.PrdOpModule.Models.ToleranceZoneKeyModel;

namespace CatiaAider.Modules.PrdOpModule.ViewModels
{
    /// <summary>
    /// 产品操作: the lists of the product-operate page, the 45° cut, the flat key catalogue with its
    /// diagram and the tolerance keyboards with their deviation query.
    /// </summary>
    public class ProductOperateViewModel : MyBindableBase
    {
        private IReadOnlyList<ToleranceKeyboardTable>? _keyboards;

        public ProductOperateViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            QueryToleranceCommand = new DelegateCommand<ToleranceZoneKeyModel>(QueryTolerance);
        }

        public ObservableCollection<ChainModel> ChainModels { get; } = new();
        public ObservableCollection<OpenStateActionItemModel> OpenStateActions { get; } = new();
        public ObservableCollection<OpenStateRotationSurfaceItemModel> OpenStateRotationSurfaces { get; } = new();
        public ObservableCollection<PartPatternNodeModel> PartPatternNodes { get; } = new();
        public ObservableCollection<RepeatPartModel> RepeatParts { get; } = new();

        public bool IsCheckWithProperty { get => GetProperty<bool>(); set => SetProperty(value); }

        public FortyFiveDegreeCutViewModel FortyFiveDegreeCut { get; } = new();

        #region 平键
        public IReadOnlyList<SunkKeyModel> SunkKeys => SunkKeyModel.Catalog;
        public KeywayGrade[] KeywayGrades { get; } = Enum.GetValues<KeywayGrade>();
        public SunkKeyModel? SelectedSunkKey { get => GetProperty<SunkKeyModel?>(); set => SetProperty(value); }
        public KeywayGrade SelectedKeywayGrade { get => GetProperty(KeywayGrade.Normal); set => SetProperty(value); }

        /// <summary>
        /// Picks the key for the shaft: the first row, in ascending width, whose range holds the
        /// diameter, skipping deprecated rows where ranges overlap.
        /// </summary>
        public double ShaftDiameter
        {
            get => GetProperty<double>();
            set
            {
                if (SetProperty(value))
                    SelectedSunkKey = SunkKeyModel.Catalog.FirstOrDefault(k => !k.IsDeprecated && k.DMin <= value && value <= k.DMax);
            }
        }
        #endregion

        #region 公差
        /// <summary>Hole zones, shaft zones, hole-basis fits, shaft-basis fits; built when first shown.</summary>
        public IReadOnlyList<ToleranceKeyboardTable> ToleranceKeyboards =>
            _keyboards ??= new[] { BuildHoleZoneTable(), BuildShaftZoneTable(), BuildHoleBaseFitTable(), BuildShaftBaseFitTable() };

        public double BasicSize { get => GetProperty(25.0); set => SetProperty(value); }
        public string ToleranceResult { get => GetProperty<string>(); set => SetProperty(value); }
        public DelegateCommand<ToleranceZoneKeyModel> QueryToleranceCommand { get; }

        /// <summary>
        /// Queries each part of the key's label that names a zone ("H7", "k6"; a fit gives both) at
        /// BasicSize. Upper-case codes are holes. A part without a grade, such as the "K" of "H7/K",
        /// is skipped.
        /// </summary>
        private void QueryTolerance(ToleranceZoneKeyModel key)
        {
            if (key?.Label == null) return;
            var text = new StringBuilder();
            foreach (var part in key.Label.Split('/'))
            {
                var match = Regex.Match(part, "^([A-Za-z]+)([0-9]+)$");
                if (!match.Success) continue;
                string code = match.Groups[1].Value;
                bool isHole = char.IsUpper(code[0]);
                text.Append(part).Append(": ");
                text.AppendLine(ToleranceQueryService.TryQuery(isHole, code, int.Parse(match.Groups[2].Value), BasicSize, out var result, out var error)
                    ? $"{(isHole ? "ES" : "es")} {ToleranceQueryService.FormatUm(result.Upper)}  {(isHole ? "EI" : "ei")} {ToleranceQueryService.FormatUm(result.Lower)}"
                    : error);
            }
            ToleranceResult = text.ToString().TrimEnd();
        }
        #endregion

        public override void FinalAction()
        {
            FortyFiveDegreeCut.FinalAction();
        }
    }
}
