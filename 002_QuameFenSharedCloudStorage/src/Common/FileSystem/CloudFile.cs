/*
 * Holds a file's contents as an in-memory byte array and moves them between that array and the
 * local file system. Arrays passed to the constructor or to the Bytes setter are copied into a
 * fresh buffer. LoadFile replaces the buffer with what it reads from disk, and SaveFile writes the
 * current buffer out. Failures are traced through Logger and reported as a false result rather
 * than thrown.
 */
using System;
using System.IO;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Common.FileSystem
{
    public class CloudFile
    {
        /// <summary>
        /// Stays null until a non-null array is assigned or a file loads, and Length reports 0 in
        /// that case.
        /// </summary>
        protected Byte[] m_byBytes;

        public byte[] Bytes
        {
            get => m_byBytes;
            set
            {
                // A null value is ignored, which leaves the previous buffer in place. A non-null
                // value is copied, so later changes to the caller's array don't reach this file.
                if (value != null)
                {
                    m_byBytes = new byte[value.Length];
                    Buffer.BlockCopy(value, 0, m_byBytes, 0, value.Length);
                }
            }
        }

        public int Length => m_byBytes == null ? 0 : m_byBytes.Length;

        public CloudFile()
        {
            Logger.Trace($"[CloudFile:CloudFile:1]");
        }

        public CloudFile(byte[] byBytes) :
            this()
        {
            Logger.Trace($"[CloudFile:CloudFile:2]");

            // With null input the buffer stays null, so Length is 0 and the trace below prints
            // NULL.
            if (byBytes != null)
            {
                m_byBytes = new byte[byBytes.Length];
                Buffer.BlockCopy(byBytes, 0, m_byBytes, 0, byBytes.Length);
            }

            Logger.Trace($"[CloudFile:CloudFile:2] m_byBytes.Length={(m_byBytes != null ? m_byBytes.Length.ToString() : "NULL")}");
        }

        public CloudFile(string sAbsoluteFileName) :
            this()
        {
            Logger.Trace($"[CloudFile:CloudFile:3]");
            // The load result is dropped here, so a failed read shows only as a null buffer and a
            // trace entry.
            LoadFile(sAbsoluteFileName);
        }

        public bool LoadFile(string sAbsoluteFileName)
        {
            bool bResult = false;

            Logger.Trace($"[CloudFile:LoadFile]");

            if (sAbsoluteFileName != null)
            {
                try
                {
                    // If reading throws, the buffer keeps whatever it held before and the method
                    // returns false.
                    m_byBytes = File.ReadAllBytes(sAbsoluteFileName);
                    if (m_byBytes != null)
                    {
                        bResult = true;
                    }
                }
                catch (Exception E)
                {
                    Logger.Trace($"[CloudFile:LoadFile] EXCEPTION E={E}");
                }
            }

            if (m_byBytes != null)
            {
                Logger.Trace($"[CloudFile:LoadFile] m_byBytes.Length={m_byBytes.Length}");
            }

            return bResult;
        }

        public bool SaveFile(string sAbsoluteFileName)
        {
            bool bResult = false;

            Logger.Trace($"[CloudFile:SaveFile]");

            if (sAbsoluteFileName != null)
            {
                try
                {
                    // FileMode.Create truncates an existing file, so writing a 10-byte buffer over
                    // a 50-byte file leaves exactly 10 bytes. If the buffer is null, reading its
                    // Length throws, the catch logs it, and the method returns false.
                    FileStream oFileStream = new FileStream(sAbsoluteFileName, FileMode.Create, FileAccess.Write);
                    oFileStream.Write(m_byBytes, 0, m_byBytes.Length);
                    oFileStream.Flush();
                    oFileStream.Close();
                    oFileStream.Dispose();
                    bResult = true;
                }
                catch (Exception E)
                {
                    Logger.Trace($"[CloudFile:SaveFile] EXCEPTION E={E}");
                }
            }

            if (m_byBytes != null)
            {
                Logger.Trace($"[CloudFile:SaveFile] m_byBytes.Length={m_byBytes.Length}");
            }

            return bResult;
        }
    }
}
