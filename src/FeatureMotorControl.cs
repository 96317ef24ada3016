/*
 * Connects the motor-control feature to the plugin host by reporting its feature id and building
 * its view model, data handler and script. GetDataHandler casts the view model to
 * MotorControlViewModel, so it expects one made by GetViewModel.
 */
using CommLayer;

using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;

using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureMotorControl
{
    public class FeatureMotorControl : IFeaturePlugin
    {
        #region Implementation of IFeaturePlugin

        public string FeatureId { get { return FeatureSet.MotorControl.FeatureId; } }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            // The "as" cast yields null for any other view model type, and that null is passed on
            // to the handler.
            return new MotorControlDataHandler(viewModel as MotorControlViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, 
            object specialParametersObject = null)
        {
            switch (scriptId)
            {
                // Only the motor-control script id is matched; every other id falls through to
                // return null.
                case FeatureSet.MotorControl.ScriptId:
                    return new MotorControlScriptV1(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null,
                                             string readableName = null, object specialParametersObject = null)
        {
            // The id and short name come from FeatureSet; of the caller's arguments only
            // featureVersion is used.
            return new MotorControlViewModel(FeatureSet.MotorControl.FeatureId, FeatureSet.MotorControl.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }
        #endregion
    }
}
