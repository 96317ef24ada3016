/*
 * Checks the motor control plug-in end to end. JoinedPlugin wires a view model, data handler and
 * script to an in-memory device, as the console program does, and captures the device trace and
 * the error messages. The tests drive validation, correction, saving to and loading from
 * FeatureData, and reading and writing the device bank. Results are compared against freshly built
 * default view models. Axes groups each axis's five range and speed parameters, so the same checks
 * run over tilt, pan and zoom.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Xunit;

namespace FeatureMotorControl.Tests
{
    /// <summary>
    /// The plug-in's parts joined the way the program joins them, on an in-memory device.
    /// </summary>
    public class JoinedPlugin
    {
        /// <summary>
        /// Collects one line per device call; the write test splits it to check the exact unlock,
        /// write and lock sequence.
        /// </summary>
        public readonly StringWriter Trace = new StringWriter();
        public readonly InMemoryDevice Device;
        public readonly MotorControlViewModel ViewModel;
        public readonly MotorControlDataHandler Handler;
        /// <summary>
        /// Keeps only the short message of each ErrorMessage event; the save and load tests assert
        /// how many arrive.
        /// </summary>
        public readonly List<string> Errors = new List<string>();

        public JoinedPlugin()
        {
            FeatureMotorControl plugin = new FeatureMotorControl();
            Device = new InMemoryDevice(Trace);
            ViewModel = (MotorControlViewModel)plugin.GetViewModel(1);
            Handler = (MotorControlDataHandler)plugin.GetDataHandler(ViewModel);
            // Setting Script subscribes the handler to the script's received data, which lets
            // ReadConfiguration fill TempModel.
            Handler.Script = plugin.GetScript(FeatureSet.MotorControl.ScriptId, Device);
            Handler.ReadNode = Handler.WriteNode = new NetworkNode();
            Handler.ErrorMessage += (message, details) => Errors.Add(message);
        }

        public MotorControlViewModelData DeviceModel { get { return (MotorControlViewModelData)Handler.TempModel; } }
    }

    public class MotorControlTests
    {
        /// <summary>
        /// The only bank the script reports, and the bank the reading test fills directly.
        /// </summary>
        private const ushort FEATURE_MB = 0xC703;

        /// <summary>
        /// Min range, max range, min speed, max speed and current speed of tilt, pan and zoom.
        /// </summary>
        private static (Parameter<int>, Parameter<int>, Parameter<int>, Parameter<int>, Parameter<int>)[] Axes(
            MotorControlViewModelData vm)
        {
            // Tuples come in tilt, pan, zoom order, matching the row order the saving test
            // expects.
            return new[]
            {
                (vm.MinTiltRange, vm.MaxTiltRange, vm.MinTiltSpeed, vm.MaxTiltSpeed, vm.CurrentTiltSpeed),
                (vm.MinPanRange, vm.MaxPanRange, vm.MinPanSpeed, vm.MaxPanSpeed, vm.CurrentPanSpeed),
                (vm.MinZoomRange, vm.MaxZoomRange, vm.MinZoomSpeed, vm.MaxZoomSpeed, vm.CurrentZoomSpeed)
            };
        }

        [Fact]
        public void PluginHandsOutItsParts()
        {
            FeatureMotorControl plugin = new FeatureMotorControl();
            MotorControlViewModel vm = Assert.IsType<MotorControlViewModel>(plugin.GetViewModel(1));
            vm.Validate();
            Assert.True(vm.IsValid);
            Assert.Equal(FeatureSet.MotorControl.FeatureId, vm.FeatureId);
            Assert.IsType<MotorControlDataHandler>(plugin.GetDataHandler(vm));
            MotorControlScriptV1 script = Assert.IsType<MotorControlScriptV1>(
                plugin.GetScript(FeatureSet.MotorControl.ScriptId, new InMemoryDevice()));
            Assert.Equal(new List<ushort> { FEATURE_MB }, script.UsedMemoryBanks());
            // An unknown script id yields null rather than an exception.
            Assert.Null(plugin.GetScript("another script", new InMemoryDevice()));
        }

        [Fact]
        public void ValidateMarksReversedLimitsAndCurrentSpeedOutsideThemOnEachAxis()
        {
            MotorControlViewModel vm = new JoinedPlugin().ViewModel;
            int notices = 0;
            vm.ViewModelChanged += (sender, parameterChanged) => notices++;

            foreach (var (minRange, maxRange, minSpeed, maxSpeed, current) in Axes(vm))
            {
                minRange.Value = maxRange.Value + 1;
                current.Value = maxSpeed.Value + 1;
            }
            vm.Validate();

            // Six notices come from two real value changes on each of three axes. Validate only
            // touches statuses, so it adds none.
            Assert.Equal(6, notices);
            Assert.False(vm.IsValid);
            foreach (var (minRange, maxRange, minSpeed, maxSpeed, current) in Axes(vm))
            {
                // A reversed range marks both of its ends, while a current speed above the maximum
                // marks only the current speed.
                Assert.NotEmpty(minRange.StatusMessage);
                Assert.NotEmpty(maxRange.StatusMessage);
                Assert.NotEmpty(current.StatusMessage);
                Assert.Null(minSpeed.StatusMessage);
                Assert.Null(maxSpeed.StatusMessage);
                // Equal limits and a current speed at a limit pass.
                minRange.Value = maxRange.Value;
                current.Value = maxSpeed.Value;
                // Reversed speed limits mark both speed ends at the next Validate.
                minSpeed.Value = maxSpeed.Value + 1;
            }
            vm.Validate();

            foreach (var (minRange, maxRange, minSpeed, maxSpeed, current) in Axes(vm))
            {
                Assert.Null(minRange.StatusMessage);
                Assert.NotEmpty(minSpeed.StatusMessage);
                Assert.NotEmpty(maxSpeed.StatusMessage);
                minSpeed.Value = maxSpeed.Value;
            }
            vm.Validate();

            Assert.True(vm.IsValid);
        }

        [Fact]
        public void CorrectModelResetsOnlyAxesWithReversedOrOutOfBoundsRanges()
        {
            MotorControlViewModel vm = new JoinedPlugin().ViewModel;
            MotorControlViewModel defaults = new JoinedPlugin().ViewModel;
            Parameter<int>[] steps = { vm.TiltFullRangeSteps, vm.PanFullRangeSteps, vm.ZoomFullRangeSteps };
            foreach (Parameter<int> step in steps)
            {
                // Adding one step on every axis shows which axes CorrectModel resets, because a
                // reset axis gets its default step count back.
                step.Value += 1;
            }

            vm.MinTiltRange.Value = vm.MaxTiltRange.Value + 1;
            foreach (var (minRange, maxRange, _, _, _) in Axes(vm))
            {
                // Moving the bounds onto the current values leaves each value exactly on its
                // bound. That still counts as in bounds, as the untouched zoom axis shows.
                minRange.Min = minRange.Value;
                maxRange.Max = maxRange.Value;
            }
            // Pan's min range drops one below its own Min, while tilt is already reversed by the
            // line above.
            vm.MinPanRange.Value = vm.MinPanRange.Min - 1;
            int zoomMin = vm.MinZoomRange.Value;

            vm.CorrectModel();

            Assert.Equal(defaults.MinTiltRange.Value, vm.MinTiltRange.Value);
            Assert.Equal(defaults.MaxTiltRange.Value, vm.MaxTiltRange.Value);
            Assert.Equal(defaults.TiltFullRangeSteps.Value, vm.TiltFullRangeSteps.Value);
            Assert.Equal(defaults.MinPanRange.Value, vm.MinPanRange.Value);
            Assert.Equal(defaults.PanFullRangeSteps.Value, vm.PanFullRangeSteps.Value);
            // Zoom was in order and within bounds, so it keeps its values, including the extra
            // step.
            Assert.Equal(zoomMin, vm.MinZoomRange.Value);
            Assert.Equal(defaults.ZoomFullRangeSteps.Value + 1, vm.ZoomFullRangeSteps.Value);
        }

        [Fact]
        public void SpeedChoicesListSixteenEntries()
        {
            Assert.Equal(16, MotorControlViewModelDefaults.SpeedUnitsDefaults.Count);
        }

        [Fact]
        public void SavingGivesOneRowPerAxisOnlyForValidSettings()
        {
            JoinedPlugin joined = new JoinedPlugin();
            MotorControlViewModel vm = joined.ViewModel;
            vm.EnablePan.Value = false;
            vm.MaxTiltRange.Value += 1;
            vm.Validate();

            // Disabling pan and widening tilt's range leave the model valid.
            Assert.True(joined.Handler.IsDataValidForSaving());
            DataTable table = joined.Handler.GetFeatureData(true).ItemData[FeatureSet.MotorControl.Values].FeatureData;
            // The columns are the enable flag, min and max range, full range steps, then min, max
            // and current speed.
            Assert.Equal(new object[] { vm.EnableTilt.Value, vm.MinTiltRange.Value, vm.MaxTiltRange.Value,
                vm.TiltFullRangeSteps.Value, vm.MinTiltSpeed.Value, vm.MaxTiltSpeed.Value, vm.CurrentTiltSpeed.Value },
                table.Rows[0].ItemArray);
            Assert.Equal(new object[] { vm.EnablePan.Value, vm.MinPanRange.Value, vm.MaxPanRange.Value,
                vm.PanFullRangeSteps.Value, vm.MinPanSpeed.Value, vm.MaxPanSpeed.Value, vm.CurrentPanSpeed.Value },
                table.Rows[1].ItemArray);
            Assert.Equal(new object[] { vm.EnableZoom.Value, vm.MinZoomRange.Value, vm.MaxZoomRange.Value,
                vm.ZoomFullRangeSteps.Value, vm.MinZoomSpeed.Value, vm.MaxZoomSpeed.Value, vm.CurrentZoomSpeed.Value },
                table.Rows[2].ItemArray);
            // With saving not allowed, no items come back and no error is raised.
            Assert.Empty(joined.Handler.GetFeatureData(false).ItemData);
            Assert.Empty(joined.Errors);

            // A reversed zoom range makes the model invalid, so saving yields no items and raises
            // exactly one error.
            vm.MinZoomRange.Value = vm.MaxZoomRange.Value + 1;
            vm.Validate();

            Assert.False(joined.Handler.IsDataValidForSaving());
            Assert.Empty(joined.Handler.GetFeatureData(true).ItemData);
            Assert.Single(joined.Errors);
        }

        [Fact]
        public void LoadingGivesAValidatedCopyAndLeavesTheModel()
        {
            JoinedPlugin saved = new JoinedPlugin();
            saved.ViewModel.EnableTilt.Value = false;
            saved.ViewModel.PanFullRangeSteps.Value += 1;
            saved.ViewModel.CurrentZoomSpeed.Value -= 1;
            FeatureData data = saved.Handler.GetFeatureData(true);
            JoinedPlugin loading = new JoinedPlugin();
            MotorControlViewModel untouched = new JoinedPlugin().ViewModel;

            // The loaded model is new; the handler's own view model stays at its defaults.
            FeatureViewModel loaded = loading.Handler.SetFeatureData(data, true, true);

            Assert.True(loaded.IsValid);
            Assert.True(saved.ViewModel.EqualsViewModelFromDevice(loaded, true, true));
            Assert.True(untouched.EqualsViewModelFromDevice(loading.ViewModel, true, true));

            FeatureData empty = new FeatureData(FeatureSet.MotorControl.FeatureId, null, 1);
            // With configuration loading off, empty data gives back the defaults without an error.
            // With it on, the same data yields null and one error.
            Assert.True(untouched.EqualsViewModelFromDevice(loading.Handler.SetFeatureData(empty, true, false), true, true));
            Assert.Empty(loading.Errors);
            Assert.Null(loading.Handler.SetFeatureData(empty, true, true));
            Assert.Single(loading.Errors);
        }

        [Fact]
        public void ReadingPutsTheDeviceValuesIntoTheTempModel()
        {
            JoinedPlugin joined = new JoinedPlugin();
            byte[] packet = new byte[30];
            // tilt: enabled, ranges 0 and 100, 300 steps, speeds 5, 50 and 20; pan: enabled, 7
            // steps; zoom: all zero.
            new byte[] { 1, 0x7D, 0x00, 0x7D, 0x64, 0x01, 0x2C, 5, 50, 20, 1, 0, 0, 0, 0, 0, 7 }.CopyTo(packet, 0);
            // Unlocking comes first because the device refuses writes to a locked bank.
            joined.Device.UnlockMemoryBank(null, FEATURE_MB);
            // The packet goes at address 4, the address the write test sees the script use.
            joined.Device.WriteMemoryBank(null, FEATURE_MB, 4, packet);

            joined.Handler.ReadConfiguration();

            MotorControlViewModelData read = joined.DeviceModel;
            Assert.Empty(joined.Errors);
            Assert.Equal(new object[] { true, 0, 100, 300, 5, 50, 20 }, new object[] { read.EnableTilt.Value,
                read.MinTiltRange.Value, read.MaxTiltRange.Value, read.TiltFullRangeSteps.Value,
                read.MinTiltSpeed.Value, read.MaxTiltSpeed.Value, read.CurrentTiltSpeed.Value });
            // Bytes left at zero do not read back as zero ranges: pan's max range and zoom's min
            // range both come back as -32000, while zoom's current speed reads 0.
            Assert.Equal(new object[] { true, -32000, 7 },
                new object[] { read.EnablePan.Value, read.MaxPanRange.Value, read.PanFullRangeSteps.Value });
            Assert.Equal(new object[] { false, -32000, 0 },
                new object[] { read.EnableZoom.Value, read.MinZoomRange.Value, read.CurrentZoomSpeed.Value });
            // Reading leaves the edited view model equal to a fresh default one.
            Assert.True(new JoinedPlugin().ViewModel.EqualsViewModelFromDevice(joined.ViewModel, true, true));
        }

        [Fact]
        public void WritingSendsThePacketBetweenUnlockAndLock()
        {
            JoinedPlugin joined = new JoinedPlugin();
            MotorControlViewModel vm = joined.ViewModel;
            vm.EnableTilt.Value = true;
            vm.MinTiltRange.Value = -1000;
            vm.MaxTiltRange.Value = 100;
            vm.TiltFullRangeSteps.Value = 300;
            vm.MinTiltSpeed.Value = 5;
            vm.MaxTiltSpeed.Value = 50;
            vm.CurrentTiltSpeed.Value = 20;

            joined.Handler.WriteConfiguration();

            string[] lines = joined.Trace.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Empty(joined.Errors);
            // Exactly three trace lines means no read happens during a write.
            Assert.Equal(3, lines.Length);
            Assert.Equal("device: unlock bank 0xC703", lines[0]);
            Assert.StartsWith("device: write bank 0xC703 at 4: 01-79-18-7D-64-01-2C-05-32-14-", lines[1]);
            // Counting the hyphen-separated pairs after the last space gives the packet length, 30
            // bytes, the size the reading test writes.
            Assert.Equal(30, lines[1].Substring(lines[1].LastIndexOf(' ') + 1).Split('-').Length);
            Assert.Equal("device: lock bank 0xC703", lines[2]);
        }

        [Fact]
        public void ComparingWithTheDeviceAndTakingItsValues()
        {
            JoinedPlugin joined = new JoinedPlugin();
            MotorControlViewModel vm = joined.ViewModel;
            vm.EnableZoom.Value = false;
            vm.MinPanRange.Value -= 1;
            // Writing and then reading makes TempModel match the edited model.
            joined.Handler.WriteConfiguration();
            joined.Handler.ReadConfiguration();

            Assert.True(vm.EqualsViewModelFromDevice(joined.DeviceModel, true, true));
            vm.EnableZoom.Value = true;
            Assert.False(vm.EqualsViewModelFromDevice(joined.DeviceModel, true, true));
            // With enable flags left out of the comparison, the zoom flag difference no longer
            // counts.
            Assert.True(vm.EqualsViewModelFromDevice(joined.DeviceModel, false, true));
            foreach (var (minRange, maxRange, minSpeed, maxSpeed, current) in Axes(vm))
            {
                maxRange.Value += 1;
                maxSpeed.Value += 1;
            }
            // Raising each axis's max range and max speed breaks the configuration comparison.
            Assert.False(vm.EqualsViewModelFromDevice(joined.DeviceModel, false, true));

            int notices = 0;
            vm.ViewModelChanged += (sender, parameterChanged) => notices++;
            vm.Copy(joined.DeviceModel);

            Assert.True(vm.EqualsViewModelFromDevice(joined.DeviceModel, true, true));
            // Seven parameters differ before the copy, yet only one or two notices are accepted,
            // so the count is not one per changed parameter.
            Assert.InRange(notices, 1, 2);
        }
    }
}
