/*
 * Forwards each parameter's value change as a ViewModelChanged notice with the flag true.
 * UnsubscribeEvents detaches only from the parameters Parameters holds at that moment.
 */
using System;
using FeatureGenerics.ViewModel;

namespace FeatureMotorControl
{
    public sealed partial class MotorControlViewModel
    {
        /// <summary>
        /// Each parameter change raises the view model's change notice.
        /// </summary>
        private void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged += OnParameterValueChanged;
            }
        }

        private void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterValueChanged;
            }
        }

        /// <summary>
        /// Sender and arguments are ignored, so the notice never names the parameter.
        /// </summary>
        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }
}
