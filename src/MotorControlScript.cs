using System.Data;

using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using RW_Status = CommLayerInterface.ReadWriteStatus;

namespace FeatureMotorControl
{
    /// <summary>
    /// Base script that owns the motor values table; versioned subclasses supply the device layout
    /// and byte parsing.
    /// </summary>
    public abstract class MotorControlScript : FeatureScript
    {
        /// <summary>
        /// Initial constructor for the script.
        /// </summary>
        /// <param name="commManager">comm-manager for communication</param>
        protected MotorControlScript(CommLayer.ICommunicationManager commManager) : base(commManager)
        {
            // create the datatable
            DataTable table = new DataTable(FeatureSet.MotorControl.FeatureId);
            // Column order must match the object array built per motor in HandleValuesData:
            // enabled, min range, max range, steps, min speed, max speed, current speed.
            table.Columns.Add(Strings.LocalizedMessage02, typeof(bool));
            table.Columns.Add(Strings.LocalizedMessage25, typeof(int));
            table.Columns.Add(Strings.LocalizedMessage23, typeof(int));
            table.Columns.Add(Strings.LocalizedMessage03, typeof(int));
            table.Columns.Add(Strings.LocalizedMessage26, typeof(int));
            table.Columns.Add(Strings.LocalizedMessage24, typeof(int));
            table.Columns.Add(Strings.LocalizedMessage01, typeof(int));
            // The table is registered under FeatureSet.MotorControl.Values, the key that
            // ReadValues, WriteValues and the parser all use to find it.
            this.FeatureData.Add(FeatureSet.MotorControl.Values, table);
        }

        /// <summary>
        /// Retrieves the latest motor values from the device.
        /// </summary>
        /// <param name="node">the node to target</param>
        public void ReadValues(NetworkNode node)
        {
            // Rows are cleared before queueing so the parser's one row per motor does not append
            // to results from an earlier read.
            this.FeatureData[FeatureSet.MotorControl.Values].Clear();
            base.QueueAction(() => ReadValuesData(node), FeatureSet.MotorControl.Values,
                RW_Status.ReadValues, node);
        }

        /// <summary>
        /// Writes the provided motor values to the device
        /// </summary>
        /// <param name="values">byte array of the motor values to write</param>
        /// <param name="node">the node to target</param>
        public void WriteValues(byte[] values, NetworkNode node)
        {
            // A write also empties the table, so the rows shown are stale until a fresh read is
            // made.
            this.FeatureData[FeatureSet.MotorControl.Values].Clear();
            base.QueueAction(() => WriteValuesData(values, node), FeatureSet.MotorControl.Values,
                RW_Status.WriteValues, node);
        }

        #region Abstracts

        /// <summary>
        /// Reads raw step control values into a byte array.
        /// </summary>
        /// <param name="node">the node to target</param>
        protected abstract void ReadValuesData(NetworkNode node);

        /// <summary>
        /// Writes values into the data table and queues it to be written to the device.
        /// </summary>
        /// <param name="values">byte array of values to send</param>
        /// <param name="node">device to send it to</param>
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);

        /// <summary>
        /// After a read is finished and sent to the script, the bytes are parsed into their respective values.
        /// </summary>
        /// <param name="message">the message from the device</param>
        protected abstract void HandleValuesData(CommunicationMessage message);
        #endregion
    }
}
