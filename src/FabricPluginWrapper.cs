/*
 * Adds level start and end hooks to BIWrapper; both do nothing unless overridden.
 */
using UnityEngine;

public abstract class FabricPluginWrapper : BIWrapper
{

    #region Public_Methods

    public virtual void StartLevel(string levelName)
    {
    }

    public virtual void EndLevel(string levelName, int score)
    {
    }

    #endregion

}
