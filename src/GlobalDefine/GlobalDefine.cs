using UnityEngine;
using System.IO;


public delegate void InputCallback(string inputStr);
public delegate void EventCallBack(object param);

public delegate void OnScrollValueChangedCallBack(float value);
/// <summary>
/// Values start at 1 and are sent as ints with analytics payments; renumbering changes what is
/// reported.
/// </summary>
public enum EUmengPaySource
{
    AppStore_Or_GooglePay = 1,
    支付宝 = 2,
    网银 = 3,
    财付通 = 4,
    移动通信 = 5,
    联通通信 = 6,
    电信通信 = 7,
    paypal = 8,  
}

/// <summary>
/// Pay returns nothing; its outcome is reported through the object and method named by callBackObj
/// and callBackkMsg.
/// </summary>
public interface IAPPluginInterface
{
    /// <summary>  
    /// 登录功能  
    /// </summary>  
    /// <param name="param">可以自定义任意格式参数</param>  
    void Login(string param);

    /// <summary>  
    /// 支付功能  
    /// </summary>  
    /// <param name="payType">支付类型</param>  
    /// <param name="yuanPrice">商品价格</param>  
    /// <param name="productName">商品名称</param>  
    /// <param name="productDesc">商品描述</param>  
    /// <param name="callBackObj">回调对象</param>  
    /// <param name="callBackkMsg">回调函数</param>  
    void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg);

    /// <summary>  
    /// 显示退出对话框  
    /// </summary>  
    void ShowQuitDialog();

    /// <summary>  
    /// 游戏暂停  
    /// </summary>  
    void OnGamePause();
}

namespace GlobalDefine
{
    //SDK以及平台表
    public enum EChannel
    {
        /// <summary>
        /// Values are explicit; Max = 6 counts the channels and is not a channel itself.
        /// </summary>
        AppStore = 0,
        GooglePlay = 1,
        PrivateTest = 2,
        Vivo = 3,
        Oppo = 4,
        Mi = 5,
        Max = 6,
    }

    public enum EItemFunctionType
    {
        RotateCenter,   //圆盘
        AimingLine,     //辅助线
    }

    public enum EIAPFunction
    {
        BuyItem,        //购买道具
        ShowAD,         //显示广告
    }

    public enum ELockType
    {
        Level,  //关卡解锁
        Item,   //道具购买 解锁
    }
}

namespace IO
{
    /// <summary>
    /// ReadFromStream must read fields in the same order and types that WriteToStream wrote them.
    /// </summary>
    public interface ISerializable
    {
        void WriteToStream(BinaryWriter bw);
        void ReadFromStream(BinaryReader br);
    }
}
