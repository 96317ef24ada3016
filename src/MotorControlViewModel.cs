/*
 * Motor control view model that subscribes its events at construction. Copy unsubscribes before
 * the base copy and resubscribes after raising one change notification, so event handling is
 * paused while the data is replaced.
 */
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureMotorControl
{
    public sealed partial class MotorControlViewModel : MotorControlViewModelData
    {
        public MotorControlViewModel(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }
}
