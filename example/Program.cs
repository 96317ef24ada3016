/*
 * Runs a console loop that edits motor control settings and moves them to and from an in-memory
 * device. Main wires the plug-in's view model, data handler and script together, and the device
 * traces each bank access to the console. Each input line is split into words and dispatched.
 * Edits go to the view model. Read and write go through the handler, which keeps the device's
 * values in its TempModel. Save and load turn the handler's feature data into XML files, and Show
 * prints every result by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureMotorControl.Example
{
    /// <summary>
    /// Does the loading program's part: joins the plug-in's parts on the in-memory device and runs
    /// the commands typed on standard input, one a line.
    /// </summary>
    public static class Program
    {
        private const string COMMANDS =
            "commands: show, set NAME VALUE, correct, speeds, write, read, compare, take, save FILE, load FILE";

        public static void Main()
        {
            FeatureMotorControl plugin = new FeatureMotorControl();
            MotorControlViewModel viewModel = (MotorControlViewModel)plugin.GetViewModel(1);
            // The handler is built for this view model, so its TempModel starts as a clone with
            // the same parameter keys; the "take" command's Copy depends on that.
            MotorControlDataHandler handler = (MotorControlDataHandler)plugin.GetDataHandler(viewModel);
            MotorControlScriptV1 script = (MotorControlScriptV1)plugin.GetScript(FeatureSet.MotorControl.ScriptId,
                new InMemoryDevice(Console.Out));
            // Assigning the script subscribes the handler to the script's DataReceived event, so
            // it must happen before any read.
            handler.Script = script;
            handler.ReadNode = handler.WriteNode = new NetworkNode();
            handler.ErrorMessage += (message, details) => Console.WriteLine("error: " + message);
            // Indexing [0] needs the script to report at least one bank; an empty list would throw
            // here before the loop starts.
            Console.WriteLine("feature {0} ({1}) on memory bank 0x{2:X4}", plugin.FeatureId, viewModel.ReadableName,
                script.UsedMemoryBanks()[0]);
            Console.WriteLine(COMMANDS);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries accepts several spaces between words. A blank line gives no
                // words, so the switch sees the empty string and lands in default. Command names
                // match case-sensitively.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                switch (words.Length > 0 ? words[0] : string.Empty)
                {
                    case "show":
                        Show(viewModel, false);
                        break;
                    // The when guard sends "set" with any other word count to default instead of
                    // Set.
                    case "set" when words.Length == 3:
                        Set(viewModel, words[1], words[2]);
                        break;
                    case "correct":
                        viewModel.CorrectModel();
                        Show(viewModel, false);
                        break;
                    case "speeds":
                        foreach (KeyValuePair<byte, string> speed in MotorControlViewModelDefaults.SpeedUnitsDefaults)
                        {
                            Console.WriteLine("{0}: {1}", speed.Key, speed.Value);
                        }
                        break;
                    case "write":
                        handler.WriteConfiguration();
                        break;
                    case "read":
                        // The read fills the handler's TempModel and leaves viewModel as it was,
                        // so the printout comes from TempModel and the edits survive.
                        handler.ReadConfiguration();
                        Show((MotorControlViewModelData)handler.TempModel, false);
                        break;
                    case "compare":
                        Console.WriteLine(viewModel.EqualsViewModelFromDevice(handler.TempModel, true, true)
                            ? "the settings equal the device's" : "the settings differ from the device's");
                        break;
                    case "take":
                        viewModel.Copy(handler.TempModel);
                        Show(viewModel, false);
                        break;
                    case "save" when words.Length == 2:
                        Save(handler, words[1]);
                        break;
                    case "load" when words.Length == 2:
                        Load(handler, viewModel, words[1]);
                        break;
                    default:
                        Console.WriteLine(COMMANDS);
                        break;
                }
            }
        }

        /// <summary>
        /// Prints each parameter (or only those the validator marked) and whether the model is valid.
        /// </summary>
        private static void Show(MotorControlViewModelData model, bool markedOnly)
        {
            // GetProperties lists every public property, not only parameters, and in no guaranteed
            // order; the pattern match below keeps only Parameter values.
            foreach (PropertyInfo property in typeof(MotorControlViewModelData).GetProperties())
            {
                if (property.GetValue(model) is Parameter parameter &&
                    (!markedOnly || !string.IsNullOrEmpty(parameter.StatusMessage)))
                {
                    Console.WriteLine("{0} = {1} {2} [{3}] {4}", property.Name, parameter.UntypedValue, parameter.Unit,
                        parameter.Status, parameter.StatusMessage);
                }
            }

            Console.WriteLine(model.IsValid ? "valid" : "not valid");
        }

        private static void Set(MotorControlViewModel model, string name, string text)
        {
            // The name must match a property exactly, case included. A missing property gives null
            // through ?., and a non-Parameter property fails the pattern; both are reported the
            // same way.
            if (!(typeof(MotorControlViewModelData).GetProperty(name)?.GetValue(model) is Parameter parameter))
            {
                Console.WriteLine("unknown setting: " + name);
                return;
            }

            // nameof gives "Value" whatever the type argument, and the lookup uses the runtime
            // Parameter<T>, so PropertyType is the T to convert to.
            PropertyInfo valueProperty = parameter.GetType().GetProperty(nameof(Parameter<int>.Value));
            try
            {
                // With invariant culture, "1.5" for an int parameter throws FormatException,
                // "99999999999" throws OverflowException, and "true" works for a bool. Other
                // exceptions propagate. An equal value raises no change notice.
                valueProperty.SetValue(parameter,
                    Convert.ChangeType(text, valueProperty.PropertyType, CultureInfo.InvariantCulture));
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException)
            {
                Console.WriteLine("not a value for {0}: {1}", name, text);
                return;
            }

            // Validate clears every status before rerunning the rules, so the marked list covers
            // the whole model.
            model.Validate();
            Show(model, true);
        }

        /// <summary>
        /// Writes each item table of the feature data as XML with its schema.
        /// </summary>
        private static void Save(MotorControlDataHandler handler, string file)
        {
            // When the settings are invalid, the tests show ItemData comes back empty with one
            // error raised, so zero tables are written.
            FeatureData data = handler.GetFeatureData(true);
            DataSet dataSet = new DataSet(data.FeatureId);
            foreach (FeatureItemData item in data.ItemData.Values)
            {
                dataSet.Tables.Add(item.FeatureData);
            }

            // WriteSchema stores the column types, which Load's ReadSchema needs to restore typed
            // values.
            dataSet.WriteXml(file, XmlWriteMode.WriteSchema);
            Console.WriteLine("saved {0} table(s) to {1}", dataSet.Tables.Count, file);
        }

        private static void Load(MotorControlDataHandler handler, MotorControlViewModel viewModel, string file)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(file, XmlReadMode.ReadSchema);
            }
            catch (Exception exception) when (exception is IOException || exception is XmlException)
            {
                Console.WriteLine("cannot read {0}: {1}", file, exception.Message);
                return;
            }

            FeatureData data = new FeatureData(handler.FeatureId, viewModel.FeatureIdExtension, viewModel.FeatureVersion);
            foreach (DataTable table in dataSet.Tables)
            {
                data.ItemData.Add(table.TableName, new FeatureItemData { ItemName = table.TableName, FeatureData = table });
            }

            // The result is a validated copy; viewModel itself is untouched until the Copy below.
            // On unloadable data the result is null and an error is printed through the handler.
            FeatureViewModel loaded = handler.SetFeatureData(data, true, true);
            if (loaded != null)
            {
                viewModel.Copy(loaded);
                Show(viewModel, false);
            }
        }
    }
}
