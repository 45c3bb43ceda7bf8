/*
 * Sub-message codes for file storage, player, recorder and playlist actions. Each enum restarts at
 * 0, so a number has meaning only within its own enum.
 */
namespace WelriRia.Clients.Core.InfiniteProtocol
{
    // 个人文件存储 子消息
    public enum SubMsgType_File
    {
        DIRECTORY_GET = 0x00,
        FOLDER_CREATE = 0x01,
        FILELIST_UPLOAD = 0x02,
        FILES_DELETE = 0x03,
    }

    //player  子消息
    public enum SubMsgType_Player
    {
        STATUS = 0x00,
        PLAY = 0x01,
        NEXT = 0x02,
        PRE = 0x03,
        PAUSE = 0x04,
        RESUME = 0x05,
        STOP = 0x06,
        /// <summary>
        /// GAINORMUTE (7) exists alongside the separate GAIN (0x0A) and MUTE (0x0B) codes.
        /// </summary>
        GAINORMUTE = 0x07,
        AUTOPLAY = 0x08,
        PLAYMODE = 0x09,
        GAIN = 0x0A,
        MUTE = 0x0B,
    }

    // recorder 子消息
    public enum SubMsgType_Recorder
    {
        STATUS = 0x00,
        START = 0x01,
        STOP = 0x02,
        PAUSE = 0x03,
    }

    //播放列表 子消息
    public enum SubMsgType_PlayList
    {
        GET = 0x00,
        SET = 0x01,
        CREATE = 0x02,
        ADDFILES = 0x03,
        DELETE = 0x04,
    }
}
