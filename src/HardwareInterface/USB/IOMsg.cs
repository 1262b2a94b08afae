namespace HardwareInterface.USB
{
    /// <summary>Raw message types of the device; each REQ_ is followed by its RSP_.</summary>
    public enum IOTYPE
    {
        NONE,
        REQ_GET_CONFIG, RSP_GET_CONFIG,
        REQ_CONNECT_KEEPALIVE, RSP_CONNECT_KEEPALIVE,
        REQ_SET_PHOTO_MODE, RSP_SET_PHOTO_MODE,
        REQ_TAKE_PHOTO, RSP_TAKE_PHOTO,
        REQ_TIME_TAKE_PHOTO, RSP_TIME_TAKE_PHOTO,
        REQ_SET_VIDEO_MODE, RSP_SET_VIDEO_MODE,
        REQ_RECORD_START, RSP_RECORD_START,
        REQ_RECORD_STOP, RSP_RECORD_STOP,
        REQ_SET_RTSP_MODE, RSP_SET_RTSP_MODE,
        REQ_RTSP_START, RSP_RTSP_START,
        REQ_RTSP_STOP, RSP_RTSP_STOP,
        REQ_RECORD_TIME, RSP_RECORD_TIME,
        REQ_CHECK_TF_CARD, RSP_CHECK_TF_CARD,
        REQ_GET_FILE_LIST, RSP_GET_FILE_LIST,
        REQ_DELETE_FILE, RSP_DELETE_FILE,
        REQ_GET_THUMBNAIL, RSP_GET_THUMBNAIL,
        REQ_SET_PHOTO_QUALITY, RSP_SET_PHOTO_QUALITY,
        REQ_SET_RECORDER_QUALITY, RSP_SET_RECORDER_QUALITY,
        REQ_FIRMWARE_VERSION, RSP_FIRMWARE_VERSION,
        REQ_FORMAT_TF_CARD, RSP_FORMAT_TF_CARD,
        REQ_FACTORY_RESET, RSP_FACTORY_RESET,
        REQ_SET_WHITE_BALANCE, RSP_SET_WHITE_BALANCE,
        MAX,
    }

    /// <summary>A device message: its type, then its payload.</summary>
    public class IOMsg : DeviceMsg
    {
        public IOTYPE IOType;

        /// <summary>Reads the type from the data.</summary>
        public static IOMsg CreateRspMsg(byte[] data)
        {
            return new IOMsg { IOType = (IOTYPE)TypeOf(data), _Data = DataOf(data) };
        }

        /// <summary>Takes the type as given and the whole data as payload.</summary>
        public static IOMsg CreateRspMsg(IOTYPE type, byte[] data)
        {
            return new IOMsg { IOType = type, _Data = data };
        }
    }
}
