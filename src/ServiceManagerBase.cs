using UnityEngine;

/// <summary>Base of the objects that run a device service's transport.</summary>
public class ServiceManagerBase : MonoBehaviour
{
    public virtual void InitService() { }
    public virtual void DeInitService() { }
}
