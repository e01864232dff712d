/*
 * Builds the fastener count page: it loads the fastener catalogue and images, fills the material
 * and surface-treatment choices, and then loads the current project's count table. Each table row
 * is resolved against the catalogue by file name. Every save writes the same fields back, so a
 * save followed by a reload returns the same rows. The catalogue must be loaded before
 * ReloadProject runs, because rows are matched against AllFastenersList. The selection helpers set
 * the chosen fastener, length and treatment, and then raise a blanket property change so that
 * every binding refreshes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Prism.Commands;
using Prism.Events;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    /// <summary>The count page's construction, its fastener catalogue and its projects (count tables kept per project).</summary>
    public partial class BoltCountViewModel
    {
        /// <summary>
        /// Most commands run through ExcuteActionWithoutCATIA. The export goes through ExcuteAction
        /// instead, and NewProject is bound directly.
        /// </summary>
        public BoltCountViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            AddToTableCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(BoltToTable));
            RemoveSelectedCommand = new DelegateCommand<DataGrid>(grid => ExcuteActionWithoutCATIA(() => RemoveSelected(grid)));
            NewProjectCommand = new DelegateCommand<string>(NewProject);
            SelectedProjectChangedCommand = new DelegateCommand<string>(name => ExcuteActionWithoutCATIA(() => SelectedProjectChanged(name)));
            DeleteProjectCommand = new DelegateCommand<string>(name => ExcuteActionWithoutCATIA(() => DeleteProject(name)));
            SelectedFastenerChangedCommand = new DelegateCommand<FastenerInfo>(f => ExcuteActionWithoutCATIA(() => SelectedFastenerChanged(f)));
            SelectedLengthChangedCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(SelectedLengthChanged));
            ExportToExcelCommand = new DelegateCommand(() => ExcuteAction(ExportToExcel));
            OpenExampleCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(OpenExample));

            // The catalogue workbook is read from the Resources folder beside the program. This
            // list is what ReloadProject and the pickers match against.
            AllFastenersList = FastenerCatalogRow.Load(Path.Combine(GetCurrentFolder(), "Resources", "FastenerCatalog.xlsx"));
            foreach (var fastener in AllFastenersList)
            {
                // The image is found by the fastener's file name with its extension swapped for
                // .png. When no such file exists, PartImage is left as it was and the fastener is
                // still listed.
                var image = Path.Combine(GetCurrentFolder(), "Resources", "Images", Path.GetFileNameWithoutExtension(fastener.FileName) + ".png");
                if (File.Exists(image)) fastener.PartImage = new BitmapImage(new Uri(image));
                FastenersList.Add(fastener);
            }

            Materials.Add("无材料");
            // Distinct keeps the first occurrence, so the two fixed entries always lead. For
            // example, catalogue defaults "A", "", "A", "B" give the list 空, 无涂镀层, A, B.
            foreach (var treatment in new[] { "空", "无涂镀层" }.Concat(AllFastenersList.Select(f => f.Description.DefaultSurfaceTreatment))
                         .Where(t => !string.IsNullOrEmpty(t)).Distinct())
                SurfaceTreatments.Add(treatment);
            // Both choices start at index 0. Materials holds only its single fixed entry at this
            // point.
            SelectedMaterial = Materials[0];
            SelectedSurfaceTreatment = SurfaceTreatments[0];
            BoltAddCount = 1;
            // The stored project is loaded first, so the save of the final action writes back what was read.
            ReloadProject();
        }

        /// <summary>Lists the projects and shows the current one's table.</summary>
        public void ReloadProject()
        {
            ProjectNames.Clear();
            ProjectPathManager.ProjectNames.ForEach(ProjectNames.Add);
            // The selection is set before loading because the rows are read for
            // SelectedProjectName.
            SelectedProjectName = ProjectPathManager.CurrentProject;
            GridDatas.Clear();
            foreach (var row in ProjectPathManager.Load(SelectedProjectName))
            {
                // A row whose file name is no longer in the catalogue gets a bare FastenerInfo
                // carrying only that name. The row is still shown and saves back unchanged.
                var fastener = AllFastenersList.FirstOrDefault(f => f.FileName == row.FileName) ?? new FastenerInfo { FileName = row.FileName };
                GridDatas.Add(new BoltBomItem(fastener, row.Length, row.SurfaceTreatment, row.Count, row.Description,
                    row.LengthWithoutWasher, row.HaflThreadLength));
            }

            // An empty property name tells WPF bindings that every property of this view model
            // changed.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>Writes the table into the current project's file.</summary>
        public void SaveCurrentProject()
        {
            // This writes to ProjectPathManager.CurrentProject, not to SelectedProjectName. Each
            // field maps one-to-one with the BoltBomItem arguments in ReloadProject.
            ProjectPathManager.Save(ProjectPathManager.CurrentProject, GridDatas.Select(i => new ProjectRow
            {
                FileName = i.FastenerInfo.FileName,
                Length = i.Length,
                SurfaceTreatment = i.SurfaceTreatment,
                Count = i.Count,
                Description = i.Description,
                LengthWithoutWasher = i.LengthWithoutWasher,
                HaflThreadLength = i.HaflThreadLength
            }).ToList());
        }

        /// <summary>Shows the table again (row values changed in place) and keeps it in the project.</summary>
        public void GetContentForTable()
        {
            // The snapshot is taken before Clear, which would otherwise empty the source. Removing
            // and re-adding raises collection events, so the grid rebuilds rows whose values
            // changed without notification.
            var rows = GridDatas.ToList();
            GridDatas.Clear();
            rows.ForEach(GridDatas.Add);
            SaveCurrentProject();
        }

        private void UpdateObjectStatus(FastenerInfo fastener)
        {
            SelectedFastenerInfo = fastener;
            SelectedDescription = fastener.Description;
            BoltImage = fastener.PartImage;
            // The treatment is only replaced when the fastener has a default, so a fastener
            // without one keeps the user's current choice.
            if (!string.IsNullOrEmpty(fastener.Description.DefaultSurfaceTreatment)) SelectedSurfaceTreatment = fastener.Description.DefaultSurfaceTreatment;
            RaisePropertyChanged(string.Empty);
        }

        private void UpdateLengthListByFastenerInfo(FastenerInfo fastener)
        {
            SelectedFastenerInfo = fastener;
            // The length resets to the fastener's own LengthMm before the derived lengths are
            // recomputed from it.
            SelectedLength = fastener.LengthMm;
            UpdateLength();
        }

        /// <summary>The washer-free and thread lengths of the chosen fastener at the chosen length.</summary>
        private void UpdateLength()
        {
            // Nothing is chosen yet, so the derived lengths keep their previous values.
            if (SelectedFastenerInfo is null) return;
            LengthWithoutWasher = DataUtils.CalcLengthWithoutWasher(SelectedFastenerInfo, SelectedLength).ToString();
            HaflThreadLength = DataUtils.CalHalfThreadLength(SelectedFastenerInfo, SelectedLength);
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>Opens the workbook the export fills, as an example of the result.</summary>
        private void OpenExample()
        {
            // UseShellExecute lets the operating system open the .xlsx with its associated
            // application rather than trying to run it as a program.
            Process.Start(new ProcessStartInfo(Path.Combine(GetCurrentFolder(), "Resources", "articleTemplate.xlsx")) { UseShellExecute = true });
        }
    }
}
