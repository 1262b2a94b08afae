/*
 * Declares data-only messages for the player and VR views, sent through the Message system; none
 * of them has behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using HardwareInterface;
using CoreFramework;
public class C2C_Show_Player : Message
{
    public List<RawFile> _Files;//显示视频列表
    public int _StartIndex = 0;//播放列表中第一个视频
    public RawFile.LocationFlags _Loc;
}

public class C2C_Play_File : Message
{
    /// <summary>
    /// As in C2C_Show_Player, _StartIndex indexes into _Files.
    /// </summary>
    public List<RawFile> _Files;
    public int _StartIndex = 0;
    public RawFile.LocationFlags _Loc;

}

public class C2C_Seek_VideoFile : Message
{
    /// <summary>
    /// A plain float progress value; these classes set no range on it.
    /// </summary>
    public float _Progress;
}

public class C2C_Pause_VideoFile : Message
{ }

public class C2C_Resume_VideoFile : Message
{ }

public class C2C_Stop_VideoFile : Message
{ }

public class C2C_Delelte_VideoFile : Message
{
    public string FileName;
    public string FilePath;
}

public class C2C_Request_VideoProgress : Message
{ }

public class C2C_Respons_VideoProgress : Message
{
    public float _Progress;
}
 
public class C2C_Playing_File_Full_Screen : Message
{
    public bool _IsFullScreen;
}

public class C2C_Change_VRMode : Message
{
    public VRView.ENUM_SHOWMESH_MODE _Mode;//设置Mode
    public bool _IsFullScreen = true;//main:ture, vice:flase
    public Color _BgColor = Color.black;
    /// <summary>
    /// Defaults to the whole unit rectangle, from (0, 0) with width and height 1.
    /// </summary>
    public Rect _CamSize = new Rect(0f, 0f, 1f, 1f);
}
 
public class C2C_OpenCloseVRView : Message
{
    /// <summary>
    /// SMT_NULL is the mode carried when none is set.
    /// </summary>
    public VRView.ENUM_SHOWMESH_MODE _ShowMeshMode = VRView.ENUM_SHOWMESH_MODE.SMT_NULL;
    public bool _IsShow = true;
}

public class C2C_SetSwitchBar_Index : Simple_Msg
{
    public int _Index = 0;
}
