using HardwareInterface;
using MyJson;
using MyTools;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using VR;

/// <summary>
/// 系统声音界面
/// </summary>
public class SGPCSoound : PIDeviceInfoController
{
   

}
