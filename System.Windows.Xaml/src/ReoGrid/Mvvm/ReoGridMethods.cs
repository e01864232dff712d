/*
 * Builds and extends collections of `IRecordModel` for the worksheet binding. `ModifyRecordModels`
 * appends one new `RecordModel` per incoming row, mapped by an extension method, and gives any
 * model still at `RowIndex` 0 a position after the existing models. `InitRecordModels` produces
 * blank models with a fixed spread of row indices.
 */
namespace System.Windows.Xaml.ReoGrid.Mvvm;

using System.Collections.ObjectModel;
using System.Xaml.Common.Extensions;
using System.Windows.Xaml.ReoGrid.Mvvm.Extensions;
using System.Windows.Xaml.ReoGrid.Mvvm.Interfaces;
using unvell.ReoGrid;
using Record = IDictionary<string, object>;
using RecordCollection = IEnumerable<IDictionary<string, object>>;

public static class ReoGridMethods
{
	public static ObservableCollection<IRecordModel> ModifyRecordModels
    (
        ObservableCollection<IRecordModel> recordModels,
        RecordCollection rows, string workSheetTitle
	)
	{
		// Target count after appending. For example, 3 existing models (one at `RowIndex` 0) and 2
		// rows give 5, then 4 once the placeholder is removed.
		var addedRow = recordModels.Count + rows.Count();
		var result = recordModels.Any(x => x.RowIndex == 0);

		// Removing the item with RowIndex 0 leaves one less model, so the target count drops by one.
		if (result)
		{
			recordModels.Remove(recordModels.First(x => x.RowIndex == 0));
			addedRow -= 1;
		}

		for (var i = 0; i < rows.Count(); i++)
		{
			(Record row, var currentRowIndex) = (rows.ElementAt(i), i);
			var recordModel = new RecordModel();

			(row, recordModel, currentRowIndex, workSheetTitle).MapToRecordModel();

			// An unmapped row index is derived from its position. With `addedRow` 4 and 2 rows,
			// row 0 gets 4 - 2 = 2 and row 1 gets 4 - 1 = 3, following the models that remain.
			recordModel.RowIndex = recordModel.RowIndex == 0
				? addedRow - (rows.Count() - currentRowIndex)
				: recordModel.RowIndex;

			// This is reached only when the first step still gives 0, and falls back to `addedRow
			// - rows.Count()`.
			recordModel.RowIndex = recordModel.RowIndex == 0
				? addedRow - rows.Count()
				: recordModel.RowIndex;

			recordModels.Add(recordModel);
		}

		return recordModels;
	}

	public static ObservableCollection<IRecordModel> InitRecordModels(int rowCount)
	{
		var records = new ObservableCollection<IRecordModel>();

		for (var i = 0; i < rowCount; i++)
		{
			// Index 0 stays 0, even i becomes 2i, and odd i becomes 2i - 1. For rowCount 4 this
			// gives 0, 1, 4, 5.
			var recordModel = new RecordModel
			{
				RowIndex = i == 0
					? default
					: (i % 2 == 0) ? i + i : i + (i - 1)
			};

			records.Add(recordModel);
		}

		return records;
	}
}
