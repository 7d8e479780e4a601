/*
 * Carries one read-only flag telling listeners whether the call history was updated.
 */
using System;

namespace Galtezo.Model.SoftphoneEngine
{
    public class HistroyChangedArgs : EventArgs
    {
        public bool histroyUpdate { get; }

        public HistroyChangedArgs(bool histroyupdate)
        {
            histroyUpdate = histroyupdate;
        }

    }
}
