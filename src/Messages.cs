/*
 * Declares the message types sent on the Message bus. The Simple_Msg ones add no fields. The
 * Bool_Base_Msg ones are sent with a bool, as Bool_Base_Msg.Send in the screens shows. The two
 * orientation broadcasts carry the new orientation in _Orientation.
 */
using UnityEngine;
using CoreFramework;


public class V2V_Show_CaptureCenter : Simple_Msg { }
public class V2V_Show_FileSystem : Simple_Msg { }
public class N2C_OfflineError : Simple_Msg { }
public class V2V_ShowHideSwitchBar : Bool_Base_Msg { }
public class V2V_FileList_Empty : Bool_Base_Msg { }
public class V2V_Show_ConnectView : Bool_Base_Msg { }
public class C2C_CamDirUpDown : Bool_Base_Msg { }
public class C2C_OpenCloseGravity : Bool_Base_Msg { }
public class N_Broadcast_GetLocalFiles : Message { }
public class N_Broadcast_DeleteRemoteFile : Message { }
public class N_Broadcast_ChangeScreenOrientation : Message { public ScreenOrientation _Orientation; }
public class N_Broadcast_ChangeDeviceOrientation : Message { public DeviceOrientation _Orientation; }

