/*
 * Holds the motor control settings for three axes (tilt, pan and zoom) as a keyed dictionary of
 * typed parameters on top of FeatureViewModel. Both constructors first build that dictionary, then
 * attach the validation and correction delegates. The public constructor then loads default values
 * and bounds, while the private one copies another instance. The typed properties are thin lookups
 * into the shared Parameters dictionary. Clone, Copy and EqualsViewModelFromDevice all check that
 * the other model is this same type before they work on its parameters.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureMotorControl
{
    /// <summary>
    /// Each axis has the same seven parameters: an enable flag, a min/max range pair, a full-range
    /// step count, and min, max and current speeds.
    /// </summary>
    public class MotorControlViewModelData : FeatureViewModel
    {
        #region parameter keys

        /// <summary>
        /// Dictionary keys for every parameter. Each key must be distinct, because
        /// InitializeParameterDictionary would throw on a duplicate and the property getters look
        /// entries up by these exact strings.
        /// </summary>
        private static class ParameterKeys
        {
            // Axis enable flags
            public static string EnableTiltKey { get; } = "IL1";
            public static string EnablePanKey { get; } = "IL2";
            public static string EnableZoomKey { get; } = "IL3";

            // Tilt parameters
            public static string MinTiltRangeKey { get; } = "IL4";
            public static string MaxTiltRangeKey { get; } = "IL5";
            public static string TiltFullRangeStepsKey { get; } = "IL6";
            public static string MinTiltSpeedKey { get; } = "IL7";
            public static string MaxTiltSpeedKey { get; } = "IL8";
            public static string CurrentTiltSpeedKey { get; } = "IL9";

            // Pan parameters
            public static string MinPanRangeKey { get; } = "IL10";
            public static string MaxPanRangeKey { get; } = "IL11";
            public static string PanFullRangeStepsKey { get; } = "IL12";
            public static string MinPanSpeedKey { get; } = "IL13";
            public static string MaxPanSpeedKey { get; } = "IL14";
            public static string CurrentPanSpeedKey { get; } = "IL15";

            // Zoom parameters
            public static string MinZoomRangeKey { get; } = "IL16";
            public static string MaxZoomRangeKey { get; } = "IL17";
            public static string ZoomFullRangeStepsKey { get; } = "IL18";
            public static string MinZoomSpeedKey { get; } = "IL19";
            public static string MaxZoomSpeedKey { get; } = "IL20";
            public static string CurrentZoomSpeedKey { get; } = "IL21";
        }

        #endregion

        /// <summary>
        /// Set in SetDefaultValues, and taken from the source by the copy constructor.
        /// </summary>
        public double RangeMultiplyFactor { get; private set; }

        /// <summary>
        /// Creates a model with default values. The call order matters: the dictionary must exist
        /// before SetDefaultValues, whose property accesses would otherwise fail on lookup.
        /// </summary>
        public MotorControlViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();

            // Both delegates are set on each instance, so each constructor assigns them itself.
            ValidateModelDelegate = MotorControlValidator.ValidateViewModel;
            CorrectModelDelegate = MotorControlValidator.ValidateRanges;

            // Overwrites the bare parameters just created with their default bounds and values,
            // and sets RangeMultiplyFactor.
            SetDefaultValues();
        }

        /// <summary>
        /// Used only by Clone. It builds a fresh set of Parameter objects for the new instance, so
        /// the clone does not share parameter objects with the source, and then fills them from the
        /// source.
        /// </summary>
        private MotorControlViewModelData(MotorControlViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();

            ValidateModelDelegate = MotorControlValidator.ValidateViewModel;
            CorrectModelDelegate = MotorControlValidator.ValidateRanges;
            // Assigned directly here because base.Copy is only given the parameter data;
            // SetDefaultValues is not called on this path.
            RangeMultiplyFactor = model.RangeMultiplyFactor;

            // Calls the base implementation directly rather than the override, so no change
            // notification is raised while the clone is still being built.
            base.Copy(model);
        }

        #region properties

        /// <summary>
        /// Each getter casts the stored entry to the type of the property. If the entry's type no
        /// longer matches the type in InitializeParameterDictionary, the getter throws
        /// InvalidCastException.
        /// </summary>
        public Parameter<bool> EnableTilt { get { return (Parameter<bool>)Parameters[ParameterKeys.EnableTiltKey]; } }
        public Parameter<int> MinTiltRange { get { return (Parameter<int>)Parameters[ParameterKeys.MinTiltRangeKey]; } }
        public Parameter<int> MaxTiltRange { get { return (Parameter<int>)Parameters[ParameterKeys.MaxTiltRangeKey]; } }
        public Parameter<int> TiltFullRangeSteps { get { return (Parameter<int>)Parameters[ParameterKeys.TiltFullRangeStepsKey]; } }
        public Parameter<int> MinTiltSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MinTiltSpeedKey]; } }
        public Parameter<int> MaxTiltSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MaxTiltSpeedKey]; } }
        public Parameter<int> CurrentTiltSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.CurrentTiltSpeedKey]; } }

        public Parameter<bool> EnablePan { get { return (Parameter<bool>)Parameters[ParameterKeys.EnablePanKey]; } }
        public Parameter<int> MinPanRange { get { return (Parameter<int>)Parameters[ParameterKeys.MinPanRangeKey]; } }
        public Parameter<int> MaxPanRange { get { return (Parameter<int>)Parameters[ParameterKeys.MaxPanRangeKey]; } }
        public Parameter<int> PanFullRangeSteps { get { return (Parameter<int>)Parameters[ParameterKeys.PanFullRangeStepsKey]; } }
        public Parameter<int> MinPanSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MinPanSpeedKey]; } }
        public Parameter<int> MaxPanSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MaxPanSpeedKey]; } }
        public Parameter<int> CurrentPanSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.CurrentPanSpeedKey]; } }

        public Parameter<bool> EnableZoom { get { return (Parameter<bool>)Parameters[ParameterKeys.EnableZoomKey]; } }
        public Parameter<int> MinZoomRange { get { return (Parameter<int>)Parameters[ParameterKeys.MinZoomRangeKey]; } }
        public Parameter<int> MaxZoomRange { get { return (Parameter<int>)Parameters[ParameterKeys.MaxZoomRangeKey]; } }
        public Parameter<int> ZoomFullRangeSteps { get { return (Parameter<int>)Parameters[ParameterKeys.ZoomFullRangeStepsKey]; } }
        public Parameter<int> MinZoomSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MinZoomSpeedKey]; } }
        public Parameter<int> MaxZoomSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.MaxZoomSpeedKey]; } }
        public Parameter<int> CurrentZoomSpeed { get { return (Parameter<int>)Parameters[ParameterKeys.CurrentZoomSpeedKey]; } }

        #endregion

        /// <summary>
        /// Returns a new, separate instance through the private copy constructor, including
        /// RangeMultiplyFactor.
        /// </summary>
        public override object Clone()
        {
            return new MotorControlViewModelData(this);
        }

        /// <summary>
        /// Returns false when other is null or a different model type. Otherwise EqualsWithParams
        /// does the comparison, and the two flags pass through unchanged to decide which groups of
        /// parameters count.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            MotorControlViewModelData otherModel = other as MotorControlViewModelData;
            if (otherModel == null)
                return false;

            return EqualsWithParams(otherModel, compareEnable, compareConfiguration);
        }

        #region PublicMethods
        /// <summary>
        /// Copies parameter data from another model of this type into this instance, keeping the
        /// existing Parameter objects.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            MotorControlViewModelData source = model as MotorControlViewModelData;
            // A null argument also lands here, because the `as` cast yields null for both null and
            // any other type.
            if (source == null)
                throw new ArgumentException(String.Empty);

            base.Copy(model);

            // Runs after the copy so that listeners see the new values.
            InvokeViewModelChanged(false);
        }
        #endregion

        /// <summary>
        /// Sealed because both constructors call it, and sealing stops a derived class from
        /// replacing the dictionary the typed properties depend on.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Replaces any existing dictionary with new Parameter objects. Each Parameter gets its
            // own key as its identifier. Range parameters carry a degrees unit, speed parameters a
            // degrees-per-second unit, and step counts and enable flags carry no unit.
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterKeys.EnableTiltKey, new Parameter<bool>(ParameterKeys.EnableTiltKey, string.Empty) },
                { ParameterKeys.MinTiltRangeKey, new Parameter<int>(ParameterKeys.MinTiltRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.MaxTiltRangeKey, new Parameter<int>(ParameterKeys.MaxTiltRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.TiltFullRangeStepsKey, new Parameter<int>(ParameterKeys.TiltFullRangeStepsKey, string.Empty) },
                { ParameterKeys.MinTiltSpeedKey, new Parameter<int>(ParameterKeys.MinTiltSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.MaxTiltSpeedKey, new Parameter<int>(ParameterKeys.MaxTiltSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.CurrentTiltSpeedKey, new Parameter<int>(ParameterKeys.CurrentTiltSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },

                { ParameterKeys.EnablePanKey, new Parameter<bool>(ParameterKeys.EnablePanKey, string.Empty) },
                { ParameterKeys.MinPanRangeKey, new Parameter<int>(ParameterKeys.MinPanRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.MaxPanRangeKey, new Parameter<int>(ParameterKeys.MaxPanRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.PanFullRangeStepsKey, new Parameter<int>(ParameterKeys.PanFullRangeStepsKey, string.Empty) },
                { ParameterKeys.MinPanSpeedKey, new Parameter<int>(ParameterKeys.MinPanSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.MaxPanSpeedKey, new Parameter<int>(ParameterKeys.MaxPanSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.CurrentPanSpeedKey, new Parameter<int>(ParameterKeys.CurrentPanSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },

                { ParameterKeys.EnableZoomKey, new Parameter<bool>(ParameterKeys.EnableZoomKey, string.Empty) },
                { ParameterKeys.MinZoomRangeKey, new Parameter<int>(ParameterKeys.MinZoomRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.MaxZoomRangeKey, new Parameter<int>(ParameterKeys.MaxZoomRangeKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees } },
                { ParameterKeys.ZoomFullRangeStepsKey, new Parameter<int>(ParameterKeys.ZoomFullRangeStepsKey, string.Empty) },
                { ParameterKeys.MinZoomSpeedKey, new Parameter<int>(ParameterKeys.MinZoomSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.MaxZoomSpeedKey, new Parameter<int>(ParameterKeys.MaxZoomSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
                { ParameterKeys.CurrentZoomSpeedKey, new Parameter<int>(ParameterKeys.CurrentZoomSpeedKey, string.Empty) { Unit = FeatureGenericStrings.ViewModel_Degrees_sec } },
            };
        }

        /// <summary>
        /// Sets Max, then Min, then Value for each numeric parameter, so each default is assigned
        /// only after its bounds are in place.
        /// </summary>
        private void SetDefaultValues()
        {
            // The enable flag is true only when the resolved value is nonzero. All three axes use
            // the same argument, so they share one default enable state.
            EnableTilt.Value = ValueResolver.dn(6) != 0;
            // The multiply factor is read once here and is not derived from any of the parameters
            // below.
            RangeMultiplyFactor = ValueResolver.jf(0);

            // Both range parameters of an axis get identical bounds, so only their default values
            // differ.
            MinTiltRange.Max = ValueResolver.dn(9);
            MinTiltRange.Min = ValueResolver.dn(40);
            MinTiltRange.Value = ValueResolver.dn(14);
            MaxTiltRange.Max = ValueResolver.dn(9);
            MaxTiltRange.Min = ValueResolver.dn(40);
            MaxTiltRange.Value = ValueResolver.dn(15);
            // The step count uses a bound pair separate from the range and speed parameters.
            TiltFullRangeSteps.Max = ValueResolver.dn(41);
            TiltFullRangeSteps.Min = ValueResolver.dn(6);
            TiltFullRangeSteps.Value = ValueResolver.dn(16);
            // For each speed triple, the min speed defaults to the same value as its lower bound
            // (argument 4), and the max speed defaults to its upper bound (argument 24). The
            // current speed sits between them through its own argument.
            MinTiltSpeed.Max = ValueResolver.dn(24);
            MinTiltSpeed.Min = ValueResolver.dn(4);
            MinTiltSpeed.Value = ValueResolver.dn(4);
            MaxTiltSpeed.Max = ValueResolver.dn(24);
            MaxTiltSpeed.Min = ValueResolver.dn(4);
            MaxTiltSpeed.Value = ValueResolver.dn(24);
            CurrentTiltSpeed.Max = ValueResolver.dn(24);
            CurrentTiltSpeed.Min = ValueResolver.dn(4);
            CurrentTiltSpeed.Value = ValueResolver.dn(11);

            // The pan defaults use the same bound arguments as tilt, but different value
            // arguments: 17, 18 and 19 in place of 14, 15 and 16.
            EnablePan.Value = ValueResolver.dn(6) != 0;
            MinPanRange.Max = ValueResolver.dn(9);
            MinPanRange.Min = ValueResolver.dn(40);
            MinPanRange.Value = ValueResolver.dn(17);
            MaxPanRange.Max = ValueResolver.dn(9);
            MaxPanRange.Min = ValueResolver.dn(40);
            MaxPanRange.Value = ValueResolver.dn(18);
            PanFullRangeSteps.Max = ValueResolver.dn(41);
            PanFullRangeSteps.Min = ValueResolver.dn(6);
            PanFullRangeSteps.Value = ValueResolver.dn(19);
            MinPanSpeed.Max = ValueResolver.dn(24);
            MinPanSpeed.Min = ValueResolver.dn(4);
            MinPanSpeed.Value = ValueResolver.dn(4);
            MaxPanSpeed.Max = ValueResolver.dn(24);
            MaxPanSpeed.Min = ValueResolver.dn(4);
            MaxPanSpeed.Value = ValueResolver.dn(24);
            CurrentPanSpeed.Max = ValueResolver.dn(24);
            CurrentPanSpeed.Min = ValueResolver.dn(4);
            CurrentPanSpeed.Value = ValueResolver.dn(11);

            // Zoom takes exactly the same arguments as pan, so the defaults for these two axes
            // start identical. Changing one axis's defaults means editing its own block.
            EnableZoom.Value = ValueResolver.dn(6) != 0;
            MinZoomRange.Max = ValueResolver.dn(9);
            MinZoomRange.Min = ValueResolver.dn(40);
            MinZoomRange.Value = ValueResolver.dn(17);
            MaxZoomRange.Max = ValueResolver.dn(9);
            MaxZoomRange.Min = ValueResolver.dn(40);
            MaxZoomRange.Value = ValueResolver.dn(18);
            ZoomFullRangeSteps.Max = ValueResolver.dn(41);
            ZoomFullRangeSteps.Min = ValueResolver.dn(6);
            ZoomFullRangeSteps.Value = ValueResolver.dn(19);
            MinZoomSpeed.Max = ValueResolver.dn(24);
            MinZoomSpeed.Min = ValueResolver.dn(4);
            MinZoomSpeed.Value = ValueResolver.dn(4);
            MaxZoomSpeed.Max = ValueResolver.dn(24);
            MaxZoomSpeed.Min = ValueResolver.dn(4);
            MaxZoomSpeed.Value = ValueResolver.dn(24);
            CurrentZoomSpeed.Max = ValueResolver.dn(24);
            CurrentZoomSpeed.Min = ValueResolver.dn(4);
            CurrentZoomSpeed.Value = ValueResolver.dn(11);
        }
    }
}
