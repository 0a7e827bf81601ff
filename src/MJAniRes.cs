/*
 * Names the animation states as string constants and exposes the first started instance as Self.
 * Self hands out clips by looking the name up in the attached legacy Animation component.
 */
using System.Net.Sockets;


using UnityEngine;

//麻将动画资源控制
public class MJAniRes :  MonoBehaviour
{
	public const string mjIdleAni = "mjIdleAni";   //游戏开始准备动画
	public const string mjStandAni = "mjStandAni"; //立牌动画
	public const string mjStandAni1 = "mjStandAni1"; //立牌新动画
	 public const string mjTurnOverAni = "mjTurnOverAni"; //翻牌动画
	public const string mjNextAni = "mjNextAni";		//踢牌动画
	public const string mjMoveToAni = "mjMoveToAni";	//手牌移动至牌堆动画
	public const string mjMoveUpAni = "mjMoveUpAni";	//手牌抬起动画
	public const string mjStandBigAni = "mjStandBigAni";	//大牌震动动画

	public const string mjDaopai = "mjDaopai";	//玩家出牌时倒牌动画

    public const string mjTingpai = "mjTingpai";	//玩家听牌

	
	private static MJAniRes self = null;
	public static MJAniRes Self
	{
		get { return self; }
	}
	
	// Use this for initialization
	void Start () {
		if(self == null)
			self = this;
	}

	public AnimationClip GetAni(string name)
	{
	
		// Uses the legacy animation property, so the object needs an Animation component holding a
		// state with this name.
		return animation[name].clip;
	}
}
