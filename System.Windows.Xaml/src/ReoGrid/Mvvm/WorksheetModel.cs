/*
 * Binds a ReoGrid worksheet to an observable collection of `IRecordModel` objects. Column headers
 * are tagged with record properties from `ColumnHeader` attributes, and each record is drawn on
 * the row equal to its `RowIndex`. Cell edits are written back to the matching record by
 * reflection. Constructors must end in `Initialize`, which tags headers before rendering so that
 * rows can find their properties, then subscribes to worksheet and collection events. Collection
 * changes ask a single before-change handler whether to redraw, and range deletions report values,
 * drop emptied records and restyle the affected rows.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Reflection;
using System.Windows.Controls;
using System.Xaml.Common.Enums;
using System.Xaml.Common.Extensions;
using System.Windows.Xaml.ReoGrid.Mvvm.Attributes;
using System.Windows.Xaml.ReoGrid.Mvvm.Controllers;
using System.Windows.Xaml.ReoGrid.Mvvm.Extensions;
using System.Windows.Xaml.ReoGrid.Mvvm.Interfaces;
using unvell.ReoGrid;
using unvell.ReoGrid.DataFormat;
using unvell.ReoGrid.Events;
using unvell.UI;

namespace System.Windows.Xaml.ReoGrid.Mvvm;

public partial class WorksheetModel
{
	private ReoGridControl _reoGridControl = default!;
	private Worksheet? _currentWorksheet;
	private Type? _recordModelType;

	private ObservableCollection<IRecordModel> _records = new();

	public ObservableCollection<IRecordModel> Records
	{
		get => _records;
		// A null value is ignored. Otherwise the `CollectionChanged` subscription moves from the
		// old collection to the new one; the worksheet is not redrawn here.
		set
		{
			if (value is null)
				return;

			_records.CollectionChanged -= Records_CollectionChanged;
			_records = value;
			_records.CollectionChanged += Records_CollectionChanged;
		}
	}

	private List<int> _worksheetColumnWidth = new();
	private List<int> _worksheetRowHeight = new();

	private BeforeChangeRecordEventHander? _beforeChangeRecordEvent;
	private BeforeDeleteRecordEventHander? _beforeDeleteRecordEvent;
	private BeforeCellEditEventHander? _beforeCellEditEvent;

	/// <summary>
	/// Adding a handler replaces any earlier one instead of combining with it, so at most one
	/// handler is held per event.
	/// </summary>
	public event BeforeChangeRecordEventHander OnBeforeChangeRecord
	{
		add => _beforeChangeRecordEvent = value;
		remove => _beforeChangeRecordEvent -= value;
	}

	public event BeforeDeleteRecordEventHander OnBeforeDeleteRecord
	{
		add => _beforeDeleteRecordEvent = value;
		remove => _beforeDeleteRecordEvent -= value;
	}

	public event BeforeCellEditEventHander OnBeforeCellEdit
	{
		add => _beforeCellEditEvent = value;
		remove => _beforeCellEditEvent -= value;
	}

	/// <summary>
	/// If the control has no current worksheet, one is created first so that `_currentWorksheet`
	/// refers to a live sheet before it is renamed from the record type's `Worksheet` title.
	/// </summary>
	public WorksheetModel(ReoGridControl reoGridControl, Type recordModelType)
	{
		if (reoGridControl?.CurrentWorksheet is null)
			reoGridControl!.NewWorksheet();

		_recordModelType = recordModelType;
		_recordModelType.GetCustomAttribute<WorksheetAttribute>(out var result);

		_reoGridControl = reoGridControl ?? throw new ArgumentNullException(nameof(reoGridControl));
		_currentWorksheet = _reoGridControl.CurrentWorksheet;

		_currentWorksheet.Name = result.Title
			?? _currentWorksheet.Name;

		Initialize();
	}

	public WorksheetModel(
		ReoGridControl reoGridControl,
		Type recordModelType,
		ObservableCollection<IRecordModel> records
	)
	{
		if (reoGridControl?.CurrentWorksheet is null)
			reoGridControl!.NewWorksheet();

		_recordModelType = recordModelType;
		_recordModelType.GetCustomAttribute<WorksheetAttribute>(out var result);

		_reoGridControl = reoGridControl ?? throw new ArgumentNullException(nameof(reoGridControl));
		_currentWorksheet = _reoGridControl.CurrentWorksheet;

		_currentWorksheet.Name = result.Title
			?? _currentWorksheet.Name;

		// Assigned directly, bypassing the setter, so the collection subscription is made in
		// `Initialize`.
		_records = records;

		Initialize();
	}

	private void Initialize()
	{
		// Must run before rendering, because `UpdateWorksheetRow` writes only to columns whose
		// `Tag` holds a `PropertyInfo`.
		SetPropertiesAttributes();

		_currentWorksheet!.RowHeaderWidth = 30;
		// The sheet gets one row per record, and each record's header is looked up by its
		// `RowIndex`.
		_currentWorksheet.RowCount = Records.Count;

		foreach (IRecordModel recordModel in Records)
		{
			var headerPanel = _currentWorksheet.RowHeaders[recordModel.RowIndex];

			// Headers show 1-based numbers: `RowIndex` 0 shows "1" in grey, and odd rows are blue.
			headerPanel!.Text = (recordModel.RowIndex + 1).ToString();
			headerPanel.TextColor = recordModel.RowIndex % 2 == 0
				? Color.FromArgb(100, 100, 100)
				: Color.Blue;
		}

		var contextMenuController = new ContextMenuController(
			_currentWorksheet.Name, _currentWorksheet, _reoGridControl
		);
		var contextMenu = contextMenuController.GetContextMenu();

		_reoGridControl!.ContextMenuStrip = contextMenu;
		_reoGridControl!.ContextMenuStrip!.Renderer = new CustomToolStripMenuRenderer();

		_currentWorksheet.ColumnsWidthChanged += ReoGridControl_ColumnWidthChanged;
		_currentWorksheet.RowsHeightChanged += ReoGridControl_RowHeightChanged;

		Records.CollectionChanged += Records_CollectionChanged;

		_currentWorksheet.BeforeCellEdit += CurrentWorksheet_BeforeCellEdit;
		_currentWorksheet.CellDataChanged += CurrentWorksheet_CellDataChanged;

		_currentWorksheet.BeforeRangeDeleted += CurrentWorksheet_BeforeRangeDeleted;
		_currentWorksheet.AfterRangeDeleted += CurrentWorksheet_AfterRangeDeleted;

		UpadteWorksheetRecords(0, _currentWorksheet.RowCount, _currentWorksheet.ColumnCount);
	}

	private void ReoGridControl_ColumnWidthChanged(object sender, ColumnsWidthChangedEventArgs args)
	{
	}

	private void ReoGridControl_RowHeightChanged(object sender, RowsHeightChangedEventArgs args)
	{
	}

	private void SetPropertiesAttributes()
	{
		// Yields property-to-`ColumnHeader` pairs; they are sorted by `Index` so columns are
		// tagged in order.
		var attributes = _recordModelType!.GetAttributes();

		if (attributes is null) return;

		var properties = attributes
			.OrderBy(x => x.Value.Index)
			.ToDictionary(x => x.Key, x => x.Value);

		// The RowIndex property gets no column
		var rowIndexProperty = properties.Keys
			.FirstOrDefault(x => x.Name == nameof(IRecordModel.RowIndex));

		if (rowIndexProperty is not null)
			properties.Remove(rowIndexProperty);

		foreach (var (propInfo, colHeaderAttr) in properties)
		{
			// Indices outside 1..`ColumnCount` are skipped; for example, `Index` 3 tags column
			// header 2. A null `Text` falls back to the property name.
			if (colHeaderAttr.Index < 1 || colHeaderAttr.Index > _currentWorksheet!.ColumnCount)
				continue;

			var columnHeader = _currentWorksheet.ColumnHeaders[colHeaderAttr.Index - 1];

			columnHeader.Text = colHeaderAttr.Text ?? propInfo.Name;
			columnHeader.Tag = propInfo;
		}
	}

	private void CurrentWorksheet_CellDataChanged(object sender, CellEventArgs args)
	{
		// The record is found by `RowIndex`, not by its position in the collection, and the
		// property comes from the column's tag; untagged columns and rows without a record are
		// ignored.
		var rec = Records.FirstOrDefault(x => x.RowIndex == args.Cell.Row);
		var prop = _currentWorksheet!.ColumnHeaders[args.Cell.Column].Tag as PropertyInfo;

		if (rec is null || prop is null)
			return;

		var data = args.Cell.Data;

		// Mismatched data is turned into a string, so the number 5 in a string column stores "5",
		// while a string in an `int` column is still a mismatch and is not stored.
		if (data is not null && !prop.PropertyType.IsInstanceOfType(data))
			data = data.ToString();

		if (data is null || prop.PropertyType.IsInstanceOfType(data))
			prop.SetValue(rec, data);
	}

	private void Records_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
	{
		// Without a registered handler the mode is null and nothing is redrawn.
		var mode = _beforeChangeRecordEvent?.Invoke(
			Records.TryConvert<ObservableCollection<IRecordModel>>()
		);

		switch (mode)
		{
			case BeforeChangeMode.UpdateRecord:
				UpadteWorksheetRecords(0, _currentWorksheet!.RowCount, _currentWorksheet.ColumnCount);
				break;

			case BeforeChangeMode.ReInitializeRecord:
				// Draws fresh blank models over the sheet without changing `Records`. With 4 rows
				// the generated indices are 0, 1, 4 and 5, so only rows 0 and 1 are overwritten
				// with empty values.
				foreach (var recordModel in ReoGridMethods.InitRecordModels(_currentWorksheet!.RowCount))
				{
					if (recordModel.RowIndex < _currentWorksheet.RowCount)
						UpdateWorksheetRow(recordModel.RowIndex, recordModel);
				}
				break;
		}
	}

	private void CurrentWorksheet_BeforeCellEdit(object sender, CellBeforeEditEventArgs e)
	{
		var recordModelFields = _recordModelType!
			.GetProperties()
			.Cast<object>()
			.ToList();

		// A type mismatch cancels the edit before any dialog opens.
		ValidateCellValueTypeConstraint(recordModelFields, e);

		if (e.IsCancelled)
			return;

		var wrapPanel = new WrapPanel
		{
			VerticalAlignment = VerticalAlignment.Top,
			HorizontalAlignment = HorizontalAlignment.Left,
		};

		var listBox = new ListBox { DisplayMemberPath = nameof(PropertyInfo.Name) };

		var window = new Window
		{
			Title = _currentWorksheet!.Name,
			SizeToContent = SizeToContent.WidthAndHeight,
		};

		// On load, a modal list of the record type's properties opens. Double-clicking one copies
		// the cell's current data into that property of the row's record, but only if the type
		// matches, and then closes the window.
		window.Loaded += (win, routedEventArgs) =>
		{
			foreach (var property in _recordModelType!.GetProperties())
				listBox.Items.Add(property);

			wrapPanel.Children.Add(listBox);
			window.Content = wrapPanel;

			listBox.MouseDoubleClick += (obj, eventArgs) =>
			{
				if (listBox.SelectedItem is not PropertyInfo property)
					return;

				var recordModel = Records.FirstOrDefault(x => x.RowIndex == e.Cell.Row);
				var data = e.Cell.Data;

				if (recordModel is not null && data is not null && property.PropertyType.IsInstanceOfType(data))
					property.SetValue(recordModel, data);

				window.Close();
			};
		};

		// Blocks until the window closes, so the edit continues only afterwards.
		window.ShowDialog();
	}

	private void ValidateCellValueTypeConstraint(
		List<object> recModelFields, CellBeforeEditEventArgs e
	)
	{
		var prop = e.Cell.Worksheet.ColumnHeaders[e.Cell.Column].Tag as PropertyInfo;

		if (prop is null || !recModelFields.Contains(prop))
			return;

		// Nullable types are unwrapped, so an `int?` column expects `int`. Types are compared
		// exactly, so a derived type also cancels, while an empty cell always passes.
		var cellType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
		var currentCellType = e.Cell.Data?.GetType();

		if (currentCellType is null || currentCellType == cellType)
			return;

		var message = $"wrong data type: Expected type is: {cellType} but got a/an { currentCellType }";

		var alert = new UIAlert(message, "wrong data type", _reoGridControl);
		e.IsCancelled = true;

		alert.Show();
	}

	private void CurrentWorksheet_BeforeRangeDeleted(object sender, RangeEventArgs args)
	{
		var range = args.Range;
		// Only the range's first column decides which property is reported.
		var prop = _currentWorksheet!.ColumnHeaders[range.Col].Tag as PropertyInfo;

		Dictionary<int, object> recordModelProperties = new(range.Rows);

		// Collects one entry per deleted row (rows 2..4 give 3 entries), using null where no
		// record or no property exists.
		for (var row = range.Row; row <= range.EndRow; row++)
		{
			var recordModel = Records.FirstOrDefault(x => x.RowIndex == row);

			var someProperty = recordModel is null
				? null
				: prop?.GetValue(recordModel);

			recordModelProperties.Add(row, someProperty!);
		}

		_beforeDeleteRecordEvent?.Invoke(
			recordModelProperties.Values.ToList(), recordModelProperties.Count
		);
	}

	private void CurrentWorksheet_AfterRangeDeleted(object sender, RangeEventArgs args)
	{
		var range = args.Range;

		// A record is removed only when every deleted column in its row is now empty. Each removal
		// raises `Records_CollectionChanged` and so consults the before-change handler.
		for (var row = range.EndRow; row >= range.Row; row--)
		{
			var isEmpty = Enumerable
				.Range(range.Col, range.Cols)
				.All(col => _currentWorksheet!.GetCellData(row, col) is null);

			var recordModel = Records.FirstOrDefault(x => x.RowIndex == row);

			if (isEmpty && recordModel is not null)
				Records.Remove(recordModel);
		}

		// Redraws and restyles only the deleted rows; `endRow` is exclusive, hence + 1.
		UpadteWorksheetRecords(range.Row, range.EndRow + 1, _currentWorksheet!.ColumnCount);
	}

	private void UpadteWorksheetRecords(int startRow, int endRow, int columnCount)
	{
		for (var rowIndex = startRow; rowIndex < endRow; rowIndex++)
		{
			var recordModel = Records.FirstOrDefault(x => x.RowIndex == rowIndex);

			// Rows without a record are left as they are rather than cleared.
			if (recordModel is null)
				continue;

			UpdateWorksheetRow(rowIndex, recordModel);
			ModifyRecordAttributes(new RangePosition(rowIndex, 0, 1, columnCount));
		}
	}

	private void UpdateWorksheetRow(int rowIndex, IRecordModel recordModel)
	{
		var headerPanel = _currentWorksheet!.RowHeaders[rowIndex];

		headerPanel.Text = (rowIndex + 1).ToString();
		headerPanel.TextColor = rowIndex % 2 == 0
			? Color.FromArgb(100, 100, 100)
			: Color.Blue;

		// Only columns tagged with a property are written; other cells keep their contents.
		foreach (var columnHeader in _currentWorksheet.ColumnHeaders.Cast<ColumnHeader>())
		{
			if (columnHeader.Tag is not PropertyInfo prop)
				continue;

			_currentWorksheet[rowIndex, columnHeader.Index] = prop.GetValue(recordModel);
		}
	}

	private void ModifyRecordAttributes(RangePosition range)
	{
		// Applies a fixed look to the range: white background, grey text, left and middle
		// alignment, light-grey solid borders on every edge, and a text data format.
		_currentWorksheet!.SetRangeStyles(range, new WorksheetRangeStyle
		{
			Flag = PlainStyleFlag.BackColor
				| PlainStyleFlag.FontName
				| PlainStyleFlag.FontSize
				| PlainStyleFlag.HorizontalAlign
				| PlainStyleFlag.VerticalAlign
				| PlainStyleFlag.TextColor,
			BackColor = Color.White,
			FontName = "Timesnewroman",
			FontSize = 10,
			HAlign = ReoGridHorAlign.Left,
			VAlign = ReoGridVerAlign.Middle,
			TextColor = Color.FromArgb(91, 91, 91),
		});

		_currentWorksheet.SetRangeBorders(
			range,
			BorderPositions.All,
			new RangeBorderStyle { Color = Color.LightGray, Style = BorderLineStyle.Solid }
		);

		_currentWorksheet.SetRangeDataFormat(range, CellDataFormatFlag.Text, null);
	}

	/// <summary>
	/// Redraws one row, without restyling it, and only for a record held in `Records` whose
	/// `RowIndex` fits in the sheet.
	/// </summary>
	public void UpadteRecord(IRecordModel recordModel)
	{
		if (!Records.Contains(recordModel) || recordModel.RowIndex >= _currentWorksheet!.RowCount)
			return;

		UpdateWorksheetRow(recordModel.RowIndex, recordModel);
	}
}
