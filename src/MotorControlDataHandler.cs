/*
 * Moves motor control settings for three axes (tilt, pan and zoom) between the view model, a saved
 * feature table and the device script. GetFeatureData builds a three-row table and SetFeatureData
 * reads one back: row 0 is tilt, row 1 pan and row 2 zoom, with the same column keys on both
 * sides, so row order and column types must match. WriteConfiguration packs the current Model into
 * a 30-byte buffer for the script. ReadConfiguration asks the script to read, and
 * HandleFeatureDataReceived copies a table from the script into TempModel rather than Model.
 */
using FeatureGenerics.DataHandler;
using System.Data;
using Utility;

namespace FeatureMotorControl
{
    public class MotorControlDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Shift that moves the high byte of a 16-bit field into the low 8 bits, used for the
        /// high-then-low byte pairs written by WriteConfiguration.
        /// </summary>
        private const int FIRST_BYTE_SHIFT = 8;
        /// <summary>
        /// Added to every min and max range before packing, so a range of -32000 encodes as 0 in
        /// the unsigned 16-bit field. For example, 500 becomes 32500.
        /// </summary>
        private const int RANGE_OFFSET = 32000;

        public MotorControlDataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.MotorControl.FeatureId)
        {
        }

        /// <summary>
        /// Typed views of the base Model and TempModel; each cast throws InvalidCastException if
        /// the base holds a different model type.
        /// </summary>
        private MotorControlViewModelData MotorModel => (MotorControlViewModelData)Model;

        private MotorControlViewModelData MotorTempModel => (MotorControlViewModelData)TempModel;

        /// <summary>
        /// Checks the same validity flag that GetFeatureData tests, so a true result means
        /// GetFeatureData will not report the invalid-data error.
        /// </summary>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The header is created first, so both the early and the normal return give a
            // FeatureData with identity and version set, never null.
            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

            // An invalid model reports an error and returns the header with no item data, so
            // callers get an empty result instead of an exception.
            if (!MotorModel.IsValid)
            {
                string errorMessage = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                InvokeErrorMessage(errorMessage, null);
                return featureData;
            }

            // When saving is not allowed, only the header is returned.
            if (allowSaving)
            {
                DataTable dataTable = new DataTable(FeatureSet.MotorControl.Values);
                // Column order matches the argument order of Rows.Add below: enable flag, min
                // range, max range, full range steps, min speed, max speed, current speed.
                dataTable.Columns.Add(Strings.LocalizedMessage02, typeof(bool));
                dataTable.Columns.Add(Strings.LocalizedMessage25, typeof(int));
                dataTable.Columns.Add(Strings.LocalizedMessage23, typeof(int));
                dataTable.Columns.Add(Strings.LocalizedMessage03, typeof(int));
                dataTable.Columns.Add(Strings.LocalizedMessage26, typeof(int));
                dataTable.Columns.Add(Strings.LocalizedMessage24, typeof(int));
                dataTable.Columns.Add(Strings.LocalizedMessage01, typeof(int));
                // Rows are added in the order tilt, pan, zoom. SetFeatureData and
                // HandleFeatureDataReceived read them by index 0, 1 and 2, so this order must not
                // change.
                dataTable.Rows.Add(MotorModel.EnableTilt.Value, MotorModel.MinTiltRange.Value, MotorModel.MaxTiltRange.Value, MotorModel.TiltFullRangeSteps.Value,
                    MotorModel.MinTiltSpeed.Value, MotorModel.MaxTiltSpeed.Value, MotorModel.CurrentTiltSpeed.Value);
                dataTable.Rows.Add(MotorModel.EnablePan.Value, MotorModel.MinPanRange.Value, MotorModel.MaxPanRange.Value, MotorModel.PanFullRangeSteps.Value,
                    MotorModel.MinPanSpeed.Value, MotorModel.MaxPanSpeed.Value, MotorModel.CurrentPanSpeed.Value);
                dataTable.Rows.Add(MotorModel.EnableZoom.Value, MotorModel.MinZoomRange.Value, MotorModel.MaxZoomRange.Value, MotorModel.ZoomFullRangeSteps.Value,
                    MotorModel.MinZoomSpeed.Value, MotorModel.MaxZoomSpeed.Value, MotorModel.CurrentZoomSpeed.Value);
                FeatureItemData featureItemData = new FeatureItemData()
                {
                    ItemName = FeatureSet.MotorControl.Values,
                    FeatureData = dataTable
                };

                // Keyed by item name so SetFeatureData can find it with ContainsKey. The
                // FeatureData is new here, so the Add cannot hit a duplicate key.
                featureData.ItemData.Add(featureItemData.ItemName, featureItemData);
            }

            return featureData;
        }

        public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Works on a clone, so the live Model stays untouched and the caller receives the
            // loaded copy. If allowLoadingConfiguration is false, the clone is validated and
            // returned unchanged.
            MotorControlViewModelData modelAsLoaded = (MotorControlViewModelData)Model.Clone();
            if (allowLoadingConfiguration)
            {
                // A missing item returns null after an error message instead of a partly loaded
                // model.
                if (!data.ItemData.ContainsKey(FeatureSet.MotorControl.Values))
                {
                    string errorMessage = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                    InvokeErrorMessage(errorMessage, null);
                    return null;
                }

                FeatureItemData featureData = data.ItemData[FeatureSet.MotorControl.Values];
                // Each cast unboxes the cell directly. A table with fewer than three rows throws
                // IndexOutOfRangeException, and a cell holding another type or DBNull throws
                // InvalidCastException.
                modelAsLoaded.EnablePan.Value = (bool)featureData.FeatureData.Rows[1][Strings.LocalizedMessage02];
                modelAsLoaded.MinPanRange.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage25];
                modelAsLoaded.MaxPanRange.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage23];
                modelAsLoaded.PanFullRangeSteps.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage03];
                modelAsLoaded.MinPanSpeed.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage26];
                modelAsLoaded.MaxPanSpeed.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage24];
                modelAsLoaded.CurrentPanSpeed.Value = (int)featureData.FeatureData.Rows[1][Strings.LocalizedMessage01];
                modelAsLoaded.EnableTilt.Value = (bool)featureData.FeatureData.Rows[0][Strings.LocalizedMessage02];
                modelAsLoaded.MinTiltRange.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage25];
                modelAsLoaded.MaxTiltRange.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage23];
                modelAsLoaded.TiltFullRangeSteps.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage03];
                modelAsLoaded.MinTiltSpeed.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage26];
                modelAsLoaded.MaxTiltSpeed.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage24];
                modelAsLoaded.CurrentTiltSpeed.Value = (int)featureData.FeatureData.Rows[0][Strings.LocalizedMessage01];
                modelAsLoaded.EnableZoom.Value = (bool)featureData.FeatureData.Rows[2][Strings.LocalizedMessage02];
                modelAsLoaded.MinZoomRange.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage25];
                modelAsLoaded.MaxZoomRange.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage23];
                modelAsLoaded.ZoomFullRangeSteps.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage03];
                modelAsLoaded.MinZoomSpeed.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage26];
                modelAsLoaded.MaxZoomSpeed.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage24];
                modelAsLoaded.CurrentZoomSpeed.Value = (int)featureData.FeatureData.Rows[2][Strings.LocalizedMessage01];
            }

            // Validation runs on the clone in both branches, so the returned model's IsValid
            // reflects the values it now holds.
            modelAsLoaded.Validate();

            return modelAsLoaded;
        }

        public override void ReadConfiguration()
        {
            ExecuteReadWriteFunction(ReadScriptValues, FeatureSet.MotorControl.Values);
        }

        /// <summary>
        /// Casts Script to MotorControlScriptV1, so any other script type throws
        /// InvalidCastException.
        /// </summary>
        private void ReadScriptValues()
        {
            ((MotorControlScriptV1)Script).ReadValues(ReadNode);
        }

        public override void WriteConfiguration()
        {
            // Ranges are offset before being split into bytes. Values from -32000 to 33535 map
            // into 0..65535; outside that span, the & 0xFF masks drop the upper bits.
            int maxPanRange = MotorModel.MaxPanRange.Value + RANGE_OFFSET;
            int minPanRange = MotorModel.MinPanRange.Value + RANGE_OFFSET;
            int maxTiltRange = MotorModel.MaxTiltRange.Value + RANGE_OFFSET;
            int minTiltRange = MotorModel.MinTiltRange.Value + RANGE_OFFSET;
            int maxZoomRange = MotorModel.MaxZoomRange.Value + RANGE_OFFSET;
            int minZoomRange = MotorModel.MinZoomRange.Value + RANGE_OFFSET;

            // The layout is ten bytes per axis, in the order tilt, pan, zoom, thirty in all: the
            // enable flag as 1 or 0, the min range high and low bytes, the max range high and low
            // bytes, the full range steps high and low bytes, then min, max and current speed as
            // single bytes. For example, a MinTiltRange of -500 gives 31500 = 0x7B0C, stored as
            // 0x7B then 0x0C. The speed casts keep only the low 8 bits in an unchecked context, so
            // 300 is written as 44.
            byte[] data = new byte[]
            {
                (byte)(MotorModel.EnableTilt.Value ? 1 : 0),
                (byte)(minTiltRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(minTiltRange & 0xFF),
                (byte)(maxTiltRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(maxTiltRange & 0xFF),
                (byte)(MotorModel.TiltFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(MotorModel.TiltFullRangeSteps.Value & 0xFF),
                (byte)MotorModel.MinTiltSpeed.Value,
                (byte)MotorModel.MaxTiltSpeed.Value,
                (byte)MotorModel.CurrentTiltSpeed.Value,
                (byte)(MotorModel.EnablePan.Value ? 1 : 0),
                (byte)(minPanRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(minPanRange & 0xFF),
                (byte)(maxPanRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(maxPanRange & 0xFF),
                (byte)(MotorModel.PanFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(MotorModel.PanFullRangeSteps.Value & 0xFF),
                (byte)MotorModel.MinPanSpeed.Value,
                (byte)MotorModel.MaxPanSpeed.Value,
                (byte)MotorModel.CurrentPanSpeed.Value,
                (byte)(MotorModel.EnableZoom.Value ? 1 : 0),
                (byte)(minZoomRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(minZoomRange & 0xFF),
                (byte)(maxZoomRange >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(maxZoomRange & 0xFF),
                (byte)(MotorModel.ZoomFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 0xFF),
                (byte)(MotorModel.ZoomFullRangeSteps.Value & 0xFF),
                (byte)MotorModel.MinZoomSpeed.Value,
                (byte)MotorModel.MaxZoomSpeed.Value,
                (byte)MotorModel.CurrentZoomSpeed.Value
            };

            // The buffer is built before this call and captured by the lambda, so the bytes
            // reflect Model as it was when WriteConfiguration was called.
            MotorControlScriptV1 motorScript = (MotorControlScriptV1)Script;
            ExecuteReadWriteFunction(() => motorScript.WriteValues(data, WriteNode), FeatureSet.MotorControl.Values);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {
            // Notifications for any other feature name are ignored.
            if (featureName == FeatureSet.MotorControl.Values)
            {
                // Copies the script's table into TempModel, not Model, reading rows 0, 1 and 2 as
                // tilt, pan and zoom as in GetFeatureData. The same cast rules apply, so a missing
                // row or a mistyped cell throws.
                DataTable data = Script.GetData(featureName);
                MotorTempModel.MinTiltRange.Value = (int)data.Rows[0][Strings.LocalizedMessage25];
                MotorTempModel.MaxTiltRange.Value = (int)data.Rows[0][Strings.LocalizedMessage23];
                MotorTempModel.TiltFullRangeSteps.Value = (int)data.Rows[0][Strings.LocalizedMessage03];
                MotorTempModel.MinTiltSpeed.Value = (int)data.Rows[0][Strings.LocalizedMessage26];
                MotorTempModel.MaxTiltSpeed.Value = (int)data.Rows[0][Strings.LocalizedMessage24];
                MotorTempModel.CurrentTiltSpeed.Value = (int)data.Rows[0][Strings.LocalizedMessage01];
                MotorTempModel.EnableTilt.Value = (bool)data.Rows[0][Strings.LocalizedMessage02];
                MotorTempModel.MinPanRange.Value = (int)data.Rows[1][Strings.LocalizedMessage25];
                MotorTempModel.MaxPanRange.Value = (int)data.Rows[1][Strings.LocalizedMessage23];
                MotorTempModel.PanFullRangeSteps.Value = (int)data.Rows[1][Strings.LocalizedMessage03];
                MotorTempModel.MinPanSpeed.Value = (int)data.Rows[1][Strings.LocalizedMessage26];
                MotorTempModel.MaxPanSpeed.Value = (int)data.Rows[1][Strings.LocalizedMessage24];
                MotorTempModel.CurrentPanSpeed.Value = (int)data.Rows[1][Strings.LocalizedMessage01];
                MotorTempModel.EnablePan.Value = (bool)data.Rows[1][Strings.LocalizedMessage02];
                MotorTempModel.MinZoomRange.Value = (int)data.Rows[2][Strings.LocalizedMessage25];
                MotorTempModel.MaxZoomRange.Value = (int)data.Rows[2][Strings.LocalizedMessage23];
                MotorTempModel.ZoomFullRangeSteps.Value = (int)data.Rows[2][Strings.LocalizedMessage03];
                MotorTempModel.MinZoomSpeed.Value = (int)data.Rows[2][Strings.LocalizedMessage26];
                MotorTempModel.MaxZoomSpeed.Value = (int)data.Rows[2][Strings.LocalizedMessage24];
                MotorTempModel.CurrentZoomSpeed.Value = (int)data.Rows[2][Strings.LocalizedMessage01];
                MotorTempModel.EnableZoom.Value = (bool)data.Rows[2][Strings.LocalizedMessage02];
            }
        }
    }
}
