using UnityEngine;

/// <summary>
/// Values rise with importance, from NotImportant = 0 to MostImportant = 3.
/// </summary>
public enum ESoundPriority
{
    NotImportant,   //不重要的声音 如走路，开门等短音效
    Normal,         //背景音
    Important,      //重要的播报音
    MostImportant,  //最重要的关键音 如变身音效(DX正在放，就不用放变身音效一切都明了) 解局剩余3秒心跳计时音效
}
public enum ESoundType
{
    EST_Sound,      //音效
    EST_Music,      //背景音乐
}

//球体类型
public enum EBallType
{
    Color,      //颜色球
    Ice,        //冰块球，必须冰消球之后才能消除颜色球
    Stone,      //石块球，不会移动和消除的障碍球
    Bomb,       //炸弹球，冰爆球被命中后炸弹球也被消除
    IcyBomb,    //冰爆球，初始为某一种颜色，打中炸弹球后可以变更为炸弹球的颜色，爆炸后参加判定的球为消除的颜色球与飞行的炸弹球的巨爆范围内的球
    Spliting,   //分裂球 被碰到之后，分成一个相邻类型的球，和一个rand随机颜色的球
    Changing,   //变色球，被碰到的时候换成和碰撞物体相同的类型。如变色球碰到炸弹球，就会变成炸弹球
}

//背景音乐播放方式
public enum EBgmPlayType
{
    EBPT_Rand,      //随机播放
}

//配色类型
public enum EColorType
{
    /// <summary>
    /// Rand is 0 and Max is a count sentinel, so real colours run from Green = 1 to White = 10,
    /// with Max = 11.
    /// </summary>
    Rand,       //随机
    Green,      //绿色
    Red,        //红色
    Purple,     //紫色
    Yellow,     //黄色
    DeepBlue,   //深蓝色
    Blue,       //蓝色
    Brown,      //深黄/橙色
    Orange,     //橙色
    Pink,       //玫瑰红
    White,      //白色
    Max,        //最大
}

//背景音乐索引
public enum EBgmIndex
{
	MENU,
    GAME_LXL,
	GAME_SL,
}

public enum EGameResult
{
	NotYet,
	Win,
	Lose,
}
