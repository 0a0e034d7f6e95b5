/*
 * Gives managers an Initialize/Deinitialize lifecycle; subclasses supply the actual work by
 * overriding InitInternal and DeinitInternal.
 */
using UnityEngine;


public class BaseSingletonObject
{
    protected bool bInited;

    // --------------------------------------

    public void Initialize()
    {
        // A repeated Initialize first tears down the earlier setup.
        if(bInited)
        {
            DeinitInternal();
        }

        InitInternal();
        bInited = true;
    }

    public void Deinitialize()
    {
        DeinitInternal();
        bInited = false;
    }

    // ------------------------

    protected virtual void InitInternal()
    {
    }

    protected virtual void DeinitInternal()
    {
    }

    // --------------------------------------
}
