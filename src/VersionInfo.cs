/*
 * Holds the store channel the build uses, whether in-app purchases are on, and a share link for
 * each channel.
 */
using GlobalDefine;

public class VersionInfo
{
    public class ChannelInfo
    {
        public string mShareUrl;

        public ChannelInfo(string shareUrl)
        {
            mShareUrl = shareUrl;
        }
    }

    public static EChannel mCurChannel = EChannel.Mi;
    public static bool IapEnabled = true;

    // Indexed by EChannel.
    private static ChannelInfo[] mChannelInfos = new ChannelInfo[] {
        new ChannelInfo("https://www.apple.com/app-store/"),
        new ChannelInfo("https://play.google.com/store/apps"),
        new ChannelInfo("http://localhost/"),
        new ChannelInfo("http://app.vivo.com.cn/"),
        new ChannelInfo("http://store.oppomobile.com/"),
        new ChannelInfo("http://app.mi.com/"),
    };

    public static ChannelInfo CurChannelInfo()
    {
        // The enum value is used as the array index, so EChannel's order must match the array's
        // order, and a value outside 0 to 5 throws.
        return mChannelInfos[(int)mCurChannel];
    }
}
