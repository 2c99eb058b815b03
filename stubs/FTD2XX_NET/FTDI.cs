// Stand-in for FTDI's D2XX managed wrapper FTD2XX_NET, with only the members the program calls.
// Behind it one simulated SASEBO-GII answers the register protocol with AES-128; on a lab PC the
// program references FTDI's assembly instead.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3
        }

        private const int CONT = 0x0002, MODE = 0x000C, KEY0 = 0x0100, ITEXT0 = 0x0140, OTEXT0 = 0x0180;
        /// <summary>
        /// The board's registers, two bytes each, high byte first.
        /// </summary>
        private static byte[] board = new byte[0x10000];
        private static byte[] key = new byte[16];
        private List<byte> replies = new List<byte>();

        public bool IsOpen { get; private set; }

        public FT_STATUS OpenByIndex(uint index)
        {
            if (index != 0)
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            IsOpen = true;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Close()
        {
            IsOpen = false;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Requests: 00 hi lo reads a register, 01 hi lo dh dl writes one.
        /// </summary>
        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            for (int i = 0; i < numBytesToWrite; )
            {
                int addr = (dataBuffer[i + 1] << 8) | dataBuffer[i + 2];
                if (dataBuffer[i] == 0)
                {
                    replies.Add(board[addr]);
                    replies.Add(board[addr + 1]);
                    i += 3;
                }
                else
                {
                    board[addr] = dataBuffer[i + 3];
                    board[addr + 1] = dataBuffer[i + 4];
                    if (addr == CONT)
                        control(dataBuffer[i + 4]);
                    i += 5;
                }
            }
            numBytesWritten = (uint)numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Gives the replies waiting, up to the count asked; fewer is what a timeout leaves.
        /// </summary>
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            numBytesRead = (uint)Math.Min(numBytesToRead, replies.Count);
            replies.CopyTo(0, dataBuffer, 0, (int)numBytesRead);
            replies.RemoveRange(0, (int)numBytesRead);
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// CONT 2 takes the key from KEY0, CONT 1 runs MODE 0 (encrypt) or 1 (decrypt) on ITEXT0
        /// into OTEXT0; both read 0 when done.
        /// </summary>
        private static void control(int cont)
        {
            if (cont == 2)
                Array.Copy(board, KEY0, key, 0, 16);
            else if (cont == 1)
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.None;
                    ICryptoTransform t = (board[MODE + 1] == 1) ? aes.CreateDecryptor(key, null) : aes.CreateEncryptor(key, null);
                    t.TransformFinalBlock(board, ITEXT0, 16).CopyTo(board, OTEXT0);
                }
            else
                return;
            board[CONT + 1] = 0;
        }
    }
}
