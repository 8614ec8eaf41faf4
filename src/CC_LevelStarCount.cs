/*
 * Destroys this object in Start unless m_LevelID lies in 1 to GlobalData.sMaxLevelCnt and that
 * level's star count equals m_EqualsStarCount.
 */
using UnityEngine;


public class CC_LevelStarCount : MonoBehaviour
{
	[Tooltip("当指定关卡的星星等于预设值，条件成立,此对象继续存在，否则对象会disable")]
	public int m_LevelID;
	public int m_EqualsStarCount;
	
	// Use this for initialization
	void Start ()
	{
		if ((m_LevelID<=0)||(m_LevelID > GlobalData.sMaxLevelCnt))
		{
			Object.Destroy(gameObject,0);
			return;
		}
		
		int t_Star=GlobalData.GetLevelStars (m_LevelID);
		
		if (t_Star==m_EqualsStarCount)
			return;
		
		Object.Destroy (gameObject,0);
	}
}
