using UnityEngine;

/// <summary>Base of the objects that run a device service's transport.</summary>
public abstract class ServiceManagerBase : MonoBehaviour
{
    public abstract void InitService();
    public abstract void DeInitService();
}
