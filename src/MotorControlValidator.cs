/*
 * Checks a motor-control view model for tilt, pan and zoom and records the outcome on the model's
 * own parameter objects rather than returning a result. ValidateViewModel reports: it writes a
 * localized message and a status onto each failing parameter and leaves passing ones as they were.
 * ValidateRanges repairs: when an axis's range bounds are out of limits or reversed, it overwrites
 * the range values and the full-range step count with values from ValueResolver and sets their
 * status. Both entry points accept the base FeatureViewModel and reject anything that is not a
 * MotorControlViewModelData.
 */
using System;
using FeatureGenerics.ViewModel;

namespace FeatureMotorControl
{
    internal static class MotorControlValidator
    {
        /// <summary>
        /// Entry point for reporting; the per-axis checks it calls change only StatusMessage and
        /// Status fields, not any Value, so the caller inspects the marked parameters after it
        /// returns.
        /// </summary>
        internal static void ValidateViewModel(FeatureViewModel viewModel)
        {
            // A null model throws ArgumentException, not ArgumentNullException, so callers
            // catching by type must catch the former.
            if (viewModel == null)
            {
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            // The as-cast yields null for any other FeatureViewModel subtype, which the next check
            // turns into an ArgumentException naming the expected type.
            MotorControlViewModelData motorControlViewModelData = viewModel as MotorControlViewModelData;
            if (motorControlViewModelData == null)
            {
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                    nameof(MotorControlViewModelData)));
            }

            // The three axes are checked independently and none stops early, so one call can mark
            // fields on all three axes.
            ValidateTilt(motorControlViewModelData);
            ValidatePan(motorControlViewModelData);
            ValidateZoom(motorControlViewModelData);
        }

        /// <summary>
        /// Entry point for repairing; unlike ValidateViewModel it writes Value fields, replacing
        /// bad range input instead of flagging it.
        /// </summary>
        internal static void ValidateRanges(FeatureViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            MotorControlViewModelData motorControlViewModelData = viewModel as MotorControlViewModelData;
            if (motorControlViewModelData == null)
            {
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                    nameof(MotorControlViewModelData)));
            }

            // Each axis is reset on its own, so a bad pan range leaves tilt and zoom values
            // untouched.
            ValidateFullRangeTilt(motorControlViewModelData);
            ValidateFullRangePan(motorControlViewModelData);
            ValidateFullRangeZoom(motorControlViewModelData);
        }

        /// <summary>
        /// If the speed limits are reversed, the current-speed check below flags every current
        /// speed. For example, with min 10 and max 5, a current speed of 7 is below 10 and above 5,
        /// and any other value fails at least one of the two. In that case the current speed and
        /// both limits are all marked.
        /// </summary>
        private static void ValidateTilt(MotorControlViewModelData viewModel)
        {
            // The range check, the speed-limit check and the current-speed check each run
            // regardless of the others, so a reversed range and an out-of-limits speed are both
            // reported in one pass.
            if (viewModel.MinTiltRange.Value > viewModel.MaxTiltRange.Value)
            {
                viewModel.MinTiltRange.StatusMessage = Strings.LocalizedMessage15;
                viewModel.MaxTiltRange.StatusMessage = Strings.LocalizedMessage09;
                viewModel.MinTiltRange.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxTiltRange.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            if (viewModel.MinTiltSpeed.Value > viewModel.MaxTiltSpeed.Value)
            {
                viewModel.MinTiltSpeed.StatusMessage = Strings.LocalizedMessage16;
                viewModel.MaxTiltSpeed.StatusMessage = Strings.LocalizedMessage10;
                viewModel.MinTiltSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxTiltSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            // Comparisons are strict, so a current speed equal to either limit passes; with min 5
            // and max 10, a value of 10 is accepted and 11 is marked.
            if (viewModel.CurrentTiltSpeed.Value < viewModel.MinTiltSpeed.Value ||
                viewModel.CurrentTiltSpeed.Value > viewModel.MaxTiltSpeed.Value)
            {
                viewModel.CurrentTiltSpeed.StatusMessage = Strings.LocalizedMessage05;
                viewModel.CurrentTiltSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }
        }

        /// <summary>
        /// Same three checks as for tilt, applied to the pan fields with pan-specific messages.
        /// </summary>
        private static void ValidatePan(MotorControlViewModelData viewModel)
        {
            if (viewModel.MinPanRange.Value > viewModel.MaxPanRange.Value)
            {
                viewModel.MinPanRange.StatusMessage = Strings.LocalizedMessage13;
                viewModel.MaxPanRange.StatusMessage = Strings.LocalizedMessage07;
                viewModel.MinPanRange.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxPanRange.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            if (viewModel.MinPanSpeed.Value > viewModel.MaxPanSpeed.Value)
            {
                viewModel.MinPanSpeed.StatusMessage = Strings.LocalizedMessage14;
                viewModel.MaxPanSpeed.StatusMessage = Strings.LocalizedMessage08;
                viewModel.MinPanSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxPanSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            // As for tilt, a reversed pair of speed limits makes this check mark every current pan
            // speed.
            if (viewModel.CurrentPanSpeed.Value < viewModel.MinPanSpeed.Value ||
                viewModel.CurrentPanSpeed.Value > viewModel.MaxPanSpeed.Value)
            {
                viewModel.CurrentPanSpeed.StatusMessage = Strings.LocalizedMessage04;
                viewModel.CurrentPanSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }
        }

        /// <summary>
        /// Same three checks again for zoom, each with its own message.
        /// </summary>
        private static void ValidateZoom(MotorControlViewModelData viewModel)
        {
            if (viewModel.MinZoomRange.Value > viewModel.MaxZoomRange.Value)
            {
                viewModel.MinZoomRange.StatusMessage = Strings.LocalizedMessage17;
                viewModel.MaxZoomRange.StatusMessage = Strings.LocalizedMessage11;
                viewModel.MinZoomRange.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxZoomRange.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            if (viewModel.MinZoomSpeed.Value > viewModel.MaxZoomSpeed.Value)
            {
                viewModel.MinZoomSpeed.StatusMessage = Strings.LocalizedMessage18;
                viewModel.MaxZoomSpeed.StatusMessage = Strings.LocalizedMessage12;
                viewModel.MinZoomSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
                viewModel.MaxZoomSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }

            if (viewModel.CurrentZoomSpeed.Value < viewModel.MinZoomSpeed.Value ||
                viewModel.CurrentZoomSpeed.Value > viewModel.MaxZoomSpeed.Value)
            {
                viewModel.CurrentZoomSpeed.StatusMessage = Strings.LocalizedMessage06;
                viewModel.CurrentZoomSpeed.Status = (ParameterStatus) ValueResolver.dn(0);
            }
        }

        /// <summary>
        /// Passes only if the lower range value is at or above its own Min, the upper range value
        /// at or below its own Max, and the two are in order; with MinTiltRange.Min of 0, a lower
        /// value of -1 fails the first condition and the whole axis is reset.
        /// </summary>
        private static void ValidateFullRangeTilt(MotorControlViewModelData viewModel)
        {
            if (viewModel.MinTiltRange.Value >= viewModel.MinTiltRange.Min &&
                viewModel.MaxTiltRange.Value <= viewModel.MaxTiltRange.Max &&
                viewModel.MinTiltRange.Value <= viewModel.MaxTiltRange.Value)
            {
                return;
            }

            // On any failure all three values are replaced, even one that was within bounds, so
            // the step count is rewritten together with the range.
            viewModel.MinTiltRange.Value = ValueResolver.dn(14);
            viewModel.MaxTiltRange.Value = ValueResolver.dn(15);
            viewModel.TiltFullRangeSteps.Value = ValueResolver.dn(16);
            // Status is set on all three fields, not just the one that failed, because all three
            // were rewritten.
            viewModel.MinTiltRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.MaxTiltRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.TiltFullRangeSteps.Status = (ParameterStatus) ValueResolver.dn(6);
        }

        /// <summary>
        /// Same bound and order checks as for tilt, applied to the pan range fields.
        /// </summary>
        private static void ValidateFullRangePan(MotorControlViewModelData viewModel)
        {
            if (viewModel.MinPanRange.Value >= viewModel.MinPanRange.Min &&
                viewModel.MaxPanRange.Value <= viewModel.MaxPanRange.Max &&
                viewModel.MinPanRange.Value <= viewModel.MaxPanRange.Value)
            {
                return;
            }

            viewModel.MinPanRange.Value = ValueResolver.dn(17);
            viewModel.MaxPanRange.Value = ValueResolver.dn(18);
            viewModel.PanFullRangeSteps.Value = ValueResolver.dn(19);
            viewModel.MinPanRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.MaxPanRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.PanFullRangeSteps.Status = (ParameterStatus) ValueResolver.dn(6);
        }

        /// <summary>
        /// Same bound and order checks for the zoom range fields; on failure the zoom range and
        /// step count are rewritten from ValueResolver.
        /// </summary>
        private static void ValidateFullRangeZoom(MotorControlViewModelData viewModel)
        {
            if (viewModel.MinZoomRange.Value >= viewModel.MinZoomRange.Min &&
                viewModel.MaxZoomRange.Value <= viewModel.MaxZoomRange.Max &&
                viewModel.MinZoomRange.Value <= viewModel.MaxZoomRange.Value)
            {
                return;
            }

            viewModel.MinZoomRange.Value = ValueResolver.dn(17);
            viewModel.MaxZoomRange.Value = ValueResolver.dn(18);
            viewModel.ZoomFullRangeSteps.Value = ValueResolver.dn(19);
            viewModel.MinZoomRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.MaxZoomRange.Status = (ParameterStatus) ValueResolver.dn(6);
            viewModel.ZoomFullRangeSteps.Status = (ParameterStatus) ValueResolver.dn(6);
        }
    }
}
