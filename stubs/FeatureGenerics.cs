// Stand-in for the loading program's FeatureGenerics framework (texts, data handlers, scripts
// and the plug-in interfaces): only the members the plug-in and its host use.
using System;
using System.Collections.Generic;
using System.Data;

using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics
{
    /// <summary>
    /// The framework's own texts.
    /// </summary>
    public static class FeatureGenericStrings
    {
        public const string DataHandler_Error_FeatureDataIsInvalid = "The settings of feature {0} are invalid and cannot be saved.";
        public const string DataHandler_Error_WhileLoadingFeatureValues = "The values of feature {0} could not be loaded.";
        public const string Validator_ViewModelIsNull = "No view model was given.";
        public const string Validator_IncorrectModelProvided = "The view model is not a {0}.";
        public const string ViewModel_Degrees = "°";
        public const string ViewModel_Degrees_sec = "°/s";
    }
}

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Saves a feature's settings to the program's configuration files and loads them back.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureData GetFeatureData(bool allowSaving);

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// A feature's part of a configuration file.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    /// <summary>
    /// Moves a feature's settings between its view model and the device.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript script;

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, string featureId)
        {
            Model = viewModel;
            TempModel = (FeatureViewModel)viewModel?.Clone();
            FeatureId = featureId;
        }

        /// <summary>
        /// Raised with a message and its detailed information.
        /// </summary>
        public event Action<string, string> ErrorMessage;

        /// <summary>
        /// The edited settings.
        /// </summary>
        public FeatureViewModel Model { get; }

        /// <summary>
        /// The values read from the device.
        /// </summary>
        public FeatureViewModel TempModel { get; }

        public string FeatureId { get; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        /// <summary>
        /// Setting it makes the script's received data reach HandleFeatureDataReceived.
        /// </summary>
        public FeatureScript Script
        {
            get { return script; }
            set
            {
                script = value;
                if (script != null)
                {
                    script.DataReceived += HandleFeatureDataReceived;
                }
            }
        }

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public virtual void HandleFeatureDataReceived(string featureName)
        {
        }

        protected void InvokeErrorMessage(string errorMessage, string detailedInformation)
        {
            ErrorMessage?.Invoke(errorMessage, detailedInformation);
        }

        /// <summary>
        /// Runs a read or write of the named data; a failure is reported as an error message.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(featureName + ": " + exception.Message, exception.ToString());
            }
        }
    }
}

namespace FeatureGenerics.Scripts
{
    /// <summary>
    /// Talks to the device for one feature and keeps what it read in named tables.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            this.commManager = commManager;
        }

        /// <summary>
        /// Raised with the name of the data that arrived from the device.
        /// </summary>
        public event Action<string> DataReceived;

        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string name)
        {
            return FeatureData[name];
        }

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// Runs the action for the node; after a read, signals that the named data arrived.
        /// </summary>
        protected void QueueAction(Action action, string name, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.ReadValues)
            {
                DataReceived?.Invoke(name);
            }
        }

        protected void ReadMemoryBank(ushort memoryBank, int address, int count, Action<CommunicationMessage> handler,
            NetworkNode node)
        {
            handler(new CommunicationMessage { Data = commManager.ReadMemoryBank(node, memoryBank, address, count) });
        }

        protected void WriteMemoryBank(ushort memoryBank, int address, byte[] values, NetworkNode node)
        {
            commManager.WriteMemoryBank(node, memoryBank, address, values);
        }

        protected void UnlockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            commManager.UnlockMemoryBank(node, memoryBank);
        }

        protected void LockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            commManager.LockMemoryBank(node, memoryBank);
        }
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// The set of features the program knows.
    /// </summary>
    public interface IFeatures
    {
    }

    /// <summary>
    /// What the program asks of a feature plug-in.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null);

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null,
            object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
    }
}
