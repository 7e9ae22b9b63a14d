/*
 * Acquires instrument modules through a device driver by sending each an "OCPY" command with a
 * caller-supplied bitmask, and later frees them with "RLSE" carrying the same bitmask. Lock walks
 * the driver's modules in order and records each one that accepts in a shared list. A refusal
 * other than code 503 rolls back every lock taken so far. Unlock and Dispose drain that list, so
 * nothing is sent unless Lock succeeded on some module first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    internal class LCFWUpdateInstrumentLocker : IDisposable
    {
        #region private data members

        /// <summary>
        /// Holds the identifier of the module whose refusal aborted the last Lock call, or null
        /// when none did.
        /// </summary>
        private string mLockedModuleName = "";
        private IxteVexDevDrv mDeviceDriver = null;
        #endregion

        #region protected data members

        protected struct ModuleLock
        {
            public LC1100Module Module;
            public string BitMask;

            public ModuleLock(LC1100Module module, string bitMask)
            {
                this.Module = module;
                this.BitMask = bitMask;
            }
        }
        /// <summary>
        /// Each entry pairs a module with the bitmask it accepted, so release sends that exact
        /// bitmask back.
        /// </summary>
        protected List<ModuleLock> mLockedModules = new List<ModuleLock>();
        #endregion


        #region public members

        public LCFWUpdateInstrumentLocker(IxteVexDevDrv deviceDriver)
        {
            this.mDeviceDriver = deviceDriver;
        }


        public bool Lock(string bitmask)
        {
            mLockedModuleName = LockModules(bitmask);
            // True only if at least one module accepted; if every module answers 503, nothing is
            // locked and this yields false.
            return (IsLocked);
        }

        public void Unlock()
        {
            this.ReleaseModuleLocks();
        }

        public bool IsLocked
        {
            get
            {
                if (mLockedModules != null)
                {
                    return (mLockedModules.Count > 0);
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region protected members


        protected virtual String LockModules(string bitmask)
        {
            if (this.mDeviceDriver == null || this.mDeviceDriver.Modules == null)
            {
                return null;
            }
            lock (mLockedModules)
            {
                mLockedModules.Clear();
            }
            LCReplyData reply;
            foreach (LC1100Module module in this.mDeviceDriver.Modules)
            {
                reply = this.mDeviceDriver.Send(module, "OCPY " + bitmask);
                if (reply != null && reply.IsAcceptedCommand)
                {
                    lock (mLockedModules)
                    {
                        mLockedModules.Add(new ModuleLock(module, bitmask));
                    }          
                }
                else if (reply == null || reply.CodeNumber != 503)
                {
                    // Releases the modules already acquired in this call, so a failed Lock leaves
                    // none held.
                    ReleaseModuleLocks();
                    return module.ModuleUniqueIdentifier;
                }           
            }
            return null;
        }

        protected virtual void ReleaseModuleLocks()
        {
            try
            {
                if (this.mLockedModules != null)
                {
                    lock (mLockedModules)
                    {
                        if (this.mLockedModules.Count > 0)
                        {
                            foreach (ModuleLock mod in this.mLockedModules)
                            {
                                // Exceptions are swallowed per module so one failing send does not
                                // stop the rest from being released.
                                try
                                {
                                    this.mDeviceDriver.Send(mod.Module, "RLSE " + mod.BitMask);
                                }
                                catch
                                {
                                }
                            }
                            this.mLockedModules.Clear();
                        }
                    }
                }
            }
            catch
            {
                // Any failure outside a single send discards the list without sending further
                // releases.
                this.mLockedModules = new List<ModuleLock>();
            }
            
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (this.IsLocked)
            {
                Unlock();
            }
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
