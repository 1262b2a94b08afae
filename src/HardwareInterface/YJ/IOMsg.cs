/*
 * Parses the camera's text messages into an IOTYPE and a payload, and builds outgoing ones. An
 * answer that starts with a type name is split at its first space. A pushed report is typed by the
 * first report key it contains and keeps the text after its first colon. Format writes the same
 * name-space-payload form that CreateReqMsg prepares.
 */
using System;
using System.Text;

namespace HardwareInterface.YJ
{
    /// <summary>
    /// Each REQ_ is followed directly by its RSP_; RSP_RECORD_STATUS stands alone, and NONE and MAX
    /// bound the list.
    /// </summary>
    public enum IOTYPE
    {
        NONE,
        REQ_GET_CONFIG, RSP_GET_CONFIG,
        REQ_CONNECT_KEEPALIVE, RSP_CONNECT_KEEPALIVE,
        REQ_SYNC_TIME, RSP_SYNC_TIME,
        REQ_SET_PHOTO_MODE, RSP_SET_PHOTO_MODE,
        REQ_TAKE_PHOTO, RSP_TAKE_PHOTO,
        REQ_TIME_TAKE_PHOTO, RSP_TIME_TAKE_PHOTO,
        REQ_SET_VIDEO_MODE, RSP_SET_VIDEO_MODE,
        REQ_RECORD_START, RSP_RECORD_START,
        REQ_RECORD_STOP, RSP_RECORD_STOP,
        RSP_RECORD_STATUS,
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
        REQ_SET_KEYTONE, RSP_SET_KEYTONE,
        REQ_SET_MUTE, RSP_SET_MUTE,
        REQ_SET_WHITE_BALANCE, RSP_SET_WHITE_BALANCE,
        REQ_SET_EXPOSURE, RSP_SET_EXPOSURE,
        REQ_SET_VIDEO_EXPOSURE, RSP_SET_VIDEO_EXPOSURE,
        REQ_SET_WDR, RSP_SET_WDR,
        REQ_SET_WATERMARK, RSP_SET_WATERMARK,
        MAX,
    }

    /// <summary>
    /// A camera message in its text form: the type's name, then the payload. Pushed reports carry
    /// no type name and are typed by the keys they hold; their payload is the text after the key.
    /// </summary>
    public class IOMsg
    {
        public IOTYPE IOType;
        public string Data = "";

        /// <summary>
        /// Parallel to ReportTypes: the key at index i yields the type at index i, and keys are
        /// tested in order, so both arrays must stay aligned.
        /// </summary>
        static readonly string[] ReportKeys = { "filelist", "status.camera.capacity", "status.camera.working", "current.mode:Photo", "current.mode:Video" };
        static readonly IOTYPE[] ReportTypes = { IOTYPE.RSP_GET_FILE_LIST, IOTYPE.RSP_CHECK_TF_CARD, IOTYPE.RSP_RECORD_STATUS, IOTYPE.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_VIDEO_MODE };

        public static IOMsg CreateRspMsg(byte[] data)
        {
            string text = Text(data);
            int space = text.IndexOf(' ');
            IOTYPE type;
            // Enum.TryParse is case-sensitive and also accepts a number, giving the member with
            // that value.
            if (Enum.TryParse(space < 0 ? text : text.Substring(0, space), out type))
                return new IOMsg { IOType = type, Data = space < 0 ? "" : text.Substring(space + 1) };
            int i = Array.FindIndex(ReportKeys, k => text.Contains(k));
            // Example: "status.camera.capacity:1024" has no type name, matches the second key and
            // becomes RSP_CHECK_TF_CARD with Data "1024"; unmatched text becomes NONE.
            return CreateRspMsg(i < 0 ? IOTYPE.NONE : ReportTypes[i], data);
        }

        public static IOMsg CreateRspMsg(IOTYPE type, byte[] data)
        {
            string text = Text(data);
            // Without a colon, IndexOf gives -1, so Data is the whole text.
            return new IOMsg { IOType = type, Data = text.Substring(text.IndexOf(':') + 1) };
        }

        public static IOMsg CreateReqMsg(IOTYPE type, object[] inputparams)
        {
            // Example: REQ_SET_MUTE with {1} formats as "REQ_SET_MUTE 1".
            return new IOMsg { IOType = type, Data = string.Join(" ", inputparams) };
        }

        public string Format()
        {
            return Data.Length == 0 ? IOType.ToString() : IOType + " " + Data;
        }

        static string Text(byte[] data)
        {
            // ASCII decoding turns bytes above 127 into '?'.
            return Encoding.ASCII.GetString(data).Trim('\0', ' ', '\r', '\n');
        }
    }
}
