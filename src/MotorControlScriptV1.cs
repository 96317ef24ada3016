using System.Collections.Generic;

using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureMotorControl
{
    /// <summary>
    /// Layout per motor, 10 bytes: enabled, min range (2), max range (2), steps (2), min speed, max
    /// speed, current speed.
    /// </summary>
    public class MotorControlScriptV1 : MotorControlScript
    {
        /// <summary>
        /// The memory bank used by the motor control feature.
        /// </summary>
        private const ushort FEATURE_MB = 0xC703;

        /// <summary>
        /// Number of bytes for each motor.
        /// </summary>
        private const int BYTES_PER_MOTOR = 10;

        /// <summary>
        /// The total amount of motors on the device.
        /// </summary>
        private const int TOTAL_MOTORS = 3;

        /// <summary>
        /// The start address of the motor values within the memory bank.
        /// </summary>
        private const byte START_ADDR = 4;

        /// <summary>
        /// This is the quantity of bytes the read command will send.
        /// </summary>
        private const byte TOTAL_ADDR = TOTAL_MOTORS * BYTES_PER_MOTOR;

        /// <summary>
        /// The position for 'Enabled' for each motor.
        /// </summary>
        private const int ENABLE_POS = 0;

        /// <summary>
        /// The position for the minimum range for each motor.
        /// </summary>
        private const int MIN_RANGE_POS = 1;

        /// <summary>
        /// The position for the maximum range for each motor.
        /// </summary>
        private const int MAX_RANGE_POS = MIN_RANGE_POS + 2;

        /// <summary>
        /// The position for the total amount of steps for each motor.
        /// </summary>
        private const int STEPS_POS = MIN_RANGE_POS + 4;

        /// <summary>
        /// The position for the minimum amount of speed for each motor.
        /// </summary>
        private const int MIN_SPEED_POS = MIN_RANGE_POS + 6;

        /// <summary>
        /// The position for the maximum amount of speed for each motor.
        /// </summary>
        private const int MAX_SPEED_POS = MIN_RANGE_POS + 7;

        /// <summary>
        /// The position for the current amount of speed for each motor.
        /// </summary>
        private const int CUR_SPEED_POS = MIN_RANGE_POS + 8;

        /// <summary>
        /// The amount to offset all the ranges by.
        /// </summary>
        private const int RANGE_OFFSET = 32000;

        /// <summary>
        /// The amount to shift the first byte by.
        /// </summary>
        private const int FIRST_BYTE_SHIFT = 8;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commManager">comm-manager for communication</param>
        public MotorControlScriptV1(CommLayer.ICommunicationManager commManager)
            : base(commManager)
        {
        }

        /// <summary>
        /// Returns the list of memory banks this feature uses
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            // This feature touches only this one memory bank.
            return new List<ushort> { FEATURE_MB };
        }

        #region Overrides

        /// <summary>
        /// Retrieves the latest motor values from the device.
        /// </summary>
        /// <param name="node">the node to target</param>
        protected override void ReadValuesData(NetworkNode node)
        {
            // Reads 30 bytes, 3 motors of 10, starting at address 4 of the bank.
            this.ReadMemoryBank(FEATURE_MB, START_ADDR, TOTAL_ADDR, HandleValuesData, node);
        }

        /// <summary>
        /// Writes the values into the data table and queues it to be written to the device.
        /// </summary>
        /// <param name="values">byte array of values to be sent</param>
        /// <param name="node">node to send it to</param>
        protected override void WriteValuesData(byte[] values, NetworkNode node)
        {
            // The bank is unlocked before the write and locked again right after, so the write
            // sits between the two calls.
            this.UnlockMemoryBank(FEATURE_MB, node);

            // The values array is written as is from address 4, so it must follow the same
            // 10-bytes-per-motor layout that the read parses.
            this.WriteMemoryBank(FEATURE_MB, START_ADDR, values, node);
            this.LockMemoryBank(FEATURE_MB, node);
        }

        /// <summary>
        /// After a read is finished and sent to the script, the bytes are parsed into their respective values.
        /// </summary>
        /// <param name="message">the message from the device</param>
        protected override void HandleValuesData(CommunicationMessage message)
        {
            // step through each motor
            for (int motor = 0; motor < TOTAL_MOTORS; ++motor)
            {
                // Offset of this motor's block within the returned data; motor 2 starts at byte
                // 20.
                int i = motor * BYTES_PER_MOTOR;

                // convert the enabled byte to a bool - shouldn't be required but always safer to do so
                bool isEnabled = message.Data[i + ENABLE_POS] == 0x01;

                // grabs two bytes and shifts them into the appropriate ranges, offset by their respective amounts
                int minRange = ((message.Data[i + MIN_RANGE_POS] << FIRST_BYTE_SHIFT) +
                                message.Data[i + MIN_RANGE_POS + 1]) - RANGE_OFFSET;
                // Ranges are big-endian and stored with a 32000 bias; bytes 0x7D 0x00 are 32000
                // and give 0, and 0x00 0x00 gives -32000.
                int maxRange = ((message.Data[i + MAX_RANGE_POS] << FIRST_BYTE_SHIFT) +
                                message.Data[i + MAX_RANGE_POS + 1]) - RANGE_OFFSET;

                // total number of steps - two bytes
                int steps = (message.Data[i + STEPS_POS] << FIRST_BYTE_SHIFT) +
                            message.Data[i + STEPS_POS + 1];

                // speed positions - one bytes each
                int minSpeed = message.Data[i + MIN_SPEED_POS];
                // The speed values are single bytes, so each lies between 0 and 255.
                int maxSpeed = message.Data[i + MAX_SPEED_POS];
                // The current-speed byte is the last of the motor's 10 bytes, at offset 9.
                int curSpeed = message.Data[i + CUR_SPEED_POS];

                // add the data to the data table
                this.FeatureData[FeatureSet.MotorControl.Values].Rows.Add(new object[] {
                    isEnabled, minRange, maxRange, steps, minSpeed, maxSpeed, curSpeed});
            }
        }
        #endregion
    }
}
