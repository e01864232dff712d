/*
 * Keeps a list of drawing files and prints the selected CATIA drawings to PDF. The list is filled
 * from an Excel sheet when the object is built, or from a file/folder dialog. Rows can be moved up
 * or down by changing each row's Sort value, and printing follows Sort, not list position.
 * Printing opens each selected .CATDrawing in CATIA and prints it to a file under the user's
 * profile folder. The output is moved into a "不要删" subfolder, and DwgPolt passes that run's PDFs
 * to an Excel helper. PoltDrawings is the shared state; it is changed from background tasks and
 * from the commands.
 */
using CatiaAider.Extensions;
using CatiaAider.Modules.DrawingModule.Models;
using DRAFTINGITF;
using INFITF;
using MECMOD;
using MiniExcelLibs;
using Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.ProgramConfig;
using File = System.IO.File;

namespace CatiaAider.Modules.DrawingModule.ViewModels;

public partial class DrawingPoltViewModel : MyBindableBase
{
	#region Command

	/// <summary>
	/// ReadDrawingsCommand loads files from the dialog; the constructor wires every command below
	/// to a method or lambda.
	/// </summary>
	public DelegateCommand ReadDrawingsCommand { get; set; }

	public DelegateCommand<ObservableCollection<PoltModel>> UpSortCommand { get; set; }

	public DelegateCommand<ObservableCollection<PoltModel>> DownSortCommand { get; set; }

	public DelegateCommand PoltCommand { get; set; }

	public DelegateCommand DwgPoltCommand { get; set; }

	public DelegateCommand<IList> RemoveSelectedDrawingsCommand { get; set; }

	public DelegateCommand MergePdfCommand { get; set; }

	public DelegateCommand AddFileToListCommand { get; set; }

	public DelegateCommand ClearListCommand { get; set; }

	#endregion Command

	#region Property

	public string SubProgressBarTitle { get => GetProperty<string>(); set => SetProperty(value); }

	public int SubProgressBarMax { get => GetProperty<int>(); set => SetProperty(value); }

	public int SubProgressBarValue { get => GetProperty<int>(); set => SetProperty(value); }

	/// <summary>
	/// A plain auto-property with no change notification. MergePdfCommand flips it, and DwgPolt
	/// reads it both while printing and when showing the final message.
	/// </summary>
	public bool IsMergePdf { get; set; } = true;//是否合并成pdf

	public bool IsPoltBtnAnimate { get; set; } = true;

	public bool IsDwgPoltBtnAnimate { get; set; } = true;

	#region 列表

	/// <summary>
	/// Holds one PoltModel per file. Rows are matched by their File path when one is added or
	/// removed. Print order comes from each model's Sort value.
	/// </summary>
	public ObservableCollection<PoltModel> PoltDrawings { get; set; }

	#endregion 列表

	#endregion Property

	#region Method

	/// <summary>
	/// 检查CATIA中的PrintPDF路径是否存在
	/// </summary>
	private void CheckPrintPDFPath()
	{
		//文件内的路径
		string prtFile = Globals.Application.SystemConfiguration.GetInstallPathEx("Printing");

		// If CATIA's configured "Printing" install path already exists, nothing is changed.
		if (Directory.Exists(prtFile))
		{
			return;//存在就返回
		}

		string defFile = @"C:\CATIA_R14_R";

		if (Directory.Exists(defFile)) //修改路径
		{
			// Points CATIA's "Printing" install path at the fallback folder, but only when that
			// folder exists; otherwise a message is shown.
			Globals.Application.SystemConfiguration.SetInstallPathEx("Printing", defFile);
		}
		else
		{
			this.ShowMsg("加载CATIA默认的PrintPDF路径时发生错误!" + defFile);
		}
	}

	/// <summary>
	/// 加载Excel
	/// </summary>
	private void LoadExcel()
	{
		var path = this.App.GetValue("ExportPdf");//EXCEL路径

		// With no configured Excel file, the list is left as it is.
		if (!File.Exists(path))
		{
			return;
		}

		PoltDrawings.Clear();//先清空,防止重复加载(DOWN缓存)

		// Only the first worksheet is read.
		var sheet = MiniExcel.GetSheetNames(path).First();//第一个Sheet

		// 读取Excel
		var pdfFiles = MiniExcel.Query(path, startCell: "A2", sheetName: sheet);//从第二行开始读(避开标题)

		// Count walks the whole query, so an empty sheet ends loading here after the list has
		// already been cleared.
		var count = pdfFiles.Count();

		if (count < 1) return;//无数据

		//逐个添加为模型数据
		for (int i = 0; i < count; i++)
		{
			var pdfFile = pdfFiles.ElementAt(i);

			var model = new PoltModel();

			#region 具体属性赋值

			// Header-less rows name their columns A, B, …; the file is in column A. An empty cell gives
			// null. File.Exists(null) is false, so that row is skipped.
			string file = pdfFile.A?.ToString();

			if (!File.Exists(file))
			{
				continue;//没有该文件,忽略
			}

			model.File = file.GetValue();

			model.FileName = Path.GetFileNameWithoutExtension(file);

			model.Suffix = Path.GetExtension(file); ;

			// The comparison is exact and case-sensitive, so only ".CATDrawing" rows start
			// selected. Rows with other extensions are listed but unselected.
			model.IsSelected = model.Suffix == ".CATDrawing";

			#endregion 具体属性赋值

			PoltDrawings.Add(model);
		}
	}

	#region 命令

	/// <summary>
	/// 选择文件并加载(当选择的文件里含目录时,递归进目录搜索)
	/// </summary>
	private void ReadDrawings()
	{
		//选择工程图或其所在目录
		var paths = this.DialogMulOpenPath("选择工程图或者其父目录", "CATDrawing;Any Drawing;Slide Format");

		if (paths.IsNull())
		{
			return;
		}

		// The rest runs on a background task, so the dialog returns at once and PoltDrawings fills
		// afterwards.
		Task.Factory.StartNew(() =>
		{
			// Each dialog pick replaces the whole list instead of adding to it.
			ClearListCommand.Execute();

			paths.ForEach(path =>
			{
				if (path.IsNull())
				{
					return;
				}

				#region 具体属性赋值

				if (Directory.Exists(path))//遍历目录
				{
					// Folders are searched recursively, and only files whose extension is
					// .CATDrawing (in any letter case) are taken.
					var files = Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).
												Where(file => Path.GetExtension(file).Equals(".CATDrawing", StringComparison.OrdinalIgnoreCase)).
												Select(s => s.GetValue());//只加载具体的扩展名

					foreach (var file in files)
					{
						// Removing an existing row with the same path before adding it again means
						// a file picked twice ends up once, at the end of the list.
						var model = PoltDrawings.FirstOrDefault(p => p.File == file);

						if (model.IsNotNull())
						{
							PoltDrawings.Remove(model);//先干掉
						}

						model = new PoltModel();

						model.File = file;

						model.FileName = Path.GetFileNameWithoutExtension(model.File);

						model.Suffix = Path.GetExtension(model.File);

						model.IsSelected = true;

						PoltDrawings.Add(model);
					}

					return;
				}

				// A picked file is added whatever its extension; the dialog's filter is the only
				// check.
				if (!File.Exists(path))//单文件
				{
					return;
				}

				#region 具体属性赋值

				var assm = PoltDrawings.FirstOrDefault(p => p.File == path.GetValue());

				if (assm.IsNotNull())
				{
					PoltDrawings.Remove(assm);//先干掉
				}

				var submodel = new PoltModel();

				submodel.File = path.GetValue();

				submodel.FileName = Path.GetFileNameWithoutExtension(path);

				submodel.Suffix = Path.GetExtension(path);

				submodel.IsSelected = true;

				PoltDrawings.Add(submodel);

				#endregion 具体属性赋值

				#endregion 具体属性赋值
			});
		});
	}

	/// <summary>
	///列表上移指定序号的文档
	/// </summary>
	/// <param name="e"></param>
	private void UpSort(ObservableCollection<PoltModel> e)
	{
		//序号不为0,才执行上移操作
		for (int i = 1; i < PoltDrawings.Count; i++)
		{
			// Swaps Sort values with the row whose Sort is one lower. For example, a selected Sort
			// 3 becomes 2 and the old 2 becomes 3. List positions stay the same.
			if (PoltDrawings[i].Sort == e.First().Sort
				&& PoltDrawings[i].Sort != 0)
			{
				//当前选中排序值-1
				int upSort = PoltDrawings[i].Sort - 1;

				//上一个序号的索引.
				int upIndex = PoltDrawings.IndexOf(PoltDrawings
					.First(e => e.Sort == upSort));

				//上一个排序值+1
				PoltDrawings[upIndex].Sort = PoltDrawings[upIndex].Sort + 1;

				//当前选中排序值-1
				PoltDrawings[i].Sort = PoltDrawings[i].Sort - 1;
			}
		}
	}

	/// <summary>
	/// 列表下移指定序号的文档
	/// </summary>
	/// <param name="e"></param>
	private void DownSort(ObservableCollection<PoltModel> e)
	{
		//序号小于数量,才执行下移操作
		for (int i = 0; i < PoltDrawings.Count; i++)
		{
			if (PoltDrawings[i].Sort == e.First().Sort)
			{
				// The last Sort value is taken as Count-1. With 5 rows, Sort 3 moves to 4, while
				// Sort 4 returns here.
				if (!(PoltDrawings.Count >= PoltDrawings[i].Sort + 2))
				{
					return;//下移临界点
				}

				//当前选中排序值+1
				int downSort = PoltDrawings[i].Sort + 1;

				//下一个序号的索引.
				int downIndex = PoltDrawings.IndexOf(PoltDrawings.First(e => e.Sort == downSort));

				//下一个排序值-1
				PoltDrawings[downIndex].Sort = PoltDrawings[downIndex].Sort - 1;

				//当前选中排序值+1
				PoltDrawings[i].Sort = PoltDrawings[i].Sort + 1;
			}
		}
	}

	/// <summary>
	/// 批量打印父零件的工程图
	/// </summary>
	private void Polt()
	{
		// If the user declines the prompt, nothing is printed.
		if (this.IsTrue("未添加工程图，是否通过当前打开的文档读取并打印零件的工程图?"))
		{
			//拿到列表里的模型开始打印.
			Task.Factory.StartNew(() =>
			{
				var count = 0;

				// Files of the active CATIA product are appended to the existing list, not put in
				// its place.
				foreach (var file in CatiaHelper.GetActiveProductFiles())
				{
					PoltDrawings.Add(new PoltModel()
					{
						File = file,

						FileName = Path.GetFileNameWithoutExtension(file),

						Suffix = Path.GetExtension(file),
					});
				}

				#region 具体属性赋值

				this.ShowSubProgressBar("清理", "清理");

				count = PoltDrawings.Count;

				// A snapshot taken in Sort order, so changes to the list during printing don't
				// affect this run.
				var ordered = PoltDrawings.OrderBy(p => p.Sort).ToList();//上移/下移排好的顺序

				for (int i = 0; i < count; i++)
				{
					var model = ordered[i];

					if (model.File.IsFileNotExist())
					{
						continue;
					}

					//仅选中的图纸才执行打印
					if (!model.IsSelected)
					{
						continue;
					}

					// The progress value is the index in the ordered snapshot, which also counts
					// rows that were skipped.
					SubProgressBarValue = i;
					SubProgressBarMax = count;
					SubProgressBarTitle = model.FileName;

					#region 具体属性赋值

					var file = model.File;

					// Case-sensitive, like LoadExcel: ".catdrawing" is skipped here.
					if (Path.GetExtension(file) != ".CATDrawing")
					{
						continue;//不是工程图
					}

					this.Documents.Open(file);

					#region 具体属性赋值

					// Documents.Open makes the opened drawing the active document, so its print
					// settings are read from ActiveDocument.
					var documents = Globals.Application.ActiveDocument as DrawingDocument;

					var printDatas = documents.DwgDocumentationData.Print;

					// 打印选项的属性
					printDatas.DestinationFile = $@"C:\Users\{Environment.UserName}";

					printDatas.ScaleType = CatXPSPrintScale.catXPSPrintScaleVector;

					printDatas.PaperOrientation = CatPaperOrientation.catPaperOrientationLandscape;

					// The printed file appears as DestinationFile plus ".pdf", which is the path
					// the move below reads.
					printDatas.PrintInFile();

					Thread.Sleep(200);//给出CATIA响应时间

					// The folder is created on every pass; CreateDirectory does nothing if it
					// already exists.
					Directory.CreateDirectory($@"{printDatas.DestinationFile}\不要删");//第一次打印时还没有该目录

					File.Delete($@"{printDatas.DestinationFile}\不要删\{model.FileName}.pdf");//删除打印出问题的文件

					File.Delete($@"{printDatas.DestinationFile}\不要删\{Port.AssemblyName}.pdf");

					// The target was deleted first because this File.Move overload throws if the
					// destination already exists.
					File.Move($@"{printDatas.DestinationFile}.pdf", $@"{printDatas.DestinationFile}\不要删\{model.FileName}.pdf");

					#endregion 具体属性赋值

					#endregion 具体属性赋值

					// Every open document is closed after each drawing, before the next one is
					// opened.
					this.Documents.CloseAll();
				}

				#endregion 具体属性赋值
			});
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Counters for the final message. Done pages go up only for sheets printed to PDF, and the
	/// total goes up by each document's sheet count.
	/// </summary>
	private int _donePageCount;
	private int _totalPageCount;

	/// <summary>
	/// 批量打印列表里的工程图
	/// </summary>
	private async void DwgPolt()
	{
		// Reset on each run, since they are fields and would otherwise carry totals over from an
		// earlier run.
		_donePageCount = 0;
		_totalPageCount = 0;

		var stopwatch = Stopwatch.StartNew();

		//拿到列表里的模型开始打印.
		await Task.Factory.StartNew(() =>
		{
			//创建一个Excel对象
			var excelApp = ExcelApp.New();

			var count = 0;

			#region 具体打印

			this.ShowSubProgressBar("清理", "清理");

			count = PoltDrawings.Count;

			var ordered = PoltDrawings.OrderBy(p => p.Sort).ToList();//上移/下移排好的顺序

			// Only this run's output is merged, even if the folder holds older PDFs.
			var outfiles = new List<string>();//本次打印的pdf,按打印顺序(不含文件夹里以前留下的)

			for (int i = 0; i < count; i++)
			{
				var model = ordered[i];

				if (model.File.IsFileNotExist())
				{
					continue;
				}

				//仅选中的图纸才执行打印
				if (!model.IsSelected)
				{
					continue;
				}

				SubProgressBarValue = i;
				SubProgressBarMax = count;
				SubProgressBarTitle = model.FileName;

				#region 具体属性赋值

				var file = model.File;

				if (Path.GetExtension(file) != ".CATDrawing")
				{
					continue;//不是工程图
				}

				Documents.Open(file);//打开逐个打开文件

				#region 具体属性赋值

				var documents = Globals.Application.ActiveDocument as DrawingDocument;

				var printDatas = documents.DwgDocumentationData.Print;

				// 打印选项的属性
				printDatas.DestinationFile = $@"C:\Users\{Environment.UserName}";

				//sheet对象
				var DwgSheets = documents.Sheets;

				//当前活动的视图
				var view = documents.Sheets.ActiveSheet.Views.ActiveView;

				// The total grows as each document is opened, so the progress maximum keeps rising
				// during the run.
				_totalPageCount += DwgSheets.Count;

				for (int j = 1; j <= DwgSheets.Count; j++)
				{
					SubProgressBarMax = _totalPageCount;

					#region 具体属性赋值

					// Selects one sheet by its 1-based index, so each sheet is printed to its own
					// PDF.
					printDatas.SelectedSheets = $"{j}";

					printDatas.NumberOfPages = 1;

					#region 判图框:wsp|sa|wspd|oops|gsx|abp|zxg|aip

					// The frame is found from the active view of the active sheet, read once per
					// document. Every sheet of that document therefore gets the same scale type.
					var frames = CatiaHelper.GetDrawingFramePath(view);

					var frame = frames.FirstOrDefault();

					// If no frame is found, frame? gives null, and that null is what To receives
					// when choosing between vector scaling and no scaling.
					printDatas.ScaleType = (frame?.IsInCase("wsp", "sa", "wspd", "oops", "gsx", "abp", "zxg", "aip")).To(CatXPSPrintScale.catXPSPrintScaleVector, CatXPSPrintScale.catXPSPrintScaleNone);

					#endregion 判图框:wsp|sa|wspd|oops|gsx|abp|zxg|aip

					printDatas.PrintFormat = CatPaperFormat.catPaperA3;

					printDatas.PaperOrientation = CatPaperOrientation.catPaperOrientationLandscape;

					//是否合并成PDF
					if (IsMergePdf)
					{
						// 当前图纸打印成pdf
						printDatas.PrintInFile();

						// Into the folder, one file per sheet; this run's files are merged below.
						Directory.CreateDirectory($@"{printDatas.DestinationFile}\不要删");
						// The sheet index in the name keeps sheets of the same drawing apart, for
						// example Part_1.pdf and Part_2.pdf.
						var pdf = $@"{printDatas.DestinationFile}\不要删\{model.FileName}_{j}.pdf";
						// The overwrite flag replaces a leftover PDF of the same name from an
						// earlier run.
						File.Move($@"{printDatas.DestinationFile}.pdf", pdf, true);
						outfiles.Add(pdf);

						_donePageCount++;

						Thread.Sleep(100);//给出CATIA响应时间
					}

					// With IsMergePdf off, the sheet loop only sleeps: nothing is printed, moved
					// or counted.
					Thread.Sleep(50);

					#endregion 具体属性赋值

					Thread.Sleep(50);
				}

				// Each drawing is closed once all its sheets are done.
				documents.Close();

				#endregion 具体属性赋值

				#endregion 具体属性赋值
			}

			#endregion 具体打印

			#region 具体属性赋值

			this.ShowSubProgressBar("合并pdf", "合并pdf");

			//进程从0加载进度到remainingProgress.
			new IntProgress(0, 0, 100, 500, null, null,
				//完成时执行的回调:合并pdf文件
				x =>
				{
					if (IsMergePdf)
					{
						// Runs in IntProgress's completion callback and passes this run's PDF
						// paths to the Excel helper, in print order.
						excelApp.AddPdfSheets(outfiles);//批量插入Excel表格
					}
				},
				//完成赋值为100.
				progress =>
				{
					progress.Set(c => c < outfiles.Count());
				},
				#region 内置提示

				(progress) =>
				{
					// The tooltip text is the entry of outfiles at the current progress value.
					this.ShowSubProgressBar(outfiles.ElementAt(progress.Value.ToInt()), progress.Value);
				}

				#endregion 内置提示

			);

			#endregion 具体属性赋值
		});

		//停止计时.
		stopwatch.Stop();

		#region 具体属性赋值

		// Both the summary and the offer to open the folder appear only when merging is on.
		this.when(IsMergePdf, () =>
		{
			// Elapsed.Minutes is only the minutes part of the TimeSpan. For example, a run of 1 h
			// 5 min shows 5.
			if (MessageBox.Show($"已打印成功，共{_donePageCount}/{_totalPageCount}张图纸,耗时{stopwatch.Elapsed.Minutes}分钟,是否前往查看!", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				Process.Start("explorer.exe", $@"C:\Users\{Environment.UserName}\不要删");
			}
		});

		#endregion 具体属性赋值
	}

	/// <summary>
	/// 移除列表选中文件或目录
	/// </summary>
	/// <param name="e"></param>
	private void RemoveSelectedDrawings(IList e)
	{
		// The selected UI items are cast to PoltModel; if the result is null, nothing is removed.
		var files = e.CodeCast<PoltModel>().ToObservableCollection();

		if (files.IsNull())
		{
			return;
		}

		#region 具体属性赋值

		foreach (var item in files)
		{
			// Rows are matched by path, so the list row with the same File is the one removed.
			var file = PoltDrawings.FirstOrDefault(f => f.File == item?.File);

			if (file.IsNotNull())
			{
				PoltDrawings.Remove(file);
			}
		}

		#endregion 具体属性赋值
	}

	#endregion 命令

	/// <summary>
	/// 切换标签时,清理桌面上"订单机生成的工程图及pdf"目录
	/// </summary>
	public override void FinalAction()
	{
		Task.Factory.StartNew(() =>
			{
				// First, every subfolder at any depth under OrderDrawingFolder is deleted in
				// parallel.
				var dddDirs = Directory.EnumerateDirectories(OrderDrawingFolder, "*", SearchOption.AllDirectories);

				Parallel.ForEach(dddDirs, file =>
				{
					FileHelper.SafeDelete(file);
				});
			}).
			ContinueWith(task =>
			{
				// ContinueWith runs once the folder pass has finished, even if it failed. The
				// remaining files are then filtered by name before deletion.
				var dddFiles = Directory.EnumerateFiles(OrderDrawingFolder, "*.*", SearchOption.AllDirectories).
						Where(f => f.NotContainsAny("订单机生成的工程图及zipcopy.bat")).
						Where(f => f.NotContains("订单机生成的工程图及pdf/订单机生成的工程图及pdf"));

				Parallel.ForEach(dddFiles, file =>
				{
					FileHelper.SafeDelete(file);
				});
			});
	}

	#endregion Method

	#region 构造器

	public DrawingPoltViewModel(IAppConfig app)
	{
		// App is assigned first because LoadExcel, started below, reads its "ExportPdf" value.
		App = app;

		#region 命令

		//添加文件到列表命令
		ReadDrawingsCommand = new DelegateCommand(ReadDrawings);

		//列表上移指定的文档
		UpSortCommand = new DelegateCommand<ObservableCollection<PoltModel>>(UpSort);

		//列表下移指定的文档
		DownSortCommand = new DelegateCommand<ObservableCollection<PoltModel>>(DownSort);

		//批量打印父零件的工程图
		PoltCommand = new DelegateCommand(Polt);

		//批量打印列表里的工程图
		DwgPoltCommand = new DelegateCommand(DwgPolt);

		//移除列表选中文件或目录(目录一次移除很多不好处理)
		RemoveSelectedDrawingsCommand = new DelegateCommand<IList>(RemoveSelectedDrawings);

		//是否合并成pdf
		MergePdfCommand = new DelegateCommand(() =>
		{
			IsMergePdf = !IsMergePdf;
		});

		//清空列表
		ClearListCommand = new DelegateCommand(() =>
		{
			PoltDrawings.Clear();
		});

		//检查CATIA中的PrintPDF路径是否存在
		AddFileToListCommand = new DelegateCommand(CheckPrintPDFPath);

		#endregion 命令

		#region 加载配置文件的列表

		// The collection and its CollectionChanged handler are set up before the background
		// LoadExcel starts adding rows.
		PoltDrawings = new ObservableCollection<PoltModel>();

		PoltDrawings.CollectionChanged += KeepSortInOrder;

		// Loading runs on a background task, so the constructor returns before the list is filled.
		Task.Factory.StartNew(() =>
		{
			LoadExcel();
		});

		#endregion 加载配置文件的列表
	}

	#endregion 构造器
}
