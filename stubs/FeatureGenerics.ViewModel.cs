// Stand-in for the loading program's FeatureGenerics view model framework: only the members
// the plug-in and its host use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        None,
        Changed,
        Error
    }

    /// <summary>
    /// One setting of a view model, as the Parameters dictionary holds it.
    /// </summary>
    public abstract class Parameter
    {
        protected Parameter(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Raised when the value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        public string Name { get; }

        public string Description { get; }

        public string Unit { get; set; }

        public ParameterStatus Status { get; set; }

        public string StatusMessage { get; set; }

        /// <summary>
        /// The value, boxed.
        /// </summary>
        public abstract object UntypedValue { get; }

        /// <summary>
        /// Takes the value, bounds and status from a parameter of the same type.
        /// </summary>
        public abstract void CopyFrom(Parameter other);

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Parameter<T> : Parameter
    {
        private T value;

        public Parameter(string name, string description) : base(name, description)
        {
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }

                this.value = value;
                OnValueChanged();
            }
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public override object UntypedValue { get { return Value; } }

        public override void CopyFrom(Parameter other)
        {
            Parameter<T> source = (Parameter<T>)other;
            Value = source.Value;
            Min = source.Min;
            Max = source.Max;
            Status = source.Status;
            StatusMessage = source.StatusMessage;
        }
    }

    /// <summary>
    /// The settings of one feature, kept as named parameters.
    /// </summary>
    public abstract class FeatureViewModel
    {
        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised by InvokeViewModelChanged; the flag is the one passed to it.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public Dictionary<string, Parameter> Parameters { get; protected set; }

        /// <summary>
        /// Marks the parameters that break the feature's rules; run by Validate.
        /// </summary>
        public Action<FeatureViewModel> ValidateModelDelegate { get; set; }

        /// <summary>
        /// Mends values that are out of bounds; the program runs it through CorrectModel.
        /// </summary>
        public Action<FeatureViewModel> CorrectModelDelegate { get; set; }

        /// <summary>
        /// False while any parameter carries a status message.
        /// </summary>
        public bool IsValid
        {
            get { return Parameters.Values.All(parameter => string.IsNullOrEmpty(parameter.StatusMessage)); }
        }

        /// <summary>
        /// Clears every parameter's status and message, then runs ValidateModelDelegate.
        /// </summary>
        public void Validate()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.Status = ParameterStatus.None;
                parameter.StatusMessage = null;
            }

            ValidateModelDelegate?.Invoke(this);
        }

        public void CorrectModel()
        {
            CorrectModelDelegate?.Invoke(this);
        }

        public abstract object Clone();

        /// <summary>
        /// Takes each parameter's value, bounds and status from the other model.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            foreach (KeyValuePair<string, Parameter> entry in Parameters)
            {
                entry.Value.CopyFrom(model.Parameters[entry.Key]);
            }
        }

        /// <summary>
        /// Compares the values: the enable flags (the Parameter&lt;bool&gt; entries) when
        /// compareEnable is set, the others when compareConfiguration is set.
        /// </summary>
        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return Parameters.All(entry =>
                (entry.Value is Parameter<bool> ? !compareEnable : !compareConfiguration) ||
                Equals(entry.Value.UntypedValue, other.Parameters[entry.Key].UntypedValue));
        }

        public void InvokeViewModelChanged(bool parameterChanged)
        {
            ViewModelChanged?.Invoke(this, parameterChanged);
        }

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();
    }
}
