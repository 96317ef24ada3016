// Stand-in for the loading program's communication layer and for the device: the device is a
// plain in-memory bank store, not the real hardware.
using System;
using System.Collections.Generic;
using System.IO;

using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Reads, writes, locks and unlocks the memory banks of a node.
    /// </summary>
    public interface ICommunicationManager
    {
        byte[] ReadMemoryBank(NetworkNode node, ushort memoryBank, int address, int count);

        void WriteMemoryBank(NetworkNode node, ushort memoryBank, int address, byte[] data);

        void LockMemoryBank(NetworkNode node, ushort memoryBank);

        void UnlockMemoryBank(NetworkNode node, ushort memoryBank);
    }

    /// <summary>
    /// A device whose memory banks are held in memory. Banks start zeroed and locked, a write to
    /// a locked bank is refused, and each call can be traced to a TextWriter.
    /// </summary>
    public class InMemoryDevice : ICommunicationManager
    {
        private const int BANK_SIZE = 256;

        private readonly Dictionary<ushort, byte[]> banks = new Dictionary<ushort, byte[]>();

        private readonly HashSet<ushort> unlockedBanks = new HashSet<ushort>();

        private readonly TextWriter trace;

        public InMemoryDevice(TextWriter trace = null)
        {
            this.trace = trace;
        }

        public byte[] ReadMemoryBank(NetworkNode node, ushort memoryBank, int address, int count)
        {
            byte[] data = new byte[count];
            Array.Copy(GetBank(memoryBank), address, data, 0, count);
            Trace("read", memoryBank, string.Format(" at {0}: {1}", address, BitConverter.ToString(data)));
            return data;
        }

        public void WriteMemoryBank(NetworkNode node, ushort memoryBank, int address, byte[] data)
        {
            string written = string.Format(" at {0}: {1}", address, BitConverter.ToString(data));
            if (!unlockedBanks.Contains(memoryBank))
            {
                Trace("refused write to locked", memoryBank, written);
                throw new InvalidOperationException(string.Format("Memory bank 0x{0:X4} is locked.", memoryBank));
            }

            Array.Copy(data, 0, GetBank(memoryBank), address, data.Length);
            Trace("write", memoryBank, written);
        }

        public void LockMemoryBank(NetworkNode node, ushort memoryBank)
        {
            unlockedBanks.Remove(memoryBank);
            Trace("lock", memoryBank, string.Empty);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort memoryBank)
        {
            unlockedBanks.Add(memoryBank);
            Trace("unlock", memoryBank, string.Empty);
        }

        /// <summary>
        /// The bytes a bank holds, created zeroed on first use.
        /// </summary>
        private byte[] GetBank(ushort memoryBank)
        {
            if (!banks.TryGetValue(memoryBank, out byte[] bank))
            {
                bank = new byte[BANK_SIZE];
                banks.Add(memoryBank, bank);
            }

            return bank;
        }

        private void Trace(string operation, ushort memoryBank, string details)
        {
            trace?.WriteLine("device: {0} bank 0x{1:X4}{2}", operation, memoryBank, details);
        }
    }
}
